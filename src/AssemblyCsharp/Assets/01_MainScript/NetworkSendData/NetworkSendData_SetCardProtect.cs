// フォリア 保護状態設定
public class NetworkSendData_SetCardProtect : NetworkSendData
{
    // 対象フォリアのuid
    public uint uid;
    // 保護
    public bool protect;

    /// <summary>
    /// Both values are stored unchanged; protect carries the requested state, true or false, rather
    /// than a toggle.
    /// </summary>
    public NetworkSendData_SetCardProtect( uint uid, bool protect )
    {
        this.uid = uid;
        this.protect = protect;
    }

	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_SET_CARD_PROTECT;
	}
}
