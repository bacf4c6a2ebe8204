// 巫女の供物の種類 (GameData.refineTrainerData[値-1])
public enum RefineTrainerType
{
	NONE = 0,
	UNCOMMON = 1,
	RARE = 2,
	SUPERRARE = 3,
	/// <summary>
	/// NUM is 4, which counts NONE along with the three kinds.
	/// </summary>
	NUM,
}
