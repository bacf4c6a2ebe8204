/*
 * One row of the skill chart: it shows an unlock level and a property icon, and hosts a mini skill
 * detail toggle.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UIDefine;

public class SkillChartItemController : MonoBehaviour {
    public SkillDetailMiniController masterSkilLDetailMini;
    SkillDetailMiniController skillDetailMini;

    public TMP_Text levelValue;
    public Image propImg;

    public Transform skillDetailMiniPos;

    /// <summary>
    /// Level 0 blanks the level text, and PropType.END hides the icon. Any other level is formatted
    /// through the localized MSG_GENERAL_LEVEL_NUMBER pattern. The mini detail joins the shared
    /// toggle group and is moved to the origin of skillDetailMiniPos.
    /// </summary>
    public void Init(int skillId, PropType propType, int level, GameObject msgRec,  KTUIToggleGroup toggleGrp) {
        if (level == 0) {
            levelValue.text = string.Empty;
        } else {
            levelValue.text = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_LEVEL_NUMBER"), level);
        }

        if (propType == PropType.END) {
            propImg.gameObject.SetActive(false);
        } else {
            propImg.sprite = SpriteCorrecter.GetPropertyTextIcon((int)propType);
        }

        skillDetailMini = Instantiate(masterSkilLDetailMini, skillDetailMiniPos);
        skillDetailMini.Init(skillId, msgRec, false);

        skillDetailMini.ktToggle.Group = toggleGrp;

        skillDetailMini.transform.localPosition = Vector3.zero;
    }
}
