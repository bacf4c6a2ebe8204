/*
 * Fills a ranking result dialog with the previous period's year and month, the rank reached and
 * the date range of the next period. On Decide it opens the ranking scene with the relation
 * ranking type preselected, and then the base yes/no handling runs.
 */
using System;
using TMPro;

/// <summary>
/// 前回順位ウィンドウのStart, OnPushを代用
/// </summary>
public class PrevRankingController : ZENNEDEXYesNo
{
	public TMP_Text prevDate;
	public TMP_Text currRank;
	public TMP_Text nextPeriod;

	public void Init(int rank, DateTime prv, DateTime st, DateTime ed)
	{
		prevDate.text = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_PLAYER_DIALOGBODY_RANKING_PLACEMENT"), prv.Year, prv.Month);
		currRank.text = rank.ToString();
		string tmp = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_DATES"), st.ToJPTimeString(), ed.ToJPTimeString());
		nextPeriod.text = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_PLAYER_DIALOGBODY_RANKING_NEXT_DATES"), tmp);
	}

	public override void OnPushButton(string name)
	{
		if(name == "Decide")
		{
			CationRankingController.showRankingType = RankingType.DAIMYO_RELATION;
			CationGameController.Instance.SceneReply_CationRanking();
		}

		// Runs for every button, Decide included.
		base.OnPushButton(name);
	}
}
