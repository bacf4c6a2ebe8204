// ドロップ種別（DropListData.dt, 値は RewardTypeEnum と同じ）
public enum DROP_TYPE
{
	COIN = 1,						// 小判 (KOBAN)
	CHEST = 3,						// アイテム (ITEM)
	STORY = 4,						// 銭 (ZENI)
	STORY_GLOBAL = 5,				// にゃポ (NYAPO)
	RESEARCH_CARD = 6,				// 属性石 (PROP)
	SKILL = 7,						// 連携スキル (JOINT_SKILL)
	ENHANCE_POINT = 8,				// 巫女 (TRAINER)
	EQUIP_EXP = 10,					// 精錬巫女 (REFINE_TRAINER)
	VILLAGE_FURNITURE_AVATAR = 11,	// 村の施設 (VILLAGE_AVATAR)
	VILLAGE_BG = 12,				// 村の背景 (BACKGROUND_AVATAR)
	RES_CARD_SMALL = 13,			// ランダム巫女 (TRAINER_RANDOM)
	RES_CARD_BIG = 14,				// (TRAINER_RANDOM_UNUSED)
}
