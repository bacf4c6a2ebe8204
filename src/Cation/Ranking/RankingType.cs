// ランキングの種類 (NetworkSendData_GetRankingData.rt、ランキングバナーのID)
public enum RankingType
{
	/// <summary>
	/// Values start at 1, so 0 matches no ranking type.
	/// </summary>
	DAIMYO_RELATION = 1,
	MOCK = 2,
	WRESTLE = 3,
	WAR = 4,
}
