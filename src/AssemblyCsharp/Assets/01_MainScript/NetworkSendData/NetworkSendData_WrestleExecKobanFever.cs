/// <summary>
/// Request with no fields, identified only by its wrestle koban fever protocol.
/// </summary>
public class NetworkSendData_WrestleExecKobanFever : NetworkSendData
{
	public NetworkSendData_WrestleExecKobanFever()
	{
	}

	// プロトコル取得
	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_WRESTLE_EXEC_KOBAN_FEVER;
	}
}
