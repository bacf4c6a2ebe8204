/*
 * Fills one phase reward window. The reward drop list is filled and revealed at once, and the body
 * text names the starting tier and the placing. A second line reports a rise, a fall or no change,
 * found by comparing the end grade with the start grade.
 */
using UnityEngine;
using TMPro;
using DmErrorSystem;

public class WrestlePhaseRewardController : MonoBehaviour
{
	public RewardPopupController rewardPopup;
	public TMP_Text contentText;
	public TMP_Text tierUpDownText;

	public void Init(PhaseRewardData phaseRewardData) {
		rewardPopup.dropList.Init(phaseRewardData.rewardDataList);
		rewardPopup.dropList.RevealQuick();

		contentText.text = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_WRESTLE_DIALOGBODY_REWARD_PLACEMENT"),
										 LocalizationManager.instance.GetLocalizedValue("MSG_WRESTLE_TIER_" + phaseRewardData.startGrade),
										 string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_NTH_PLACE"), phaseRewardData.rank.ToString()));

		// Tier text keys are built by appending the grade number. For example, a start grade of 2
		// and an end grade of 3 name MSG_WRESTLE_TIER_2 in the body and MSG_WRESTLE_TIER_3 in the
		// rise line.
		if (phaseRewardData.endGrade > phaseRewardData.startGrade) {
			tierUpDownText.text = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_WRESTLE_DIALOGBODY_REWARD_PLACEMENT_RISE"),
												LocalizationManager.instance.GetLocalizedValue("MSG_WRESTLE_TIER_" + phaseRewardData.endGrade));
		} else if (phaseRewardData.endGrade < phaseRewardData.startGrade) {
			tierUpDownText.text = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_WRESTLE_DIALOGBODY_REWARD_PLACEMENT_FALL"),
												LocalizationManager.instance.GetLocalizedValue("MSG_WRESTLE_TIER_" + phaseRewardData.endGrade));
		} else {
			tierUpDownText.text = LocalizationManager.instance.GetLocalizedValue("MSG_WRESTLE_DIALOGBODY_REWARD_PLACEMENT_UNCHANGED");
		}
	}
}
