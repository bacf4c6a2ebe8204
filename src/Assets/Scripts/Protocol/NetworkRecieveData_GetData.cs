/// <summary>
/// Receive record holding one GameData.NetworkData; both constructors start it null, and one first
/// copies a base record.
/// </summary>
public class NetworkRecieveData_GetData : NetworkRecieveData{
  public GameData.NetworkData gd;

  public NetworkRecieveData_GetData() {
    gd = null;
  }

  public NetworkRecieveData_GetData( NetworkRecieveData recieveBase ) : base( recieveBase ) {
    gd     = null;
  }
}
