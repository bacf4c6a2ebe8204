// 全特性のビット（ConstSkillBaseData.nReinforceProperty がこれ以上なら特性の制約なし）
public partial class CardData
{
	/// <summary>
	/// Sets the lowest MAX_PROPERTY bits; a value of 5 would give 31.
	/// </summary>
	public const int PROPERTY_MASK = (1 << MAX_PROPERTY) - 1;
}
