/// <summary>
/// Sends a shrine detail id and a one-byte clear value, both stored exactly as the caller passes
/// them, under the shrine result protocol.
/// </summary>
public class NetworkSendData_SaveShrineResult : NetworkSendData
{
	public int rid;             // 挑戦する験のID
	public byte cl;             // 験をクリアし獲得したフラグ valをエンコードしてデータ短縮

	// コンストラクタ
	public NetworkSendData_SaveShrineResult( int requestDetailId, byte isClear )
	{
		this.rid = requestDetailId;
		this.cl = isClear;
	}

	// プロトコル取得
	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_SAVESHRINERESULT;
	}
}
