/*
 * Holds one skill definition row: raw text columns, byte and short flags, five activation
 * condition/value pairs and related ids. RW passes the stored fields through a DataRW. The
 * displayed name and furigana are not stored at all; they are looked up from the localization
 * table by id each time they are read.
 */
using UnityEngine;

[System.Serializable]
public class ConstSkillBaseData : ConstBaseData
{

    /// <summary>
    /// Built on every read from the id, so id 1234 looks up the key MSG_SKILL_NAME_1234; name_data
    /// plays no part.
    /// </summary>
    public string	name{
        get {
            return LocalizationManager.instance.GetLocalizedValue("MSG_SKILL_NAME_" + id.ToString());
        }
    }

    /// <summary>
    /// Same lookup as name but with the MSG_SKILL_FURIGANA_ prefix, independent of furigana_data.
    /// </summary>
    public string furigana{
        get{
            return LocalizationManager.instance.GetLocalizedValue("MSG_SKILL_FURIGANA_" + id.ToString());
        }
    }

    /// <summary>
    /// Text columns handled by RW; the constructor sets them to string.Empty so they are non-null
    /// before RW runs.
    /// </summary>
    public string	name_data;
    public string	mobile_name;
    public string furigana_data;
    public string	comments;
	public byte		nProperty;
	public byte		nSystem;
	public byte		nType;
	public byte		nKind;
	public int		nAppealId;
	public byte		nSkillFlag;
	public byte		nActiveType;
	/// <summary>
	/// Five condition/value pairs, which RW handles pairwise: condition 1, value 1, condition 2,
	/// and so on.
	/// </summary>
	public int		nActiveCondition1;
	public int		nActiveValue1;
	public int		nActiveCondition2;
	public int		nActiveValue2;
	public int		nActiveCondition3;
	public int		nActiveValue3;
	public int		nActiveCondition4;
	public int		nActiveValue4;
	public int		nActiveCondition5;
	public int		nActiveValue5;
	public int		nTargetDecide;
	public int		nDirectionId;
	public byte		nReinforceMilitary;
	public byte		nReinforceProperty;
	public byte		nReinforceJob;
	public byte		nActiveConditionExplain1;
	public byte		nActiveConditionExplain2;
	public byte		nActiveConditionExplain3;
	public short	nCastCost;
	public int		nJointSkillUnlockId;

	public ConstSkillBaseData()
	{
		name_data = string.Empty;
		mobile_name = string.Empty;
		furigana_data = string.Empty;
		comments = string.Empty;
		nProperty = 0;
		nSystem = 0;
		nType = 0;
		nKind = 0;
		nAppealId = 0;
		nSkillFlag = 0;
		nActiveType = 0;
		nActiveCondition1 = 0;
		nActiveValue1 = 0;
		nActiveCondition2 = 0;
		nActiveValue2 = 0;
		nActiveCondition3 = 0;
		nActiveValue3 = 0;
		nActiveCondition4 = 0;
		nActiveValue4 = 0;
		nActiveCondition5 = 0;
		nActiveValue5 = 0;
		nTargetDecide = 0;
		nDirectionId = 0;
		nReinforceMilitary = 0;
		nReinforceProperty = 0;
		nReinforceJob = 0;
		nActiveConditionExplain1 = 0;
		nActiveConditionExplain2 = 0;
		nActiveConditionExplain3 = 0;
		nCastCost = 0;
		nJointSkillUnlockId = 0;
	}

	/// <summary>
	/// The call sequence fixes the record layout: id through the uint overload of RW_MS, then the
	/// four strings, then each field in declaration order. Byte and short fields use RW_MS and int
	/// fields use RW_MSU, so changing a field's type changes which overload runs.
	/// </summary>
	protected override bool RW(DataRW data)
	{
		id = (int)data.RW_MS((uint)id);
		name_data = data.RW(name_data);
		mobile_name = data.RW(mobile_name);
        furigana_data = data.RW(furigana_data);
		comments = data.RW(comments);
		nProperty = data.RW_MS(nProperty);
		nSystem = data.RW_MS(nSystem);
		nType = data.RW_MS(nType);
		nKind = data.RW_MS(nKind);
		nAppealId = data.RW_MSU(nAppealId);
		nSkillFlag = data.RW_MS(nSkillFlag);
		nActiveType = data.RW_MS(nActiveType);
		nActiveCondition1 = data.RW_MSU(nActiveCondition1);
		nActiveValue1 = data.RW_MSU(nActiveValue1);
		nActiveCondition2 = data.RW_MSU(nActiveCondition2);
		nActiveValue2 = data.RW_MSU(nActiveValue2);
		nActiveCondition3 = data.RW_MSU(nActiveCondition3);
		nActiveValue3 = data.RW_MSU(nActiveValue3);
		nActiveCondition4 = data.RW_MSU(nActiveCondition4);
		nActiveValue4 = data.RW_MSU(nActiveValue4);
		nActiveCondition5 = data.RW_MSU(nActiveCondition5);
		nActiveValue5 = data.RW_MSU(nActiveValue5);
		nTargetDecide = data.RW_MSU(nTargetDecide);
		nDirectionId = data.RW_MSU(nDirectionId);
		nReinforceMilitary = data.RW_MS(nReinforceMilitary);
		nReinforceProperty = data.RW_MS(nReinforceProperty);
		nReinforceJob = data.RW_MS(nReinforceJob);
		nActiveConditionExplain1 = data.RW_MS(nActiveConditionExplain1);
		nActiveConditionExplain2 = data.RW_MS(nActiveConditionExplain2);
		nActiveConditionExplain3 = data.RW_MS(nActiveConditionExplain3);
		nCastCost = data.RW_MS(nCastCost);
        nJointSkillUnlockId = data.RW_MSU(nJointSkillUnlockId);

		return true;
	}
}
