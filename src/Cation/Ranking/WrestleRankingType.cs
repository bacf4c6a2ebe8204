// 決戦ランキングの並び順 (srt)
public enum WrestleRankingType
{
	WIN_RATE = 0,
	TOTAL_WIN = 1,
	TOTAL_POINT = 2,
}
