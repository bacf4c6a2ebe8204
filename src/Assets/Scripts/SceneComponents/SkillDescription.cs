/*
 * Fills a skill detail panel from constant game data. UpdateSkillDetails looks up a skill record
 * by index, then its base record, and writes the name, level, weight, category, reinforcement
 * conditions, property icon and localized description into the bound UI fields. The helper methods
 * turn numeric job, military and property codes into localized labels, and the condition line
 * joins whichever of them are non-empty. UpdateSkillDetails does not use getTargetString.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SkillDescription : MonoBehaviour
{
	public TextMeshProUGUI skillName;

	public TextMeshProUGUI rank;

	public TextMeshProUGUI weight;

	public TextMeshProUGUI system;

	public TextMeshProUGUI condition;

	public TextMeshProUGUI description;

	public Image propertyIcon;

	/// <summary>
	/// Cached from the most recent UpdateSkillDetails call and replaced on every call.
	/// </summary>
	private ConstSkillData skillData;

	private ConstSkillBaseData skillBaseData;

	public void UpdateSkillDetails(int skillIndex)
	{
		this.skillData = ConstData.Instance.skillData[skillIndex];
		// The base record is found through the skill record's nSkillBaseId, so the skill record
		// must be loaded first.
		this.skillBaseData = ConstData.Instance.skillBaseData[this.skillData.nSkillBaseId];
		// nProperty is shifted down by one before the icon lookup, so nProperty 1 requests icon 0.
		this.propertyIcon.sprite = SpriteCorrecter.GetPropertyTextIcon(this.skillBaseData.nProperty - 1);
		// When bit 0 of nSkillFlag is set, the name has no level suffix. Otherwise a name "X" at
		// level 3 becomes "XLv3".
		if ((this.skillBaseData.nSkillFlag & 1) > 0)
		{
			this.skillName.text = this.skillBaseData.name;
		}
		else
		{
			this.skillName.text = this.skillBaseData.name + "Lv" + this.skillData.nLevel;
		}
		this.rank.text = this.skillData.nLevel.ToString();
		this.weight.text = this.skillData.nWeight.ToString();
		// nSystem 1 is split further by nType, where 3 selects the other attack label. nSystem 3
		// has its own label, and every other value falls to the catch-all.
		if (this.skillBaseData.nSystem == 1)
		{
			if (this.skillBaseData.nType == 3)
			{
				this.system.text = StringExtension.Localize("術攻撃");
			}
			else
			{
				this.system.text = StringExtension.Localize("物理攻撃");
			}
		}
		else if (this.skillBaseData.nSystem == 3)
		{
			this.system.text = StringExtension.Localize("支援");
		}
		else
		{
			this.system.text = StringExtension.Localize("その他");
		}
		// The text is reset before appending so that parts from an earlier call do not pile up.
		// Each part added below ends with a space, so a trailing space remains.
		this.condition.text = string.Empty;
		if (this.getJobString(this.skillBaseData.nReinforceJob) != string.Empty)
		{
			TextMeshProUGUI jobCondition = this.condition;
			jobCondition.text = jobCondition.text + this.getJobString(this.skillBaseData.nReinforceJob) + " ";
		}
		if (this.getMilitaryString(this.skillBaseData.nReinforceMilitary) != string.Empty)
		{
			TextMeshProUGUI militaryCondition = this.condition;
			militaryCondition.text = militaryCondition.text + this.getMilitaryString(this.skillBaseData.nReinforceMilitary) + " ";
		}
		if (this.getPropertyString(this.skillBaseData.nReinforceProperty) != string.Empty)
		{
			TextMeshProUGUI propertyCondition = this.condition;
			propertyCondition.text = propertyCondition.text + this.getPropertyString(this.skillBaseData.nReinforceProperty) + " ";
		}
		// If no job, military or property part applied, a fixed placeholder is shown without
		// localization.
		if (this.condition.text == string.Empty)
		{
			this.condition.text = "なし";
		}
		// The key is built from the base id, so base id 12 looks up "MSG_SKILL_DESCRIPTION_12".
		description.text = LocalizationManager.GetValue("MSG_SKILL_DESCRIPTION_" + this.skillData.nSkillBaseId);
	}

	/// <summary>
	/// Codes 1 to 9 map to labels. Any other code returns an empty string, which UpdateSkillDetails
	/// treats as no job condition.
	/// </summary>
	public string getJobString(int jobId)
	{
		if (jobId == 1)
		{
			return StringExtension.Localize("軍師");
		}
		if (jobId == 2)
		{
			return StringExtension.Localize("僧侶");
		}
		if (jobId == 3)
		{
			return StringExtension.Localize("忍者");
		}
		if (jobId == 4)
		{
			return StringExtension.Localize("剣豪");
		}
		if (jobId == 5)
		{
			return StringExtension.Localize("傾奇");
		}
		if (jobId == 6)
		{
			return StringExtension.Localize("姫");
		}
		if (jobId == 7)
		{
			return StringExtension.Localize("茶人");
		}
		if (jobId == 8)
		{
			return StringExtension.Localize("商人");
		}
		if (jobId == 9)
		{
			return StringExtension.Localize("水軍");
		}
		return string.Empty;
	}

	public string getTargetString(int targetId)
	{
		if (targetId == 0)
		{
			return StringExtension.Localize("自身");
		}
		if (targetId == 1)
		{
			return StringExtension.Localize("近接");
		}
		if (targetId == 2)
		{
			return StringExtension.Localize("近接範囲");
		}
		if (targetId == 3)
		{
			return StringExtension.Localize("近接貫通");
		}
		if (targetId == 4)
		{
			return StringExtension.Localize("間接");
		}
		if (targetId == 5)
		{
			return StringExtension.Localize("間接範囲");
		}
		if (targetId == 6)
		{
			return StringExtension.Localize("全体");
		}
		if (targetId == 7)
		{
			return StringExtension.Localize("特殊");
		}
		if (targetId == 8)
		{
			return StringExtension.Localize("近接特殊");
		}
		if (targetId == 9)
		{
			return StringExtension.Localize("間接特殊");
		}
		return string.Empty;
	}

	/// <summary>
	/// Only codes 1, 2 and 4 are recognized. A combined value such as 3, or any other code, returns
	/// an empty string.
	/// </summary>
	public string getMilitaryString(int milId)
	{
		if (milId == 1)
		{
			return StringExtension.Localize("足軽");
		}
		if (milId == 2)
		{
			return StringExtension.Localize("騎馬");
		}
		if (milId == 4)
		{
			return StringExtension.Localize("鉄砲");
		}
		return string.Empty;
	}

	public string getPropertyString(int propertyId)
	{
		string text = string.Empty;
		// A low byte of 0 (no bits) or 31 (all five bits set) gives an empty string, so neither
		// case adds a condition.
		if ((255 & propertyId) != 0 && (255 & propertyId) != 31)
		{
			bool flag = false;
			// Bits 0 to 4 each add one element label, with a full-width slash between labels. For
			// example, propertyId 5 sets bits 0 and 2, giving the first and third labels followed
			// by the suffix.
			for (int i = 0; i < 5; i++)
			{
				int num = 1 << i;
				if ((num & propertyId) != 0)
				{
					if (flag)
					{
						text += "／";
					}
					flag = true;
					switch (i)
					{
					case 0:
						text += StringExtension.Localize("火");
						break;
					case 1:
						text += StringExtension.Localize("地");
						break;
					case 2:
						text += StringExtension.Localize("風");
						break;
					case 3:
						text += StringExtension.Localize("水");
						break;
					case 4:
						text += StringExtension.Localize("空");
						break;
					}
				}
			}
			if (propertyId > 0)
			{
				text += StringExtension.Localize("属性");
			}
		}
		return text;
	}
}
