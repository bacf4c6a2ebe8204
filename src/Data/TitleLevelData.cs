/// <summary>
/// Holds one title level row: its title type, level, the value required to reach it, and up to
/// three rewards in three parallel arrays, where index i of rewardTypes, rewardIds and
/// rewardQuantities describes the same reward.
/// </summary>
public class TitleLevelData
{
	public int id { get; private set; }
	public int type { get; private set; }
	public int level { get; set; }
	public int requiredValue { get; private set; }
	public int[] rewardTypes { get; private set; }
	public int[] rewardIds { get; private set; }
	public int[] rewardQuantities { get; private set; }

	public TitleLevelData()
	{
		int zero = 0;
		id = zero;
		type = zero;
		level = zero;
		requiredValue = zero;
		rewardTypes = new int[3];
		rewardIds = new int[3];
		rewardQuantities = new int[3];
	}

	public TitleLevelData(ConstTitleLevelData data)
	{
		id = data.id;
		type = data.title_type;
		level = data.level;
		requiredValue = data.req;
		// The numbered columns 1 to 3 of the source row map to indices 0 to 2.
		rewardTypes = new int[]
		{
			data.reward_type_1,
			data.reward_type_2,
			data.reward_type_3
		};
		rewardIds = new int[]
		{
			data.reward_id_1,
			data.reward_id_2,
			data.reward_id_3
		};
		rewardQuantities = new int[]
		{
			data.reward_num_1,
			data.reward_num_2,
			data.reward_num_3
		};
	}
}
