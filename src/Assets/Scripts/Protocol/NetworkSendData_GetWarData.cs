/// <summary>
/// Request without fields that only names the war-data protocol.
/// </summary>
public class NetworkSendData_GetWarData : NetworkSendData
{
  public NetworkSendData_GetWarData()
  {
  }

  public override E_PROTOCOL GetProtocol() { return E_PROTOCOL.E_PROTOCOL_GET_WAR_DATA; }
}
