/// <summary> スキル習得【送】 </summary>
public class NetworkSendData_LearnSkill : NetworkSendData
{
	// 対象の召喚石ID
	public uint target;
	// 新しいスキル
	public int[] n_sk;
	// 習得前スキル
	public int[] o_sk;

	/// <summary> コンストラクタ </summary>
	/// <param name="nTarget">対象の召喚石ID</param>
	/// <param name="newSkills">新規取得スキルの配列</param>
	/// <param name="oldSkills">スキル継承を行わなかった場合、現在の計算習得スキルの配列</param>
	public NetworkSendData_LearnSkill( uint nTarget, int[] newSkills, int[] oldSkills )
	{
		this.target = nTarget;
		this.n_sk = newSkills;
		this.o_sk = oldSkills;
	}

	// プロトコル取得
	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_LEARNSKILL;
	}
}
