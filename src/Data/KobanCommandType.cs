// 小判で行う操作 (KobanCommandData.nId / ClientData.nCid). Pinned by the ids the scripts ask GetKobanCommand for:
// 2 ShrineBattle, 3 SkillUpMain, 4 SkillTransferMain, 11/12 Village (builder, finish now), 23 CationWrestleController (fever gauge, unnamed).
public enum KobanCommandType
{
	LOTTERY = 1,
	DUNGEON_CONTINUE = 2,
	SKILL_LEVELUP = 3,
	SKILL_TEACH = 4,
	LIMIT_BREAK = 5,
	INCREASE_CARD_LIMIT = 6,
	SCOUT_FEED = 7,
	REFINE_TRAINER_UNCOMMON = 8,
	REFINE_TRAINER_RARE = 9,
	REFINE_TRAINER_SUPERRARE = 10,
	INCREASE_BUILD_CAT = 11,
	FINISH_BUILD = 12,
	RECOVER_FOOD = 13,
	BUILDING_FIRE = 14,
	BUILDING_EARTH = 15,
	BUILDING_WIND = 16,
	BUILDING_WATER = 17,
	BUILDING_SKY = 18,
	BUILDING_ZENI = 19,
	BUILDING_NP = 20,
	WRESTLE_STEW = 21,
	WAR_RICEBALL = 22,
}
