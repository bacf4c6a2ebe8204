/*
 * A list button that shows one skill's name and property icon, with selected and unselected
 * styling.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UIDefine;

public class SkillName : KTUIListButton
{
	public TextMeshProUGUI skillName;
	public Image propertyIcon;
    public GameObject back;
    public GameObject backSelected;

    public ConstSkillData skillData;
    public ConstSkillBaseData skillBaseData;

    protected override void OnStart() {
        base.OnStart();
    }

    /// <summary>
    /// Index 0, or an index with no skill data, hides the icon and shows the localized placeholder
    /// text. Skills with flag bit 1 set show the name alone. Others append the level, e.g. the name
    /// followed by "Lv2".
    /// </summary>
    public void UpdateSkillDetails(int skillIndex) {
        skillData = ConstData.Instance.skillData[skillIndex];
        skillBaseData = skillData != null ? ConstData.Instance.skillBaseData[skillData.nSkillBaseId] : null;

        if (skillIndex == 0 || skillData == null) {
            propertyIcon.gameObject.SetActive(false);
            skillName.text = "空き".Localize();
        } else {
            propertyIcon.gameObject.SetActive(true);
            propertyIcon.sprite = SpriteCorrecter.GetPropertyTextIcon(skillBaseData.nProperty - 1);

            if ((skillBaseData.nSkillFlag & 1) > 0) {
                skillName.text = skillBaseData.name;
            } else {
                skillName.text = skillBaseData.name + "Lv" + skillData.nLevel;
            }
        }
    }

    /// <summary>
    /// Returns 0 when no skill is set, the same value that marks an empty slot in
    /// UpdateSkillDetails.
    /// </summary>
    public int getSkillId() {
        if (skillData == null) {
            return 0;
        }
        return skillData.id;
    }

    public void unselect() {
        back.SetActive(true);
        backSelected.SetActive(false);
        skillName.color = new Color32(255, 255, 255, 255);
    }

    /// <summary>
    /// select and unselect swap the two background objects and switch the text color between white
    /// and brown.
    /// </summary>
    public void select() {
        back.SetActive(false);
        backSelected.SetActive(true);
        skillName.color = new Color32(98, 53, 17, 255);
    }

}
