// 国盗り報酬の表示種類
public enum WarRewardType
{
	PLACEMENT,	// 順位
	STREAK,		// 連勝
	OCCUPY,		// 占領
}
