/*
 * Fills one reward row for a war. The drop list gets the items from GetRewards for the given war
 * and is revealed at once. Two labels are then chosen by the reward's runtime subtype: tierValue
 * names the category and rankValue states the condition. Daily ranking rewards hide tierValue and
 * show the sevenGun object instead.
 */
using UnityEngine;
using TMPro;

public class WarRewardItem : MonoBehaviour
{
	public ShrineDropListController dropList;
	public GameObject sevenGun;
	public TMP_Text tierValue;
	public TMP_Text rankValue;

    public void Init(ConstWarRewardData rewardData, WarInfoData warInfoData )
    {
		dropList.Init(rewardData.GetRewards(warInfoData));
		dropList.RevealQuick();

		// Each "as" cast is null unless rewardData is that type, so the if chain below acts on the
		// first matching subtype in this order; a type matching none leaves both labels unchanged.
		var rankingRewardData = rewardData as ConstWarRankingRewardData;
		var winStreakRewardData = rewardData as ConstWarWinStreakRewardData;
		var dailyRankingRewardData = rewardData as ConstWarDailyRankingRewardData;
		var daimyoWinRewardData = rewardData as ConstWarDaimyoWinRewardData;
		var endOccupyRewardData = rewardData as ConstWarEndOccupyRewardData;
		var occupyRewardData = rewardData as ConstWarOccupyRewardData;

		// sevenGun and tierValue are shown exclusively; tierValue's text is still set for daily
		// rewards but stays hidden.
		sevenGun.SetActive(dailyRankingRewardData != null);
		tierValue.gameObject.SetActive(dailyRankingRewardData == null);

		if (rankingRewardData != null)
		{
			tierValue.text = LocalizationManager.GetValue("MSG_WAR_CATEGORY_POINTS");
			// A positive max_rank shows a range through the MSG_GENERAL_DATES format, for example
			// 4th to 10th. Otherwise min_rank is followed by the "below" text, giving an
			// open-ended bracket.
			if (rankingRewardData.max_rank > 0)
			{
				rankValue.text = string.Format(LocalizationManager.GetValue("MSG_GENERAL_DATES"),
					string.Format(LocalizationManager.GetValue("MSG_GENERAL_NTH_PLACE"), rankingRewardData.min_rank),
					string.Format(LocalizationManager.GetValue("MSG_GENERAL_NTH_PLACE"), rankingRewardData.max_rank)
				);
			}
			else
			{
				rankValue.text = string.Format(LocalizationManager.GetValue("MSG_GENERAL_NTH_PLACE"), rankingRewardData.min_rank) + " "
					+ LocalizationManager.GetValue("MSG_GENERAL_BELOW");
			}
		}
		else if (winStreakRewardData != null)
		{
			tierValue.text = LocalizationManager.GetValue("MSG_WAR_WIN_STREAK");
			// The streak count is followed by the same text used for the category label.
			rankValue.text = winStreakRewardData.streak_count.ToString() + LocalizationManager.GetValue("MSG_WAR_WIN_STREAK");
		}
		else if (dailyRankingRewardData != null)
		{
			tierValue.text = LocalizationManager.GetValue("MSG_WAR_RANK_TOP_SEVEN");
			// Daily ranking rewards always show the fixed range 1st to 7th, whatever the data
			// holds.
			rankValue.text = string.Format(LocalizationManager.GetValue("MSG_GENERAL_DATES"),
				string.Format(LocalizationManager.GetValue("MSG_GENERAL_NTH_PLACE"), 1),
				string.Format(LocalizationManager.GetValue("MSG_GENERAL_NTH_PLACE"), 7)
			);
		}
		else if (daimyoWinRewardData != null)
		{
			tierValue.text = LocalizationManager.GetValue("MSG_GENERAL_TOTAL");
			// A draw_flag of 0 selects the win text, and any other value selects the draw text.
			rankValue.text = (daimyoWinRewardData.draw_flag == 0) ? LocalizationManager.GetValue("MSG_GENERAL_TOTAL_WIN") : LocalizationManager.GetValue("MSG_GENERAL_TOTAL_DRAW");
		}
		else if (endOccupyRewardData != null)
		{
			tierValue.text = LocalizationManager.GetValue("MSG_WAR_CATEGORY_LAST_COLUMN");
			// The occupied count is followed by the camp suffix, the same pattern as the occupy
			// reward below.
			rankValue.text = endOccupyRewardData.occupy_count.ToString() + LocalizationManager.GetValue("MSG_GENERAL_CAMP");
		}
		else if (occupyRewardData != null)
		{
			tierValue.text = LocalizationManager.GetValue("MSG_WAR_CATEGORY_CAMP_NUMBER");
			rankValue.text = occupyRewardData.occupy_count.ToString() + LocalizationManager.GetValue("MSG_GENERAL_CAMP");
		}
	}
}
