/*
 * Ranking reward rows add a rank range to the base war reward, and a version filter returns the
 * rows for one version.
 */
using System.Collections.Generic;

public class ConstWarRankingRewardData : ConstWarRewardData
{
    public int min_rank;
    public int max_rank;

	/// <summary>
	/// This field order is the row layout, and it differs from the base class: min_rank and
	/// max_rank sit between version and the first reward triple, so reordering these calls breaks
	/// reading.
	/// </summary>
	protected override bool RW(DataRW data) {
		id = data.RW_MSU(id);
		version = data.RW_MSU(version);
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
}

public static class ConstWarRankingRewardDataArrayExtension
{
    public static List<ConstWarRewardData> GetRewardsOfVersion(this ConstBaseDataArray<ConstWarRankingRewardData> rewardList, int version)
    {
        var rewards = new List<ConstWarRewardData>();
        // Same scan as the daily list: it starts at slot 1, ends at the first null slot, and skips
        // ids of 0 or below.
        for (var j = 1; j < rewardList.Length; j++)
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
