/*
 * Holds one row of 33 integer values, each passed through RW_MSU in declaration order after the
 * id. The class only stores these values; any meaning comes from the code that reads the fields.
 * The trailing comment on each field gives its column label, which does not always match the field
 * name, as prop_same and prop_diff show.
 */
using UnityEngine;
//
// スキルラインナップ確率
[System.Serializable]
public class ConstSkillRefineProbabilityData : ConstBaseData
{
	/// <summary>
	/// Five level fields, followed by seven fields running from common to ultrarare.
	/// </summary>
	public int		skill_lv_1;	// ALLTYPES_1
	public int		skill_lv_2;	// ALLTYPES_2
	public int		skill_lv_3;	// ALLTYPES_3
	public int		skill_lv_4;	// ALLTYPES_4
	public int		skill_lv_5;	// ALLTYPES_5
	public int		common;	// COMMON
	public int		uncommon;	// UNCOMMON
	public int		rare;	// RARE
	public int		superrare;	// SUPERRARE
	public int		treasure;	// TREASURE
	public int		honor;	// HONOR
	public int		ultrarare;	// ULTRARARE
	/// <summary>
	/// Four fields that RW handles in this order right after ultrarare.
	/// </summary>
	public int		like;	// LIKE
	public int		dislike;	// DISLIKE
	public int		parent_spouse;	// PARENT_SPOUSE
	public int		sibling;	// SIBLING
	public int		prop_same;	// CONVERSION_80000
	public int		prop_diff;	// CONVERSION_20000
	public int		support_common;	// SUPPORT_COMMON
	public int		support_uncommon;	// SUPPORT_UNCOMMON
	/// <summary>
	/// Named support_rare_ with a trailing underscore; RW and the constructor use that exact name,
	/// so any reference must too.
	/// </summary>
	public int		support_rare_;	// SUPPORT_RARE
	public int		support_superrare;	// SUPPORT_SUPERRARE
	public int		support_treasure;	// SUPPORT_TREASURE
	public int		support_honor;	// SUPPORT_HONOR
	public int		support_ultrarare;	// SUPPORT_ULTRARARE
	/// <summary>
	/// The doubled support_ prefix is part of the field name; these five follow the seven support
	/// fields in RW.
	/// </summary>
	public int		support_support_skill_lv_1;	// SUPPORT_ALLTYPES_1
	public int		support_support_skill_lv_2;	// SUPPORT_ALLTYPES_2
	public int		support_support_skill_lv_3;	// SUPPORT_ALLTYPES_3
	public int		support_support_skill_lv_4;	// SUPPORT_ALLTYPES_4
	public int		support_support_skill_lv_5;	// SUPPORT_ALLTYPES_5
	/// <summary>
	/// The last three fields RW handles; a new field belongs after these only if its call is also
	/// appended at the end of RW.
	/// </summary>
	public int		refine_trainer_uncommon;	// REFINE_TRAINER_UNCOMMON
	public int		refine_trainer_rare;	// REFINE_TRAINER_RARE
	public int		refine_trainer_superrare;	// REFINE_TRAINER_SUPERRARE

	/// <summary>
	/// Zeroes every field so an instance is fully defined before RW runs.
	/// </summary>
	public ConstSkillRefineProbabilityData()
	{
		skill_lv_1 = 0;
		skill_lv_2 = 0;
		skill_lv_3 = 0;
		skill_lv_4 = 0;
		skill_lv_5 = 0;
		common = 0;
		uncommon = 0;
		rare = 0;
		superrare = 0;
		treasure = 0;
		honor = 0;
		ultrarare = 0;
		like = 0;
		dislike = 0;
		parent_spouse = 0;
		sibling = 0;
		prop_same = 0;
		prop_diff = 0;
		support_common = 0;
		support_uncommon = 0;
		support_rare_ = 0;
		support_superrare = 0;
		support_treasure = 0;
		support_honor = 0;
		support_ultrarare = 0;
		support_support_skill_lv_1 = 0;
		support_support_skill_lv_2 = 0;
		support_support_skill_lv_3 = 0;
		support_support_skill_lv_4 = 0;
		support_support_skill_lv_5 = 0;
		refine_trainer_uncommon = 0;
		refine_trainer_rare = 0;
		refine_trainer_superrare = 0;
	}

	/// <summary>
	/// The id goes straight through RW_MSU as an int, unlike the sibling tables that pass id
	/// through the uint overload of RW_MS. The remaining 33 calls follow declaration order, so
	/// field order and call order must change together.
	/// </summary>
	protected override bool RW(DataRW data)
	{
		id = data.RW_MSU(id);
		skill_lv_1 = data.RW_MSU(skill_lv_1);
		skill_lv_2 = data.RW_MSU(skill_lv_2);
		skill_lv_3 = data.RW_MSU(skill_lv_3);
		skill_lv_4 = data.RW_MSU(skill_lv_4);
		skill_lv_5 = data.RW_MSU(skill_lv_5);
		common = data.RW_MSU(common);
		uncommon = data.RW_MSU(uncommon);
		rare = data.RW_MSU(rare);
		superrare = data.RW_MSU(superrare);
		treasure = data.RW_MSU(treasure);
		honor = data.RW_MSU(honor);
		ultrarare = data.RW_MSU(ultrarare);
		like = data.RW_MSU(like);
		dislike = data.RW_MSU(dislike);
		parent_spouse = data.RW_MSU(parent_spouse);
		sibling = data.RW_MSU(sibling);
		prop_same = data.RW_MSU(prop_same);
		prop_diff = data.RW_MSU(prop_diff);
		support_common = data.RW_MSU(support_common);
		support_uncommon = data.RW_MSU(support_uncommon);
		support_rare_ = data.RW_MSU(support_rare_);
		support_superrare = data.RW_MSU(support_superrare);
		support_treasure = data.RW_MSU(support_treasure);
		support_honor = data.RW_MSU(support_honor);
		support_ultrarare = data.RW_MSU(support_ultrarare);
		support_support_skill_lv_1 = data.RW_MSU(support_support_skill_lv_1);
		support_support_skill_lv_2 = data.RW_MSU(support_support_skill_lv_2);
		support_support_skill_lv_3 = data.RW_MSU(support_support_skill_lv_3);
		support_support_skill_lv_4 = data.RW_MSU(support_support_skill_lv_4);
		support_support_skill_lv_5 = data.RW_MSU(support_support_skill_lv_5);
		refine_trainer_uncommon = data.RW_MSU(refine_trainer_uncommon);
		refine_trainer_rare = data.RW_MSU(refine_trainer_rare);
		refine_trainer_superrare = data.RW_MSU(refine_trainer_superrare);

		return true;
	}
}
