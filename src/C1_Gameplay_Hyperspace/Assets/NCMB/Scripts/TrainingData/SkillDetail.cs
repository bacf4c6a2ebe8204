/*
 * Shows the full detail of one skill: icon, name, level, rank, weight, description, category,
 * target kind and transfer condition. Init looks up the skill record by id, then its base record
 * through nSkillBaseId, and builds most texts from localization keys made from ids or enum names.
 * An id of zero or less blanks the panel instead. DisplaySkillDetail matches the message that
 * SkillDetailMiniController sends and shows that row's skillId.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SkillDetail : MonoBehaviour
{
	public Image elementIcon;
	public Image newIcon;
	public TMP_Text skillName;
	public TMP_Text skillLevel;
	public TMP_Text rank;
	public TMP_Text weight;
	public TMP_Text skillDesc;
	public TMP_Text system;
	public TMP_Text target;
	public TMP_Text transferCondition;

	public int skillID;
	
	public void DisplaySkillDetail(SkillDetailMiniController skillMini)
	{
		Init(skillMini.skillId);
	}
	
	public void Init(int skillId, bool isNew = false) {
		skillID = skillId;
		// The empty case leaves newIcon as it was, because that icon is only updated for real
		// skills.
		if(skillId <= 0) {
			elementIcon.gameObject.SetActive(false);
			skillName.text = string.Empty;
			skillLevel.text = string.Empty;
			rank.text = string.Empty;
			weight.text = string.Empty;
			skillDesc.text = string.Empty;
			
			system.text = string.Empty;
			target.text = string.Empty;
			transferCondition.text = string.Empty;
			return;
		}
		// newIcon is optional, so panels without it skip the new marker.
		if (newIcon != null)
			newIcon.gameObject.SetActive(isNew);
		
		ConstSkillData skillData = ConstData.Instance.skillData[skillId];
		ConstSkillBaseData baseData = ConstData.Instance.skillBaseData[skillData.nSkillBaseId];
		
		elementIcon.gameObject.SetActive(true);
		// nProperty starts at 1 while the icons start at 0, so property 1 uses icon 0.
		elementIcon.sprite = SpriteCorrecter.GetPropertyTextIcon(baseData.nProperty - 1);
		skillName.text = baseData.name;
		// The HIDE_LEVEL bit blanks only the Lv label; rank still shows nLevel below.
		if((baseData.nSkillFlag & (int) SkillFlag.HIDE_LEVEL) == 0) {
			skillLevel.text = "Lv" + skillData.nLevel;
		} else {
			skillLevel.text = string.Empty;
		}
		rank.text = skillData.nLevel.ToString();
		weight.text = skillData.nWeight.ToString();
		skillDesc.text = LocalizationManager.instance.GetLocalizedValue("MSG_SKILL_DESCRIPTION_" + baseData.id);
		
		// ATTACK splits on magic or physical type and SUPPORT on the strategy direction group.
		// Every other system builds its key from the enum name, so a system named X gives
		// MSG_SKILL_X.
		SkillSystem skillSys = (SkillSystem) baseData.nSystem;
		switch(skillSys)
		{
			case SkillSystem.ATTACK:
				if(baseData.nType == (int) SkillType.MATK) {
					system.text = LocalizationManager.instance.GetLocalizedValue("MSG_SKILL_MAGIC_ATTACK");
				} else {
					system.text = LocalizationManager.instance.GetLocalizedValue("MSG_SKILL_PHYSICAL_ATTACK");
				}
				break;
			case SkillSystem.SUPPORT:
				// The power-up, weaken and limit directions each share one label; any other
				// direction gets the generic support label.
				switch (baseData.nDirectionId) {
					case (int) StrategyDirection.POWER_ALL:
					case (int) StrategyDirection.POWER_ATTACK:
					case (int) StrategyDirection.POWER_ASSIST:
					case (int) StrategyDirection.POWER_LEADER:
						system.text = LocalizationManager.instance.GetLocalizedValue("MSG_SKILL_POWERUP_SUPPORT");
						break;
					case (int) StrategyDirection.WEAK_ALL:
					case (int) StrategyDirection.WEAK_ATTACK:
					case (int) StrategyDirection.WEAK_ASSIST:
						system.text = LocalizationManager.instance.GetLocalizedValue("MSG_SKILL_WEAK_SUPPORT");
						break;
					case (int) StrategyDirection.LIMIT_ALL:
					case (int) StrategyDirection.LIMIT_ATTACK:
					case (int) StrategyDirection.LIMIT_ASSIST:
						system.text = LocalizationManager.instance.GetLocalizedValue("MSG_SKILL_REMOVE_SUPPORT");
						break;
					default:
						system.text = LocalizationManager.instance.GetLocalizedValue("MSG_SKILL_SUPPORT");
						break;
				}
				break;
			default:
				system.text = LocalizationManager.instance.GetLocalizedValue("MSG_SKILL_" + skillSys);
				break;
		}
		
		target.text = LocalizationManager.instance.GetLocalizedValue("MSG_SKILL_SKILLTARGETKIND_" + ConstData.Instance.skillTargetTypeData[skillData.nTargetTypeIndex].type);
		

		string jobString = string.Empty;
		string propString = string.Empty;
		string typeString = string.Empty;
		// A skill with no military, property or job condition can never be transferred.
		if (baseData.nReinforceMilitary == 0 && baseData.nReinforceProperty == 0 && baseData.nReinforceJob == 0)
		{
			transferCondition.text = LocalizationManager.instance.GetLocalizedValue("MSG_SKILL_CONDITION_UNTRANSFERABLE");
		}
		else
		{
			// The loop picks occupation nReinforceJob - 1, so job 3 gives MSG_BUSHO_OCCUPATION_2.
			// A value beyond MAX_OCCUPATION leaves the name empty before formatting.
			if(baseData.nReinforceJob > 0)
			{
				for(int i = 0; i < (int) Occupation.MAX_OCCUPATION; ++i)
				{
					if(baseData.nReinforceJob - 1 == i)
					{
						jobString += LocalizationManager.instance.GetLocalizedValue("MSG_BUSHO_OCCUPATION_" + i);
						break;
					}
				}
				
				jobString = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_SKILL_CONDITION_JOB"), jobString);
			}
			
			// Only values below MASK_MILITARY are read. The set SPEAR, HORSE and GUN bits are
			// joined with slashes, so spear and gun give spear/gun inside the condition template.
			if(baseData.nReinforceMilitary < (int) MilitaryFlag.MASK_MILITARY)
			{
				if((baseData.nReinforceMilitary & (int) MilitaryFlag.SPEAR) > 0) {
					typeString = LocalizationManager.instance.GetLocalizedValue("MSG_TEAM_MILITARY_SPEAR");
				}
				
				if((baseData.nReinforceMilitary & (int) MilitaryFlag.HORSE) > 0) {
					if(typeString.Length > 0) typeString += "/";
					typeString += LocalizationManager.instance.GetLocalizedValue("MSG_TEAM_MILITARY_HORSE");
				}
				
				if((baseData.nReinforceMilitary & (int) MilitaryFlag.GUN) > 0) {
					if(typeString.Length > 0) typeString += "/";
					typeString += LocalizationManager.instance.GetLocalizedValue("MSG_TEAM_MILITARY_GUN");
				}
				
				typeString = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_SKILL_CONDITION_TYPE"), typeString);
			}
			
			// Each set bit i from METABOLISM to LUCK adds MSG_GENERAL_PROP_i, joined with slashes
			// like the military names.
			if(baseData.nReinforceProperty < CardData.PROPERTY_MASK)
			{
				for(int i = (int) Property.METABOLISM; i <= (int) Property.LUCK; ++i)
				{
					if((baseData.nReinforceProperty & (1 << i)) > 0)
					{
						if(propString.Length > 0) propString += "/";
						propString += LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_PROP_" + i);
					}
				}

				propString = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_SKILL_CONDITION_PROP"), propString);
			}
			
			// The parts are joined in type, property, job order with single spaces, so a missing
			// part leaves an extra space.
			if (typeString.Length == 0 && propString.Length == 0 && jobString.Length == 0)
				transferCondition.text = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_NONE");
			else
				transferCondition.text = typeString + " " + propString + " " + jobString;
		}
	}
}
