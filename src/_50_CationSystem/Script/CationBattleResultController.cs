/*
 * Shows the result screen after a mock battle or wrestle event, driven by static fields that other
 * code sets beforehand. These include the result code, deck, opponent name, ratings, points, rank
 * and an optional friend to register. OnStart labels the bottom rows for the event type and starts
 * UpdateBattleResult. That coroutine plays the win, lose or draw effect and fills in the values,
 * then waits. For mock battles it then counts the rating up or down and shows the friend dialog.
 * Button presses before it finishes only set skipAnim; afterwards they return to the event's main
 * scene.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CationBattleResultController : SceneMainBase
{
	//共通要素
	public DaimyoFriendController masterDaimyoFriend;
	public CardCharaIcon still;
	public TMP_Text eventTitle;
	public TMP_Text opponentNameValue;

	//ワゴ専要素
	public GameObject centerBase;

    //競い合い用要素
    public TMP_Text bottom1Text;
    public TMP_Text bottom3Text;
    public TMP_Text bottom3Value;
    public TMP_Text bottom3AddValue;
    public TMP_Text bottom1Value;
    public TMP_Text bottom1AddValue;
    public TMP_Text rankValue;

    //通信対人要素
    public static int deckId = 0;
	/// <summary>
	/// 1 is a win, 2 a loss and 3 a draw; any other value shows no result effect and plays no
	/// sound.
	/// </summary>
	public static byte battleResult = 0;
	public static string opponentName;
	public static FriendData friendData;

	public GameObject winResult;
	public GameObject loseResult;
	public GameObject drawResult;
	public GameObject winResultTW;
	public GameObject loseResultTW;
	public GameObject drawResultTW;

	public TMP_Text battlePointValue;
	public TMP_Text battleResultText1;
	public TMP_Text battleResultText2;

	public GameObject inviNextBtn;
	public GameObject nextBtn;

	/// <summary>
	/// Set when UpdateBattleResult ends; until then, any button press only requests skipping.
	/// </summary>
	private bool finishAnim;
	private bool skipAnim;

	// B: before, A: after
	public static int bRating, bWinCount;
	public static int aRating, aWinCount;

	//競い合い用変数
	public static int battlePoints;
	public static bool hasFeverBonus;
	public static int Rank;

	//どっちのイベントか識別用の変数
	public static CationEventType eventType;

	protected override void OnAwake() { base.OnAwake(); }
	protected override void OnStart()
	{
		base.OnStart();

		switch (eventType)
		{
			case CationEventType.WRESTLE:
				eventTitle.text = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_WRESTLE");
                bottom1Text.text = LocalizationManager.instance.GetLocalizedValue("MSG_WRESTLE_TODAY_TOTAL_SCORE");
                bottom3Text.text = LocalizationManager.instance.GetLocalizedValue("MSG_WRESTLE_CURRENT_TOTAL_SCORE");
				centerBase.SetActive(true);

                break;
			case CationEventType.MOCK:
				eventTitle.text = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_MOCKBATTLE");
                bottom1Text.text = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_VICTORY_COUNT");
                bottom3Text.text = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_REPUTATION");
				centerBase.SetActive(false);

                break;
		}
		StartCoroutine(UpdateBattleResult());
	}

	private IEnumerator UpdateBattleResult()
	{
		switch (battleResult)
		{
			case 1:
				SoundManager.Instance.PlaySE(SE_ID.Shrine_Win);
                // Traditional Chinese uses its own result objects, separate from those for every
                // other language.
                if (LocalizationManager.GetLanguage() == Language.ZH_TW)
                {
                    winResultTW.SetActive(true);
                }
                else
                {
                    winResult.SetActive(true);
                }
                break;
			case 2:
				SoundManager.Instance.PlaySE(SE_ID.N_116);
                if (LocalizationManager.GetLanguage() == Language.ZH_TW)
                {
                    loseResultTW.SetActive(true);
                }
                else
                {
                    loseResult.SetActive(true);
                }
                break;
			case 3:
				SoundManager.Instance.PlaySE(SE_ID.Shrine_StartBattle);
                if (LocalizationManager.GetLanguage() == Language.ZH_TW)
                {
                    drawResultTW.SetActive(true);
                }
                else
                {
                    drawResult.SetActive(true);
                }
                break;
		}

		// The leader slot ldr is one-based as well, so both the deck index and the card slot drop
		// by one before the leader card's image is looked up for the portrait.
		still.faceID = CardDataArrayExtension.GetCardFromUniqueID(GameData.Instance.cardData, GameData.Instance.deckData[deckId - 1].GetCardUniqueID(GameData.Instance.deckData[deckId - 1].ldr - 1)).nImageId;
		
        opponentNameValue.text = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_MOCKBATTLE_OPPONENT_NAME"), opponentName);

		switch (eventType)
		{
			case CationEventType.MOCK:
				bottom3Value.text = bRating.ToString();
				// A positive rating change uses a localized plus format, a negative difference
				// already carries its minus sign, and zero shows nothing. For example, a rating
				// going from 1500 to 1480 shows -20.
				if (aRating - bRating > 0)
				{
                    bottom3AddValue.text = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_PLUS_AMOUNT"), aRating - bRating);
				}
				else if (aRating - bRating < 0)
				{
					bottom3AddValue.text = (aRating - bRating).ToString();
				}
				else
				{
					bottom3AddValue.text = string.Empty;
				}
				bottom1Value.text = aWinCount.ToString();
				break;
			case CationEventType.WRESTLE:
				bottom3Value.text = GameWorkData.Instance.wrestlePlayer.totalBattlePoint.ToString();
				bottom1Value.text = GameWorkData.Instance.wrestlePlayer.battlePoint.ToString();
				battlePointValue.text = battlePoints.ToString();
				if (hasFeverBonus)
				{
					battleResultText1.text = LocalizationManager.instance.GetLocalizedValue("MSG_WRESTLE_FEVER_EXPLANATION");
				}
				break;
		}

		// A rank of zero or below shows a dash instead of a place.
		rankValue.text = Rank > 0 ? string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_NTH_PLACE"), Rank) : "-";

		// The two-second pause is skipped if a button was already pressed.
		if (!skipAnim) yield return new WaitForSeconds(2f);

		//下段アニメ
		switch (eventType)
		{
			//対戦イベントだったら
			case CationEventType.MOCK:
				// Counts the shown rating from bRating to aRating one step at a time before any
				// friend dialog appears.
				yield return StartCoroutine(valueAnime(aRating, bRating, bottom3Value));

				//呼ばれていたらフレンドに登録する
				if (friendData != null)
				{
					// A friend with an empty uid is not offered. After the dialog object is
					// destroyed, friendData is cleared so the dialog is not shown again.
					if (!string.IsNullOrEmpty(friendData.uid))
					{
						var daimyoFriend = Instantiate(masterDaimyoFriend);
						daimyoFriend.Init(friendData);
						yield return new WaitWhile(() => daimyoFriend != null);
						friendData = null;
					}
				}

				break;
		}
		finishAnim = true;
	}
	
	/// <summary>
	/// Steps bValue by one toward aValue every 0.05 seconds while a tick sound repeats at the same
	/// rate, so a change of 20 takes about one second. A skip stops the loop early, and the final
	/// value is still written before the sound stops. With a label, the number is formatted into
	/// that localized text.
	/// </summary>
	private IEnumerator valueAnime(int aValue, int bValue, TMP_Text text, string label = "")
	{
		InvokeRepeating("addingTickingSE", 0f, 0.05f);
		while (bValue != aValue)
		{
			if (skipAnim) break;
			if (string.IsNullOrEmpty(label))
			{
				text.text = bValue.ToString();
			}
			else
			{
				text.text = string.Format(LocalizationManager.instance.GetLocalizedValue(label), bValue);
			}

			if (aValue > bValue)
			{
				bValue += 1;
			}
			else
			{
				bValue -= 1;
			}
			yield return new WaitForSeconds(0.05f);
		}

		if (string.IsNullOrEmpty(label))
		{
			text.text = aValue.ToString();
		}
		else
		{
			text.text = string.Format(LocalizationManager.instance.GetLocalizedValue(label), aValue);
		}
		// CancelInvoke with no method name stops every Invoke on this component, which here is
		// just the tick sound.
		CancelInvoke();

		yield break;
	}
	private void addingTickingSE()
	{
		SoundManager.Instance.PlaySE(SE_ID.G_077);
	}

	public void OnPushButton(string name)
	{
		if (finishAnim)
		{
			// For each event type, InviNext and Back lead to the same scene.
			if (name == "InviNext")
			{
				switch (eventType)
				{
					case CationEventType.MOCK:
						CationGameController.Instance.SceneReply_EventMain();
						break;
					case CationEventType.WRESTLE:
						CationGameController.Instance.SceneReply_WrestleMain();
						break;
				}
			}
			else if (name == "Back")
			{
				switch (eventType)
				{
					case CationEventType.MOCK:
						CationGameController.Instance.SceneReply_EventMain();
						break;
					case CationEventType.WRESTLE:
						CationGameController.Instance.SceneReply_WrestleMain();
						break;
				}
			}
		}
		else
		{
			skipAnim = true;
		}
	}
}
