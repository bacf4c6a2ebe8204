// 国盗りランキングの並び順 (srt)
public enum WarRankingType
{
	/// <summary>
	/// LEFT and RIGHT alternate, so even values are LEFT and odd values are RIGHT.
	/// </summary>
	TOTAL_POINT_LEFT = 0,
	TOTAL_POINT_RIGHT = 1,
	DAILY_RANKER_LEFT = 2,
	DAILY_RANKER_RIGHT = 3,
}
