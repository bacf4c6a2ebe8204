/*
 * Fills one reward row. The drop list reveals the rewards at once, the tier label shows the
 * localized text for the grade, and the rank label shows either a range or an open-ended rank.
 */
using UnityEngine;
using TMPro;

// 決戦の順位報酬の一行 (国盗りの WarRewardItem と同じ作り)
public class WrestleRewardItemController : MonoBehaviour
{
	public ShrineDropListController dropList;
	public TMP_Text tierValue;
	public TMP_Text rankValue;

	public void Init(ConstWrestleRankingRewardData rewardData, WrestleInfoData wrestleInfoData)
	{
		dropList.Init(rewardData.getRewards(wrestleInfoData));
		dropList.RevealQuick();

		tierValue.text = LocalizationManager.GetValue("MSG_WRESTLE_TIER_" + rewardData.grade.ToString());
		// A max_rank above 0 gives a range from min_rank to max_rank. Otherwise, min_rank is
		// followed by the localized "below" text.
		if (rewardData.max_rank > 0)
		{
			rankValue.text = string.Format(LocalizationManager.GetValue("MSG_GENERAL_DATES"),
				string.Format(LocalizationManager.GetValue("MSG_GENERAL_NTH_PLACE"), rewardData.min_rank),
				string.Format(LocalizationManager.GetValue("MSG_GENERAL_NTH_PLACE"), rewardData.max_rank)
			);
		}
		else
		{
			rankValue.text = string.Format(LocalizationManager.GetValue("MSG_GENERAL_NTH_PLACE"), rewardData.min_rank) + " "
				+ LocalizationManager.GetValue("MSG_GENERAL_BELOW");
		}
	}
}
