/// <summary>
/// Request without fields that only names the wrestle entry protocol.
/// </summary>
public class NetworkSendData_GetWrestleEntryData : NetworkSendData
{
  public NetworkSendData_GetWrestleEntryData()
  {
  }

  public override E_PROTOCOL GetProtocol() { return E_PROTOCOL.E_PROTOCOL_GET_WRESTLE_ENTRY_DATA; }
}
