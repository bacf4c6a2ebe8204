// 国盗りの開催状態
public enum WarStatus
{
	/// <summary>
	/// A zero-initialized field reads as INVALID.
	/// </summary>
	INVALID = 0,
	PREPARATION = 1,
	IN_SESSION = 2,
	FINISHED = 3,
}
