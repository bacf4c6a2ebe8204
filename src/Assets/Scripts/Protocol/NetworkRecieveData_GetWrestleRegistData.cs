/// <summary>
/// Receive record for wrestle registration data. Its one constructor nulls the records and the
/// reward array and zeroes wrpn.
/// </summary>
public class NetworkReceiveData_GetWrestleRegistData : NetworkRecieveData
{
  public WrestleInfoData.NetworkData wrid;
  public WrestlePlayerData.NetworkData wrpd;
  public WrestleDeckData.NetworkData wrdd;
  public PhaseRewardData.NetworkData[] wrrd;
  public int wrpn;
  public GameData.NetworkData gd;

  public NetworkReceiveData_GetWrestleRegistData()
  {
    wrid = null;
    wrpd = null;
    wrdd = null;
    wrrd = null;
    wrpn = 0;
    gd = null;
  }
}
