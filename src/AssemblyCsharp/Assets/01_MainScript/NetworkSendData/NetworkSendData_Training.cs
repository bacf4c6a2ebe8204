/// <summary> 訓練【送】 </summary>
public class NetworkSendData_Training : NetworkSendData
{

	//! 対象の召喚石ID
	public ulong target;
	//! 素材にする召喚石のUID
	public ulong[] materials;
	//! 溜める経験値
	public int exp;

	/// <summary> コンストラクタ </summary>
	/// <param name="nTarget">対象の召喚石ID</param>
	/// <param name="arMaterials">使用素材配列</param>
	/// <param name="nExp">溜める経験値</param>
	public NetworkSendData_Training( ulong nTarget, ulong[] arMaterials, int nExp )
	{
		this.target = nTarget;
		this.materials = arMaterials;
		this.exp = nExp;
	}

	// プロトコル取得
	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_TRAINING;
	}
}
