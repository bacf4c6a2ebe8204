/// <summary>
/// Request without fields that only names the mock setup protocol.
/// </summary>
public class NetworkSendData_GetMockSetupData : NetworkSendData
{
  public NetworkSendData_GetMockSetupData()
  {
  }

  public override E_PROTOCOL GetProtocol() { return E_PROTOCOL.E_PROTOCOL_GET_MOCK_SETUP_DATA; }
}
