/*
 * Holds one leveled skill row that points at a base skill through nSkillBaseId and carries three
 * effect groups. RW passes each field through a DataRW in declaration order. An extension method
 * on the loaded array finds the row for a base id and level.
 */
using UnityEngine;

[System.Serializable]
public class ConstSkillData : ConstBaseData
{
	public byte		nHiddenFlag;
	public int		nSkillBaseId;
	public byte		nLevel;
	public short	nWeight;
	public byte		nTargetTypeIndex;
	public byte		nActiveRate;
	public short	nRegistFixValue;
	public byte		nEffectTerm;
	/// <summary>
	/// Three effect groups, each made of an id, a type, a main value and a sub value, handled in
	/// that order per group.
	/// </summary>
	public int		nEffectId1;
	public int		nEffectType1;
	public short	nEffectDataMain1;
	public short	nEffectDataSub1;
	public int		nEffectId2;
	public int		nEffectType2;
	public short	nEffectDataMain2;
	public short	nEffectDataSub2;
	public int		nEffectId3;
	public int		nEffectType3;
	public short	nEffectDataMain3;
	public short	nEffectDataSub3;
	public int nPropReward;
	public int		nMenace;
	public int		nSortOrder;

	public ConstSkillData()
	{
		nHiddenFlag = 0;
		nSkillBaseId = 0;
		nLevel = 0;
		nWeight = 0;
		nTargetTypeIndex = 0;
		nActiveRate = 0;
		nRegistFixValue = 0;
		nEffectTerm = 0;
		nEffectId1 = 0;
		nEffectType1 = 0;
		nEffectDataMain1 = 0;
		nEffectDataSub1 = 0;
		nEffectId2 = 0;
		nEffectType2 = 0;
		nEffectDataMain2 = 0;
		nEffectDataSub2 = 0;
		nEffectId3 = 0;
		nEffectType3 = 0;
		nEffectDataMain3 = 0;
		nEffectDataSub3 = 0;
		nPropReward = 0;
		nMenace = 0;
		nSortOrder = 0;
	}

	protected override bool RW(DataRW data)
	{
		id = (int)data.RW_MS((uint)id);
		nHiddenFlag = data.RW_MS(nHiddenFlag);
		nSkillBaseId = data.RW_MSU(nSkillBaseId);
		nLevel = data.RW_MS(nLevel);
		nWeight = data.RW_MS(nWeight);
		nTargetTypeIndex = data.RW_MS(nTargetTypeIndex);
		nActiveRate = data.RW_MS(nActiveRate);
		nRegistFixValue = data.RW_MS(nRegistFixValue);
		nEffectTerm = data.RW_MS(nEffectTerm);
		nEffectId1 = data.RW_MSU(nEffectId1);
		nEffectType1 = data.RW_MSU(nEffectType1);
		nEffectDataMain1 = data.RW_MS(nEffectDataMain1);
		nEffectDataSub1 = data.RW_MS(nEffectDataSub1);
		nEffectId2 = data.RW_MSU(nEffectId2);
		nEffectType2 = data.RW_MSU(nEffectType2);
		nEffectDataMain2 = data.RW_MS(nEffectDataMain2);
		nEffectDataSub2 = data.RW_MS(nEffectDataSub2);
		nEffectId3 = data.RW_MSU(nEffectId3);
		nEffectType3 = data.RW_MSU(nEffectType3);
		nEffectDataMain3 = data.RW_MS(nEffectDataMain3);
		nEffectDataSub3 = data.RW_MS(nEffectDataSub3);
		nPropReward = data.RW_MSU(nPropReward);
		nMenace = data.RW_MSU(nMenace);
		nSortOrder = data.RW_MSU(nSortOrder);

		return true;
	}
}

public static class ConstSkillDataDataArrayExtension
{
	/// <summary>
	/// Returns the first matching row in array order. An lv above 0 needs an exact nLevel match; an
	/// lv of 0 or below accepts any level. With rows (base 10, level 1) and (base 10, level 2), lv
	/// 2 returns the second and lv 0 the first. Because nLevel is a byte, an lv above 255 never
	/// matches.
	/// </summary>
	public static ConstSkillData getSkillDataFromBaseAndLevel(this ConstBaseDataArray<ConstSkillData> skillDataList, int baseId, int lv)
	{
		for (int i = 0; i < skillDataList.Length; ++i)
		{
			// A null slot ends the search with null, so rows after it are never examined.
			if (skillDataList[i] == null)
			{
				return null;
			}
			if (lv > 0)
			{
				if (skillDataList[i].nSkillBaseId == baseId && skillDataList[i].nLevel == lv)
				{
					return skillDataList[i];
				}
			}
			else
			{
				if (skillDataList[i].nSkillBaseId == baseId)
				{
					return skillDataList[i];
				}
			}
		}
		return null;
	}
}
