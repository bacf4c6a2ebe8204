/*
 * Shows war phase rewards as up to two pages, ranking first and occupy second. Init fills each
 * page and sets a 0/1 flag for each page that exists. Close then uses those flags to step to the
 * second page before it exits.
 */
using UnityEngine;
using TMPro;

public class WarPhaseRewardController : KTUIWindowBase
{
	public GameObject objWindowParent;

	public TMP_Text titleText;

	public RewardPopupController rankingRewardPopup;
	public RewardPopupController occupyRewardPopup;

	public TMP_Text rankContentText;
	public TMP_Text occupyContentText;

	/// <summary>
	/// The flags' sum is the number of pages still to show. While it is above 1, Close advances
	/// instead of exiting.
	/// </summary>
	private int hasRanking = 0;
	private int hasOccupy = 0;

	public GameObject toPresentButton;
	public TMP_Text nextCloseText;

	protected override void OnStart()
	{
		base.OnStart();

		if (objWindowParent != null) objWindowParent.Open(SE_ID.G_062);
	}

	protected override void OnExit()
	{
		if (objWindowParent != null) gameObject.CloseDirect(objWindowParent);
	}

	public void Init(WarPhaseRewardData rewardData)
	{
		// The ranking page counts only when its list has entries. Otherwise its popup is hidden.
		if (rewardData.warRankReward != null && rewardData.warRankReward.rewardDataList != null && rewardData.warRankReward.rewardDataList.Length > 0) {
			hasRanking = 1;

			rankingRewardPopup.dropList.Init(rewardData.warRankReward.rewardDataList);
			rankingRewardPopup.dropList.RevealQuick();

			rankContentText.text = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_WAR_DIALOGBODY_REWARD_TOP_SEVEN"), LocalizationManager.instance.GetLocalizedValue("MSG_DAIMYO_NAME_" + rewardData.warRankReward.daimyoId));

			titleText.text = LocalizationManager.instance.GetLocalizedValue("MSG_WAR_DIALOGHEADER_REWARD_TOP_SEVEN");
		} else {
			rankingRewardPopup.gameObject.SetActive(false);

			hasRanking = 0;
		}


		if (rewardData.warOccupyReward != null && rewardData.warOccupyReward.rewardDataList != null && rewardData.warOccupyReward.rewardDataList.Length > 0) {
			hasOccupy = 1;

			occupyRewardPopup.dropList.Init(rewardData.warOccupyReward.rewardDataList);
			occupyRewardPopup.dropList.RevealQuick();

			occupyContentText.text = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_WAR_DIALOGBODY_REWARD_OCCUPY"), LocalizationManager.instance.GetLocalizedValue("MSG_DAIMYO_NAME_" + rewardData.warOccupyReward.daimyoId), rewardData.warOccupyReward.num);
		}

		// When both pages exist, the occupy popup waits hidden behind the ranking page.
		if (hasRanking > 0) {
			occupyRewardPopup.gameObject.SetActive(false);
		} else {
			titleText.text = LocalizationManager.instance.GetLocalizedValue("MSG_WAR_DIALOGHEADER_REWARD_OCCUPY");
		}

		if (hasRanking + hasOccupy > 1) {
			nextCloseText.text = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_TO_NEXT");
		} else {
			nextCloseText.text = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_CLOSE");
		}
	}

	public void OnPushButton(string name)
	{
		if(name == "Close") {
			// With both pages, the first Close hides ranking and clears hasRanking. The occupy
			// popup is inactive, so hasOccupy stays 1 and it is shown with a close label. The sum
			// is now 1, so the next Close exits.
			if (hasRanking + hasOccupy > 1) {
				if (rankingRewardPopup.gameObject.activeSelf) {
					rankingRewardPopup.gameObject.SetActive(false);
					hasRanking = 0;
				}
				
				if (occupyRewardPopup.gameObject.activeSelf) {
					occupyRewardPopup.gameObject.SetActive(false);
					hasOccupy = 0;
				}

				if (hasOccupy > 0) {
					occupyRewardPopup.gameObject.SetActive(true);
					titleText.text = LocalizationManager.instance.GetLocalizedValue("MSG_WAR_DIALOGHEADER_REWARD_OCCUPY");
					nextCloseText.text = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_CLOSE");
				}
				
			} else {
				Exit();
			}
		} else if(name == "GoPresent") {
			CationGameController.Instance.SceneReply_Present();
		}
	}
}
