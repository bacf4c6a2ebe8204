// 決戦の開催状態
public enum WrestleStatus
{
	/// <summary>
	/// A zero-initialized field reads as INVALID.
	/// </summary>
	INVALID = 0,
	PREPARATION = 1,
	PREREGISTRATION = 2,
	IN_SESSION = 3,
	FINISHED = 4,
}
