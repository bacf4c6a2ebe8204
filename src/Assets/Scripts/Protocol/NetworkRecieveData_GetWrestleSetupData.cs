/// <summary>
/// Receive record for wrestle setup data, holding two WrestlePlayerData records, one prefixed e_.
/// The constructor nulls the references, while npcid, bf and wt default to zero.
/// </summary>
public class NetworkReceiveData_GetWrestleSetupData : NetworkRecieveData
{

  public WrestlePlayerData.NetworkData wrpd;
  public WrestleInfoData.NetworkData wrid;
  public WrestlePlayerData.NetworkData e_wrpd;
  public int npcid;
  public WrestleDeckData.NetworkData e_wrdd;
  public int bf;
  public int wt;

  public NetworkReceiveData_GetWrestleSetupData()
  {
    wrpd = null;
    wrid = null;
    e_wrpd = null;
    e_wrdd = null;
  }
}
