/*
 * Defines a war reward row that adds draw_flag to the inherited version and four reward
 * type/id/count slots, plus an extension that filters a loaded table of these rows by version.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConstWarDaimyoWinRewardData : ConstWarRewardData
{
	public int draw_flag;		// RW_MSU
	
	/* ----------------------------------------*/
	/// <summary>
	/// Constructor
	/// Initialize value
	/// </summary>
	/* ----------------------------------------*/
	public ConstWarDaimyoWinRewardData()
	{
	}

	/* ----------------------------------------*/
	/// <summary>
	/// Set data to DataRW
	/// </summary>
	/// <param name="data">Set data</param>
	/* ----------------------------------------*/
	protected override bool RW(DataRW data)
	{
		// The read order is id, version, draw_flag, then the four reward triples, and it must
		// match the stored record layout.
		id = data.RW_MSU( id );
		version = data.RW_MSU( version );		// RW_MSU
		draw_flag = data.RW_MSU( draw_flag );
		reward_type_1 = data.RW_MSU( reward_type_1 );
		reward_id_1 = data.RW_MSU( reward_id_1 );
		reward_num_1 = data.RW_MSU( reward_num_1 );
		reward_type_2 = data.RW_MSU( reward_type_2 );
		reward_id_2 = data.RW_MSU( reward_id_2 );
		reward_num_2 = data.RW_MSU( reward_num_2 );
		reward_type_3 = data.RW_MSU( reward_type_3 );
		reward_id_3 = data.RW_MSU( reward_id_3 );
		reward_num_3 = data.RW_MSU( reward_num_3 );
		reward_type_4 = data.RW_MSU( reward_type_4 );
		reward_id_4 = data.RW_MSU( reward_id_4 );
		reward_num_4 = data.RW_MSU( reward_num_4 );

		return true;
	}
}

public static class ConstWarDaimyoWinRewardDataArrayExtension
{
	public static List<ConstWarRewardData> GetRewardsOfVersion(this ConstBaseDataArray<ConstWarDaimyoWinRewardData> rewardList, int version)
	{
		List<ConstWarRewardData> data = new List<ConstWarRewardData>();
		// The scan starts at index 1, so entry 0 is never returned. The first null entry ends the
		// scan, so rows after a gap are ignored. Rows with id 0 are skipped.
		for (int i=1; i<rewardList.Length; i++)
		{
			if (rewardList[i]==null)
			{
				break;
			}
			if (rewardList[i].id>0 && rewardList[i].version==version)
			{
				data.Add(rewardList[i]);
			}
		}
		return data;
	}
}
