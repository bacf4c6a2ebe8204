/*
 * Master-data row for a shrine dungeon boss: which dungeon and NPC it belongs to, its type, its
 * story flags, its scout and reward chances in 1/10000 and its reward. RW reads and writes all ten
 * fields in a fixed order. The extension method lets foreach walk a ConstBaseDataArray of these
 * rows.
 */
using UnityEngine;
using System.Collections.Generic;
//
// 神社ダンジョンのボス（一言セリフ・スカウト・報酬）
[System.Serializable]
public class ConstShrineBossData : ConstBaseData
{
	public int			nDungeonId;			// ConstRequestDungeonData id
	public int			nShrineNpcDataId;	// ConstShrineNpcData id
	public int			type;				// 1:報酬 2:スカウト（協力武将）
	/// <summary>
	/// The flags combine, so 5 means the appearance and victory lines.
	/// </summary>
	public int			storyBit;			// 一言セリフ 1:登場 2:乱入 4:勝利 8:撤退
	public int			nScoutProb;			// スカウト確率 (1/10000)
	public int			nRewardProb;		// 報酬確率 (1/10000)
	public int			nRewardType;		// RewardTypeEnum
	public int			nRewardId;
	public int			nRewardNum;

	public ConstShrineBossData()
	{
		id = 0;
		nDungeonId = 0;
		nShrineNpcDataId = 0;
		type = 0;
		storyBit = 0;
		nScoutProb = 0;
		nRewardProb = 0;
		nRewardType = 0;
		nRewardId = 0;
		nRewardNum = 0;
	}

	protected override bool RW(DataRW data)
	{
		// The calls run in declaration order, which must match the record layout.
		id = data.RW_MSU(id);
		nDungeonId = data.RW_MSU(nDungeonId);
		nShrineNpcDataId = data.RW_MSU(nShrineNpcDataId);
		type = data.RW_MSU(type);
		storyBit = data.RW_MSU(storyBit);
		nScoutProb = data.RW_MSU(nScoutProb);
		nRewardProb = data.RW_MSU(nRewardProb);
		nRewardType = data.RW_MSU(nRewardType);
		nRewardId = data.RW_MSU(nRewardId);
		nRewardNum = data.RW_MSU(nRewardNum);

		return true;
	}
}

public static class ConstShrineBossDataArrayExtension
{
	// foreach 用（存在するデータだけを id 順に返す）
	public static IEnumerator<ConstShrineBossData> GetEnumerator(this ConstBaseDataArray<ConstShrineBossData> shrineBossList)
	{
		// Starts at index 1 and skips null slots, so rows come out in index order.
		for (int i = 1; i < shrineBossList.Length; ++i)
		{
			if (shrineBossList[i] != null)
			{
				yield return shrineBossList[i];
			}
		}
	}
}
