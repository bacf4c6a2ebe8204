/*
 * Loads the wrestle registration data from the server when the scene becomes ready, stores it in
 * the shared game and work data, and then sets up the registration screen from the event status,
 * the current phase and the phases the player has joined. After the screen is set up, it may play
 * an opening animation once per event id. It then clears the loading flag and shows, one after
 * another, the finished-event or cannot-participate notice, a phase change notice and each phase
 * reward. Button presses arrive through OnPushButton, which reads the same shared data to pick the
 * next scene, or calls registerPhase to send a join or leave request and refresh the next-phase
 * indicator.
 */
using UnityEngine;
using System.Collections;
using TMPro;

public class CationWrestleRegistController : SceneMainBase
{
	public static CationWrestleRegistController Instance;
	public WrestlePhaseRewardController	masterWrestlePhaseReward;
	public CardFace			masterCardFace;

	/// <summary>
	/// One parent slot per deck card. The deck loop indexes it from 0 to 4, so it needs at least
	/// five entries.
	/// </summary>
	public Transform[]		cardFacePos;

	public GameObject		registerDeckText;

	public TMP_Text			wrestleRegistTitle;

	public GameObject		registerToggle;
	/// <summary>
	/// Its active state also records whether the player is entered for the next phase. RegistToggle
	/// sends the inverse of this state, and registerPhase resets it from the server reply.
	/// </summary>
	public GameObject		registeredOn;

	public KTUIButton		registerButton;
	public GameObject		registered;
	public GameObject		toWrestleMainButton;

	private	CardFace[]		cards = new CardFace[5];

	public CardCharaIcon	cardChara;
	public EventBannerIcon	banner;

	public TMP_Text			themeValue;
	public TMP_Text			registDates;
	public TMP_Text			openDates;

	public FlashPlayingController masterFlashPlayer;

	public GameObject		endBlock;

	protected override void OnAwake()
	{
		base.OnAwake();
	}

	protected override void OnStart()
	{
		base.OnStart();
	}

	protected override void GetReady()
	{
		// Setup runs as a coroutine because the server request, the animation and the dialogs all
		// span several frames.
		StartCoroutine(getWrestleRegistData());
	}

	private IEnumerator getWrestleRegistData()
	{
		SoundManager.Instance.PlayBGM(BGM_PACK_ID.G_10);

		// Waits for the request to finish before touching any UI, because every later step reads
		// the data it fills.
		AsyncProcess			process = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetWrestleRegistData, NetworkReceiveData_GetWrestleRegistData>(new NetworkSendData_GetWrestleRegistData()));
		yield return process.WaitEnd();

