/// <summary>
/// Request without fields that only names the wrestle registration protocol.
/// </summary>
public class NetworkSendData_GetWrestleRegistData : NetworkSendData
{
    public NetworkSendData_GetWrestleRegistData()
    {
    }

    public override E_PROTOCOL GetProtocol() { return E_PROTOCOL.E_PROTOCOL_GET_WRESTLE_REGIST_DATA; }
}
