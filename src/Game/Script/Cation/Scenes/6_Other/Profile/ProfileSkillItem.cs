/*
 * Shows one skill slot. A skill id of 0 means no skill, so the none text appears and the element
 * icon is hidden; any other id is looked up in ConstData for the icon, name and level.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ProfileSkillItem : MonoBehaviour
{
	[SerializeField] private Image skillElem;
	[SerializeField] private TextMeshProUGUI skillName;
	[SerializeField] private TextMeshProUGUI skillLevel;

	public void init(int skillId)
	{
		skillElem.gameObject.SetActive(skillId != 0);
		if (skillId == 0)
		{
			// レアリティNだったらスキルは無い.
			skillName.text = LocalizationManager.GetValue("MSG_GENERAL_NONE");
			skillLevel.text = string.Empty;
			return;
		}

		// 初期化時だとnull可能性がどう思考してもまだ捨てきれないので、一時的に　判定文を検体しておきます
		if (ConstData.Instance == null || ConstData.Instance.skillData == null)
		{
			Debug.LogErrorFormat("Something null for skillId: {0}", skillId);
		}

		ConstSkillData skillCard = ConstData.Instance.skillData[skillId];
		// The skill card points to a base entry that holds the element, the name and the flags.
		ConstSkillBaseData skillBase = ConstData.Instance.skillBaseData[skillCard.nSkillBaseId];

		skillElem.sprite = SpriteCorrecter.GetPropertyTextIcon((int)skillBase.nProperty - 1);
		skillName.text = skillBase.name;
        // The level is shown only when bit 0 of the skill flag is clear. For example, flag 2 with
        // level 3 shows Lv3, while flag 1 shows nothing.
        skillLevel.text = ((skillBase.nSkillFlag & 1) == 0) ? string.Format("Lv{0}", skillCard.nLevel) : string.Empty;
	}

	// Use this for initialization
	private void Start()
	{

	}

	// Update is called once per frame
	private void Update()
	{

	}
}