		// 結果取得
		if (process.isSuccess)
		{
			AsyncProcess_ResultData_Network<NetworkReceiveData_GetWrestleRegistData>	result = process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_GetWrestleRegistData>;

			// The three stores are filled before anything else so that the banner, dates, buttons
			// and deck below all read this reply rather than stale work data.
			GameData.Instance.RecieveData(result.recieveData.gd);

			GameWorkData.Instance.wrestlePlayer.RecieveData(result.recieveData.wrpd);
			GameWorkData.Instance.wrestleInfo.RecieveData(result.recieveData.wrid);

			banner.bannerName = GameWorkData.Instance.wrestleInfo.banner;

			// The reward card id is used as an index into the card table, so it must be above
			// zero, below the table length and point at a non-null entry. An id of 0 is skipped,
			// and the icon then keeps whatever face it already had.
			if (GameWorkData.Instance.wrestleInfo.rewardCardId > 0 &&
				GameWorkData.Instance.wrestleInfo.rewardCardId < ConstData.Instance.cardData.Length &&
				ConstData.Instance.cardData[GameWorkData.Instance.wrestleInfo.rewardCardId] != null)
			{
				cardChara.faceID = ConstData.Instance.cardData[GameWorkData.Instance.wrestleInfo.rewardCardId].nImageId;
			}

			registDates.text	= string.Format( LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_DATES"), GameWorkData.Instance.wrestleInfo.regStartDate.ToYearlessShortString(), GameWorkData.Instance.wrestleInfo.regEndDate.ToYearlessShortString() );
			openDates.text		= string.Format( LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_DATES"), GameWorkData.Instance.wrestleInfo.startDate.ToYearlessShortString(), GameWorkData.Instance.wrestleInfo.endDate.ToYearlessShortString() );
			// The requirement text key is built from the numeric theme value. For example, a theme
			// stored as 3 reads MSG_WRESTLE_REQUIREMENT_3.
			themeValue.text		= LocalizationManager.instance.GetLocalizedValue("MSG_WRESTLE_REQUIREMENT_" + (int)GameWorkData.Instance.wrestleInfo.theme);

			// The shortcut to the main wrestle scene shows only while the event is in session and
			// the player is entered for the current phase.
			toWrestleMainButton.SetActive(GameWorkData.Instance.wrestleInfo.status == WrestleStatus.IN_SESSION && GameWorkData.Instance.wrestlePlayer.isRegisteredPhase(GameWorkData.Instance.wrestleInfo.phase));

			switch (GameWorkData.Instance.wrestleInfo.status)
			{
			case WrestleStatus.PREREGISTRATION:
				registerButton.gameObject.SetActive(true);
				// During preregistration, being entered for the first day both disables the
				// register button and shows the registered mark.
				registerButton.disable = GameWorkData.Instance.wrestlePlayer.isRegisteredPhase(WrestlePhase.PHASE_FIRST_DAY);
				registerToggle.SetActive(false);
				registered.SetActive(GameWorkData.Instance.wrestlePlayer.isRegisteredPhase(WrestlePhase.PHASE_FIRST_DAY));
				break;

			case WrestleStatus.IN_SESSION:
				if (GameWorkData.Instance.wrestlePlayer.registered)
				{
					registerButton.gameObject.SetActive(false);
					registered.SetActive(false);

					// Entered players get a toggle on the first and second day, and it reflects
					// their entry for the following day. The final day has no following day, so
					// the toggle is hidden.
					if (GameWorkData.Instance.wrestlePlayer.isRegisteredPhase(GameWorkData.Instance.wrestleInfo.phase))
					{
						switch(GameWorkData.Instance.wrestleInfo.phase)
						{
						case WrestlePhase.PHASE_FIRST_DAY:
							registerToggle.SetActive(true);
							registeredOn.SetActive(GameWorkData.Instance.wrestlePlayer.isRegisteredPhase(WrestlePhase.PHASE_SECOND_DAY));
							break;

						case WrestlePhase.PHASE_SECOND_DAY:
							registerToggle.SetActive(true);
							registeredOn.SetActive(GameWorkData.Instance.wrestlePlayer.isRegisteredPhase(WrestlePhase.PHASE_FINAL_DAY));
							break;

						case WrestlePhase.PHASE_FINAL_DAY:
							registerToggle.SetActive(false);
							break;
						}
					}
					else
					{
						// 前日までは参戦していなかった場合
						registerButton.gameObject.SetActive(true);
						registerButton.disable = false;
						registerToggle.SetActive(false);
						registered.SetActive(false);
					}
				}
				else
				{
					// A player with no registration at all gets an enabled register button, which
					// later leads to deck management.
					registerButton.gameObject.SetActive(true);
					registerButton.disable = false;
					registerToggle.SetActive(false);
					registered.SetActive(false);
				}
				break;

			case WrestleStatus.INVALID:
				// The coroutine is not stopped here, so the rest of setup still runs after this
				// error reply.
				CationGameController.Instance.SceneReply_Error_GotoTitle(E_ERROR.WRESTLE_NO_MORE_REGISTRATION, true);
				break;
			}

			if (GameWorkData.Instance.wrestlePlayer.registered)
			{
				// The deck is read from the reply only for registered players. In each slot, a
				// card that is null or has an id of zero or less leaves its position empty.
				GameWorkData.Instance.wrestleDeck.RecieveData(result.recieveData.wrdd);
				for(int i=0; i<5; i++)
				{
					if (GameWorkData.Instance.wrestleDeck.cards[i] != null && GameWorkData.Instance.wrestleDeck.cards[i].id > 0)
					{
						CardFace card = Instantiate(masterCardFace, cardFacePos[i]);
						card.SetCardFace(GameWorkData.Instance.wrestleDeck.cards[i], false);
						card.UpdateHealth();
					}
				}

				registerDeckText.SetActive(false);
			}
			else
			{
				registerDeckText.SetActive(true);
			}

			// The stored int holds the id of the last event whose animation was played. It is
			// written before playback starts, so for a given event id the animation plays only on
			// the first visit, even if playback is cut short.
			if (PlayerPrefs.GetInt("lwv") != GameWorkData.Instance.wrestleInfo.id)
			{
				PlayerPrefs.SetInt("lwv", GameWorkData.Instance.wrestleInfo.id);
				FlashPlayingController flashPlayer = Instantiate(masterFlashPlayer);

				yield return flashPlayer.ReadFlash("04_nekobasho_", 5, 5);
				// The loading flag is cleared once the animation has been read and before it
				// plays.
				isInitialLoading = false;
				yield return flashPlayer.PlayFlash();

				yield return null;
			}
			// This covers the path where the animation was already seen.
			isInitialLoading = false;

			// 終了後ならNeko無し版に差し替え
			if (GameWorkData.Instance.wrestleInfo.status == WrestleStatus.FINISHED)
			{
				endBlock.SetActive(true);
				wrestleRegistTitle.text = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_WRESTLE");
			}
			else
			{
				wrestleRegistTitle.text	= LocalizationManager.instance.GetLocalizedValue("MSG_WRESTLE_HEADER");
				endBlock.SetActive(false);

				// A status that is neither in session, preregistration nor finished, such as
				// INVALID, ends up here and gets the cannot-participate notice.
				if (GameWorkData.Instance.wrestleInfo.status != WrestleStatus.IN_SESSION && GameWorkData.Instance.wrestleInfo.status != WrestleStatus.PREREGISTRATION)
				{
					KTUIConfirm.Blocked		confirm = new KTUIConfirm.Blocked();
					yield return StartCoroutine( confirm.Confirm(LocalizationManager.instance.GetLocalizedValue("MSG_WRESTLE_DIALOGBODY_CANNOT_PARTICIPATE"), LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_WRESTLE"), null, KTUIYesNo.ButtonID.Yes) );
				}
			}

			// A positive wrpn in the reply triggers the phase change notice. It is shown after the
			// status notice and before any rewards.
			if (result.recieveData.wrpn > 0)
			{
				KTUIConfirm.Blocked		confirm = new KTUIConfirm.Blocked();
				yield return confirm.Confirm(LocalizationManager.instance.GetLocalizedValue("MSG_WRESTLE_PHASE_CHANGE"), LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_WRESTLE"), null, KTUIYesNo.ButtonID.Yes);
			}

			if (result.recieveData.wrrd != null && result.recieveData.wrrd.Length > 0)
			{
				PhaseRewardData[]	phaseRewards = new PhaseRewardData[result.recieveData.wrrd.Length];
				phaseRewards.RecieveData(result.recieveData.wrrd);

				// 順次表示
				foreach(PhaseRewardData phrd in phaseRewards)
				{
					// Each reward window is created, and the loop waits until Unity reports it
					// destroyed before it opens the next one. As a result, with three rewards the
					// windows appear strictly one after another.
					WrestlePhaseRewardController	wrestlePhaseReward = Instantiate(masterWrestlePhaseReward);
					wrestlePhaseReward.Init(phrd);

					// 終了待ち
					yield return new WaitUntil(() => wrestlePhaseReward == null);
				}
			}
		}
		// エラーあり
		else
		{
			CationGameController.Instance.SceneReply_Error_GotoTitle(process.m_nErrorCode, true);
		}

		// This also clears the flag on the error path, which skips every earlier assignment.
		isInitialLoading = false;
	}

	/// <summary>
	/// Button handler that dispatches on the pressed object's name. It is a coroutine so that
	/// dialogs and network calls can be awaited before the scene changes.
	/// </summary>
	public IEnumerator OnPushButton(string name)
	{
		if (name == "Back")
		{
			// During a session, a player entered for the current phase goes to the main wrestle
			// scene. Every other case returns to the previous scene. An unknown previous scene
			// falls back to CationHome outside a session and to EventMain during one.
			switch(GameWorkData.Instance.wrestleInfo.status)
			{
			case WrestleStatus.PREREGISTRATION:
			default:
				switch(GameWorkData.Instance.prevScene)
				{
				case CationGameController.GameScene.EventMain:
					CationGameController.Instance.SceneReply_EventMain();
					break;

				default:
				case CationGameController.GameScene.CationHome:
					CationGameController.Instance.SceneReply_CationHome();
					break;
				}
				break;

			case WrestleStatus.IN_SESSION:
				if (GameWorkData.Instance.wrestlePlayer.isRegisteredPhase(GameWorkData.Instance.wrestleInfo.phase))
				{
					CationGameController.Instance.SceneReply_WrestleMain();
				}
				else
				{
					switch(GameWorkData.Instance.prevScene)
					{
					default:
					case CationGameController.GameScene.EventMain:
						CationGameController.Instance.SceneReply_EventMain();
						break;

					case CationGameController.GameScene.CationHome:
						CationGameController.Instance.SceneReply_CationHome();
						break;
					}
				}
				break;
			}
		}
		else if (name == "Help")
		{
			WebViewWindow.Open(LocalizationManager.GetValue("MSG_GENERAL_HOW_TO_PLAY"), WebAddress.getHelpUrl(WebAddress.HelpPages.Wrestle));
		}
		else if (name == "TaskList")
		{
			// The back scene is set before the switch so that the task, reward and ranking scenes
			// return here.
			CationTask.backScene = CationGameController.GameScene.WrestleRegist;
			CationGameController.Instance.SceneReply_GoTask();
		}
		else if (name == "RewardList")
		{
			CationRewardController.backScene = CationGameController.GameScene.WrestleRegist;
			CationGameController.Instance.SceneReply_CationReward();
		}
		else if (name == "RankingList")
		{
			CationRankingController.backScene = CationGameController.GameScene.WrestleRegist;
			CationRankingController.showRankingType = RankingType.WRESTLE;
			CationGameController.Instance.SceneReply_CationRanking();
		}
		else if (name == "ReplayOp")
		{
			// Replays the opening animation on demand and leaves the stored last-seen event id as
			// it is.
			FlashPlayingController flashPlayer = Instantiate(masterFlashPlayer);

			yield return flashPlayer.ReadFlash("04_nekobasho_", 5, 5);
			yield return flashPlayer.PlayFlash();
		}
		else if (name == "Main")
		{
			CationGameController.Instance.SceneReply_WrestleMain();
		}

		// Registration first rejects statuses other than in session or preregistration. A
		// registered player confirms joining today and is then sent to the main scene. An
		// unregistered player is sent to deck management.
		if (name == "RegistButton")
		{
			// バトる
			if (GameWorkData.Instance.wrestleInfo.status != WrestleStatus.IN_SESSION &&
				GameWorkData.Instance.wrestleInfo.status != WrestleStatus.PREREGISTRATION)
			{
				KTUIConfirm.Blocked		confirm = new KTUIConfirm.Blocked();
				yield return StartCoroutine(
					confirm.Confirm(LocalizationManager.instance.GetLocalizedValue("MSG_WRESTLE_DIALOGBODY_CANNOT_PARTICIPATE"),
									LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_WRESTLE"),
									null,
									KTUIYesNo.ButtonID.Yes) );
				yield break;
			}

			if (GameWorkData.Instance.wrestlePlayer.registered)
			{
				KTUIYesNo.Blocked		yesno = new KTUIYesNo.Blocked();
				yield return StartCoroutine(yesno.YesNo(LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_WRESTLE"), LocalizationManager.instance.GetLocalizedValue("MSG_WRESTLE_DIALOGBODY_PARTICIPATE_TODAY")) );

				if (yesno.isYes)
				{
					// 参加者のデータ更新をする
					yield return StartCoroutine(registerPhase(true));
					CationGameController.Instance.SceneReply_WrestleMain();
				}
			}
			else
			{
				// The event type is set before leaving, so that the deck scene can tell the deck
				// is for wrestling.
				GameWorkData.Instance.chosenEventType = CationEventType.WRESTLE;
				CationGameController.Instance.SceneReply_ManageDeck();
			}
		}
		else if (name == "RegistToggle")
		{
			// バトる
			if (GameWorkData.Instance.wrestleInfo.status != WrestleStatus.IN_SESSION &&
				GameWorkData.Instance.wrestleInfo.status != WrestleStatus.PREREGISTRATION)
			{
				KTUIConfirm.Blocked		confirm = new KTUIConfirm.Blocked();
				yield return StartCoroutine(
					confirm.Confirm(LocalizationManager.instance.GetLocalizedValue("MSG_WRESTLE_DIALOGBODY_CANNOT_PARTICIPATE"),
									LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_WRESTLE"),
									null,
									KTUIYesNo.ButtonID.Yes) );
				yield break;
			}

			// Sends the opposite of the current next-phase indicator, so each press flips the
			// player's entry for the next phase.
			yield return StartCoroutine( registerPhase(!registeredOn.activeSelf) );
		}
	}

	/// <summary>
	/// Sends a join or leave request for the next phase. It returns at once without a request when
	/// the player has no registration. On success, it refreshes the player data and sets the
	/// indicator from the enum value one above the current phase. For example, during the first day
	/// it checks the phase that follows the first day.
	/// </summary>
	private IEnumerator registerPhase(bool reg)
	{
		if (!GameWorkData.Instance.wrestlePlayer.registered)
		{
			yield break;
		}

		AsyncProcess			process = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_WrestleRegisterPhase, NetworkReceiveData_WrestleRegisterPhase>(new NetworkSendData_WrestleRegisterPhase(reg)));
		// A fade and a progress display are shown while the request runs.
		process.m_isFade = true;
		process.m_isShowProgress = true;
		yield return process.WaitEnd();

		// 結果取得
		if (process.isSuccess)
		{
			AsyncProcess_ResultData_Network<NetworkReceiveData_WrestleRegisterPhase>	result = process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_WrestleRegisterPhase>;

			GameWorkData.Instance.wrestlePlayer.RecieveData(result.recieveData.wrpd);

			registeredOn.SetActive(GameWorkData.Instance.wrestlePlayer.isRegisteredPhase(GameWorkData.Instance.wrestleInfo.phase + 1));
		}
		// エラーあり
		else
		{
			CationGameController.Instance.SceneReply_Error_GotoTitle(process.m_nErrorCode, true);
		}
	}
}
