/*
 * Plays back a recorded battle. Setup first picks and starts the music, then downloads the replay
 * named by the latest header and decodes it as UTF-8 text into CationBattleReplayFactory's shared
 * data. It then spawns up to ten units and face panels at their formation positions, and runs
 * ReplayBattle turn by turn while dynamicFakeCam pans and zooms a camera object according to the
 * static replayState. The current turn, current scene and the unit, face and health arrays are all
 * static, so the turn buttons restart playback by resetting the units and calling ReplayBattle
 * with a start turn, applying earlier turns instantly. A separate static path, ReplaySingleBattle,
 * replays only slots 0 and 5 with units the caller supplies, and SkipReplaySingleBattle can cut it
 * short.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;

using UnityEngine.EventSystems;

public class CationBattleReplayController : SceneMainBase
{
	/// <summary>
	/// Template instantiated once per occupied card slot in InitDumsAndFaces; those instances are
	/// later reused by ResetDumsAndFaces.
	/// </summary>
	public DumController masterDum;
	/// <summary>
	/// Face panel template; each instance is parented under the CenterAlign child found in
	/// CanvasBR.
	/// </summary>
	public FaceController masterFace;
	/// <summary>
	/// Instantiated once in GetReplayData, after the first 0.5 s pause and before the UI fades in.
	/// </summary>
	public CationBattleReplayStart masterStart;
	/// <summary>
	/// Instantiated when ReplayBattle finishes; the instance is kept in replayEndCon and given this
	/// controller.
	/// </summary>
	public CationBattleReplayEndController masterReplayEnd;
	public CationOugiAnimationController prefabOugiStartAnimation;

	/// <summary>
	/// Faded to full alpha before playback; only then made interactable and raycast-blocking, so
	/// its buttons do nothing during the intro.
	/// </summary>
	public CanvasGroup uiGroup;
	public TurnNumController turnNum;
	public SpriteRenderer battleField;
	public SpriteMask battleFieldMask;
	/// <summary>
	/// Toggled in InitBattleReplay: the rain set is shown when weather &gt; 0, the fine set when
	/// weather == 0.
	/// </summary>
	public GameObject fineweatherInner, fineweatherOuter, rainweatherInner, rainweatherOuter;
	public GameObject fineWeatherBG;
	public GameObject rainWeatherBG;
	/// <summary>
	/// Both are cleared in ResetDumsAndFaces; ReplayBattle adds each scene's charge to pChargeBar
	/// for slots 1–5 and to eChargeBar for slots 6–10.
	/// </summary>
	public ChargeBarController pChargeBar, eChargeBar;
	public BattleBGIcon bgIcon;
	/// <summary>
	/// Moved and scaled every frame by dynamicFakeCam, which also forces its local z to 0.
	/// </summary>
	public GameObject fakeCam;
	public GameObject dums;

	/// <summary>
	/// Punch tween used in replayState 3; it nulls itself on completion and is killed at the end of
	/// ReplayBattle.
	/// </summary>
	private Tweener fakeCamTw;
	/// <summary>
	/// Turn and scene now being replayed; dynamicFakeCam reads them every frame and Prev/Next
	/// derive their restart turn from turn.turn.
	/// </summary>
	private static CationBattleReplayData.Turn turn;
	private static CationBattleReplayData.Scene scene;
	/// <summary>
	/// Camera target, set in states 1 and 2 and chased in state 0 after scaling by the camera's
	/// current x scale.
	/// </summary>
	private Vector3 fakeCamTargetPos;
	/// <summary>
	/// Zoom target; ReplayBattle resets it to one and state 2 replaces it with a value between 1.5
	/// and 2.5.
	/// </summary>
	private Vector3 fakeCamTargetZoom;

	/// <summary>
	/// When true, ReplaySingleBattle applies scenes instantly; only SkipReplaySingleBattle sets it.
	/// </summary>
	public static bool singleReplayQuick;
	/// <summary>
	/// Holds the running doAction enumerator so ReplaySingleBattle can step it by hand and stop it
	/// once skipping is requested.
	/// </summary>
	private static System.Collections.IEnumerator singleReplayRoutine;

	private static MonoBehaviour singleReplayPlayer;

	/// <summary>
	/// Set in OnStart and cleared in OnDestroyCalled.
	/// </summary>
	public static CationBattleReplayController Instance;

	/// <summary>
	/// The Cancel/Back handlers clear this when one of the listed scene controllers exists;
	/// otherwise they change scene.
	/// </summary>
	[HideInInspector]
	public static bool replayingBattle;


	public BGM_PACK_ID bgmId { get; set; }

	protected override void OnAwake()
	{
		base.OnAwake ();
	}

	/// <summary>
	/// A request battle whose request type is 4 gets the fixed track C_15; any other replay gets
	/// one of four tracks picked by GameMath.rand(bgmId.Length), whose result is used as an index
	/// into the four-entry array.
	/// </summary>
	protected override void OnStart()
	{
		base.OnStart();
		Instance = this;
		
		//	リクエストバトルなら専用のBGM
		if(CationBattleReplayFactory.latestHeader.reportData.getRequestDetailId() != 0 &&
			ConstData.Instance.requestData[ConstData.Instance.requestDetailData[(int)CationBattleReplayFactory.latestHeader.reportData.getRequestDetailId()].request_id].type == 4	)
		{
			this.bgmId = BGM_PACK_ID.C_15;
			SoundManager.Instance.PlayBGM(this.bgmId);
		}
		else 
		{

			// This local array hides the bgmId property, so the property is written through
			// this.bgmId.
			BGM_PACK_ID[] bgmId = new BGM_PACK_ID[] {
				BGM_PACK_ID.N_01,
				BGM_PACK_ID.N_02,
				BGM_PACK_ID.G_03,
				BGM_PACK_ID.G_06
			};
			int randomBgmIndex = GameMath.rand (bgmId.Length);
			this.bgmId = bgmId [randomBgmIndex];
			SoundManager.Instance.PlayBGM (this.bgmId);
		}


			//	チュートリアル中はスキップボタンを表示しない
		if (!GameData.Instance.playerData.isTutorialComplete())
		{
			// A GameObject named Skip must exist while the tutorial is incomplete, because the
			// result of Find is used without a null check.
			GameObject spotObj = GameObject.Find ("Skip");
			KTUIButton yBtn = spotObj.GetComponent<KTUIButton>();
			
			yBtn.disable = true;
		}
	}

	protected override void GetReady()
	{
		// The rest of setup chains from here: DownloadToLocal, then GetReplayData(byte[]), then
		// ReplayBattle.
		StartCoroutine(DownloadToLocal(CationBattleReplayFactory.latestHeader));
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();

		// Escape opens the title dialog only when none is already open; if back-cancel-close
		// entries exist, it opens only when isBackCancelCloseAvailable returns false.
		if(Input.GetKeyDown (KeyCode.Escape) && toTitle == null)
		{
			if (KTUIButton.backCancelCloseList.Count > 0) 
			{
				var eventData = new PointerEventData (UnityEngine.EventSystems.EventSystem.current);
				if (KTUIButton.isBackCancelCloseAvailable (eventData) == false)
				{
					StartCoroutine(returnTitle());

				}
			}
			else
			{
				StartCoroutine(returnTitle());

			}
		}
	}


	protected override void OnDestroyCalled()
	{
		base.OnDestroyCalled();
		Instance = null;
	}


	/// <summary>
	/// Non-null while the title dialog is up, and after a Yes answer; while set, it blocks Escape
	/// and Skip and holds back the end panel in ReplayBattle.
	/// </summary>
	private KTUIYesNo.Blocked toTitle;


	/// <summary>
	/// Shows the localized yes/no dialog. Yes goes to the title and leaves toTitle set; No clears
	/// it so Escape and Skip work again.
	/// </summary>
	private System.Collections.IEnumerator returnTitle()
	{
		this.toTitle = new KTUIYesNo.Blocked();
		
		yield return StartCoroutine ( this.toTitle.YesNo (
			LocalizationManager.instance.GetLocalizedValue ( "MSG_GENERAL_TITLE_REDIRECT"),
			LocalizationManager.instance.GetLocalizedValue ( "MSG_GENERAL_DIALOGBODY_TITLE_REDIRECT")));
		
		
		if (this.toTitle.isYes == true) {
			CationGameController.Instance.SceneReply_GotoTitle();
		}
		else {
			this.toTitle = null;
		}
	}



	/// <summary>
	/// Shows the processing indicator and downloads by report ID and date string into Result. If
	/// the data is null, it hides the indicator and routes to the error scene with
	/// BATTLE_REPLAY_DATA_NOT_FOUND.
	/// </summary>
	private IEnumerator DownloadToLocal( CationBattleReplayFactory.Header header )
	{
		//	処理中を表示
		KTUIRoot.ShowProcessing ( true );
		
		CationBattleReplayFactory.DownloadResult Result = new CationBattleReplayFactory.DownloadResult ();
		
		yield return StartCoroutine ( CationBattleReplayFactory.Download ( header.reportID, header.dateString, Result ) );
		if ( Result.data != null ) {
		}
		else {
			KTUIRoot.HideProcessing ( null );
			CationGameController.Instance.SceneReply_Error_GotoTitle( E_ERROR.BATTLE_REPLAY_DATA_NOT_FOUND );
			yield break;
		}
		
		
		KTUIRoot.HideProcessing ( null );
		
		Debug.Log ( "DownloadToLocal End" );
		// Inherited flag, cleared only once the download has returned data.
		this.isInitialLoading = false;
		
	
		// Started as its own coroutine rather than yielded, so DownloadToLocal ends here while
		// playback runs.
		StartCoroutine(GetReplayData (Result.data));
	}


	/// <summary>
	/// Output holder, since a coroutine cannot return a value; data stays null when the read fails.
	/// </summary>
	public class ReadResult
	{
		public byte[] data;
	};

	/// <summary>
	/// Reads a stored replay by id through AsyncProcess. On success it copies the bytes into
	/// result; on failure it sends the error code to the error scene and leaves result.data null.
	/// </summary>
	private IEnumerator ReadReplayData( ulong id , ReadResult result)
	{
		//	処理中を表示
		KTUIRoot.ShowProcessing ( true );
		
		
		
		AsyncProcess process = new AsyncProcess ( new AsyncProcess_ReadData ( new AsyncProcess_BaseClass.DataType.Replay ( id ) ) );
		
		//	データ取得を待つ。
		yield return process.WaitEnd ();
		
		// Fetched before the success check, but used only on the success path.
		AsyncProcess_ResultData_ReadData resultData = process.GetResult ( 0 ) as AsyncProcess_ResultData_ReadData;
		
		KTUIRoot.HideProcessing ( null );
		
		//	エラーチェック
		if ( process.isSuccess == true ) {
			result.data = resultData.data;
		}
		else {
			CationGameController.Instance.SceneReply_Error_GotoTitle( process.m_nErrorCode );
			yield break;
		}
		
	}

	/// <summary>
	/// Converts the header's local index to a stored id with LocalIndex2ID, reads the bytes, and
	/// plays them only if the read produced data.
	/// </summary>
	public IEnumerator GetReplayData( CationBattleReplayFactory.Header header )
	{
		ReadResult result = new ReadResult ();
		
		yield return StartCoroutine( ReadReplayData (  AsyncProcess_BaseClass.DataType.Replay.LocalIndex2ID ( header.uID) ,  result) );
		
		if ( result.data != null ) {
			
			// Yielding the IEnumerator makes Unity run it as a nested coroutine, so this method
			// ends when playback starts.
			yield return GetReplayData ( result.data );
		}
	}

	/// <summary>
	/// Parses the UTF-8 text into the factory, spawns the units, shows any tutorial or lecture
	/// dialog, and then runs the intro timing: 0.5 s, start banner, 2.2 s, then a 0.3 s UI fade.
	/// After that it starts ReplayBattle.
	/// </summary>
	public IEnumerator GetReplayData(byte[] data)
	{
		string strData = System.Text.Encoding.UTF8.GetString(data);

		InitBattleReplay(strData);
		InitDumsAndFaces();

		// Skip is ignored until the intro and dialogs have finished and the first ReplayBattle is
		// about to start.
		canSkip = false;

		// While the tutorial is at REQUEST_BATTLE, the BANDIT dialog plays before the replay.
		if (!GameData.Instance.playerData.isTutorialComplete() && GameData.Instance.playerData.getTutorialState() == TutorialState.REQUEST_BATTLE)
		{
			GameObject tutorialBlockInstance = Instantiate (KTUIRoot.Instance.tutorialBlockObject);
			yield return tutorialBlockInstance.GetComponent<TutorialBlockController> ().showDialog (TutorialProgress.BANDIT, true, false, true);
			Destroy (tutorialBlockInstance);
		}
		else if (CationBattleReplayFactory.latestHeader.reportData.getRequestDetailId() != 0 &&
			ConstData.Instance.requestData[ConstData.Instance.requestDetailData[(int)CationBattleReplayFactory.latestHeader.reportData.getRequestDetailId()].request_id].type == 5 &&
			ConstData.Instance.requestDetailData[(int)CationBattleReplayFactory.latestHeader.reportData.getRequestDetailId()].type == 1)
		{
			// A request of type 5 with detail type 1 shows a lecture dialog, and the detail_id
			// selects which one.
			int tutorialNumber = ConstData.Instance.requestDetailData[(int)CationBattleReplayFactory.latestHeader.reportData.getRequestDetailId()].detail_id;
			
			// Lectures 4 through 8 first press every face; null entries come from empty card slots
			// and are skipped.
			if (tutorialNumber >= 4 && tutorialNumber <= 8)
			{
				foreach (FaceController face in CationBattleReplayFactory.faces)
				{
					if (face != null)
						face.OnPushButton();
				}
			}
				
			// The fade is not awaited, so the UI becomes visible behind the lecture dialog but
			// stays non-interactable.
			uiGroup.DOFade(1f, 0.5f);
			
			
			
			GameObject tutorialBlockInstance = Instantiate (KTUIRoot.Instance.tutorialBlockObject);

			yield return tutorialBlockInstance.GetComponent<TutorialBlockController> ().showLectureRequestDialog (tutorialNumber, true);

			Destroy (tutorialBlockInstance);
		}







		yield return new WaitForSeconds(0.5f);
		Instantiate(masterStart);
		yield return new WaitForSeconds(2.2f);
		// WaitForCompletion lets the coroutine wait on the DOTween fade; input is enabled in
		// OnComplete.
		yield return uiGroup.DOFade(1f, 0.3f)
			.OnComplete(() =>
		{
			uiGroup.interactable = true;
			uiGroup.blocksRaycasts = true;
		}).WaitForCompletion();

		Debug.Log ("GetReplayData End");

		canSkip = true;
			
		replayBattleCR = StartCoroutine(ReplayBattle());
	}

	/// <summary>
	/// Static so the button handlers can stop the running replay and camera coroutines before
	/// starting new ones.
	/// </summary>
	private static Coroutine dynamicFakeCamCR, replayBattleCR;



	/// <summary>
	/// Parses the replay text into CationBattleReplayFactory.cbrd, then sets the background icon,
	/// the field mask sprite and the weather objects from it.
	/// </summary>
	private void InitBattleReplay(string str)
	{
		CationBattleReplayFactory.InitReplayData (str);



		// Each land type maps to two consecutive ids, and player_side 0 takes the lower one. For
		// example, land_type 3 gives 6-2+1 = 5 when player_side is 0 and 6-1+1 = 6 otherwise.
		bgIcon.nID = CationBattleReplayFactory.cbrd.land_type * 2 - (CationBattleReplayFactory.cbrd.player_side == 0 ? 2 : 1) + 1;

		battleFieldMask.sprite = battleField.sprite;

		rainweatherInner.SetActive(CationBattleReplayFactory.cbrd.weather > 0);
		rainweatherOuter.SetActive(CationBattleReplayFactory.cbrd.weather > 0);
		rainWeatherBG.SetActive (CationBattleReplayFactory.cbrd.weather > 0);
		
		fineweatherInner.SetActive(CationBattleReplayFactory.cbrd.weather == 0);
		fineweatherOuter.SetActive(CationBattleReplayFactory.cbrd.weather == 0);
		fineWeatherBG.SetActive (CationBattleReplayFactory.cbrd.weather == 0);
	}


	/// <summary>
	/// Allocates fresh ten-slot arrays, where slots 0–4 are the player and 5–9 the opponent. Empty
	/// card slots stay null in dummies and faces and 0 in healths.
	/// </summary>
	private void InitDumsAndFaces()
	{
		CationBattleReplayFactory.dummies = new DumController[10];
		CationBattleReplayFactory.faces = new FaceController[10];
		CationBattleReplayFactory.dots = new int[10];
		CationBattleReplayFactory.healths = new int[10];
	
		// Searches CanvasBR for a child named CenterAlign with no depth limit.
		var pFaceList = GameObjectExtension.FindFromNameInChild(GameObject.Find("CanvasBR"), "CenterAlign", int.MaxValue);
		var pForm = ConstData.Instance.formationData[CationBattleReplayFactory.cbrd.player_formation];
		var eForm = ConstData.Instance.formationData[CationBattleReplayFactory.cbrd.opponent_formation];


		for (int i = 0; i < 10; i++)
		{
			if (CationBattleReplayFactory.cbrd.cardData[i] != null)
			{
				var dum = Instantiate(masterDum);
				dum.transform.SetParent(dums.transform, false);
				// The second argument marks the player side (i < 5), and the third is the 1-based
				// slot, the same numbering as scene.active.
				dum.init((DumController.Military)CationBattleReplayFactory.cbrd.cardBaseData[i].nMilType, i < 5,i + 1, true,	CationBattleReplayFactory.cbrd.cardBaseData[i].nJob, CationBattleReplayFactory.cbrd.cardBaseData[i].nSex);
				
				switch(i)
				{
				// Player units stand at their formation coordinates plus the revision offsets.
				case 0:
					dum.teleportTo(pForm.unit_1_x + CommonDefine.REVISION_COORDINATE_X_VALUE_TO_BATTLE_FIELD, pForm.unit_1_y + CommonDefine.REVISION_COORDINATE_Y_VALUE_TO_BATTLE_FIELD);
					break;
				case 1:
					dum.teleportTo(pForm.unit_2_x + CommonDefine.REVISION_COORDINATE_X_VALUE_TO_BATTLE_FIELD, pForm.unit_2_y + CommonDefine.REVISION_COORDINATE_Y_VALUE_TO_BATTLE_FIELD);
					break;
				case 2:
					dum.teleportTo(pForm.unit_3_x + CommonDefine.REVISION_COORDINATE_X_VALUE_TO_BATTLE_FIELD, pForm.unit_3_y + CommonDefine.REVISION_COORDINATE_Y_VALUE_TO_BATTLE_FIELD);
					break;
				case 3:
					dum.teleportTo(pForm.unit_4_x + CommonDefine.REVISION_COORDINATE_X_VALUE_TO_BATTLE_FIELD, pForm.unit_4_y + CommonDefine.REVISION_COORDINATE_Y_VALUE_TO_BATTLE_FIELD);
					break;
				case 4:
					dum.teleportTo(pForm.unit_5_x + CommonDefine.REVISION_COORDINATE_X_VALUE_TO_BATTLE_FIELD, pForm.unit_5_y + CommonDefine.REVISION_COORDINATE_Y_VALUE_TO_BATTLE_FIELD);
					break;
				// Opponent units are mirrored as 8 minus the offset coordinate; for example, a
				// unit_1_x plus offset of 3 places the unit at x = 5.
				case 5:
					dum.teleportTo(8 - eForm.unit_1_x - CommonDefine.REVISION_COORDINATE_X_VALUE_TO_BATTLE_FIELD, 8 - eForm.unit_1_y - CommonDefine.REVISION_COORDINATE_Y_VALUE_TO_BATTLE_FIELD);
					break;
				case 6:
					dum.teleportTo(8 - eForm.unit_2_x - CommonDefine.REVISION_COORDINATE_X_VALUE_TO_BATTLE_FIELD, 8 - eForm.unit_2_y - CommonDefine.REVISION_COORDINATE_Y_VALUE_TO_BATTLE_FIELD);
					break;
				case 7:
					dum.teleportTo(8 - eForm.unit_3_x - CommonDefine.REVISION_COORDINATE_X_VALUE_TO_BATTLE_FIELD, 8 - eForm.unit_3_y - CommonDefine.REVISION_COORDINATE_Y_VALUE_TO_BATTLE_FIELD);
					break;
				case 8:
					dum.teleportTo(8 - eForm.unit_4_x - CommonDefine.REVISION_COORDINATE_X_VALUE_TO_BATTLE_FIELD, 8 - eForm.unit_4_y - CommonDefine.REVISION_COORDINATE_Y_VALUE_TO_BATTLE_FIELD);
					break;
				case 9:
					dum.teleportTo(8 - eForm.unit_5_x - CommonDefine.REVISION_COORDINATE_X_VALUE_TO_BATTLE_FIELD, 8 - eForm.unit_5_y - CommonDefine.REVISION_COORDINATE_Y_VALUE_TO_BATTLE_FIELD);
					break;
				}

				// Leaders are numbered 1–5 within each side, so for i = 7 the check is 7+1-5 = 3
				// against opponent_leader.
				dum.ShowLeader(i < 5 ? i + 1 == CationBattleReplayFactory.cbrd.player_leader : i + 1 - 5 == CationBattleReplayFactory.cbrd.opponent_leader);
				
				CationBattleReplayFactory.dummies[i] = dum;
				
				var face = Instantiate(masterFace, pFaceList.transform);
				face.initBattleReplay(i);
				
				CationBattleReplayFactory.faces[i] = face;
				CationBattleReplayFactory.dots[i] = 0;
				// Starting health comes from the matching side's array; opponent slots use index
				// i-5.
				CationBattleReplayFactory.healths[i] = i < 5 ? CationBattleReplayFactory.cbrd.player_healths[i] : CationBattleReplayFactory.cbrd.opponent_healths[i - 5];
			}
		}
	}

	/// <summary>
	/// Reuses the existing units: each is reset, teleported to the same positions InitDumsAndFaces
	/// uses, and given back its start health; dots and both charge bars are cleared. It must run
	/// before ReplayBattle is restarted, so the fast-forward starts from the opening state.
	/// </summary>
	private void ResetDumsAndFaces()
	{
		var pForm = ConstData.Instance.formationData[CationBattleReplayFactory.cbrd.player_formation];
		var eForm = ConstData.Instance.formationData[CationBattleReplayFactory.cbrd.opponent_formation];

		for (int i = 0; i < 10; i++)
		{
			if (CationBattleReplayFactory.cbrd.cardData[i] != null)
			{
				var dum = CationBattleReplayFactory.dummies[i];
				
				dum.reset(false);
				
				switch(i)
				{
				case 0:
					dum.teleportTo(pForm.unit_1_x + CommonDefine.REVISION_COORDINATE_X_VALUE_TO_BATTLE_FIELD, pForm.unit_1_y + CommonDefine.REVISION_COORDINATE_Y_VALUE_TO_BATTLE_FIELD);
					break;
				case 1:
					dum.teleportTo(pForm.unit_2_x + CommonDefine.REVISION_COORDINATE_X_VALUE_TO_BATTLE_FIELD, pForm.unit_2_y + CommonDefine.REVISION_COORDINATE_Y_VALUE_TO_BATTLE_FIELD);
					break;
				case 2:
					dum.teleportTo(pForm.unit_3_x + CommonDefine.REVISION_COORDINATE_X_VALUE_TO_BATTLE_FIELD, pForm.unit_3_y + CommonDefine.REVISION_COORDINATE_Y_VALUE_TO_BATTLE_FIELD);
					break;
				case 3:
					dum.teleportTo(pForm.unit_4_x + CommonDefine.REVISION_COORDINATE_X_VALUE_TO_BATTLE_FIELD, pForm.unit_4_y + CommonDefine.REVISION_COORDINATE_Y_VALUE_TO_BATTLE_FIELD);
					break;
				case 4:
					dum.teleportTo(pForm.unit_5_x + CommonDefine.REVISION_COORDINATE_X_VALUE_TO_BATTLE_FIELD, pForm.unit_5_y + CommonDefine.REVISION_COORDINATE_Y_VALUE_TO_BATTLE_FIELD);
					break;
				case 5:
					dum.teleportTo(8 - eForm.unit_1_x - CommonDefine.REVISION_COORDINATE_X_VALUE_TO_BATTLE_FIELD, 8 - eForm.unit_1_y - CommonDefine.REVISION_COORDINATE_Y_VALUE_TO_BATTLE_FIELD);
					break;
				case 6:
					dum.teleportTo(8 - eForm.unit_2_x - CommonDefine.REVISION_COORDINATE_X_VALUE_TO_BATTLE_FIELD, 8 - eForm.unit_2_y - CommonDefine.REVISION_COORDINATE_Y_VALUE_TO_BATTLE_FIELD);
					break;
				case 7:
					dum.teleportTo(8 - eForm.unit_3_x - CommonDefine.REVISION_COORDINATE_X_VALUE_TO_BATTLE_FIELD, 8 - eForm.unit_3_y - CommonDefine.REVISION_COORDINATE_Y_VALUE_TO_BATTLE_FIELD);
					break;
				case 8:
					dum.teleportTo(8 - eForm.unit_4_x - CommonDefine.REVISION_COORDINATE_X_VALUE_TO_BATTLE_FIELD, 8 - eForm.unit_4_y - CommonDefine.REVISION_COORDINATE_Y_VALUE_TO_BATTLE_FIELD);
					break;
				case 9:
					dum.teleportTo(8 - eForm.unit_5_x - CommonDefine.REVISION_COORDINATE_X_VALUE_TO_BATTLE_FIELD, 8 - eForm.unit_5_y - CommonDefine.REVISION_COORDINATE_Y_VALUE_TO_BATTLE_FIELD);
					break;
				}
				
				// faces[i] is non-null here, because InitDumsAndFaces fills faces for every slot
				// that has card data.
				CationBattleReplayFactory.faces[i].reset(true,true);
				CationBattleReplayFactory.dots[i] = 0;
				CationBattleReplayFactory.healths[i] = i < 5 ? CationBattleReplayFactory.cbrd.player_healths[i] : CationBattleReplayFactory.cbrd.opponent_healths[i - 5];
			}
		}

		pChargeBar.Clear();
		eChargeBar.Clear();
	}

	/// <summary>
	/// Camera mode read by dynamicFakeCam. Mode 0 chases the target, 1 recentres and unzooms, 2
	/// computes a focus on the actor and its targets and then drops to 0, and 3 plays a punch shake
	/// and then returns to 1.
	/// </summary>
	public static int replayState = 0;

	/// <summary>
	/// Turns with an index below startTurn are applied instantly with the Quick calls, and later
	/// turns are animated. For example, startTurn 2 applies turns 0–1 instantly and animates from
	/// displayed turn 3; startTurn equal to total_turn applies everything and goes straight to the
	/// end panel.
	/// </summary>
	private IEnumerator ReplayBattle(int startTurn = 0)
	{
		if (CationBattleReplayFactory.cbrd.weather > 0)
		{
			// Looping rain sound, stopped by StopSE in the Cancel/Back handler.
			SoundManager.Instance.PlaySE (SE_ID.N_219, 1.0f, true);
		}	

		replayState = 0;
		
		fakeCamTargetZoom = Vector3.one;
		
		// A new camera coroutine is started on every call, which is why each restart path stops
		// the old one first.
		dynamicFakeCamCR = StartCoroutine(dynamicFakeCam());
		for (int g = 0; g < CationBattleReplayFactory.cbrd.total_turn; g++)
		{
			turnNum.SetTurn (g + 1);
			turn = CationBattleReplayFactory.cbrd.turns[g];
			for (int h = 0; h < CationBattleReplayFactory.cbrd.turns[g].scenes.Count; h++)
			{
				scene = turn.scenes [h];
				if (startTurn > g)
				{
					if(scene.dot != 0)
					{
						// scene.active is a 1-based slot. The dot is subtracted and the result
						// clamped to 0..maxhealth, so health 30 with dot 50 becomes 0, and a
						// negative dot heals no higher than maxhealth.
						CationBattleReplayFactory.healths[scene.active - 1] -= scene.dot;
						CationBattleReplayFactory.healths[scene.active - 1] = Mathf.Clamp(CationBattleReplayFactory.healths[scene.active - 1], 0, CationBattleReplayFactory.cbrd.stats[scene.active - 1].maxhealth);
						CationBattleReplayFactory.dummies[scene.active - 1].hpChangeOverTimeQuick(scene.dot);
					}
					// A unit at 0 health neither moves nor acts, but its charge and status are
					// still applied below.
					if (CationBattleReplayFactory.healths[scene.active - 1] > 0)
					{
						CationBattleReplayFactory.dummies[scene.active - 1].moveToQuick(scene.x, scene.y);

						CationBattleReplayFactory.dummies[scene.active - 1].doActionQuick(scene);
					}
				}
				else
				{
					// The acting unit's face is highlighted only for the length of its animated
					// scene.
					CationBattleReplayFactory.faces[scene.active - 1].setActiveUnit(true);
					
					replayState = 1;

					if(scene.dot != 0)
					{
						CationBattleReplayFactory.healths[scene.active - 1] -= scene.dot;
						CationBattleReplayFactory.healths[scene.active - 1] = Mathf.Clamp(CationBattleReplayFactory.healths[scene.active - 1], 0, CationBattleReplayFactory.cbrd.stats[scene.active - 1].maxhealth);
						yield return CationBattleReplayFactory.dummies[scene.active - 1].hpChangeOverTime(scene.dot);
					}
					if (CationBattleReplayFactory.healths[scene.active - 1] > 0)
					{
						yield return CationBattleReplayFactory.dummies[scene.active - 1].moveTo(scene.x, scene.y);
						
						// Skills above 2 switch the camera to its focus mode, then wait 0.5 s so
						// it can close in before the action plays.
						if(scene.skill > 2)
						{
							replayState = 2;
							yield return new WaitForSeconds(0.5f);
						}
						
						yield return CationBattleReplayFactory.dummies[scene.active - 1].doAction(scene);
					}
					
					CationBattleReplayFactory.faces[scene.active - 1].setActiveUnit(false);
				}
				// Charge is added in both branches; active 1–5 feeds the player bar.
				if(scene.active <= 5)
				{
					pChargeBar.AddCharge(scene.charge);
				}
				else
				{
					eChargeBar.AddCharge(scene.charge);
				}

				CationBattleReplayFactory.dummies[scene.active - 1].updateStatus(scene.state);


				// After every scene, each present unit gets moveOut, or the instant variant while
				// fast-forwarding.
				for (var i = 0; i < 10; i++)
				{
					if (CationBattleReplayFactory.dummies[i] != null)
					{
						if (startTurn > g)
						{
							CationBattleReplayFactory.dummies[i].moveOutQuick();
						}
						else
						{
							CationBattleReplayFactory.dummies[i].moveOut();
						}
					}
				}
			}
		}
		// Stops the camera and any running punch so neither keeps moving under the end panel.
		StopCoroutine(dynamicFakeCamCR);

		if (fakeCamTw != null)
		{
			fakeCamTw.Kill (false);
			fakeCamTw = null;
		}

		// Holds the end panel back while the title dialog is open.
		yield return new WaitWhile(() => toTitle != null);

		replayEndCon = Instantiate (masterReplayEnd);
		replayEndCon.replayCon = this;
	}

	public static CationBattleReplayEndController replayEndCon;

	/// <summary>
	/// Runs every frame. Each step moves position and scale by (target - current) * deltaTime * 5,
	/// so at 60 fps the camera covers about 8% of the remaining gap per frame.
	/// </summary>
	private IEnumerator dynamicFakeCam()
	{
		while (true)
		{
			// Does nothing until a nonzero turn number and a non-negative scene index are loaded.
			if (turn.turn != 0 && scene.scene >= 0)
			{
				if (replayState == 0)
				{
					//最近画面がずっと下にスライドするキモチワルイがあるから
					fakeCam.transform.localPosition += (Vector3.up * 0.5f + fakeCamTargetPos * fakeCam.transform.localScale.x - fakeCam.transform.localPosition) * Time.deltaTime * 5;
					fakeCam.transform.localScale += (fakeCamTargetZoom - fakeCam.transform.localScale) * Time.deltaTime * 5;
				}

				if (replayState == 1)
				{
					fakeCamTargetPos = Vector3.up * 0.5f;

					fakeCam.transform.localPosition += (fakeCamTargetPos * fakeCam.transform.localScale.x - fakeCam.transform.localPosition) * Time.deltaTime * 5;
					fakeCam.transform.localScale += (Vector3.one - fakeCam.transform.localScale) * Time.deltaTime * 5;
				}

				if (replayState == 2)
				{
					// Centres on the acting unit by negating its local position. With no partner,
					// the target is shifted 2 units, right for slots 6–10 and left for slots 1–5
					// in negated terms.
					fakeCamTargetPos = - CationBattleReplayFactory.dummies[scene.active - 1].transform.localPosition;
					if (scene.partner == 0)
					{
						if (scene.active > 5)
						{
							fakeCamTargetPos -= Vector3.right * 2;
						}
						else
						{
							fakeCamTargetPos += Vector3.right * 2;
						}
					}

					// The bounding box starts at the actor's own position (the negation is undone)
					// and grows to take in each target whose id is nonzero.
					float tMinX = -fakeCamTargetPos.x, tMaxX = -fakeCamTargetPos.x, tMinY = -fakeCamTargetPos.y, tMaxY = -fakeCamTargetPos.y;
					int tCount = 0;

					for (int t = 0; t < scene.targets.Length; t++)
					{
						if (scene.targets [t].id != 0)
						{
							tCount++;
							tMinX = CationBattleReplayFactory.dummies[scene.targets[t].id - 1].transform.localPosition.x < tMinX ? CationBattleReplayFactory.dummies[scene.targets[t].id - 1].transform.localPosition.x : tMinX;
							tMaxX = CationBattleReplayFactory.dummies[scene.targets[t].id - 1].transform.localPosition.x > tMaxX ? CationBattleReplayFactory.dummies[scene.targets[t].id - 1].transform.localPosition.x : tMaxX;
							tMinY = CationBattleReplayFactory.dummies[scene.targets[t].id - 1].transform.localPosition.y < tMinY ? CationBattleReplayFactory.dummies[scene.targets[t].id - 1].transform.localPosition.y : tMinY;
							tMaxY = CationBattleReplayFactory.dummies[scene.targets[t].id - 1].transform.localPosition.y > tMaxY ? CationBattleReplayFactory.dummies[scene.targets[t].id - 1].transform.localPosition.y : tMaxY;
						}
					}

					// Zoom is 2.5 minus half the larger box span, clamped to 1.5–2.5. For example,
					// spans of 1.2 and 0.8 give 2.5-0.6 = 1.9; any span of 2 or more gives 1.5.
					fakeCamTargetZoom = Vector3.one * Mathf.Clamp(2.5f - ((tMaxX-tMinX > tMaxY - tMinY ? tMaxX-tMinX : tMaxY - tMinY) * 0.5f), 1.5f, 2.5f);

					// The focus is computed once, then left to state 0 to approach over the
					// following frames.
					replayState = 0;
				}

				if (replayState == 3)
				{
					// A new punch starts only when none is running. The loop then waits for it,
					// pausing all other camera updates, and returns to state 1.
					if (fakeCamTw == null || fakeCamTw.IsComplete())
					{
						fakeCamTw = fakeCam.transform.DOPunchPosition(Vector3.right * 0.5f, 0.5f, 10).OnComplete(() => fakeCamTw = null);

						yield return new WaitWhile(() => fakeCamTw != null);

						replayState = 1;
					}
				}
			}
			// Zeroes the local z every frame while keeping x and y.
			fakeCam.transform.localPosition = Vector3.Scale(fakeCam.transform.localPosition, Vector3.up + Vector3.right);

			yield return null;
		}
	}

	private bool canSkip;

	/// <summary>
	/// Names of the form Turn_N restart playback at index N-1, so Turn_3 calls ReplayBattle(2) and
	/// turn 3 is the first one animated.
	/// </summary>
	public void OnPushButton(string name)
	{
		if (name.SplitName(0, _char: '_') == "Turn")
		{
			// The units are reset before the old coroutines are stopped and a new one started;
			// ReplayBattle then starts a fresh camera coroutine.
			ResetDumsAndFaces();
			StopCoroutine(replayBattleCR);
			StopCoroutine(dynamicFakeCamCR);
			replayBattleCR = StartCoroutine(ReplayBattle( name.SplitNameInt(1, _char: '_') - 1));
		}
		else if (name == "Cancel" || name == "Back")
		{
			// Stops sound effects, including the rain loop. Tutorial cases show a dialog instead.
			// Otherwise, if a known caller controller exists and replayingBattle is set, only the
			// flag is cleared; if not, the scene changes to the one stored under ps.
			SoundManager.Instance.StopSE();

			if (!GameData.Instance.playerData.isTutorialComplete())
			{
				if(GameData.Instance.playerData.getTutorialState() == TutorialState.REQUEST_BATTLE || (GameData.Instance.playerData.isInTutorialDungeon() && ShrineBattle.Instance.nStageNum == 1))
				{
					StartCoroutine (showTutorialDialog());
					return;
				}
			}

			if (ShrineBattle.Instance != null && replayingBattle)
			{
				replayingBattle = false;
			}
			else if (CationDaimyoPrepController.Instance != null && replayingBattle)
			{
				replayingBattle = false;
			}
			else if (ReportMainController.Instance != null && replayingBattle)
			{
				replayingBattle = false;
			}
			else if (CationWarPrepController.Instance != null && replayingBattle)
			{
				replayingBattle = false;
			}
			else
			{
				CationGameController.Instance.ChangeScene((CationGameController.GameScene)PlayerPrefs.GetInt("ps"), false);
			}
		}
		else if (name == "Prev")
		{
			// turn.turn is 1-based, so showing turn 4 restarts at index 2 and turn 3 is animated
			// again; at turn 1 the replay restarts at index 0.
			ResetDumsAndFaces();
			StopCoroutine(replayBattleCR);
			StopCoroutine(dynamicFakeCamCR);
			if (turn.turn > 1)
			{
				replayBattleCR = StartCoroutine(ReplayBattle(turn.turn - 2));
			}
			else
			{
				replayBattleCR = StartCoroutine (ReplayBattle(turn.turn - 1));
			}
		}
		else if (name == "Next")
		{
			// Does nothing on the last turn. Otherwise index turn.turn starts the next turn, so
			// turn 4 of 6 resumes animated at turn 5.
			if (turn.turn < CationBattleReplayFactory.cbrd.total_turn)
			{
				ResetDumsAndFaces();
				StopCoroutine(replayBattleCR);
				StopCoroutine(dynamicFakeCamCR);
				replayBattleCR = StartCoroutine(ReplayBattle(turn.turn));
			}
		}
		else if (name == "Skip")
		{
			// Ignored during the intro and while the title dialog is open. Passing total_turn
			// applies every turn instantly and then shows the end panel.
			if (canSkip && toTitle == null)
			{
				ResetDumsAndFaces();
				StopCoroutine(replayBattleCR);
				StopCoroutine(dynamicFakeCamCR);
				replayBattleCR = StartCoroutine(ReplayBattle(CationBattleReplayFactory.cbrd.total_turn));
			}
		}
	}

	/// <summary>
	/// At REQUEST_BATTLE this shows the REQUEST dialog and moves to event prep. On dungeon stage 1
	/// it shows DUNGEON_7 and then clears replayingBattle if ShrineBattle exists.
	/// </summary>
	private IEnumerator showTutorialDialog()
	{
		GameObject tutorialBlockInstance = Instantiate (KTUIRoot.Instance.tutorialBlockObject);
		if (GameData.Instance.playerData.getTutorialState() == TutorialState.REQUEST_BATTLE)
		{
			yield return StartCoroutine (tutorialBlockInstance.GetComponent<TutorialBlockController> ().showDialog (TutorialProgress.REQUEST, false, false, true));
			CationGameController.Instance.SceneReply_EventPrep ();
		}
		else if (GameData.Instance.playerData.isInTutorialDungeon() && ShrineBattle.Instance.nStageNum == 1)
		{
			yield return StartCoroutine (tutorialBlockInstance.GetComponent<TutorialBlockController> ().showDialog (TutorialProgress.DUNGEON_7, true, false, true));
			if (ShrineBattle.Instance != null && replayingBattle)
			{
				replayingBattle = false;
			}
		}
	}
	
	
	
	public static void SkipReplaySingleBattle()
	{
		singleReplayQuick = true;
	}

	/// <summary>
	/// Restores only slots 0 and 5 to their first health entries and resets those two units and the
	/// single-battle faces.
	/// </summary>
	public static void ResetSingleBattle()
	{
		
		CationBattleReplayFactory.healths[0] = CationBattleReplayFactory.cbrd.player_healths[0];
		CationBattleReplayFactory.healths[5] = CationBattleReplayFactory.cbrd.opponent_healths[0];
		CationBattleReplayFactory.dummies[0].reset(true);
		CationBattleReplayFactory.dummies[5].reset(true);
		
		CationBattleReplayFactory.sbPFace.reset(false, true);
		CationBattleReplayFactory.sbEFace.reset(false, true);
	}
	
	/// <summary>
	/// Replaces the shared arrays with ten slots and fills only 0 (player) and 5 (opponent),
	/// setting faces to null, so every scene's active must be 1 or 6.
	/// </summary>
	public static IEnumerator ReplaySingleBattle(DumController pUnit, DumController eUnit, MonoBehaviour replayPlayer)
	{
		singleReplayPlayer = replayPlayer;
		
		CationBattleReplayFactory.faces = null;
		CationBattleReplayFactory.dots = new int[10];
		CationBattleReplayFactory.healths = new int[10];
		
		
		CationBattleReplayFactory.healths[0] = CationBattleReplayFactory.cbrd.player_healths[0];
		CationBattleReplayFactory.healths[5] = CationBattleReplayFactory.cbrd.opponent_healths[0];
		CationBattleReplayFactory.dummies = new DumController[10];
		CationBattleReplayFactory.dummies[0] = pUnit;
		CationBattleReplayFactory.dummies[5] = eUnit;
		
		for (int g = 0; g < CationBattleReplayFactory.cbrd.total_turn; g++)
		{
			turn = CationBattleReplayFactory.cbrd.turns[g];
			for (int h = 0; h < CationBattleReplayFactory.cbrd.turns[g].scenes.Count; h++)
			{
				scene = turn.scenes [h];
				if (scene.dot != 0)
				{
					if(singleReplayQuick)
					{
						CationBattleReplayFactory.healths[scene.active - 1] -= scene.dot;
						CationBattleReplayFactory.healths[scene.active - 1] = Mathf.Clamp(CationBattleReplayFactory.healths[scene.active - 1], 0, CationBattleReplayFactory.cbrd.stats[scene.active - 1].maxhealth);
						CationBattleReplayFactory.dummies[scene.active - 1].hpChangeOverTimeQuick(scene.dot);
					}
					else
					{
						CationBattleReplayFactory.healths[scene.active - 1] -= scene.dot;
						CationBattleReplayFactory.healths[scene.active - 1] = Mathf.Clamp(CationBattleReplayFactory.healths[scene.active - 1], 0, CationBattleReplayFactory.cbrd.stats[scene.active - 1].maxhealth);
						yield return CationBattleReplayFactory.dummies[scene.active - 1].hpChangeOverTime(scene.dot);
						
					}
				}
				// In quick mode the action is applied instantly, without the health check used in
				// the animated path.
				if(singleReplayQuick)
				{
					CationBattleReplayFactory.dummies[scene.active - 1].doActionQuick(scene);
				}
				else
				{
					if (CationBattleReplayFactory.healths[scene.active - 1] > 0)
					{
						// The enumerator is stepped by hand so that the skip flag is checked
						// between steps instead of only after the whole action.
						singleReplayRoutine = CationBattleReplayFactory.dummies[scene.active - 1].doAction(scene);
						
						while(!singleReplayQuick && singleReplayRoutine.MoveNext()) 
						{
							yield return singleReplayRoutine.Current;
							
							
							if(singleReplayQuick == true)
							{
								// Stopped through ShrineBattle.Instance, which needs that instance
								// to exist once the skip flag is seen here.
								ShrineBattle.Instance.StopCoroutine(singleReplayRoutine);
							}
						}
					}
					if(singleReplayQuick)
					{
						// Setting g to -1 and breaking restarts the outer loop at turn 0 after the
						// increment. For example, skipping during turn 3 resets both units, waits
						// one frame, then replays every scene instantly from the start.
						g = -1;
						ResetSingleBattle();
						yield return null;
						break;
					}
				}
				
				
				CationBattleReplayFactory.dummies[scene.active - 1].updateStatus(scene.state);
				
				
				for (var i = 0; i < 10; i++)
				{
					// A unit whose moveOutShrine returns true gets sort layer 0 on its parent
					// ShrineUnitInterface.
					if (CationBattleReplayFactory.dummies[i] != null && CationBattleReplayFactory.dummies[i].moveOutShrine() == true) 
					{
						CationBattleReplayFactory.dummies[i].GetComponentInParent<ShrineUnitInterface>().SetSortLayer (0);
					}
				}
			}
		}
		
	}
}
