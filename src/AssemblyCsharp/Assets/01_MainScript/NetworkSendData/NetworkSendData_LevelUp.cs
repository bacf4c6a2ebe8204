/// <summary> フォリアレベルアップ【送】 </summary>
public class NetworkSendData_LevelUp : NetworkSendData
{
	/// <summary> 対象の召喚石ID </summary>
	public uint target;
	/// <summary> 上げたレベル数（アソート中は 数を指定、完了はNull） </summary>
	public short[] lvCnt;

	/// <summary> コンストラクタ </summary>
	/// <param name="nTarget">対象の召喚石ID</param>
	/// <param name="levelCount">アップさせるレベル数の配列</param>
	public NetworkSendData_LevelUp( uint nTarget, short[] levelCount )
	{
		this.target = nTarget;
		this.lvCnt = levelCount;
	}

	// プロトコル取得
	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_LEVELUP;
	}
}
