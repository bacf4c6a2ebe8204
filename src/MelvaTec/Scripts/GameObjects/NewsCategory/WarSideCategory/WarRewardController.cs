/*
 * Shows up to three end-of-war reward pages in one window, in the order ranking, occupation,
 * winning side, with one page visible at a time. Init records which pages have content in 0/1
 * flags and shows the first page. Each Close press hides the current page, clears its flag and
 * shows the next, until only one page remains and Close exits.
 */
using UnityEngine;
using TMPro;

public class WarRewardController : KTUIWindowBase
{
	public GameObject objWindowParent;
	
	public TMP_Text titleText;

	public RewardPopupController rankingRewardPopup;
	public RewardPopupController occupyRewardPopup;
	public RewardPopupController sideRewardPopup;

	public TMP_Text rankContentText;
	public TMP_Text occupyContentText;
	public TMP_Text sideContentText;

	/// <summary>
	/// Each flag is 1 while its page still has to be shown and 0 otherwise, so their sum is the
	/// number of pages left.
	/// </summary>
	private int hasRanking = 0;
	private int hasOccupy = 0;
	private int hasSide   = 0;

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

	public void Init(WarRewardData rewardData)
	{
		if (rewardData.warRankReward != null && rewardData.warRankReward.rewardDataList != null && rewardData.warRankReward.rewardDataList.Length > 0) {
			hasRanking = 1;

			rankingRewardPopup.dropList.Init(rewardData.warRankReward.rewardDataList);
			rankingRewardPopup.dropList.RevealQuick();

			// 順位報酬
			rankContentText.text = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_WAR_DIALOGBODY_REWARD_PLACEMENT"), rewardData.warRankReward.rank);
			// タイトル
			titleText.text = LocalizationManager.instance.GetLocalizedValue("MSG_WAR_DIALOGHEADER_REWARD_PLACEMENT");
		} else {
			rankingRewardPopup.gameObject.SetActive(false);

			hasRanking = 0;
		}


		if (rewardData.warOccupyReward != null && rewardData.warOccupyReward.rewardDataList != null && rewardData.warOccupyReward.rewardDataList.Length > 0) {
			hasOccupy = 1;

			occupyRewardPopup.dropList.Init(rewardData.warOccupyReward.rewardDataList);
			occupyRewardPopup.dropList.RevealQuick();

			occupyContentText.text = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_WAR_DIALOGBODY_REWARD_OCCUPY_LAST_LINE"), LocalizationManager.instance.GetLocalizedValue("MSG_DAIMYO_NAME_" + rewardData.warOccupyReward.daimyoId), rewardData.warOccupyReward.num);
		}

		// The occupation page starts visible only when it has content and no ranking page comes
		// before it.
		if (hasRanking > 0 || hasOccupy == 0) {
			occupyRewardPopup.gameObject.SetActive(false);
		}


		if (rewardData.warDaimyoWinReward != null && rewardData.warDaimyoWinReward.rewardDataList != null && rewardData.warDaimyoWinReward.rewardDataList.Length > 0) {
			hasSide = 1;

			sideRewardPopup.dropList.Init(rewardData.warDaimyoWinReward.rewardDataList);
			sideRewardPopup.dropList.RevealQuick();

			// A daimyoId above 0 names the winning daimyo; any other value shows the draw text.
			if (rewardData.warDaimyoWinReward.daimyoId > 0) {
				// 勝利サイド報酬
				sideContentText.text = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_WAR_DIALOGBODY_REWARD_VICTORY"), 
				                                     LocalizationManager.instance.GetLocalizedValue("MSG_DAIMYO_NAME_" + rewardData.warDaimyoWinReward.daimyoId));
			} else {
				sideContentText.text = LocalizationManager.instance.GetLocalizedValue("MSG_WAR_DIALOGBODY_REWARD_VICTORY_DRAW");
			}
		}

		// The side page starts hidden whenever an earlier page exists.
		if (hasRanking + hasOccupy > 0) {
			sideRewardPopup.gameObject.SetActive(false);
		}

		// The button reads "next" while more than one page is pending and "close" otherwise.
		if (hasRanking + hasOccupy + hasSide > 1) {
			nextCloseText.text = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_TO_NEXT");
		} else {
			nextCloseText.text = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_CLOSE");
		}
	}

	public void OnPushButton(string name)
	{
		if(name == "Close") {
			// Trace with all three pages: ranking shows first. The first Close (sum 3) hides
			// ranking and shows occupation, keeping "next". The second Close (sum 2) hides
			// occupation and shows side with "close". The last Close (sum 1) exits.
			if (hasRanking + hasOccupy + hasSide > 1) {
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
					titleText.text = LocalizationManager.instance.GetLocalizedValue("MSG_WAR_DIALOGHEADER_REWARD_OCCUPY_LAST_LINE");
					if (hasSide == 0) {
						nextCloseText.text = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_CLOSE");
					}
				} else if(hasSide > 0) {
					occupyRewardPopup.gameObject.SetActive(false);
					sideRewardPopup.gameObject.SetActive(true);
					titleText.text = LocalizationManager.instance.GetLocalizedValue("MSG_WAR_DIALOGHEADER_REWARD_VICTORY");
					nextCloseText.text = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_CLOSE");
				}
			} else {
				// Reached when at most one page was left.
				Exit();
			}
		} else if(name == "GoPresent") {
			CationGameController.Instance.SceneReply_Present();
		}
	}
}
