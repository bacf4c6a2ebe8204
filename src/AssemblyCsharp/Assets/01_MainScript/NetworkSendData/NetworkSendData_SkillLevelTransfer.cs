/// <summary> スキルレベル継承【送】 </summary>
public class NetworkSendData_SkillLevelTransfer : NetworkSendData
{
	/// <summary> 小判を使用するか </summary>
	public byte kb;
	/// <summary> 継承されるフォリアのuid </summary>
	public uint tg;
	/// <summary> アシストさせるフォリアのuid </summary>
	public uint mt;
	/// <summary> 継承スキルのスキルID </summary>
	public int sk;
	/// <summary> 継承スキルIDに上書きする際のスキル情報を持つ配列インデックス </summary>
	public byte idx;
	/// <summary> アシストさせるサポートフォリアのuid </summary>
	public uint[] sc;
	/// <summary> 対象のトレーナーカード </summary>
	public int[] rt;
	/// <summary> スキル所得の成功確率（１００であれば１００％  ０であれば０％） </summary>
	public int rp;

	E_PROTOCOL protocol;

	/// <summary> コンストラクタ </summary>
	/// <param name="useKoban">小判を使用するか</param>
	/// <param name="target">継承されるフォリアのuid</param>
	/// <param name="material">アシストさせるフォリアのuid</param>
	/// <param name="skillId">継承するスキルのスキルID</param>
	/// <param name="skillIndex">継承するスキルIDに上書きする際の、配列インデックス</param>
	/// <param name="supportCards">アシストさせるサポートフォリアのuid</param>
	/// <param name="trainerCards">対象のトレーナーカード</param>
	/// <param name="prob">スキル所得の成功確率（１００なら100％）</param>
	/// <param name="isLevelUp">レベルアップか（false:コイン継承）</param>
	public NetworkSendData_SkillLevelTransfer(bool useKoban, uint target, uint material, int skillId, byte skillIndex, uint[] supportCards, int[] trainerCards, int prob, bool isLevelUp)
    {
		this.kb = useKoban ? (byte)1:(byte)0;
		this.tg = target;
		this.mt = material;
		this.sk = skillId;
		this.idx = skillIndex;
		this.sc = supportCards;
		this.rt = trainerCards;
		this.rp = prob;
		this.protocol = isLevelUp ? E_PROTOCOL.E_PROTOCOL_SKILL_LEVELUP : E_PROTOCOL.E_PROTOCOL_SKILL_COINTRANS;
    }

	// プロトコル取得
	public override E_PROTOCOL GetProtocol()
	{
		return protocol;
	}
}
