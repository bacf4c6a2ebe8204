/*
 * Fills one joint skill row. Init stores the data, and when a receiver is given it points both
 * buttons at that receiver and joins the detail toggle to the group. It then looks up the skill
 * and its base entry to set the icon, name and count.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class JointSkill : MonoBehaviour {
	// ボタン類.
	public KTUIToggle	equipToggle;
	public KTUIButton	equipButton;
	public KTUIButton	detailButton;

	// アイコンと文字.
	public Image propertyIcon;
	public TextMeshProUGUI nameText;
	public TextMeshProUGUI countText;

	[HideInInspector]
	public JointSkillData jointSkillData;

	public void Init(GameObject messageReceiver, int itemNum, KTUIToggleGroup toggleGroup, JointSkillData jointSkillData)
	{
		this.jointSkillData = jointSkillData;
		if (messageReceiver != null)
		{
			equipButton.messageReciever = messageReceiver;
			// Appending the item number, for example _3 for item 3, gives each row's toggle its
			// own name.
			equipToggle.name += "_" + itemNum;

			detailButton.messageReciever = messageReceiver;
			var toggle = detailButton.GetComponent<KTUIToggle>();
			if (toggle != null)
			{
				toggle.Group = toggleGroup;
			}
		}

		ConstSkillData skillConstData = ConstData.Instance.skillData [jointSkillData.skillIndex];
		ConstSkillBaseData skillBaseConstData = ConstData.Instance.skillBaseData [ skillConstData.nSkillBaseId ];

		// The property value is shifted down by one for the icon lookup; the level follows Lv
		// directly, as in Lv5.
		propertyIcon.sprite = SpriteCorrecter.GetPropertyIcon ( skillBaseConstData.nProperty - 1 );
		nameText.text = skillBaseConstData.name + "Lv" + skillConstData.nLevel;

		countText.text = jointSkillData.skillCount.ToString();
	}
}
