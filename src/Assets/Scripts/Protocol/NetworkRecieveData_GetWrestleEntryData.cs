/// <summary>
/// Receive record for wrestle entry data. Its single constructor sets all seven fields explicitly:
/// the arrays and records to null, and wrpn and cnt to zero.
/// </summary>
public class NetworkReceiveData_GetWrestleEntryData : NetworkRecieveData
{
  public WrestleEntryPlayerData.NetworkData[] wrepd;
  public WrestleInfoData.NetworkData wrid;
  public WrestlePlayerData.NetworkData wrpd;
  public PhaseRewardData.NetworkData[] wrrd;
  public int wrpn;
  public int cnt;
  public GameData.NetworkData gd;

  public NetworkReceiveData_GetWrestleEntryData()
  {
    wrepd = null;
    wrid = null;
    wrpd = null;
    wrrd = null;
    wrpn = 0;
    cnt = 0;
    gd = null;
  }
}
