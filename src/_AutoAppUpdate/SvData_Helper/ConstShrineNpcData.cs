/*
 * Holds one NPC row for the shrine battle and adds static queries over the shared
 * ConstData.Instance.shrineNpcData array. RW passes each field through a DataRW in declaration
 * order and keeps the returned value. The static helpers scan the whole array and skip null slots.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ConstShrineNpcData : ConstBaseData
{
	public int			nNpcDataId;
	public int			nBattlePatternType;
	public int			nLimitBreakParam;
	public int			nMaxHp;
	public int			nAlgo;
	public int			nAlgoParam1;
	public int			nAlgoParam2;
	public int			nTypeId;
	public int			nGroupId;

	public ConstShrineNpcData()
	{
		id = 0;
		nNpcDataId = 0;
		nBattlePatternType = 0;
		nLimitBreakParam = 0;
		nMaxHp = 0;
		nAlgo = 0;
		nAlgoParam1 = 0;
		nAlgoParam2 = 0;
		nTypeId = 0;
		nGroupId = 0;
	}

	protected override bool RW(DataRW data)
	{
		id = data.RW_MSU(id);
		nNpcDataId = data.RW_MSU(nNpcDataId);
		nBattlePatternType = data.RW_MSU(nBattlePatternType);
		nLimitBreakParam = data.RW_MSU(nLimitBreakParam);
		nMaxHp = data.RW_MSU(nMaxHp);
		nAlgo = data.RW_MSU(nAlgo);
		nAlgoParam1 = data.RW_MSU(nAlgoParam1);
		nAlgoParam2 = data.RW_MSU(nAlgoParam2);
		nTypeId = data.RW_MSU(nTypeId);
		nGroupId = data.RW_MSU(nGroupId);

		return true;
	}

	/// <summary>
	/// Counts only non-null slots, so the result can be smaller than Length: an array of [row,
	/// null, row] gives 2.
	/// </summary>
	public static int validDataCount()
	{
		int count = 0;
		for (int i = 0; i < ConstData.Instance.shrineNpcData.Length; ++i)
		{
			ConstShrineNpcData data = ConstData.Instance.shrineNpcData[i];
			if (data != null)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Returns a new list of leader-type rows in array order; grp 0 turns off the group filter, and
	/// any other grp keeps only rows whose nGroupId equals it. With leaders in groups 3 and 5, grp
	/// 3 returns one row and grp 0 returns both.
	/// </summary>
	public static List<ConstShrineNpcData> getLeaderTypeShrineNpcData(int grp)
	{
		List<ConstShrineNpcData> dataList = new List<ConstShrineNpcData>();

		for (int i = 0; i < ConstData.Instance.shrineNpcData.Length; ++i)
		{
			var data = ConstData.Instance.shrineNpcData[i];
			
			if (data == null)
			{
				continue;
			}

			if (data.nTypeId == ShrineBattle.BATTLE_CHARACTER_TYPE.LEADERS)
			{
				if (grp != 0)
				{
					if (grp != data.nGroupId)
					{
						continue;
					}
				}

				dataList.Add(data);
			}
		}

		return dataList;
	}

	public bool isLeaderType()
	{
		return nTypeId == ShrineBattle.BATTLE_CHARACTER_TYPE.LEADERS;
	}
}
