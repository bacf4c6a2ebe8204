/*
 * Runs the war event screen. GetReady, and every resume from pause, start GetWarData, which
 * fetches the war state from the server and stores it in the shared GameWorkData. It then lays out
 * the screen through OnJoinWar, zooms into the player's lane through OnJoinLane while the war is
 * in session, and queues notices, the opening animation and reward popups one after another. A
 * neutral player sees the registration view, and TransitJoinWar slides the two daimyo away to hand
 * over to the lane view. isLoadingWarData stops fetches from overlapping, and isZoomed tracks the
 * field zoom shared by OnJoinLane and the ZoomOut button.
 */
using System.Collections;
using System.Collections.Generic;
using CationCommon;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

public class WarMain : SceneMainBase
{
	public static WarMain Instance;

	public Sprite[] nyamon;
	public Sprite[] letter;
	public Sprite[] letterTW;
	public Sprite[] letterBig;
	public Sprite[] letterBigTW;
	  
	[SerializeField] private FlashPlayingController flashPlayerPrefab;

	[SerializeField] private TextMeshProUGUI header;
	[SerializeField] private TextMeshProUGUI phase;
	[SerializeField] private TextMeshProUGUI date;
	[SerializeField] private GameObject      selfData;
	[SerializeField] private TextMeshProUGUI ranking;
	[SerializeField] private TextMeshProUGUI points;

	[SerializeField] private WarSide regist;
	[SerializeField] private WarSide lane;

	[SerializeField] private RectTransform field;
	[SerializeField] private GameObject    zoomOut;

	public   WarRewardController      masterWarReward;
	private  WarRewardController      warReward;
	  
	public   WarPhaseRewardController masterWarPhaseReward;
	private  WarPhaseRewardController warPhaseReward;

	/// <summary>
	/// True from the moment a zoom-in tween starts until a ZoomOut tween finishes, so OnJoinLane
	/// never stacks a second zoom on a field that is already zoomed.
	/// </summary>
	private  bool                     isZoomed;

	/// <summary>
	/// Set on entry to GetWarData and cleared only after all of that run's dialogs and reward
	/// popups are done, so a resume from pause during a run does not send a second request.
	/// </summary>
	private  bool                     isLoadingWarData;
	 
	[HideInInspector]
	public WarDaimyoData[] warDaimyoData = new WarDaimyoData[2];

	protected override void OnAwake()
	{
		base.OnAwake();
		 
		Instance = this;

		GameWorkData.Instance.chosenEventType = CationEventType.WAR;
	}

	protected override void OnStart()
	{
	    base.OnStart();

		SoundManager.Instance.PlayBGM(BGM_PACK_ID.Start);
	}

	protected override void GetReady()
	{
		StartCoroutine(GetWarData());
	}

