/*
 * Runs the tournament lobby screen. When the scene is ready, or when the app resumes outside a
 * battle replay, GetWrestleData fetches entry data and rebuilds the ranked player list with
 * promotion and demotion dividers. It then fills the theme, dates, warning and reward card, loads
 * the fever command once per process and plays an intro animation the first time a tournament id
 * is seen. After that it shows blocking dialogs for session status, league change and phase
 * rewards. OnUpdate, OnPushButton, UpdateFeverStatus and startFever all read and write the player
 * and tournament state held in GameWorkData.Instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class CationWrestleController : SceneMainBase
{
	/// <summary>
	/// Set in OnAwake, so it points at the most recently awakened instance; nothing here clears it.
	/// </summary>
	public static CationWrestleController Instance = null;

	public WrestlePhaseRewardController masterWrestlePhaseReward;
	public KTUIButton startButton;
	public GameObject toRegistButton;
	public CardCharaIcon cardChara;
	public TMP_Text themeValue;
	public TMP_Text openDates;
	public GameObject warningBase;
	public TMP_Text warningValue;
	
	public GameObject masterFeverBar;
	public Transform feverContent;
	public TMP_Text feverGaugeValue;
	public TMP_Text remainFeverValue;
	public GameObject inFeverText;
	public TMP_Text remainFeverBattleValue;
	public GameObject feverNekogami;
	public GameObject masterFullFeverGauge;
	/// <summary>
	/// Created lazily by UpdateFeverStatus when the gauge is full or fever is active, and destroyed
	/// again when the gauge drops below 20 outside fever.
	/// </summary>
	GameObject fullFeverGauge = null;
	public Transform fullFeverGaugePos;
	public KTUIButton billingFever;
	public KTUIButton feverBase;
	public ParticleAnime confetti;
	public ParticleAnime feverActivation;
	
	public GameObject feverMask;

	public WrestleRankDetailController masterWrestleRankDetailLarge;
	public WrestleRankDetailController masterWrestleRankDetailSmall;
	public WrestleProdemoteController masterWrestleProdemote;
	public Transform rankContent;

	/// <summary>
	/// Bars are appended and never removed in this class, so each refresh only instantiates the
	/// missing ones up to the target count.
	/// </summary>
	List<GameObject> feverBars = new List<GameObject>();
	List<WrestleRankDetailController> wrestleRankDetails = new List<WrestleRankDetailController>();
	WrestleEntryPlayerData[] wrestleEntryPlayers;
	/// <summary>
	/// Static, so the command record survives scene reloads; GetWrestleData requests it only while
	/// this is still null.
	/// </summary>
	public static KobanCommandData feverGaugeKoban;

	public WrestlePhaseRankingController masterWrestlePhaseRanking;

	public FlashPlayingController masterFlashPlayer;

	public GameObject endBlock;

	#region MonoBehaviour functions
	protected override void OnAwake()
	{
		base.OnAwake();
		Instance = this;
	}

	protected override void OnStart()
	{
		base.OnStart();
		SoundManager.Instance.PlayBGM(BGM_PACK_ID.G_10, float.MinValue);
	}
	#endregion

	protected override void GetReady()
	{
		StartCoroutine(GetWrestleData());
	}

	/// <summary>
	/// Resuming (pauseStatus false) reruns the whole fetch and rebuild, which first clears
	/// rankContent, so the rank rows are not duplicated.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		// 対戦時にアプリがポーズした場合以外はリトライ
		if(!pauseStatus && CationBattleReplayController.Instance == null)
		{
			StartCoroutine(GetWrestleData());
		}
	}

	IEnumerator GetWrestleData()
	{
		SoundManager.Instance.PlayBGM(BGM_PACK_ID.G_10, float.MinValue);
		// Fade and progress are shown because this request gates the whole screen.
		AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetWrestleEntryData,
		                                             NetworkReceiveData_GetWrestleEntryData>(new NetworkSendData_GetWrestleEntryData()));
		asyncProcess.m_isFade = true;
		asyncProcess.m_isShowProgress = true;
		yield return asyncProcess.WaitEnd();
		
		if(asyncProcess.isSuccess)
		{
			AsyncProcess_ResultData_Network<NetworkReceiveData_GetWrestleEntryData> data =
				asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_GetWrestleEntryData>;
						
			GameData.Instance.RecieveData(data.recieveData.gd);

			// The array is sized to the server payload, then the RecieveData extension fills each
			// element from the matching entry.
			wrestleEntryPlayers = new WrestleEntryPlayerData[data.recieveData.wrepd.Length];
			wrestleEntryPlayers.RecieveData(data.recieveData.wrepd);
			GameWorkData.Instance.wrestlePlayer.RecieveData(data.recieveData.wrpd);
			GameWorkData.Instance.wrestleInfo.RecieveData(data.recieveData.wrid);
			// Promotion and demotion thresholds come from the ranking version combined with the
			// player's current grade.
			ConstWrestleRankingData wrestleRankingData = ConstData.Instance.wrestleRankingData.getWrestleRankingDataFromVersionAndGrade(GameWorkData.Instance.wrestleInfo.rankingVer, GameWorkData.Instance.wrestlePlayer.grade);
			
			// Destroy takes effect at the end of the frame; the one-frame wait lets the old rows
			// go before new ones are added to the same parent.
			foreach(Transform child in rankContent)
			{
				Destroy(child.gameObject);
			}
			yield return null;
			// Last rank that is safe from demotion, never placed inside the promote-plus-remain
			// band: cnt 30, grade_down 5, remain 10, up 5 gives max(25, 15) = 25; with cnt 12 it
			// gives max(7, 15) = 15.
			int rankdown = Mathf.Max(data.recieveData.cnt - wrestleRankingData.grade_down, wrestleRankingData.grade_remain + wrestleRankingData.grade_up);
			for(int i = 0; i < wrestleEntryPlayers.Length; i ++)
			{
				// A divider is created between every adjacent pair of rows, but Init is called on
				// it only where a boundary is crossed.
				if(i > 0)
				{
					WrestleProdemoteController newProdemote = Instantiate(masterWrestleProdemote, rankContent);
					if(wrestleRankingData.type == 2)
					{
						// Comparing consecutive ranks finds the promotion line when the list is
						// ordered by rank: previous rank 5 and current rank 6 with grade_up 5
						// marks it.
						if(wrestleEntryPlayers[i - 1].wrestlePlayer.rank <= wrestleRankingData.grade_up && wrestleEntryPlayers[i].wrestlePlayer.rank > wrestleRankingData.grade_up)
						{
							newProdemote.Init(true);
						}
						else if(wrestleEntryPlayers[i - 1].wrestlePlayer.rank <= rankdown && wrestleEntryPlayers[i].wrestlePlayer.rank > rankdown && data.recieveData.cnt > wrestleRankingData.grade_remain + wrestleRankingData.grade_up)
						{
							newProdemote.Init(false);
						}
					}
				}

				WrestleRankDetailController nextRank = null;
				// The player's own row uses the large prefab and every other row uses the small
				// one.
				if(wrestleEntryPlayers[i].isSelf)
				{
					nextRank = Instantiate(masterWrestleRankDetailLarge, rankContent);
				}
				else
				{
					nextRank = Instantiate(masterWrestleRankDetailSmall, rankContent);
				}
				nextRank.Init(wrestleEntryPlayers[i]);
				wrestleRankDetails.Add(nextRank);
			}
			// Type 1 draws one divider after all rows, labelled with grade_up, instead of the
			// per-pair boundaries.
			if(wrestleRankingData.type == 1)
			{
				WrestleProdemoteController newProdemote = Instantiate(masterWrestleProdemote, rankContent);
				newProdemote.Init(wrestleRankingData.grade_up);
			}
			else if(data.recieveData.cnt < wrestleRankingData.grade_up)
			{
				// With fewer entrants than promotion slots, everyone is promoted, so a promotion
				// line goes under the last row when its rank equals cnt; for example grade_up 5,
				// cnt 3 and last rank 3.
				if(wrestleEntryPlayers[wrestleEntryPlayers.Length - 1].wrestlePlayer.rank == data.recieveData.cnt)
				{
					WrestleProdemoteController newProdemote = Instantiate(masterWrestleProdemote, rankContent);
					newProdemote.Init(true);
				}
			}

			// Theme
			themeValue.text = LocalizationManager.instance.GetLocalizedValue("MSG_WRESTLE_REQUIREMENT_" + ((int)GameWorkData.Instance.wrestleInfo.theme).ToString());

			// Open dates
			openDates.text = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_DATES"),
			                               GameWorkData.Instance.wrestleInfo.startDate.ToYearlessShortString(),
			                               GameWorkData.Instance.wrestleInfo.endDate.ToYearlessShortString());

			// If matches remain, display warning msg
			if(GameWorkData.Instance.wrestlePlayer.battleCountRemain > 0)
			{
				// The format argument is the number of matches the player still has to play.
				warningBase.SetActive(true);
				warningValue.text = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_WRESTLE_MATCHES_REQUIRED"), GameWorkData.Instance.wrestlePlayer.battleCountRemain);
			}
			else
			{
			//if not, remove warning msg
				warningBase.SetActive(false);
			}

			// Cards
			cardChara.faceID = ConstData.Instance.cardData[GameWorkData.Instance.wrestleInfo.rewardCardId].nImageId;

			// Fever gauge
			UpdateFeverStatus();
			// Runs once per process because the result is cached in the static field; a failure
			// sends the player back to the title screen.
			if(feverGaugeKoban == null)
			{
				asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetKobanCommand, NetworkReceiveData_GetKobanCommand>(new NetworkSendData_GetKobanCommand(new int[]{23})));
				asyncProcess.m_isShowProgress = true;
				asyncProcess.m_isFade = false;
				yield return asyncProcess.WaitEnd();
				if(asyncProcess.isSuccess)
				{
					AsyncProcess_ResultData_Network<NetworkReceiveData_GetKobanCommand> result = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_GetKobanCommand>;
					feverGaugeKoban = new KobanCommandData();
					// Only the first command in the reply is kept.
					feverGaugeKoban.RecieveData(result.recieveData.cd[0]);
				}
				else
				{
					CationGameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode, true);
				}
			}

			// "lwv" holds the last tournament id whose intro was shown; PlayerPrefs.GetInt returns
			// 0 when the key is absent, so a new id plays the flash once.
			if(PlayerPrefs.GetInt("lwv") != GameWorkData.Instance.wrestleInfo.id)
			{
				PlayerPrefs.SetInt("lwv", GameWorkData.Instance.wrestleInfo.id);
				FlashPlayingController flashPlayer = Instantiate(masterFlashPlayer);
				yield return flashPlayer.ReadFlash("04_nekobasho_", 5, 5);
				// Cleared after the flash is read but before it plays.
				isInitialLoading = false;
				yield return flashPlayer.PlayFlash(true, true);
				yield return null;
			}
			else
			{
				isInitialLoading = false;
			}

			// End of session block
			if(GameWorkData.Instance.wrestleInfo.status == WrestleStatus.FINISHED)
			{
				// A finished tournament covers the screen with endBlock and hides every top-bar
				// element.
				endBlock.SetActive(true);
				if(CationGameController.Instance != null){
					CationGameController.Instance.ShowCommonTopBar(false, false, false, false, false, false, false, false, false, false, false, false);
				}
			}
			else
			{
				endBlock.SetActive(false);
				// If tournament is not in session at all
				if(GameWorkData.Instance.wrestleInfo.status != WrestleStatus.IN_SESSION)
				{
					// Outside a session the start button is locked, and the coroutine waits until
					// the player dismisses the notice.
					startButton.disable = true;
					KTUIConfirm.Blocked confirm = new KTUIConfirm.Blocked();
					yield return StartCoroutine(confirm.Confirm(LocalizationManager.instance.GetLocalizedValue("MSG_WRESTLE_DIALOGBODY_CANNOT_PARTICIPATE"),
					                                          	LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_WRESTLE"), null, KTUIYesNo.ButtonID.Yes));
				}
			}

			// Display message that player is changing league
			if(data.recieveData.wrpn > 0)
			{
				// A positive wrpn means the player moved league, and a blocking notice reports it
				// before any rewards are shown.
				KTUIConfirm.Blocked confirm = new KTUIConfirm.Blocked();
				yield return confirm.Confirm(LocalizationManager.instance.GetLocalizedValue("MSG_WRESTLE_PHASE_CHANGE"),
				                             LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_WRESTLE"), null, KTUIYesNo.ButtonID.Yes);
			}

			// Display phase rewards
			if(data.recieveData.wrrd != null && data.recieveData.wrrd.Length > 0)
			{
				// Rewards are shown one popup at a time.
				PhaseRewardData[] phaseRewards = new PhaseRewardData[data.recieveData.wrrd.Length];
				phaseRewards.RecieveData(data.recieveData.wrrd);

				foreach (var phrd in phaseRewards)
				{
					WrestlePhaseRewardController wrestlePhaseReward = Instantiate(masterWrestlePhaseReward);
					wrestlePhaseReward.Init(phrd);
					// Unity's overloaded == treats a destroyed object as null, so the loop moves
					// on once the popup destroys itself.
					yield return new WaitUntil(() => wrestlePhaseReward == null);
				}
			}

			// Hide regist button if final day
			if(GameWorkData.Instance.wrestleInfo.phase == WrestlePhase.PHASE_FINAL_DAY)
			{
				// The registration button is hidden on the final day and otherwise visible only
				// while the tournament is in session.
				toRegistButton.SetActive(false);
			}
			else
			{
				toRegistButton.SetActive(GameWorkData.Instance.wrestleInfo.status == WrestleStatus.IN_SESSION);
			}
		}
		else
		{
			// Error 1103 sends the player to the registration scene, and yield break skips the
			// isInitialLoading reset below.
			if(asyncProcess.m_nErrorCode == 1103)
			{
				CationGameController.Instance.SceneReply_WrestleRegist();
				yield break;
			}
			else
			{
				CationGameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode, true);
			}
		}
		// Reached after success and after any error other than 1103.
		isInitialLoading = false;
	}

	/// <summary>
	/// Each frame at most one fever button is enabled. With fever available and the gauge at 20 or
	/// more, feverBase starts fever; below 20, billingFever is enabled; during fever, outside a
	/// session or with no fevers left, both are disabled.
	/// </summary>
	protected override void OnUpdate()
	{
		base.OnUpdate();

		if(GameWorkData.Instance.wrestlePlayer.fever || GameWorkData.Instance.wrestleInfo.status != WrestleStatus.IN_SESSION)
		{
			billingFever.disable = true;
			feverBase.disable = true;
		}
		else
		{
			if(GameWorkData.Instance.wrestlePlayer.feverRemain > 0)
			{
				if(GameWorkData.Instance.wrestlePlayer.feverGauge >= 20)
				{
					billingFever.disable = true;
					feverBase.disable = false;
				}
				else
				{
					billingFever.disable = false;
					feverBase.disable = true;
				}
			}
			else
			{
				billingFever.disable = true;
				feverBase.disable = true;
			}
		}
	}

	/// <summary>
	/// The first if-chain handles navigation and popups, and the second handles FeverBase and
	/// StartButton; a name matching neither does nothing.
	/// </summary>
	public IEnumerator OnPushButton(string name)
	{
		// Players who arrived from registration or the event screen return to the event screen;
		// everyone else returns home.
		if(name == "Back")
		{
			// 日皇戦からお祭り画面に戻ってきた場合
			if(GameWorkData.Instance.prevScene == CationGameController.GameScene.WrestleRegist ||
			   GameWorkData.Instance.prevScene == CationGameController.GameScene.EventMain)
			{
				CationGameController.Instance.SceneReply_EventMain();
			}
			else
			{
				CationGameController.Instance.SceneReply_CationHome();
			}
		}
		else if(name == "Help")
		{
			WebViewWindow.Open(LocalizationManager.GetValue("MSG_GENERAL_HOW_TO_PLAY"),
				WebAddress.getHelpUrl(WebAddress.HelpPages.Wrestle), null, false, false);
		}
		else if(name == "TaskList")
		{
			// backScene is set before switching so the target screen can return here.
			CationTask.backScene = CationGameController.GameScene.WrestleMain;
			CationGameController.Instance.SceneReply_GoTask();
		}
		else if(name == "RewardList")
		{
			CationRewardController.backScene = CationGameController.GameScene.WrestleMain;
			CationRewardController.showWrestle = true;
			CationGameController.Instance.SceneReply_CationReward();
		}
		else if(name == "RankingList")
		{
			CationRankingController.backScene = CationGameController.GameScene.WrestleMain;
			CationRankingController.showRankingType = RankingType.WRESTLE;
			CationGameController.Instance.SceneReply_CationRanking();
		}
		else if(name == "Regist")
		{
			CationGameController.Instance.SceneReply_WrestleRegist();
		}
		else if(name == "ReplayOp")
		{
			// Replays the same intro flash without touching the "lwv" preference.
			FlashPlayingController flashPlayer = Instantiate(masterFlashPlayer);
			yield return flashPlayer.ReadFlash("04_nekobasho_", 5, 5);
			yield return flashPlayer.PlayFlash(true, true);
		}
		else if(name == "RankDetail")
		{
			WrestlePhaseRankingController playerRankingList = Instantiate(masterWrestlePhaseRanking);
		}

		if(name == "FeverBase")
		{
			KTUIYesNo.Blocked yesno = new KTUIYesNo.Blocked();
			// The dialog body shows how many fevers remain; fever starts only after a Yes.
			yield return StartCoroutine(yesno.YesNo(LocalizationManager.instance.GetLocalizedValue("MSG_WRESTLE_FEVER_GAUGE"), string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_WRESTLE_DIALOGBODY_FEVER"), GameWorkData.Instance.wrestlePlayer.feverRemain), null, KTUIYesNo.ButtonID.Yes));
			if(yesno.isYes)
			{
				yield return StartCoroutine(startFever());
			}
		}
		else if(name == "StartButton")
		{
			// The event type must be set before moving to the preparation scene.
			GameWorkData.Instance.chosenEventType = CationEventType.WRESTLE;
			CationGameController.Instance.SceneReply_DaimyoPrep();
		}
	}

	/// <summary>
	/// Refreshes every fever widget from GameWorkData.Instance.wrestlePlayer. During fever it fills
	/// to 20 bars, blanks the numeric text, ensures the full-gauge object exists and loops the
	/// confetti. Otherwise it stops the confetti; with fevers remaining it shows "gauge/20" and
	/// tops the bars up to the gauge value, so a gauge of 7 with 3 existing bars adds 4.
	/// </summary>
	public void UpdateFeverStatus()
	{
		remainFeverValue.text = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_WRESTLE_FEVER_COUNTDOWN"), GameWorkData.Instance.wrestlePlayer.feverRemain);
		feverNekogami.SetActive(GameWorkData.Instance.wrestlePlayer.feverRemain > 0);
		inFeverText.SetActive(GameWorkData.Instance.wrestlePlayer.fever);
		feverMask.SetActive(GameWorkData.Instance.wrestlePlayer.fever);

		if(GameWorkData.Instance.wrestlePlayer.fever)
		{
			remainFeverBattleValue.text = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_WRESTLE_REMAINING_MATCHES"), GameWorkData.Instance.wrestlePlayer.feverBattleRemain);
			feverGaugeValue.text = string.Empty;
			for(int i = feverBars.Count; i < 20; i ++)
			{
				if(i >= 20)
				{
					break;
				}
				feverBars.Add(Instantiate(masterFeverBar, feverContent));
			}
			if(fullFeverGauge == null)
			{
				fullFeverGauge = Instantiate(masterFullFeverGauge, fullFeverGaugePos);
			}
			confetti.loop = true;
			confetti.restartAnime();
		}
		else
		{
			confetti.stopLoop();
			if(GameWorkData.Instance.wrestlePlayer.feverRemain > 0)
			{
				// The full-gauge object exists only while the gauge is at 20 or more.
				feverGaugeValue.text = GameWorkData.Instance.wrestlePlayer.feverGauge.ToString() + "/" + 20.ToString();
				for(int i = feverBars.Count; i < GameWorkData.Instance.wrestlePlayer.feverGauge; i ++)
				{
					if(i >= 20)
					{
						break;
					}
					feverBars.Add(Instantiate(masterFeverBar, feverContent));
				}
				if(GameWorkData.Instance.wrestlePlayer.feverGauge >= 20)
				{
					if(fullFeverGauge == null)
					{
						fullFeverGauge = Instantiate(masterFullFeverGauge, fullFeverGaugePos);
					}
				}
				else
				{
					if(fullFeverGauge != null)
					{
						Destroy(fullFeverGauge);
					}
				}
			}
			else
			{
				// With no fevers left only the text shows a placeholder, and existing bars and the
				// full-gauge object are left as they are.
				feverGaugeValue.text = "--/--";
			}
		}
	}

	/// <summary>
	/// Asks the server to start fever. On success it replaces the player data, redraws the gauge
	/// and plays the activation effect. A WRESTLE_UPDATING error shows a notice and stops, and any
	/// other error returns to the title screen.
	/// </summary>
	IEnumerator startFever()
	{
		AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_StartWrestleFever,
		                                             NetworkReceiveData_StartWrestleFever>(new NetworkSendData_StartWrestleFever()));
		asyncProcess.m_isFade = true;
		asyncProcess.m_isShowProgress = true;
		yield return asyncProcess.WaitEnd();
		
		if(asyncProcess.isSuccess)
		{
			AsyncProcess_ResultData_Network<NetworkReceiveData_StartWrestleFever> data =
				asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_StartWrestleFever>;
			GameWorkData.Instance.wrestlePlayer.RecieveData(data.recieveData.wrpd);
			UpdateFeverStatus();
			feverActivation.restartAnime();
		}
		else
		{
			switch((E_ERROR)asyncProcess.m_nErrorCode)
			{
				// 警告文を表示
				case E_ERROR.WRESTLE_UPDATING:
					KTUIConfirm.Blocked confirm = new KTUIConfirm.Blocked();
					yield return StartCoroutine(confirm.Confirm(LocalizationManager.instance.GetLocalizedValue("MSG_WRESTLE_DIALOGBODY_CANNOT_PARTICIPATE"), LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_WRESTLE"), null, KTUIYesNo.ButtonID.Yes));
					yield break;
				default:
					CationGameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode, true);
					break;
			}
		}
	}
}
