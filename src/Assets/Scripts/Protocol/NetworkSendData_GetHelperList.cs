/// <summary>
/// Request with no fields for the helper-list protocol, paired with a response holding a HelperData
/// array and the string ct. Both response constructors start the array null and ct as an empty
/// string.
/// </summary>
public class NetworkSendData_GetHelperList : NetworkSendData{
  public NetworkSendData_GetHelperList() {}
  public override E_PROTOCOL GetProtocol() { return E_PROTOCOL.E_PROTOCOL_GET_HELPER_LIST; }
  
}

public class NetworkReceiveData_GetHelperList : NetworkRecieveData{
  public HelperData.NetworkData[] hl;
  public string ct;

  public NetworkReceiveData_GetHelperList() {
    hl = null;
    ct = string.Empty;
  }

  public NetworkReceiveData_GetHelperList( NetworkRecieveData recieveBase ) : base( recieveBase ) {
    hl      = null;
    ct      = string.Empty;
  }
}
