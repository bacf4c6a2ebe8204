// 国盗りの連戦状態
public enum WarBattlePlayerStatus
{
	NONE = 0,
	/// <summary>
	/// This is an alias of NONE, so both names compare equal as 0.
	/// </summary>
	NOT_IN_BATTLE = NONE,
	CONSEC_BTL_NOT_STARTED = 1,
	IN_CONSEC_BTL = 2,
	CONSEC_BTL_ENDED = 3,
}