	/// <summary>
	/// Only a resume (pauseStatus false) refetches, so status or phase changes that happened in the
	/// background reach the screen.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		if (!pauseStatus)
			// ポーズ解除
			StartCoroutine(GetWarData());
	}

	/// <summary>
	/// This is a coroutine so that ReplayOp can wait on the flash animation; the other buttons
	/// finish without yielding.
	/// </summary>
	public IEnumerator OnPushButton(string name)
	{
		if(name == "Back") {
			if(GameWorkData.Instance.prevScene == CationGameController.GameScene.EventMain) {
				CationGameController.Instance.SceneReply_EventMain();
			} else {
				CationGameController.Instance.SceneReply_CationHome();
			}
		} else if(name == "Help") {
			WebViewWindow.Open(LocalizationManager.GetValue("MSG_GENERAL_HOW_TO_PLAY"), WebAddress.getHelpUrl(WebAddress.HelpPages.War));
		} else if (name == "TaskList") {
			// The static backScene, and for rewards and ranking the extra flags, are set before
			// the switch so that the target screen comes back to WarMain and shows the war
			// entries.
			CationTask.backScene = CationGameController.GameScene.WarMain;
			CationGameController.Instance.SceneReply_GoTask();
		} else if (name == "RewardList") {
			CationRewardController.backScene = CationGameController.GameScene.WarMain;
			CationRewardController.showWar = true;
			CationGameController.Instance.SceneReply_CationReward();
		} else if (name == "RankingList") {
			CationRankingController.backScene = CationGameController.GameScene.WarMain;
			CationRankingController.showRankingType = RankingType.WAR;
			CationGameController.Instance.SceneReply_CationRanking();
		} else if(name == "ReplayOp") {
			var flashPlayer = Instantiate(flashPlayerPrefab);

			// Uses the same frames as the automatic first-visit playback in GetWarData, and reads
			// them fully before playing.
			yield return flashPlayer.ReadFlash("kassen_", 1, 6);
			yield return flashPlayer.PlayFlash(true, true);
		} else if(name == "ZoomOut") {
			// Reverses the zoom from OnJoinLane by scaling back to 1 and moving to the origin over
			// one second. The button hides at once, but isZoomed stays true until the tween
			// completes, so OnJoinLane cannot start a zoom midway.
			Sequence seq = DOTween.Sequence();
			seq.Append(field.DOScale(1f, 1f));
			seq.Join(field.DOMove(new Vector3(0, 0), 1f));
			seq.OnComplete(() => {
				isZoomed = false;
			});
			zoomOut.SetActive(false);
		}
	}

	public void TransitJoinWar()
	{
	    var player = GameWorkData.Instance.warPlayer;

	    var seq = DOTween.Sequence();
	    // Side 1 owns Daimyo_1 and any other side owns Daimyo_2. The player's daimyo leaves to the
	    // left and the rival leaves to the right, both over 0.8 s.
	    var daimyo = (player.side == 1) ? regist.transform.Find("Daimyo_1") : regist.transform.Find("Daimyo_2");
	    var rival  = (player.side == 1) ? regist.transform.Find("Daimyo_2") : regist.transform.Find("Daimyo_1");
	    seq.Append(daimyo.GetComponent<RectTransform>().DOAnchorPosX(-1380, 0.8f).SetEase(Ease.InBack));
	    // OnJoinWar runs when the rival's slide ends, so the views switch before the 0.4 s lane
	    // fade step starts.
	    seq.Join(rival.GetComponent<RectTransform>().DOAnchorPosX(1240, 0.8f).SetEase(Ease.InBack).OnComplete(OnJoinWar));
	    seq.Append(lane.GetComponent<CanvasGroup>().DOFade(1f, 0.4f));

	    // The sequence only starts playing later, so setting alpha here leaves the lane fully
	    // transparent when OnJoinWar activates it, and the fade then brings it from 0 to 1.
	    lane.GetComponent<CanvasGroup>().alpha = 0f;
	}

	/// <summary>
	/// Rebuilds all texts and picks the view from the shared war data. It is called after each
	/// fetch and at the end of the join transition.
	/// </summary>
	public void OnJoinWar()
	{
		var war    = GameWorkData.Instance.warInfo;
		var player = GameWorkData.Instance.warPlayer;

		string title = string.Format(LocalizationManager.GetValue("MSG_WAR_PHASE"), (int)war.phase);
		// Each phase takes one 24-hour day, and its battle runs for 23 hours. For example, phase 3
		// starts at startDate plus 48 h and ends at plus 71 h.
		var startTime = war.startDate.AddHours(24 * ((int)war.phase - 1));
		var endTime = startTime.AddHours(23);

		// 夜
		if (war.status > WarStatus.IN_SESSION && war.status != WarStatus.FINISHED) {
			// Relies on the WarStatus ordering: any status above IN_SESSION except FINISHED is
			// treated as the rest period. That period is shown as the hour after the battle ends,
			// for example plus 71 h to plus 72 h in phase 3.
			title = LocalizationManager.GetValue("MSG_GENERAL_REST_BATTLE");
			startTime = endTime;
			endTime = startTime.AddHours(1);
		}
		// 場所
		header.text = string.Format(LocalizationManager.GetValue("MSG_WAR_LOCATION"), LocalizationManager.GetValue("MSG_MAP_POINT_" + war.mapPointId));
		// 期間
		phase.text = LocalizationManager.GetValue("MSG_GENERAL_EVENT_PERIOD") + "\n" + title;
		// This first line spans the whole event; the line appended below spans the current battle
		// or rest window.
		date.text = string.Format(LocalizationManager.GetValue("MSG_GENERAL_DATES"), 	war.startDate.ToYearlessShortString(), war.endDate.ToYearlessShortString());
		// 日時
		date.text += "\n" + string.Format(LocalizationManager.GetValue("MSG_GENERAL_DATES"),	startTime.ToYearlessShortString(), endTime.ToYearlessShortString());
		// 参加サイド
		regist.gameObject.SetActive(player.side == CationConstants.WAR_SIDE_NEUTRAL);
		lane.gameObject.SetActive(!(player.side == CationConstants.WAR_SIDE_NEUTRAL));
		// プレイヤーの順位とポイント
		selfData.SetActive(!(player.side == CationConstants.WAR_SIDE_NEUTRAL));
		
		if (regist.gameObject.activeSelf) {
			regist.Init();
		} else {
			lane.Init();
			// "N0" formats with group separators and no decimals, so 12345 becomes 12,345 in an
			// English culture.
			ranking.text = player.rank.ToString("N0");
			points.text = player.totalWarPoint.ToString("N0");
		}

		// Once the war has finished, every top bar element is hidden, including back and help.
		if (war.status == WarStatus.FINISHED) {
			CationGameController.Instance.ShowCommonTopBar(
				false, // 名前
				false, // 秘石
				false, // PKRU
				false, // カード
				false, // カードLIST
				false, // デッキSET
				false, // ランキング
				false, // お知らせ
				false, // MENU
				false, // 戻る
				false, // ヘルプ
				false  // ガチャモドキ
			);
		}
	}

	/// <summary>
	/// Zooms the field 2x onto the gauge of the player's lane. If action is given, it runs when the
	/// zoom ends instead of showing the ZoomOut button.
	/// </summary>
	public void OnJoinLane(TweenCallback action = null)
	{
		var player = GameWorkData.Instance.warPlayer;

		// Nothing changes unless the player has a side, a lane other than 0 and a positive battle
		// status.
		if (player.side != CationConstants.WAR_SIDE_NEUTRAL &&
		    (int)player.lane != 0 &&
		    (int)player.battleStatus > 0) {
			// Gauges are indexed by lane minus one, so lanes 1 to 3 map to the first three
			// WarGauge children found.
			var gauges = field.GetComponentsInChildren<WarGauge>();
			for (int i = 0; i < 3; i++) {
				if (i == (int)GameWorkData.Instance.warPlayer.lane - 1) {
					if (!isZoomed) {
						Sequence seq = DOTween.Sequence();
						seq.Append(field.DOScale(new Vector3(2f, 2f, 1f), 1f));
						// At scale 2 the gauge's offset doubles, so moving the field to minus
						// twice the gauge position brings the gauge to the origin. For example, a
						// gauge at (100, 50) puts the field at (-200, -100).
						seq.Join(field.DOMove(new Vector3(-gauges[i].transform.position.x * 2f, -gauges[i].transform.position.y * 2f), 1f));
						if (action == null) {
							seq.OnComplete(() => {
								zoomOut.SetActive(true);
							});
						}
						else {
							seq.OnComplete(action);
						}
						// Set when the tween starts rather than when it ends, so a second call
						// during the animation does not zoom again.
						isZoomed = true;
					}
				} else {
					// The other lanes' gauges are disabled on every qualifying call, even when the
					// field is already zoomed.
					gauges[i].GetComponent<KTUIButton>().disable = true;
				}
			}
		}
	}

	/// <summary>
	/// Only a successful fetch leads to OnJoinWar and the dialogs; a failure sends the player to
	/// the title with the error code. The notices and reward popups in ShowWarChangePhase run in
	/// both cases.
	/// </summary>
	public IEnumerator GetWarData()
	{
		if (isLoadingWarData)
			yield break;
		isLoadingWarData = true;

		AsyncProcess async = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetWarData,NetworkReceiveData_GetWarData>(new NetworkSendData_GetWarData()));
		yield return async.WaitEnd();

		if(async.isSuccess) {
			AsyncProcess_ResultData_Network<NetworkReceiveData_GetWarData> data = async.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_GetWarData>;

			// The info and player data are stored first because OnJoinWar reads them right after.
			GameWorkData.Instance.warInfo.RecieveData(data.recieveData.wid);

			GameWorkData.Instance.warPlayer.RecieveData(data.recieveData.wpd);

            warDaimyoData.RecieveData(data.recieveData.wdad);

			// 戦争フロアセット
			OnJoinWar();


		    // While in session, the field zooms to the lane. In any other state except finished, a
		    // blocking notice says the player cannot take part.
		    if (GameWorkData.Instance.warInfo.status == WarStatus.IN_SESSION) {
		        // 戦争フィールド開く演出
		        OnJoinLane();
		    }
			// 期間外アラート
		    else if (GameWorkData.Instance.warInfo.status != WarStatus.FINISHED) {
				// isInitialLoading is cleared before each dialog or flash playback that waits on
				// the player.
				isInitialLoading = false;
			    var confirm = new KTUIConfirm.Blocked();
			    yield return confirm.Confirm(LocalizationManager.GetValue("MSG_WAR_DIALOGBODY_CANNOT_PARTICIPATE"), 
									  		LocalizationManager.GetValue("MSG_GENERAL_WAR"),
									  		null,
									  		KTUIYesNo.ButtonID.Yes);
			}

			// 戦争フェーズ変更アラート
			if (data.recieveData.wapn > 0) {
				// A positive wapn from the server triggers this phase-change notice, separately
				// from the warChangePhase notice in ShowWarChangePhase.
				isInitialLoading = false;
				var confirm = new KTUIConfirm.Blocked();
				yield return confirm.Confirm(LocalizationManager.GetValue("MSG_WAR_PHASE_CHANGE"), 
								  		LocalizationManager.GetValue("MSG_GENERAL_WAR"),
								  		null,
								  		KTUIYesNo.ButtonID.Yes);
			}

			// 戦争リワード受け取りがあるか
			if (GameWorkData.Instance.warRewardData == null) {
                // Received rewards are stored only when none are pending, so a refetch does not
                // replace rewards that have not been shown yet. An empty phase-reward array is
                // treated like none.
                if (data.recieveData.warrd != null) {
                    GameWorkData.Instance.warRewardData = new WarRewardData();
                    GameWorkData.Instance.warRewardData.RecieveData(data.recieveData.warrd);
                }
			}

			if (GameWorkData.Instance.warPhaseRewards == null) {
				if (data.recieveData.warprd != null && data.recieveData.warprd.Length > 0) {
					GameWorkData.Instance.warPhaseRewards = new WarPhaseRewardData[data.recieveData.warprd.Length];
					GameWorkData.Instance.warPhaseRewards.RecieveData(data.recieveData.warprd);
				}
			}


			// Holds the id of the last war whose opening was played, so the opening plays once per
			// war id.
			var savedWarId	= PlayerPrefs.GetInt("lwav");
			// The id is saved before playback, so leaving midway through the animation still
			// counts as seen.
			if (savedWarId != GameWorkData.Instance.warInfo.id) {
				PlayerPrefs.SetInt("lwav", GameWorkData.Instance.warInfo.id);

				var flashPlayer = Instantiate(flashPlayerPrefab);

				yield return flashPlayer.ReadFlash("kassen_", 1, 6);

				isInitialLoading = false;

				yield return flashPlayer.PlayFlash(true, true);
		    
				yield return null;
			}


		} else {
			// Execution continues after this call, so the steps below still run.
			CationGameController.Instance.SceneReply_Error_GotoTitle(async.m_nErrorCode, true);
		}

		isInitialLoading = false;

		// 戦争リワード受け取りがあれば表示
		yield return StartCoroutine(ShowWarChangePhase());

		// Cleared last, after every popup has closed, so a pause and resume during the popups
		// cannot start another fetch.
		isLoadingWarData = false;
	}

	/// <summary>
	/// Shows, in order, the phase-change notice, each phase reward popup and then the final reward
	/// popup, each waiting until the previous one is gone.
	/// </summary>
	private IEnumerator ShowWarChangePhase() {
	    if (GameWorkData.Instance.warChangePhase > 0) {
		    var confirm = new KTUIConfirm.Blocked();
		    yield return confirm.Confirm(LocalizationManager.instance.GetLocalizedValue("MSG_WAR_PHASE_CHANGE"),
			    						LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_WAR"),
			    						null,
			    						KTUIYesNo.ButtonID.Yes);

		    // Reset to -1 so the notice appears only once.
		    GameWorkData.Instance.warChangePhase = -1;
	    }

		// フェーズ景品
		if (GameWorkData.Instance.warPhaseRewards != null &&
		    GameWorkData.Instance.warPhaseRewards.Length > 0) {
			foreach(WarPhaseRewardData wprd in GameWorkData.Instance.warPhaseRewards) {
				warPhaseReward = Instantiate(masterWarPhaseReward);
				warPhaseReward.Init(wprd);
				// Unity's == reports a destroyed object as null, so this waits until this popup
				// has been destroyed.
				yield return new WaitUntil(() => warPhaseReward == null);
			}
			GameWorkData.Instance.warPhaseRewards = null;
		}		
	  
		// 最終リワード
		if (GameWorkData.Instance.warRewardData != null) {
			// The popup is shown only if at least one of the three rewards exists; otherwise
			// warRewardData is left as it is.
			if (GameWorkData.Instance.warRewardData.warDaimyoWinReward != null ||
			    GameWorkData.Instance.warRewardData.warOccupyReward != null ||
			    GameWorkData.Instance.warRewardData.warRankReward != null) {
				warReward = Instantiate(masterWarReward);
				warReward.Init(GameWorkData.Instance.warRewardData);
				yield return new WaitUntil(() => warReward == null);
				GameWorkData.Instance.warRewardData = null;
			}
		}
	}
}
