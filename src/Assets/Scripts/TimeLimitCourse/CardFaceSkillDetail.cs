/*
 * Fills a card's unit detail panel when CardFace broadcasts initShrineUnitData, and empties it
 * when CardFace.ClearAll broadcasts Clear. The backing sprite depends on whether the unit is
 * friendly.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CardFaceSkillDetail : MonoBehaviour {
    public Sprite baseE;
    public Sprite baseM;
    public Image detailBase;
    public TMP_Text nameText;
    public TMP_Text skill_1;
    public TMP_Text skill_2;
    public TMP_Text skill_3;
    public TMP_Text jobText;//職種
    public Image jobIcon;

    ConstSkillData skillData;
    ConstSkillBaseData skillBaseData;

    public void initShrineUnitData(ShrineUnitData unitData)
	{
        // Friendly units get baseM, others baseE.
        detailBase.sprite = unitData.isFriendly ? baseM : baseE;
		nameText.text = unitData.catName;
        // The occupation label is looked up by a key ending in the unit's job type number.
        jobText.text = LocalizationManager.instance.GetLocalizedValue ("MSG_BUSHO_OCCUPATION_" + unitData.nJobType);
		jobIcon.gameObject.SetActive (true);
		jobIcon.sprite = SpriteCorrecter.GetMilJobFront(unitData.milType, unitData.nJobType);
	}

	public void Clear()
	{
		skill_1.text = string.Empty;
		skill_2.text = string.Empty;
		skill_3.text = string.Empty;
		jobText.text = string.Empty;
		nameText.text = string.Empty;
		jobText.text = string.Empty;
        jobIcon.gameObject.SetActive(false);
    }
}
