/// <summary>
/// Holds a versioned war reward row with four reward slots, each made of a type, an id and a count.
/// RW reads or writes the fields in one fixed order. GetReward turns a single slot into a
/// DropListData, and GetRewards gathers the filled slots for a given war.
/// </summary>
public class ConstWarRewardData : ConstBaseData
{
	public int version;
	public int reward_type_1;
	public int reward_id_1;
	public int reward_num_1;
	public int reward_type_2;
	public int reward_id_2;
	public int reward_num_2;
	public int reward_type_3;
	public int reward_id_3;
	public int reward_num_3;
	public int reward_type_4;
	public int reward_id_4;
	public int reward_num_4;

	/// <summary>
	/// Fields are read in declaration order, and this sequence is the row layout.
	/// </summary>
	protected override bool RW(DataRW data) {
		id = data.RW_MSU(id);
		version = data.RW_MSU(version);
		reward_type_1 = data.RW_MSU(reward_type_1);
		reward_id_1 = data.RW_MSU(reward_id_1);
		reward_num_1 = data.RW_MSU(reward_num_1);
		reward_type_2 = data.RW_MSU(reward_type_2);
		reward_id_2 = data.RW_MSU(reward_id_2);
		reward_num_2 = data.RW_MSU(reward_num_2);
		reward_type_3 = data.RW_MSU(reward_type_3);
		reward_id_3 = data.RW_MSU(reward_id_3);
		reward_num_3 = data.RW_MSU(reward_num_3);
		reward_type_4 = data.RW_MSU(reward_type_4);
		reward_id_4 = data.RW_MSU(reward_id_4);
		reward_num_4 = data.RW_MSU(reward_num_4);
		return true;
	}

    /// <summary>
    /// Indexes 0 to 3 map to slots 1 to 4. A slot whose type is 0 or below gives null, and so does
    /// any other index.
    /// </summary>
    public DropListData GetReward(int i)
    {
        switch (i)
        {
            case 0:
                if (reward_type_1 > 0)
                {
                    return new DropListData(reward_type_1, reward_id_1, reward_num_1);
                }
                else return null;
            case 1:
                if (reward_type_2 > 0)
                {
                    return new DropListData(reward_type_2, reward_id_2, reward_num_2);
                }
                else return null;
            case 2:
                if (reward_type_3 > 0)
                {
                    return new DropListData(reward_type_3, reward_id_3, reward_num_3);
                }
                else return null;
            case 3:
                if (reward_type_4 > 0)
                {
                    return new DropListData(reward_type_4, reward_id_4, reward_num_4);
                }
                else return null;
            default:
                return null;
        }
    }

    public DropListData[] GetRewards(WarInfoData warInfoData)
    {
        var rewards = new System.Collections.Generic.List<DropListData>();
        // Empty slots are skipped, so the array holds 0 to 4 entries in slot order.
        for (int i = 0; i < 4; i++)
        {
            var r = GetReward(i);
            if (r == null)
            {
                continue;
            }
            // A type 18 slot takes its id from warInfoData.rewardCardId instead of the row's id.
            // warInfoData is dereferenced only when such a slot exists, and because each
            // DropListData is new, the row keeps its own id.
            if (r.dt == 18)
            {
                r.di = warInfoData.rewardCardId;
            }
            rewards.Add(r);
        }
        return rewards.ToArray();
    }
}
