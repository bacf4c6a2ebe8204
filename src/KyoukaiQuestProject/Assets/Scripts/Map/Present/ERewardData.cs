// プレゼントの報酬種類 (値は RewardTypeEnum と同じ)
public enum ERewardData
{
	/// <summary>
	/// Each member copies a RewardTypeEnum number, so casting between the two enums keeps the value
	/// and changes only the name, e.g. BUSHO to CARD.
	/// </summary>
	KOBAN = (int)RewardTypeEnum.KOBAN,
	BUSHO = (int)RewardTypeEnum.CARD,
	ZENI = (int)RewardTypeEnum.ZENI,
	POINT = (int)RewardTypeEnum.NYAPO,
	GORON = (int)RewardTypeEnum.PROP,
	MIKO_EXP = (int)RewardTypeEnum.TRAINER,
	MIKO_INITIAL_STATUS = (int)RewardTypeEnum.REFINE_TRAINER,
	MIKO_NEXT_CLASS_POINT = (int)RewardTypeEnum.LIMIT_BREAK_TRAINER,
	MIKO_PRECIOUS_ITEM_GEN_UP = (int)RewardTypeEnum.TRAINER_RANDOM,
	MIKO_NEXT_CLASS = (int)RewardTypeEnum.TRAINER_RANDOM_UNUSED,
}
