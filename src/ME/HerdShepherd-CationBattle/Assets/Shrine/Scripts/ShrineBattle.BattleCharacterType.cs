// 武将の種別（ConstShrineNpcData.nTypeId）
public partial class ShrineBattle
{
	/// <summary>
	/// Plain int constants rather than an enum, so they compare with nTypeId without casting.
	/// </summary>
	public static class BATTLE_CHARACTER_TYPE
	{
		public const int LEADERS = 1;	// 大将
	}
}
