// 国盗りの戦線 (0は未参加)
public enum WarLane
{
	LANE_1 = 1,
	LANE_2 = 2,
	LANE_3 = 3,
}
