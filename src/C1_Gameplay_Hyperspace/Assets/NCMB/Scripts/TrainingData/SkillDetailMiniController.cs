/*
 * Compact skill row showing an icon, name and level. It keeps the original skillId and a pending
 * newSkillId. LearnNewSkill and UnlearnNewSkill swap the pending skill and redraw, and isChanged
 * reports whether the two ids differ. Pressing the row sends DisplaySkillDetail with itself to the
 * receiver given to Init; a null receiver disables the row.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SkillDetailMiniController : KTUIListButton
{
	public Image elementIcon;
	public TMP_Text skillName;
	public TMP_Text skillLevel;

	public int skillId;
	public int newSkillId;

	GameObject detailDisplayer;

	[HideInInspector]
	public bool learnable;
	
	public KTUIToggle ktToggle;

	public int displayId {
		get {
			// Init sets both ids equal, so this is skillId until a new skill is learned; a
			// newSkillId of 0 also falls back to skillId.
			return (newSkillId != 0)? newSkillId: skillId;
		}
	}

	public void Init(int sid, GameObject receiver, bool lnb) {
		skillId = sid;
		newSkillId = sid;

		detailDisplayer = receiver;

		learnable = lnb;
		
		ChangeDisplayedSkill(sid);
		
		if (receiver != null) {
			detailDisplayer = receiver;
			isDisable = false;
		} else {
			isDisable = true;
		}
	}
	
	public void LearnNewSkill(int sid) {
		newSkillId = sid;
		ChangeDisplayedSkill(sid);
	}

	public void UnlearnNewSkill()
	{
		newSkillId = skillId;
		ChangeDisplayedSkill(skillId);
	}
	
	void ChangeDisplayedSkill(int sid) {
		if(sid <= 0) {
			//CardData Init時に呼ばれかつ、デフォルトで空のスキル欄がある場合、ここに引っかかります
			elementIcon.gameObject.SetActive(false);
			skillName.text = string.Empty;
			skillLevel.text = string.Empty;
			return;
		}
		
		ConstSkillData skillData = ConstData.Instance.skillData[sid];
		ConstSkillBaseData baseData = ConstData.Instance.skillBaseData[skillData.nSkillBaseId];

		elementIcon.gameObject.SetActive(true);
		elementIcon.sprite = SpriteCorrecter.GetPropertyTextIcon(baseData.nProperty - 1);
		skillName.text = baseData.name;
		if((baseData.nSkillFlag & (int) SkillFlag.HIDE_LEVEL) == 0) {
			skillLevel.text = "Lv" + skillData.nLevel;
		} else {
			skillLevel.text = string.Empty;
		}
	}
	
	public void OnPushButton(string nm) {
		// Only a push whose name matches this row's object name triggers the detail message.
		if (this.name == nm)
			detailDisplayer.SendMessage("DisplaySkillDetail", this, SendMessageOptions.DontRequireReceiver);
	}

	public bool isChanged() {
		return newSkillId != skillId;
	}

	public void ChangeColor(bool illegal) {
		if (illegal) {
			skillName.color = new Color32(255, 58, 37, 255);
			skillLevel.color = new Color32(255, 58, 37, 255);
		} else {
			skillName.color = new Color32(255, 246, 223, 255);
			skillLevel.color = new Color32(255, 246, 223, 255);
		}
		
	}
}
