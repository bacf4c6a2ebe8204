/*
 * Drives one row of a training-level allocation panel: a property icon, its level and stats, and
 * up/down buttons that change the pending level for that property. The rows share static state
 * (the card being trained, the five pending levels in newLevel, the points-left label and the
 * confirm button), so the row initialised last sets them for all rows. Each frame, Update sums the
 * pending levels, enables confirm only when a level differs from the card's current one, shows the
 * points left, and refreshes button states and the displayed stats. AutoDistribute fills newLevel
 * from the card's unspent points without touching any UI.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UIDefine;

public class PropLevelDetailController : MonoBehaviour {
    public Image propIcon;
    public TMP_Text levelText;
    public TMP_Text propStatsText;
    public TMP_Text propStatsOldText;

    public KTUIButton btnUp;
    public KTUIButton btnDn;

    [HideInInspector]
    public static short[] newLevel = new short[5];

    public static CardData cardData;
    [HideInInspector]
    public int prop;

    int totalNew;

    static TMP_Text distributePointValue;
    static KTUIButton confirmBtn;

    bool doUpdate = true;

    /// <summary>
    /// Display-only variant. It writes stats divided by 100 into either the old or the current text
    /// and turns off the per-frame level and stats refresh. Update still runs the button logic
    /// whenever the static cardData is set.
    /// </summary>
    public void Init(int prop, int level, int stats, bool old = false) {
        propIcon.sprite = SpriteCorrecter.GetPropertyTextIcon(prop);
        levelText.text = "Lv " + level.ToString("D2");
        if (old) {
            propStatsOldText.text = (stats/100).ToString();
            propStatsText.text = string.Empty;
        } else {
            propStatsText.text = (stats / 100).ToString();
            propStatsOldText.text = string.Empty;
        }
        doUpdate = false;
    }

    /// <summary>
    /// Interactive variant. It stores the card, the points label and the confirm button in static
    /// fields, seeds this property's pending level from the card's current train level, and shows
    /// both buttons.
    /// </summary>
    public void Init(int pp, CardData cd, TMP_Text rmning, KTUIButton btn = null) {
        cardData = cd;
        prop = pp;
        propIcon.sprite = SpriteCorrecter.GetPropertyTextIcon(prop);
        newLevel[(int)prop] = cardData.nTrainLevel[prop];
        levelText.text = "Lv " + newLevel[prop].ToString("D2");
        propStatsText.text = (cardData.nParameters[(int)prop] / 100).ToString();

        btnUp.gameObject.SetActive(true);
        btnDn.gameObject.SetActive(true);

        distributePointValue = rmning;
        confirmBtn = btn;
    }

    void Update() {
        if (cardData == null) {
            return;
        }

        totalNew = 0;
        if (confirmBtn != null) {
            confirmBtn.disable = true;
        }
        // The loop covers the five properties. For example, current levels {3,0,0,0,0} and pending
        // {4,0,0,0,0} give totalNew 4 and enable confirm.
        for (int i = 0; i < 5; i++) {

            totalNew += newLevel[i];

            if (confirmBtn != null && newLevel[i] != cardData.nTrainLevel[i]) {
                confirmBtn.disable = false;
            }

        }

        if (distributePointValue != null) {
            // Points left is nTrainLevelLimit minus the pending total, so a limit of 10 with a
            // pending total of 4 shows 6.
            distributePointValue.text = (cardData.nTrainLevelLimit - totalNew).ToString();
        }

        // Down is blocked at zero and at the card's current level, so committed levels cannot be
        // lowered. Up is blocked at level 20, or when the pending total has reached the limit.
        if (newLevel[(int)prop] == 0 || newLevel[(int)prop] == cardData.nTrainLevel[prop]) {
            btnDn.disable = true;
        } else {
            btnDn.disable = false;
        }


        if (newLevel[(int)prop] == 20 || totalNew >= cardData.nTrainLevelLimit) {
            btnUp.disable = true;
        } else {
            btnUp.disable = false;
        }

        if (doUpdate) {
            levelText.text = "Lv " + newLevel[(int)prop].ToString("D2");
            propStatsText.text = (CardDataExtension.getCardParamLevelSts(cardData, (CardParameter)prop, newLevel[(int)prop]) / 100).ToString();
        }
    }

    /// <summary>
    /// Handles the button by name. Up checks the shared point limit first, and both directions are
    /// clamped to the range 0 to 20.
    /// </summary>
    void OnPushButton(string name) {

        if (name == "BtnUp") {
            if (totalNew >= cardData.nTrainLevelLimit) {
                return;
            }
            newLevel[(int)prop]++;

            if (newLevel[(int)prop] > 20) {
                newLevel[(int)prop] = 20;
            }

        } else if (name == "BtnDn") {
            newLevel[(int)prop]--;

            if (newLevel[(int)prop] < 0) {
                newLevel[(int)prop] = 0;
            }
        }
    }

    /// <summary>
    /// Computes a suggested allocation into newLevel. For each of the ten skill slots, it first
    /// records, per property, the highest HIDDEN_SKILL level needed for the slot's non-initial
    /// skill and for its higher levels, skipping entries above 20. It then spends the card's
    /// unspent points in order: the card's own property up to 20, then one point at a time to the
    /// first property below its skill target, and once every target is met, one point to each
    /// property still under 20.
    /// </summary>
    public static void AutoDistribute() {

        int[] skillPropMax = new int[]{ 0, 0, 0, 0, 0 };

        for (int i = 1; i <= 10; i++) {
            if (cardData.cardData.getSkillIndex(i) > 0) {
                ConstSkillData skillData = ConstData.Instance.skillData[cardData.cardData.getSkillIndex(i)];
                ConstSkillBaseData skillBase = ConstData.Instance.skillBaseData[skillData.nSkillBaseId];

                int showLevelStart = 1;

                if (cardData.cardData.nInitSkill != cardData.cardData.getSkillIndex(i)) {
                    // nProperty is 1-based, hence the -1. Row i-1 of HIDDEN_SKILL is the slot, and
                    // column 0 is used for the slot's own skill.
                    skillPropMax[skillBase.nProperty - 1] = Mathf.Max(skillPropMax[skillBase.nProperty - 1], SkillAcquireEnum.HIDDEN_SKILL[i - 1, 0]);
                }

                // When flag bit 1 is clear, each existing skill level above the current one, up to
                // 3, adds its requirement from column b-1.
                if ((skillBase.nSkillFlag & 1) == 0) {
                    for (int b = skillData.nLevel + 1; b <= 3; b++) {
                        skillData = ConstData.Instance.skillData.getSkillDataFromBaseAndLevel(skillBase.id, b);

                        if (skillData != null) {
                            if (SkillAcquireEnum.HIDDEN_SKILL[i - 1, b - showLevelStart] > 20) {
                                continue;
                            }
                            skillPropMax[skillBase.nProperty - 1] = Mathf.Max(skillPropMax[skillBase.nProperty - 1], SkillAcquireEnum.HIDDEN_SKILL[i - 1, b - showLevelStart]);
                        }
                    }
                }
            }
        }


        // remain is the limit minus the levels already committed. For example, a limit of 30 with
        // current levels {10,5,0,0,0} leaves 15.
        int remain = cardData.nTrainLevelLimit;
        for (int i = 0; i < 5; i++) {
            remain -= cardData.nTrainLevel[i];
        }
        cardData.nTrainLevel.CopyTo(newLevel, 0);

        // Example: main property at 18 with remain 5. Two points raise it to 20, then the other 3
        // go one at a time to properties still below their skill target.
        while (remain > 0) {
            if (newLevel[(int)cardData.nProperty] < 20) {
                newLevel[(int)cardData.nProperty] += 1;
                --remain;
                continue;
            }
            bool needContinue = false;
            for (int i = 0; i < 5 && remain > 0 ; i++) {
                if (newLevel[i] < skillPropMax[i]) {
                    newLevel[i] += 1;
                    --remain;
                    needContinue = true;
                    break;
                }
            }
            if (needContinue) {
                continue;
            }
            for (int i = 0; i < 5 && remain > 0; i++) {
                if (newLevel[i] < 20) {
                    newLevel[i] += 1;
                    --remain;
                }
            }
        }
    }
}
