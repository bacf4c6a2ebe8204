/// <summary>
/// Holds a ranking row keyed by version and grade, together with its type and its grade_up,
/// grade_remain and grade_down values, plus a lookup that finds the row for one version and grade.
/// </summary>
public class ConstWrestleRankingData : ConstBaseData
{
    public int version;
    public int grade;
    public int type;
    public int grade_up;
    public int grade_remain;
    public int grade_down;

	protected override bool RW(DataRW data) {
		id = data.RW_MSU(id);
		version = data.RW_MSU(version);
		grade = data.RW_MSU(grade);
		type = data.RW_MSU(type);
		grade_up = data.RW_MSU(grade_up);
		grade_remain = data.RW_MSU(grade_remain);
		grade_down = data.RW_MSU(grade_down);
		return true;
	}
}

public static class ConstWrestleRankingDataArrayExtension
{
	public static ConstWrestleRankingData getWrestleRankingDataFromVersionAndGrade(
		this ConstBaseDataArray<ConstWrestleRankingData> wrestleRankingData,
		int ver,
		int grd
	)
	{
		// Unlike the reward scans, this starts at slot 0. It returns the first match, stops at the
		// first null slot, and gives null when nothing matches.
		for (int i = 0; i < wrestleRankingData.Length; i++) {
			if (wrestleRankingData[i] != null) {
				if (wrestleRankingData[i].version == ver && wrestleRankingData[i].grade == grd) {
					return wrestleRankingData[i];
				}
			} else {
				break;
			}
		}
		return null;
	}
}
