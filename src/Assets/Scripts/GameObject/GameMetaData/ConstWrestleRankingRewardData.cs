/*
 * Wrestle ranking reward rows add a grade and a rank range to four reward slots. RW fixes the
 * field order, and getReward and getRewards turn the slots into DropListData for a given wrestle.
 * getRewardsOfVersion picks one version's rows from the table.
 */
using System.Collections.Generic;

public class ConstWrestleRankingRewardData : ConstBaseData
{
    public int version;
    public int grade;
    public int min_rank;
    public int max_rank;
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
	/// Field order is the row layout: grade, min_rank and max_rank come after version and before
	/// the reward triples.
	/// </summary>
	protected override bool RW(DataRW data) {
		id = data.RW_MSU(id);
		version = data.RW_MSU(version);
		grade = data.RW_MSU(grade);
		min_rank = data.RW_MSU(min_rank);
		max_rank = data.RW_MSU(max_rank);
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
    /// Indexes 0 to 3 pick slots 1 to 4. A type of 0 or below, or an index outside that range,
    /// gives null, which getRewards treats as an empty slot.
    /// </summary>
    public DropListData getReward(int i)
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

    public DropListData[] getRewards(WrestleInfoData wrestleInfoData)
    {
        List<DropListData> rewards = new System.Collections.Generic.List<DropListData>();
        for (int i = 0; i < 4; i++)
        {
            DropListData r = getReward(i);
            if (r == null)
            {
                continue;
            }

            // A type 18 slot takes its id from wrestleInfoData.rewardCardId, so that argument is
            // dereferenced only when such a slot is present. Setting di changes only the new
            // DropListData, and the row's int fields stay untouched.
            if (r.dt == 18)
            {
                r.di = wrestleInfoData.rewardCardId;
            }
            rewards.Add(r);
        }

        return rewards.ToArray();
    }
}

public static class ConstWrestleRankingRewardDataArrayExtension
{
    public static List<ConstWrestleRankingRewardData> getRewardsOfVersion(this ConstBaseDataArray<ConstWrestleRankingRewardData> rewardList, int version)
    {
        var rewards = new List<ConstWrestleRankingRewardData>();
        // Starts at slot 1, stops at the first null slot, and skips ids of 0 or below. Unlike the
        // war variants, it keeps the wrestle row type, so grade and the rank range stay reachable.
        for (int j = 1; j < rewardList.Length; j++)
        {
            if (rewardList[j] == null)
            {
                break;
            }

            if (rewardList[j].id > 0 && rewardList[j].version == version)
            {
                rewards.Add(rewardList[j]);
            }
        }
        return rewards;
    }
}
