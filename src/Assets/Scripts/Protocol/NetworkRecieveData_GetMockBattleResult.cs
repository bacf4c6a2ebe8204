/// <summary>
/// Receive record for a mock battle result. Both constructors null the three record fields and zero
/// res and n_rnk; the second first copies the given base record.
/// </summary>
public class NetworkRecieveData_GetMockBattleResult : NetworkRecieveData{

  public ReportData.NetworkData rep;
  public byte res;
  public int n_rnk;  
  public MockPlayerData.NetworkData mpd;
  public FriendData.NetworkData fd;
  
  public NetworkRecieveData_GetMockBattleResult()
  {
    rep = null;
    res = 0;
    n_rnk = 0;
    mpd = null;
    fd = null;
  }

  public NetworkRecieveData_GetMockBattleResult( NetworkRecieveData recieveBase ) : base( recieveBase )
  {
    rep = null;
    res = 0;
    n_rnk = 0;
    mpd = null;
    fd = null;
  }

}
