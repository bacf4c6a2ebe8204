/*
 * A window that lists every skill a card can acquire and the level at which each one unlocks, next
 * to a shared skill detail panel. Init instantiates the detail panel, then one chart item per
 * entry. Each item joins this window's toggle group and sends its messages to the detail panel's
 * object. The entries come from the same ten-slot and HIDDEN_SKILL lookups that
 * PropLevelDetailController.AutoDistribute uses to set its level targets.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UIDefine;

public class SkillChartController : KTUIWindowBase {
    public SkillDetail masterSkillDetail;
    public Transform skillDetailPos;
    SkillDetail skillDetail;

    public SkillChartItemController masterSkillChartItem;
    SkillChartItemController skillChartItem;

    public Transform content;

    KTUIToggleGroup toggleGrp;

    public GameObject objWindowParent;

    /// <summary>
    /// Start opens objWindowParent, and OnExit closes this window directly against that same
    /// parent.
    /// </summary>
    protected override void OnStart() {
        base.OnStart();

        objWindowParent.Open();
    }

    protected override void OnExit() {
        gameObject.CloseDirect(objWindowParent);
    }

    /// <summary>
    /// The initial skill, when present, is listed first with no property icon (PropType.END) and
    /// level 0. Then, for each of the ten slots, a non-initial skill is listed with its property
    /// and HIDDEN_SKILL level. When the skill's flag bit 1 is clear, its higher levels up to 3
    /// follow. Levels whose requirement exceeds 20 are skipped.
    /// </summary>
    public void Init(ConstCardData cardData) {
        skillDetail = Instantiate(masterSkillDetail, skillDetailPos);
        skillDetail.Init(0, false);

        toggleGrp = GetComponent<KTUIToggleGroup>();

        if (cardData.nInitSkill > 0) {
            ConstSkillData skillData = ConstData.Instance.skillData[cardData.nInitSkill];
            ConstSkillBaseData skillBase = ConstData.Instance.skillBaseData[skillData.nSkillBaseId];

            skillChartItem = Instantiate(masterSkillChartItem, content);
            skillChartItem.Init(cardData.nInitSkill, PropType.END, 0, skillDetail.gameObject, toggleGrp);
        }

        for (int i = 1; i <= 10; i++) {
            if (cardData.getSkillIndex(i) > 0) {
                ConstSkillData skillData = ConstData.Instance.skillData[cardData.getSkillIndex(i)];
                ConstSkillBaseData skillBase = ConstData.Instance.skillBaseData[skillData.nSkillBaseId];

                int showLevelStart = 1;
                if (cardData.nInitSkill != cardData.getSkillIndex(i)) {
                    skillChartItem = Instantiate(masterSkillChartItem, content);
                    skillChartItem.Init(cardData.getSkillIndex(i), (PropType)(skillBase.nProperty - 1), SkillAcquireEnum.HIDDEN_SKILL[i - 1, 0], skillDetail.gameObject, toggleGrp);
                }

                if ((skillBase.nSkillFlag & 1) == 0) {
                    for (int b = skillData.nLevel+1; b <= 3; b++) {
                        skillData = ConstData.Instance.skillData.getSkillDataFromBaseAndLevel(skillBase.id, b);

                        if (skillData != null) {
                            if (SkillAcquireEnum.HIDDEN_SKILL[i - 1, b - showLevelStart] > 20) {
                                continue;
                            }
                            skillChartItem = Instantiate(masterSkillChartItem, content);
                            skillChartItem.Init(skillData.id, (PropType)(skillBase.nProperty - 1), SkillAcquireEnum.HIDDEN_SKILL[i - 1, b - showLevelStart], skillDetail.gameObject, toggleGrp);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only the Close name is handled, and any other name is ignored.
    /// </summary>
    public void OnPushButton(string name) {
        switch(name) {
            case "Close":
                Exit();
                break;
        }
    }
}
