// 決戦の日程 (1..3 は WrestlePlayerData.registeredPhase の bit)
public enum WrestlePhase
{
	PHASE_PREREGISTRATION = 0,
	PHASE_FIRST_DAY = 1,
	PHASE_SECOND_DAY = 2,
	PHASE_FINAL_DAY = 3,
}
