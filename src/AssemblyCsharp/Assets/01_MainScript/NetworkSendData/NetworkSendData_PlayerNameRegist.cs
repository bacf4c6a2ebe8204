/// <summary> プレイヤーネーム登録【送】 </summary>
public class NetworkSendData_PlayerNameRegist : NetworkSendData
{
	// 再配布用コード
	public int publish_code;
	// 再配布用ユニークID
	public string publish_session;
	// ネーム
	public string name;

	/// <summary>
	/// Comment text sent with the name, taken from the comment parameter.
	/// </summary>
	public string cmt;

	/// <summary> コンストラクタ </summary>
	/// <param name="name">決定したプレイヤー名</param>
	public NetworkSendData_PlayerNameRegist( int publish_code, string publish_session, string name, string comment )
	{
		// Each argument is stored unchanged, and no length or null check is made here.
		this.publish_code = publish_code;
		this.publish_session = publish_session;
		this.name = name;
		this.cmt = comment;
	}

	// プロトコル取得
	public override E_PROTOCOL GetProtocol()
	{
        // Uses the player registration protocol.
        return E_PROTOCOL.E_PROTOCOL_REGIST_PLAYER;
	}
}
