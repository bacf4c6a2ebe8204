/// <summary>
/// Request without fields that only names the war preparation protocol.
/// </summary>
public class NetworkSendData_GetWarPrepData : NetworkSendData
{
    public NetworkSendData_GetWarPrepData()
    {
    }

    public override E_PROTOCOL GetProtocol() { return E_PROTOCOL.E_PROTOCOL_GET_WAR_PREP_DATA; }
}
