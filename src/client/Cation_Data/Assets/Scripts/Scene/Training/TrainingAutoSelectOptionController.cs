/*
 * Lets the player choose which auto-select filters apply in training, and stores them as a bit
 * mask in ClientSettingData.nTrainingAutoSelectFlag. On start, each of seven bits (1, 2, 4, 8, 16,
 * 32, 64) sets one button's on state and shows its matching selected marker. Filter button presses
 * toggle the button and its marker together, and "Decide" rebuilds the mask from the buttons' on
 * states and saves it. Because the mask is rebuilt only from the buttons, toggles made without
 * pressing Decide are not written back. Every press is also passed to the KTUIYesNo base.
 */
using UnityEngine;

public class TrainingAutoSelectOptionController : KTUIYesNo
{
    /// <summary>
    /// Toggle buttons whose on flag is what Decide reads when building the mask; each pairs with
    /// the selected marker of the same name below.
    /// </summary>
    public KTUIButton btnLevelZero;
    public KTUIButton btnDeedZero;
    public KTUIButton btnNoSkills;
    public KTUIButton btnCommon;
    public KTUIButton btnUncommon;
    public KTUIButton btnRare;
    public KTUIButton btnTrainer;
    /// <summary>
    /// Marker objects shown while the matching button is on; OnStart and every toggle keep them in
    /// step with the button.
    /// </summary>
    public GameObject levelZeroSelected;
    public GameObject deedZeroSelected;
    public GameObject noSkillsSelected;
    public GameObject commonSelected;
    public GameObject uncommonSelected;
    public GameObject rareSelected;
    public GameObject trainerSelected;
    
    /// <summary>
    /// Runs the base start first, then copies the saved mask into the UI. Example: a saved value of
    /// 5 (1 | 4) turns on level-zero and no-skills and leaves the other five untouched. Bits only
    /// ever turn buttons on here, so an unset bit keeps whatever on state the button already had.
    /// </summary>
    protected override void OnStart()
    {
        base.OnStart();
        if ((ClientSettingData.Instance.nTrainingAutoSelectFlag & 1) > 0)
        {
            btnLevelZero.on = true;
            levelZeroSelected.SetActive(true);
        }
        if ((ClientSettingData.Instance.nTrainingAutoSelectFlag & 2) > 0)
        {
            btnDeedZero.on = true;
            deedZeroSelected.SetActive(true);
        }
        if ((ClientSettingData.Instance.nTrainingAutoSelectFlag & 4) > 0)
        {
            btnNoSkills.on = true;
            noSkillsSelected.SetActive(true);
        }
        if ((ClientSettingData.Instance.nTrainingAutoSelectFlag & 8) > 0)
        {
            btnCommon.on = true;
            commonSelected.SetActive(true);
        }
        if ((ClientSettingData.Instance.nTrainingAutoSelectFlag & 16) > 0)
        {
            btnUncommon.on = true;
            uncommonSelected.SetActive(true);
        }
        if ((ClientSettingData.Instance.nTrainingAutoSelectFlag & 32) > 0)
        {
            btnRare.on = true;
            rareSelected.SetActive(true);
        }
        if ((ClientSettingData.Instance.nTrainingAutoSelectFlag & 64) > 0)
        {
            btnTrainer.on = true;
            trainerSelected.SetActive(true);
        }
    }
    
    /// <summary>
    /// Handles Decide (save) and the Filter-prefixed toggles; names matching neither branch still
    /// reach the base handler at the end.
    /// </summary>
    public override void OnPushButton(string name)
    {
        if (name == "Decide")
        {
            // Starts from zero so that every unchecked button leaves its bit cleared; e.g.
            // level-zero, common and rare on gives 1 | 8 | 32 = 41.
            int setting = 0;
            if (btnLevelZero.on == true)
            {
                setting |= 1;
            }
            if (btnDeedZero.on == true)
            {
                setting |= 2;
            }
            if (btnNoSkills.on == true)
            {
                setting |= 4;
            }
            if (btnCommon.on == true)
            {
                setting |= 8;
            }
            if (btnUncommon.on == true)
            {
                setting |= 16;
            }
            if (btnRare.on == true)
            {
                setting |= 32;
            }
            if (btnTrainer.on == true)
            {
                setting |= 64;
            }
            ClientSettingData.Instance.nTrainingAutoSelectFlag = setting;
            // Saved right after storing, so the persisted mask matches what the buttons showed
            // when Decide was pressed.
            ClientSettingData.Instance.Save();
        }
        else if (name.StartsWith("Filter"))
        {
            // Each filter name flips one button and its marker together, so the visible marker and
            // the on flag that Decide reads never disagree; a Filter-prefixed name not listed here
            // changes nothing.
            if (name == "FilterLevel0")
            {
                if ((btnLevelZero.on == false))
                {
                    btnLevelZero.on = true;
                    levelZeroSelected.SetActive(true);
                }
                else
                {
                    btnLevelZero.on = false;
                    levelZeroSelected.SetActive(false);
                }
            }
            else if (name == "FilterContribution0")
            {
                if ((btnDeedZero.on == false))
                {
                    btnDeedZero.on = true;
                    deedZeroSelected.SetActive(true);
                }
                else
                {
                    btnDeedZero.on = false;
                    deedZeroSelected.SetActive(false);
                }
            }
            else if (name == "FilterNoSkill")
            {
                if ((btnNoSkills.on == false))
                {
                    btnNoSkills.on = true;
                    noSkillsSelected.SetActive(true);
                }
                else
                {
                    btnNoSkills.on = false;
                    noSkillsSelected.SetActive(false);
                }
            }
            else if (name == "FilterNami")
            {
                if ((btnCommon.on == false))
                {
                    btnCommon.on = true;
                    commonSelected.SetActive(true);
                }
                else
                {
                    btnCommon.on = false;
                    commonSelected.SetActive(false);
                }
            }
            else if (name == "FilterChin")
            {
                if ((btnUncommon.on == false))
                {
                    btnUncommon.on = true;
                    uncommonSelected.SetActive(true);
                }
                else
                {
                    btnUncommon.on = false;
                    uncommonSelected.SetActive(false);
                }
            }
            else if (name == "FilterRare")
            {
                if ((btnRare.on == false))
                {
                    btnRare.on = true;
                    rareSelected.SetActive(true);
                }
                else
                {
                    btnRare.on = false;
                    rareSelected.SetActive(false);
                }
            }
            else if (name == "FilterMiko")
            {
                if ((btnTrainer.on == false))
                {
                    btnTrainer.on = true;
                    trainerSelected.SetActive(true);
                }
                else
                {
                    btnTrainer.on = false;
                    trainerSelected.SetActive(false);
                }
            }
        }
        // Runs after the local handling, so on Decide the mask is already saved before the base
        // class sees the press.
        base.OnPushButton(name);
    }
}
