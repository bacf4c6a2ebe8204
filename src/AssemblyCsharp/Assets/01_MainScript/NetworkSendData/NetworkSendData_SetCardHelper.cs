// ヘルパー フォリア設定
public class NetworkSendData_SetCardHelper : NetworkSendData
{
	// ヘルパー指定フォリアのuid
	public uint uid;

	/// <summary>
	/// Keeps the given uid as-is; the constructor does no validation or lookup.
	/// </summary>
	public NetworkSendData_SetCardHelper(uint uid)
	{
		this.uid = uid;
	}

	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_SET_CARD_HELPER;
	}
}
