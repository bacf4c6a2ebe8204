/*
 * Filters daily war ranking reward rows by version and returns the matches typed as the base war
 * reward row.
 */
using System.Collections.Generic;

public class ConstWarDailyRankingRewardData : ConstWarRewardData
{
}

public static class ConstWarRewardDataArrayExtension
{
	public static List<ConstWarRewardData> GetRewardsOfVersion(
		this ConstBaseDataArray<ConstWarDailyRankingRewardData> rewardList,
		int version
	)
	{
		var rewards = new List<ConstWarRewardData>();
		// Starts at slot 1, stops at the first null slot, and skips rows whose id is 0 or below.
		for (var j = (int) 1; j < rewardList.Length; j++) {
		if (rewardList[j]== null){
			break;
		}
			if (rewardList[j].id > 0 && rewardList[j].version == version) {
				rewards.Add(rewardList[j]);
			}
		}
		return rewards;
	}
}
