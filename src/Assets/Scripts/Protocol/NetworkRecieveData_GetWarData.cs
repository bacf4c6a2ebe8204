/// <summary>
/// Receive record for war data. Its single constructor nulls the records and both arrays, and wapn
/// keeps the language default of zero.
/// </summary>
public class NetworkReceiveData_GetWarData : NetworkRecieveData
{
  public WarInfoData.NetworkData wid;
  public WarPlayerData.NetworkData wpd;
  public WarDaimyoData.NetworkData[] wdad;
  public byte wapn;
  public WarPhaseRewardData.NetworkData[] warprd;
  public WarRewardData.NetworkData warrd;

  public NetworkReceiveData_GetWarData()
  {
    wid = null;
    wpd = null;
    wdad = null;
    warrd = null;
    warprd = null;
  }
}
