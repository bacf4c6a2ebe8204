// 決戦の番付の昇降方式 (ConstWrestleRankingData.type)
public enum WrestleGradeType
{
	Rank = 0,	// 順位で昇降
	Point = 1,	// 点数で昇降
}
