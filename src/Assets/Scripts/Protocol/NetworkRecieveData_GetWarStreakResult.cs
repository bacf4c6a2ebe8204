/// <summary>
/// Receive record for a war streak result. Its constructor nulls the four references and leaves stk
/// at the default zero.
/// </summary>
public class NetworkReceiveData_GetWarStreakResult : NetworkRecieveData
{
  public GameData.NetworkData gd;
  public WarInfoData.NetworkData wid;
  public WarPlayerData.NetworkData wpd;
  public WarBattleHistoryMatchDetailData.NetworkData[] mtdtl;
  public int stk;

  public NetworkReceiveData_GetWarStreakResult()
  {
    gd = null;
    wid = null;
    wpd = null;
    mtdtl = null;
  }
}
