/// <summary>
/// Request without fields that only names the wrestle setup protocol.
/// </summary>
public class NetworkSendData_GetWrestleSetupData : NetworkSendData
{
    public NetworkSendData_GetWrestleSetupData()
    {
    }

    public override E_PROTOCOL GetProtocol() { return E_PROTOCOL.E_PROTOCOL_GET_WRESTLE_SETUP_DATA; }
}
