/// <summary>
/// Receive record for a war battle result. Both constructors null the four reference fields, one
/// after copying a base record; res and bp keep the language default of zero.
/// </summary>
public class NetworkRecieveData_GetWarBattleResult : NetworkRecieveData{

  public GameData.NetworkData gd;
  public ReportData.NetworkData rep;
  public byte res;
  public int bp;
  public WarPlayerData.NetworkData wpd;
  public WarPlayerDeckData.NetworkData wpdd;

  public NetworkRecieveData_GetWarBattleResult()
  {
    gd = null;
    rep = null;
    wpd = null;
    wpdd = null;
  }

  public NetworkRecieveData_GetWarBattleResult( NetworkRecieveData recieveBase ) : base( recieveBase )
  {
    gd = null;
    rep = null;
    wpd = null;
    wpdd = null;
  }

}
