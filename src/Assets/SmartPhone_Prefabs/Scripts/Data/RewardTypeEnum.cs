// 報酬の種別（reward_type, DropListData.dt）
// MSG_GENERAL_REWARD_NAME_{00} と SpriteCorrecter.GetReward の番号
public enum RewardTypeEnum
{
	NONE = 0,
	KOBAN = 1,
	CARD = 2,
	ITEM = 3,
	ZENI = 4,
	NYAPO = 5,
	PROP = 6,
	JOINT_SKILL = 7,
	TRAINER = 8,
	LIMIT_BREAK_TRAINER = 9,
	REFINE_TRAINER = 10,
	VILLAGE_AVATAR = 11,
	BACKGROUND_AVATAR = 12,
	TRAINER_RANDOM = 13,
	TRAINER_RANDOM_UNUSED = 14,
	PROP_RANDOM = 15,
	PROP_MULTIPLE = 16,
	VILLAGE_BUILDING = 17,
	REWARD_CARD = 18,

	// 素材選択一覧（MikoList）の表示区分
	TrainingMaterial = TRAINER,
	/// <summary>
	/// TrainingMaterial equals TRAINER (8) and this equals REFINE_TRAINER (10), so one switch
	/// cannot list both names of a pair as separate cases.
	/// </summary>
	SkillUpTrainingMaterial = REFINE_TRAINER,
}
