/// <summary>
/// Request with no payload for the menu-data protocol, and a response of four int fields. Each
/// response constructor zeroes all four, and one first copies the given base record.
/// </summary>
public class NetworkSendData_GetMenuData : NetworkSendData{
  public NetworkSendData_GetMenuData() {}
  public override E_PROTOCOL GetProtocol() { return E_PROTOCOL.E_PROTOCOL_GET_MENU_DATA; }
}

public class NetworkRecieveData_GetMenuData : NetworkRecieveData{

  public int ann;
  public int prsn;
  public int msn;
  public int nwf;

  public NetworkRecieveData_GetMenuData() {
    ann = 0;
    prsn = 0;
    msn = 0;
    nwf = 0;
  }

  public NetworkRecieveData_GetMenuData( NetworkRecieveData recieveBase ) : base( recieveBase ) {
    ann     = 0;
    prsn    = 0;
    msn     = 0;
    nwf     = 0;
  }
}
