/// <summary>
/// Receive record for a wrestle battle result. Both constructors null the three references, one
/// after copying a base record, and res, bp and fev stay at the default zero.
/// </summary>
public class NetworkRecieveData_GetWrestleBattleResult : NetworkRecieveData{

  public GameData.NetworkData gd;
  public ReportData.NetworkData rep;
  public byte res;
  public int bp;
  public byte fev;
  public WrestlePlayerData.NetworkData wrpd;

  public NetworkRecieveData_GetWrestleBattleResult()
  {
    gd = null;
    rep = null;
    wrpd = null;
  }

  public NetworkRecieveData_GetWrestleBattleResult( NetworkRecieveData recieveBase ) : base( recieveBase )
  {
    gd = null;
    rep = null;
    wrpd = null;
  }

}
