/*
 * Runs the event hub screen. GetReady starts GetOngoingRequestTypes, which asks the server for the
 * ongoing event state, stores it in GameData and GameWorkData, and turns the mock battle, wrestle
 * and war buttons on or off from it. It then shows any war phase change and pending war reward
 * popups one at a time through ShowWarChangePhase, and finally checks for an unfinished war or
 * request and resumes it. The haveResume flag is shared between that resume path and OnPushButton,
 * which ignores every button while a resume is pending. OnStart separately opens tutorial blocks
 * for first-time views.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// イベントメイン画面コントローラー.
/// </summary>
public class CationEventController : SceneMainBase
{
	/// <summary>このスクリプトへの参照.</summary>
	public static CationEventController Instance;

	/// <summary>前回選択していた興味対象のイベント種別開始処理用 Prefabのマスターをアサイン.</summary>
	[Header("Resume")]
	public EventContinueController masterEventConCon;
	/// <summary>前回選択していた興味対象のイベントへの遷移を行います.</summary>
	private bool haveResume;

	[Header("Limited")]
	public EventList eventList;

	/// <summary>
	/// Passed to the tutorial block in OnStart when the event main or daimyo main first view is not
	/// finished yet.
	/// </summary>
	[Header("Tutorial")]
	public GameObject TutorialDaimyoBanner;
	/// <summary>
	/// Passed to the tutorial block in OnStart for the mock battle first view.
	/// </summary>
	public GameObject TutorialZenkokuEventButton;

	[Header("Zenkoku")]
	public MockBattleYesNoController masterMockBattleYesNo;
	public GameObject zenkokuEventButton;
	/// <summary>
	/// Filled from the server only when the mock battle button is shown, and handed to the
	/// confirmation dialog when that button is pressed.
	/// </summary>
	private MockPlayerData mockPlayer;

	[Header("Basho")]
	public GameObject wrestleEventButton;
	public GameObject wrestleReg;
	public GameObject wrestleOpen;
	public GameObject wrestleOpenTW;
	public WrestlePhaseRewardController masterWrestlePhaseReward;
	
	[Header("Kassen")]
	public GameObject warEventButton;
	public GameObject warOpen;
	public GameObject warOpenTW;
	public WarRewardController masterWarReward;
	/// <summary>
	/// Holds the war reward popup being shown; ShowWarChangePhase waits until Unity reports it
	/// destroyed.
	/// </summary>
	private WarRewardController warReward;
	public WarPhaseRewardController masterWarPhaseReward;
	/// <summary>
	/// Holds the phase reward popup being shown; each loop step waits until Unity reports it
	/// destroyed before spawning the next.
	/// </summary>
	private WarPhaseRewardController warPhaseReward;
	
	/// <summary>
	/// Called when OnAwake.
	/// </summary>
	protected override void OnAwake()
	{
		// The chosen event type is reset to NONDAIMYO on each load; getResumeDungeon and the
		// daimyo banner overwrite it later.
		base.OnAwake ();

		// 表示時クエスト画面を非表示に
		GameWorkData.Instance.chosenEventType = CationEventType.NONDAIMYO;
	}

	/// <summary>
	/// オンゴーイングリクエスト情報を取得.
	/// </summary>
	/// <returns>戻り値なし.</returns>
	private IEnumerator getResumeDungeon()
	{
		// Started only from GetOngoingRequestTypes when currRequestId is above zero, with
		// haveResume already set to true.
		AsyncProcess process = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_DungeonResume, NetworkRecieveData_ProceedShrineStage>(new NetworkSendData_DungeonResume()) );
		yield return process.WaitEnd();
		//成功時は結果を格納
		if(process.isSuccess)
		{
			AsyncProcess_ResultData_Network<NetworkRecieveData_ProceedShrineStage> result = process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_ProceedShrineStage>;
			GameData.Instance.RecieveData(result.recieveData.gd);	

			byte success = result.recieveData.sc;
			// The helper card is replaced only outside the tutorial dungeon; inside it the
			// previous helper card is left as it was.
			if(GameData.Instance.playerData.isInTutorialDungeon() == false)
			{
				HelperFactory.activeHelperCard = new CardData();
				HelperFactory.activeHelperCard.RecieveData(result.recieveData.hc);
			}
			
			ShrineBattleData.ReleaseInstance();
			ShrineBattleData.Instance.RecieveData(result.recieveData.ds);

			// A positive sc takes the resume path; zero clears haveResume so OnPushButton accepts
			// buttons again.
			if(success > 0)
			{
				GameWorkData.Instance.chosenRequestDetailId = GameData.Instance.playerRequestData.currRequestId;

				// Request ids above 16 select NONDAIMYO and 16 or below select DAIMYO; for example
				// request_id 17 gives NONDAIMYO and 16 gives DAIMYO.
				if(ConstData.Instance.requestDetailData[GameData.Instance.playerRequestData.currRequestId].request_id > 16)
				{
					GameWorkData.Instance.chosenEventType = CationEventType.NONDAIMYO;
				}
				else
				{
					GameWorkData.Instance.chosenEventType = CationEventType.DAIMYO;
				}

				ShrineBattleData.ReleaseInstance();
				ShrineBattleData.Instance.RecieveData(result.recieveData.ds);
				// du is read as twelve entries: indices 0 to 4 fill the five player units, index 5
				// the friend unit, and i + 6 the six enemy units, so for i = 5 du[5] goes to the
				// friend and du[11] to enemy unit 5.
				for(int i = 0; i < 6; i++)
				{
					if(i < 5)
					{
						ShrineBattleData.Instance.playerUnitData[i].RecieveData(result.recieveData.du[i]);
					}
					else if(GameData.Instance.playerData.isInTutorialDungeon() == false)
					{
						// In the tutorial dungeon du[5] is skipped, so friendUnitData keeps
						// whatever ShrineBattleData gave it.
						ShrineBattleData.Instance.friendUnitData.RecieveData(result.recieveData.du[i]);
					}
					ShrineBattleData.Instance.enemyUnitData[i].RecieveData(result.recieveData.du[i + 6]);
				}
				// haveResume stays true after the resume prefab is spawned, so the hub buttons
				// stay blocked.
				Instantiate(masterEventConCon);
			}
			else
			{
				haveResume = false;
			}
		}
		else
		{
			// A failed request sends the player back to the title with the process error code.
			CationGameController.Instance.SceneReply_Error_GotoTitle(process.m_nErrorCode, true);
		}
	}
	
	/// <summary>
	/// Raises the start event.
	/// </summary>
	protected override void OnStart()
	{
		base.OnStart ();
		
		//BGM再生
		SoundManager.Instance.PlayBGM (BGM_PACK_ID.G_09);
		
		// The same two first-view checks guard the top of OnPushButton, which then lets only the
		// daimyo banner through.
		if(GameData.Instance.playerData.hasFinishFirstView(TutorialFirstView.EVENT_MAIN) == false || GameData.Instance.playerData.hasFinishFirstView(TutorialFirstView.DAIMYO_MAIN) == false)
		{
			//初回イベント画面表示、またはまだデイモーチャレンジをプレイしていなければ
			GameObject newTutorialObject = (GameObject)Instantiate(KTUIRoot.Instance.tutorialBlockObject);
			newTutorialObject.GetComponent<TutorialBlockController>().addSetActiveAfterFirstViewObject(TutorialDaimyoBanner);
		}
		else if(GameData.Instance.playerData.hasFinishFirstView(TutorialFirstView.MOCK_BATTLE) == false && GameData.Instance.playerData.nLevel >= 15 && GameData.Instance.checkCampaignFlag(CampaignFlag.MOCK_BATTLE) && GameWorkData.Instance.isStartMockFirstView == true)
		{
			// 擬似対戦初回解放処理(レベル15以上で解放、解放条件を満たしのが今回の起動中なら○)
			GameObject newTutorialObject = (GameObject)Instantiate(KTUIRoot.Instance.tutorialBlockObject);
			// Reached only when the player is level 15 or higher, the MOCK_BATTLE campaign flag is
			// on, the mock battle first view is unfinished and isStartMockFirstView is still set.
			newTutorialObject.GetComponent<TutorialBlockController>().addSetActiveAfterFirstViewObject(TutorialZenkokuEventButton);
			StartCoroutine(newTutorialObject.GetComponent<TutorialBlockController>().showFirstView(TutorialProgress.FIRST_MOCK_BATTLE_2));
		}

	}
	
	/// <summary>
	/// Gets the ready.
	/// </summary>
	protected override void GetReady()
	{
		StartCoroutine(GetOngoingRequestTypes());
	}
	
	/// <summary>
	/// オンゴーイングリクエスト情報を取得.
	/// </summary>
	/// <returns>戻り値なし.</returns>
	private IEnumerator GetOngoingRequestTypes()
	{
		Instance = this;

		// Cleared before the request so that requestsInited ends up true only when this load
		// returned rtd.
		EventList.requestsInited = false;
		AsyncProcess process = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetOngoingRequestTypes, NetworkRecieveData_GetOngoingRequestTypes>(new NetworkSendData_GetOngoingRequestTypes()) );
		yield return process.WaitEnd();
		//成功時は結果を格納
		if(process.isSuccess){
			AsyncProcess_ResultData_Network<NetworkRecieveData_GetOngoingRequestTypes> data = process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_GetOngoingRequestTypes>;
			
			GameData.Instance.RecieveData(data.recieveData.gd);
			
			if(data.recieveData.rtd != null) {
				GameData.Instance.requestTypeData.RecieveData(data.recieveData.rtd);
				EventList.requestsInited = true;
             }
            
			// The mock battle button needs a positive mock value plus either a finished first view
			// or a pending isStartMockFirstView; that flag is cleared once the button is shown.
			if(data.recieveData.mock > 0)
			{
				// 擬似対戦情報表示
				// 天下の大勝負をまだやってない場合は表示しない（途中でチュートリアルで表示しないように）
				if(GameData.Instance.playerData.hasFinishFirstView(TutorialFirstView.MOCK_BATTLE) == true || GameWorkData.Instance.isStartMockFirstView == true)
				{
					mockPlayer = new MockPlayerData();
					mockPlayer.RecieveData(data.recieveData.mpd);
					zenkokuEventButton.SetActive(true);
					GameWorkData.Instance.isStartMockFirstView = false;	// フラグ落としておく
				}
				else
				{
					zenkokuEventButton.SetActive(false);
				}
			}
			else
			{
				zenkokuEventButton.SetActive(false);
			}
			
			if(data.recieveData.wrid != null)
			{
				wrestleEventButton.SetActive(true);
				GameWorkData.Instance.wrestlePlayer.RecieveData(data.recieveData.wrpd);
				GameWorkData.Instance.wrestleInfo.RecieveData(data.recieveData.wrid);
				// INVALID, PREPARATION and FINISHED hide the button that was just turned on, and
				// PREREGISTRATION shows the registration badge. Any other status shows the open
				// badge for the language, so a language other than JP or ZH_TW shows neither open
				// badge.
				switch(GameWorkData.Instance.wrestleInfo.status)
				{
				case WrestleStatus.INVALID:
				case WrestleStatus.PREPARATION:
				case WrestleStatus.FINISHED:
					wrestleEventButton.SetActive(false);
					break;
				case WrestleStatus.PREREGISTRATION:
					wrestleReg.SetActive(true);
					wrestleOpen.SetActive(false);
					wrestleOpenTW.SetActive(false);
					break;
				default:
					wrestleReg.SetActive(false);
					wrestleOpen.SetActive(LocalizationManager.GetLanguage() == Language.JP);
					wrestleOpenTW.SetActive(LocalizationManager.GetLanguage() == Language.ZH_TW);
					break;
				}

				// Loading is cleared before the phase change dialog below is awaited.
				isInitialLoading = false;
				// A positive wrpn shows a wrestle phase change notice, and the coroutine waits
				// until it closes.
				if(data.recieveData.wrpn > 0)
				{
					KTUIConfirm.Blocked confirm = new KTUIConfirm.Blocked();
					yield return confirm.Confirm(LocalizationManager.instance.GetLocalizedValue("MSG_WRESTLE_PHASE_CHANGE"), LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_WRESTLE"), null, KTUIYesNo.ButtonID.Yes);
				}
			}
			else
			{
				wrestleEventButton.SetActive(false);
			}
			
			// Wrestle phase rewards are shown one after another; each WaitUntil resumes only once
			// Unity reports the spawned popup destroyed, so popups never overlap.
			if(data.recieveData.wrrd != null && data.recieveData.wrrd.Length > 0)
			{
				PhaseRewardData[] phaseRewards = new PhaseRewardData[data.recieveData.wrrd.Length];
				phaseRewards.RecieveData(data.recieveData.wrrd);
				isInitialLoading = false;
				foreach(PhaseRewardData phrd in phaseRewards)
				{
					WrestlePhaseRewardController wrestlePhaseReward = Instantiate(masterWrestlePhaseReward) as WrestlePhaseRewardController;
					wrestlePhaseReward.Init(phrd);
					yield return new WaitUntil(() => wrestlePhaseReward == null);
				}
			}

			if(data.recieveData.waid != null)
			{
				warEventButton.SetActive(true);
				GameWorkData.Instance.warPlayer.RecieveData(data.recieveData.wapd);
				GameWorkData.Instance.warInfo.RecieveData(data.recieveData.waid);
				
				// Uses the same hiding rule as wrestle but has no preregistration state; JP and
				// ZH_TW each pick their own open badge.
				switch(GameWorkData.Instance.warInfo.status)
				{
				case WarStatus.INVALID:
				case WarStatus.PREPARATION:
				case WarStatus.FINISHED:
					warEventButton.SetActive(false);
					break;
				default:
					warOpen.SetActive(LocalizationManager.GetLanguage() == Language.JP);
					warOpenTW.SetActive(LocalizationManager.GetLanguage() == Language.ZH_TW);
					break;
				}
				
				isInitialLoading = false;
			}
			else
			{
				warEventButton.SetActive(false);
			}
			
			// warChangePhase is taken from the server only while it is 0; ShowWarChangePhase sets
			// it to -1 after showing it, so later loads in this code leave a shown change alone.
			if(GameWorkData.Instance.warChangePhase == 0)
			{
				GameWorkData.Instance.warChangePhase = data.recieveData.wapn;
			}
			
			// War rewards are filled only when nothing is stored yet; ShowWarChangePhase sets them
			// back to null after showing them, so the next load can fill them again.
			if(GameWorkData.Instance.warRewardData == null && data.recieveData.warrd != null)
			{
				GameWorkData.Instance.warRewardData = new WarRewardData();
				GameWorkData.Instance.warRewardData.RecieveData(data.recieveData.warrd);
			}
			
			if(GameWorkData.Instance.warPhaseRewards == null && data.recieveData.warprd != null && data.recieveData.warprd.Length > 0)
			{
				GameWorkData.Instance.warPhaseRewards = new WarPhaseRewardData[data.recieveData.warprd.Length];
				GameWorkData.Instance.warPhaseRewards.RecieveData(data.recieveData.warprd);
			}

		}
		else
		{
			isInitialLoading = false;
			CationGameController.Instance.SceneReply_Error_GotoTitle(process.m_nErrorCode, true);
			yield break;
		}
		// 表示モード圧縮
		isInitialLoading = false;

		// 戦局の変化チェック
		yield return StartCoroutine( ShowWarChangePhase() );

		//継続対象があれば、そのシーンに移行する
		if(GameData.Instance.playerRequestData.warDeckId > 0)
		{
			// A war deck id above zero takes priority over an unfinished request; once the dialog
			// object is gone, the war main scene is loaded.
			haveResume = true;
			KTUIConfirm confirm = KTUIRoot.Confirm( LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_WAR"), LocalizationManager.instance.GetLocalizedValue("MSG_WAR_DIALOGBODY_ONGOING"), "MSG_WAR_TO_KASSEN_FIELD" );
			yield return new WaitUntil( () => (confirm == null) );

			// 継続
			CationGameController.Instance.SceneReply_WarMain();
		}
		else if(GameData.Instance.playerRequestData.currRequestId > 0)
		{
			// Otherwise an unfinished request is resumed through getResumeDungeon, which clears
			// haveResume again if sc comes back as zero.
			haveResume = true;
			StartCoroutine(getResumeDungeon());
		}
	}
	
	/// <summary>
	/// 戦局の変化チェックを行います
	/// </summary>
	private IEnumerator ShowWarChangePhase()
	{
		// Shows the phase change notice, then each war phase reward, then the combined war reward,
		// and waits for each one to close before the next.
		if(GameWorkData.Instance.warChangePhase > 0)
		{
			KTUIConfirm.Blocked confirm = new KTUIConfirm.Blocked();
			yield return confirm.Confirm(LocalizationManager.instance.GetLocalizedValue("MSG_WAR_PHASE_CHANGE"), LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_WAR"), null, KTUIYesNo.ButtonID.Yes);
			// -1 marks the change as shown, so the "== 0" guards in the loaders do not overwrite
			// it.
			GameWorkData.Instance.warChangePhase = -1;
		}
		
		if(GameWorkData.Instance.warPhaseRewards != null && GameWorkData.Instance.warPhaseRewards.Length > 0)
		{
			foreach(WarPhaseRewardData wprd in GameWorkData.Instance.warPhaseRewards)
			{
				warPhaseReward = Instantiate(masterWarPhaseReward) as WarPhaseRewardController;
				warPhaseReward.Init(wprd);
				yield return new WaitUntil(() => warPhaseReward == null);
			}
			GameWorkData.Instance.warPhaseRewards = null;
		}
		
		if(GameWorkData.Instance.warRewardData != null)
		{
			// The summary popup opens only if at least one of the three reward parts is set.
			if(GameWorkData.Instance.warRewardData.warDaimyoWinReward != null || GameWorkData.Instance.warRewardData.warOccupyReward != null || GameWorkData.Instance.warRewardData.warRankReward != null)
			{
				warReward = Instantiate(masterWarReward) as WarRewardController;
				warReward.Init(GameWorkData.Instance.warRewardData);
				yield return new WaitUntil(() => warReward == null);
				GameWorkData.Instance.warRewardData = null;
			}
		}
	}

	/// <summary>
	/// Raises the update event.
	/// </summary>
	protected override void OnUpdate()
	{
		base.OnUpdate ();
	}
	
	/// <summary>
	/// Raises the push button event.
	/// </summary>
	/// <param name="name">Name of sender.</param>
	public IEnumerator OnPushButton(string name){
		
		// While either first view is unfinished, every button except the daimyo banner is ignored.
		if(GameData.Instance.playerData.hasFinishFirstView(TutorialFirstView.EVENT_MAIN) == false || GameData.Instance.playerData.hasFinishFirstView(TutorialFirstView.DAIMYO_MAIN) == false)
		{
			// まだ初回イベント画面表示、またはまだデイモーチャレンジをプレイしていなければ他処理をブロック
			if(name != "eventBannerCanvasDaimyo")
			{
				yield break;
			}
		}
		// While a resume is pending, all buttons are ignored.
		if(!haveResume){
			if(name == "Back"){
				// When the current scene is EventQuest, Back goes to EventMain; otherwise it goes
				// home.
				if(CationGameController.Instance.IsSceneNow(CationGameController.GameScene.EventQuest)){
					CationGameController.Instance.SceneReply_EventMain();
				}else{
					CationGameController.Instance.SceneReply_CationHome();
				}
			}else if(name == "Help"){				
				WebViewWindow.Open(LocalizationManager.GetValue("MSG_GENERAL_HOW_TO_PLAY"), WebAddress.getHelpUrl(WebAddress.HelpPages.EventMain), null, false, false);
			}else if(name == "eventBannerCanvasShrine"){
				CationGameController.Instance.SceneReply_EventQuest();
			}else if(name == "eventBannerCanvasDaimyo"){
				GameWorkData.Instance.chosenEventType = CationEventType.DAIMYO;
				CationGameController.Instance.SceneReply_DaimyoMain();
			}else if(name == "eventBannerCanvasZenkoku"){
				// Opens a yes/no dialog built from mockPlayer; only Yes sets the MOCK event type
				// and moves on to preparation.
				KTUIYesNo.Blocked yesno = new KTUIYesNo.Blocked();
				MockBattleYesNoController mockBattleYesNo = Instantiate(masterMockBattleYesNo) as MockBattleYesNoController;
				mockBattleYesNo.Init(mockPlayer);
				yield return StartCoroutine(yesno.YesNo(mockBattleYesNo));
				if(yesno.isYes)
				{
					GameWorkData.Instance.chosenEventType = CationEventType.MOCK;
					CationGameController.Instance.SceneReply_DaimyoPrep();
				}
			}else if(name == "eventBannerCanvasBasho"){
				// INVALID, PREPARATION and FINISHED go to the title with DATA_NOT_FOUND. In open
				// statuses, a player registered for the current phase goes to WrestleMain and
				// anyone else goes to registration.
				switch(GameWorkData.Instance.wrestleInfo.status)
				{
				case WrestleStatus.INVALID:
				case WrestleStatus.PREPARATION:
				case WrestleStatus.FINISHED:
					// ここで出くわすはずはないんだが
					CationGameController.Instance.SceneReply_Error_GotoTitle(E_ERROR.DATA_NOT_FOUND, true);
					break;
				case WrestleStatus.PREREGISTRATION:
					CationGameController.Instance.SceneReply_WrestleRegist();
					break;
				default:
					if(GameWorkData.Instance.wrestlePlayer.isRegisteredPhase(GameWorkData.Instance.wrestleInfo.phase))
					{
						CationGameController.Instance.SceneReply_WrestleMain();
					}
					else
					{
						CationGameController.Instance.SceneReply_WrestleRegist();
					}
					break;
				}
			}else if(name == "eventBannerCanvasKassen"){
				CationGameController.Instance.SceneReply_WarMain();
			}else if(name == "TaskList"){
				// Each list screen gets EventMain as its backScene before the scene change, and
				// RewardList also resets requestId to 0.
				CationTask.backScene = CationGameController.GameScene.EventMain;
				CationGameController.Instance.SceneReply_GoTask();
			}else if(name == "RewardList"){
				CationRewardController.backScene = CationGameController.GameScene.EventMain;
				CationRewardController.requestId = 0;
				CationGameController.Instance.SceneReply_CationReward();
			}else if(name == "RankingList"){
				CationRankingController.backScene = CationGameController.GameScene.EventMain;
				CationGameController.Instance.SceneReply_CationRanking();
			}
		}
	}
}
