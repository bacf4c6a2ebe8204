/// <summary>
/// Request with no fields, identified only by its war clear-streak protocol.
/// </summary>
public class NetworkSendData_WarClearStreak : NetworkSendData
{
	public NetworkSendData_WarClearStreak()
	{
	}

	// プロトコル取得
	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_WAR_CLEAR_STREAK;
	}
}
