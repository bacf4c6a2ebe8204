/*
 * Sets up the war screen for the two sides. The player's side is placed on the left, the optional
 * floor and unit views are initialized, and once the war is finished the result badges are shown.
 * All state comes from GameWorkData.Instance.warInfo and warPlayer, so those must be loaded before
 * Init.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 臨災　勢力
/// </summary>
public class WarSide : MonoBehaviour
{
	[SerializeField] Sprite[] result;
	[SerializeField] Sprite[] resultTW;
	[SerializeField] WarDaimyo daimyoLeft;
	[SerializeField] WarDaimyo daimyoRight;
	[SerializeField] WarFloor warFloor;
	[SerializeField] WarUnit warUnit;

	[SerializeField] GameObject eventEnd;
	[SerializeField] Image resultLeft;
	[SerializeField] Image resultRight;

	/// <summary>
	/// 初期化処理
	/// </summary>
	public void Init()
	{
		WarInfoData warInfo = GameWorkData.Instance.warInfo;
		WarPlayerData warPlayer = GameWorkData.Instance.warPlayer;

		//プレイヤーグループに合わせて左右に大名配置
		if ( GameWorkData.Instance.warPlayer.side == 2 )
		{
			daimyoLeft.Init(2);
			daimyoRight.Init(1);
		}
		else
		{
			daimyoLeft.Init(1);
			daimyoRight.Init(2);
		}

		if ( warFloor != null )
		{
			warFloor.Init();
		}
		if ( warUnit != null )
		{
			warUnit.Init();
		}

		//終了済み
		if ( warInfo.status == WarStatus.FINISHED )
		{
			eventEnd.SetActive(true);
			if ( resultLeft != null && resultRight != null )
			{
				// Both sprite arrays are indexed 0 winner, 1 draw, 2 loser, so each needs at least
				// three entries.
				Sprite winner = LocalizationManager.GetLanguage() == Language.ZH_TW ? resultTW[0] : result[0];
				Sprite draw = LocalizationManager.GetLanguage() == Language.ZH_TW ? resultTW[1] : result[1];
				Sprite loser = LocalizationManager.GetLanguage() == Language.ZH_TW ? resultTW[2] : result[2];

				// A sideWon of 0 hides both badges. A value other than 1, 2 or 3 leaves them
				// visible with whatever sprites they already had.
				resultLeft.gameObject.SetActive(warInfo.sideWon != 0);
				resultRight.gameObject.SetActive(warInfo.sideWon != 0);

				//勝ち負け
				if ( warInfo.sideWon == 1 || warInfo.sideWon == 2 )
				{
					// The left badge is the player's side, so it gets the winner sprite when the
					// player's side won and the right badge gets the opposite.
					resultLeft.sprite = warPlayer.side == warInfo.sideWon ? winner : loser;
					resultRight.sprite = warPlayer.side == warInfo.sideWon ? loser : winner;
				}
				//引き分け
				else if ( warInfo.sideWon == 3 )
				{
					resultLeft.sprite = draw;
					resultRight.sprite = draw;
				}
			}
		}
	}
}
