/*
 * Shows the player's war rank and total war points; extend widens the panel to 303 units
 * horizontally.
 */
using UnityEngine;
using TMPro;

public class WarStatsController : MonoBehaviour
{
	public TMP_Text rankValue;
	public TMP_Text pointValue;

    /// <summary>
	/// 初期化処理
	/// </summary>
    public void Init(WarPlayerData warPlayer, bool extend = false)
    {
		if (extend)
		{
			(transform as RectTransform).SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 303);
		}

		// A rank of zero or less is shown as a dash instead of a number.
		if (warPlayer.rank > 0)
		{
			rankValue.text = warPlayer.rank.ToString();
		}
		else 
		{
			rankValue.text = "-";
		}

		pointValue.text = warPlayer.totalWarPoint.ToString();
	}
}
