/// <summary>
/// Request with no fields, so only its protocol value identifies it to the server.
/// </summary>
public class NetworkSendData_StartWrestleFever : NetworkSendData
{
    public NetworkSendData_StartWrestleFever()
    {
    }

	// プロトコル取得
	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_START_WRESTLE_FEVER;
	}
}
