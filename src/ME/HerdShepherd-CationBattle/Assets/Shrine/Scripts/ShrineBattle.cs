/*
 * Runs one stage of a turn-based grid battle. OnUpdate is a per-frame state machine that moves
 * through the stage intro, the player turn, the enemy turn and the stage end. Coroutines started
 * from those states show popups, sync unit data with the server and then set currState to the next
 * state. Tiles are found by 1-based column-major ids (id = x*6 + y + 1), and a unit and its tile
 * point at each other through tile.unit and shrineUnitData.tileId, which every move keeps in step.
 * Each unit's reach is computed by getPossibleMovePositions, using getPath for routes, and cached
 * until a move or action clears the cache. isPopUpOpen is the shared lock: popups, syncs and
 * battles set it, and the state machine, the enemy loop and the input handlers wait or refuse
 * while it is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public partial class ShrineBattle : SceneMainBase
{
    /// <summary>
    /// Scene-wide singleton, set in OnAwake and cleared in OnDestroyCalled. Coroutines and other
    /// components reach this scene through Instance, so any call made after destruction sees null.
    /// </summary>
    private static ShrineBattle __Instance = null;
    public static ShrineBattle Instance { get { return __Instance; } }

	public GameObject PrefabShrineBattleMap;
    public GameObject PrefabShrineAllUnits;
	public ShrineStageStart PrefabStartStageInfo;
	public KTUIYesNo PrefabPlayerTurnStart;
	public KTUIYesNo PrefabEnemyTurnStart;
	public ShrineStageClear PrefabStageClear;
    public GameObject PrefabPlayerTurnEndYesNo;
    public GameObject PrefabWinTargetArrow;
	public GameObject PrefabCanAttackSign;
    public GameObject PrefabWinTargetFocusParticle;
	public ShrinePauseMenuController PrefabPauseMenu;
	public KTUIButton PrefabCommandEnd;
	public KTUIButton PrefabCommandReturn;
	public ShrineDefeatContinueController PrefabDefeatContinue;
	/// <summary>
	/// Latches the defeat branch of FinishStageClear, so the continue prefab is spawned only once
	/// per defeat even though that state is handled every frame.
	/// </summary>
	private bool defeatContinue = false;
	public ShrineScoreNextController PrefabScoreNext;
	private ShrineScoreNextController scoreNext;
	/// <summary>
	/// Latches the win branch of FinishStageClear, so dungeonNextStage is started only once while
	/// its network request runs over several frames.
	/// </summary>
	private bool prepNext = false;
	public ShrineStartNextController PrefabStartNext;
	private ShrineStartNextController startNext;
    public BattleSetup masterBattleSetup;
    public BattleResult masterBattleResult;
    public ShrineOneLiner masterOneLiner;
	private ShrineOneLiner oneLiner;
	/// <summary>
	/// Static holder for the command data that Starting fetches from the server. It stays null if
	/// that request fails, because the scene then leaves for the title.
	/// </summary>
	public static KobanCommandData kcd;
    public GameObject playerTurnEndButton;
	public CardFace cardFaceSelectedStatus;
	public BattleStillController leftStill;
	public BattleStillController rightStill;
	public GameObject Tai;
	public KTUIButton singleFightSkip;
	private KTUIButton commandReturn;

	/// <summary>
	/// The phases of a stage. "Before" states do work in OnUpdate and immediately start a coroutine
	/// or set the next state; "Show" and "Start" states wait for that coroutine to advance
	/// currState. OnPushButton compares currState &gt; State.StartBattle, so the numeric order of
	/// these members matters.
	/// </summary>
	public enum State
	{
		WaitStateChange = -1,
		None,
		BeforeShowStageInfo,
		ShowStageInfo,
		BeforeShowWinTarget,
		ShowWinTarget,
		BeforeShowChoices,
		ShowChoices,
		StartBattle,
		BeforePlayerTurn,
		StartPlayerTurn,
		PlayerTurn,
		BeforePlayerEndTurn,
		PlayerEndTurn,
		BeforeEnemyTurn,
		StartEnemyTurn,
		EnemyTurn,
		BeforeEnemyEndTurn,
		EnemyEndTurn,
		BeforeStageClear,
		StageClear,
		FinishStageClear,
		StageFinish,
		GameOver,
		ReadyNextStage,
		Num
	}

	public enum ShrineUnitType
	{
		PLAYER_CARD,
		NPC,
		COOP_CARD
	}

	/// <summary>
	/// Cast straight from the stage data's nWinCondition in initMap, so the member order must match
	/// the numbering in that data.
	/// </summary>
	public enum WinCondition
	{
		NONE,
		KILL_SPECIFIC,
		ALL_KILL,
		MOVE_SPECIFIC,
		DESTROY_SPECIFIC,
		LAST
	}

	/// <summary>
	/// Ordered from narrowest to widest. getRandomInitPosition falls back by casting the current
	/// value plus one, so OWN_AREA widens to OWN_MIDDLE_AREA and then to WHOLE_MAP, which is the
	/// last step.
	/// </summary>
	public enum InitPosPattern
	{
		OWN_AREA,
		OWN_MIDDLE_AREA,
		WHOLE_MAP
	}

	/// <summary>
	/// Cycled by the "ShrineDisplayChange" button. Stepping past NAME reaches NUM, which wraps to
	/// TARGET, so NONE is never reached by cycling.
	/// </summary>
	public enum UnitInfoDisplay
	{
		NONE,
		TARGET,
		HP,
		NAME,
		NUM
	}

	/// <summary>
	/// Holds ShrineBattleData.nRequestId. It is the key sent in every dungeon network request and
	/// used for the ConstData dungeon and drop lookups.
	/// </summary>
	private int nDungeonId;
	private int nStageId;
    private ConstShrineDungeonDetailData dungeonDetail;
    private ConstRequestDungeonData requestDungeonData;
	private ConstShrineStageData stageData;
    [HideInInspector]
    public int nStageNum;
    [HideInInspector]
    public int nStageTotal;

	/// <summary>
	/// Running dungeon score, loaded from the "cds" pref and redrawn every frame in OnUpdate.
	/// </summary>
	[HideInInspector]
	public int nScore;
	/// <summary>
	/// Counts enemies already dead when the stage loads. It feeds the enemy bonus in the final
	/// score.
	/// </summary>
	[HideInInspector]
	public int nEnemyDefeated;
	/// <summary>
	/// Backing flag for isPopUpOpen. ShowScout waits on this field directly, because the property
	/// also reports the pending scout and waiting on it would never end.
	/// </summary>
	private bool _isPopUpOpen = false;
	[HideInInspector]
	public bool isScoutWaiting = false;
	/// <summary>
	/// The lock read throughout the scene. The getter is also true while a scout popup is queued,
	/// so enemy actions and input hold off until the scout appears. The setter writes only the
	/// private flag, so releasing the lock does not cancel a pending scout.
	/// </summary>
	[HideInInspector]
	public bool isPopUpOpen
	{
		get
		{
			return _isPopUpOpen || isScoutWaiting;
		}
		set
		{
			_isPopUpOpen = value;
		}
	}
	/// <summary>
	/// Set when the pause menu opens. updateEnemyActions spins on it between its move, action and
	/// win-check steps.
	/// </summary>
	[HideInInspector]
	public bool isPause = false;
	[HideInInspector]
	public int nWeather = -1;
    public TMP_Text stageNum;
    public TMP_Text stageTotal;
    public TMP_Text turnRemain;
	public TMP_Text score;
    public TextMeshProUGUI dropRewardNum;
    public Image dropFlash;
    public DropListData[] newestDrops;
	private GameObject shrineBattleMap;
	private ShrineMapController mapData;
	private List<GameObject> shrineUnits = new List<GameObject>();
	[HideInInspector]
	public List<ShrineUnitInterface> listPlayerShrineUnits = new List<ShrineUnitInterface>();
	[HideInInspector]
	public List<ShrineUnitInterface> listEnemyShrineUnits = new List<ShrineUnitInterface>();
	private ShrineUnitInterface activeShrineUnit;
	private ShrineUnitInterface selectedShrineUnit;
	private ShrineMapTile selectedTile;
	private GameObject unitParent;
	private Transform activeShadow;
    public UnitInfoDisplay currDisplayType = UnitInfoDisplay.TARGET;
	private State currState = State.None;
	public static float MAP_OFFSET_X = 0;
	public static float MAP_OFFSET_Y = 0;
	/// <summary>
	/// Per unit id, the MoveObj list built by getPossibleMovePositions. It must be cleared together
	/// with cached_move_hash whenever positions change; otherwise isValidMove, isValidAttack and
	/// the drag handlers answer from stale reach.
	/// </summary>
	private Dictionary<int, List<MoveObj>> cached_move_positions = new Dictionary<int, List<MoveObj>>();
	/// <summary>
	/// Per unit id, maps a tile id to that tile's index in the unit's cached_move_positions list.
	/// Every lookup goes through both dictionaries.
	/// </summary>
	private Dictionary<int, Dictionary<int, int>> cached_move_hash = new Dictionary<int, Dictionary<int, int>>();
	/// <summary>
	/// Deliberately above DEFAULT_MAX_MOVE_COST. Tiles returning this cost fail every "&gt;
	/// DEFAULT_MAX_MOVE_COST" test, so they can be neither entered nor passed.
	/// </summary>
	private const int INVALID_MOVE_COST = 99;
	/// <summary>
	/// Cost ceiling for a single tile in getPossibleMovePositions and getPath, and also the ceiling
	/// for the summed cost of a whole path in getPath.
	/// </summary>
	public const int DEFAULT_MAX_MOVE_COST = 30;
	/// <summary>
	/// Used twice in reach calculation: getPath rejects goals farther than this straight-line grid
	/// distance, and getPossibleMovePositions rejects paths with more than this many steps.
	/// </summary>
	public const int MAX_MOVE_NUM = 5;
    public const int NO_ENTRY_COST = 99999;
    /// <summary>
    /// getGridCost compares a tile's mapItemId against this value, alongside 11, to choose its
    /// special cost branch.
    /// </summary>
    private const int WARNING_TURN_OFFSET = 10;
	public const int MAX_PLAYER_UNIT_NUM = 6;
	public const int MAX_ENEMY_UNIT_NUM = 6;
    public const int MAX_TARGET_DESTROY_NUM = 2;
    private const int MAX_ENEMY_UNITS = 5;
    private const int HP_NORMAL_ADD_RATE = 50;
    private const int HP_LEADER_ADD_RATE = 50;
    private const int HP_ADD_STAGE_LIMIT = 50;
    private const int ONSEN_APPEAR_HP_RATE = 0;
    private const int ONSEN_APPEAR_RATE = 0;
    private const int ONSEN_RECOVER_HP = 200;
    /// <summary>
    /// maxMapY is the id stride: getTile, isWithinMap(int), getAttackableTileList and getPath all
    /// rely on a column holding 6 consecutive ids.
    /// </summary>
    public const int maxMapX = 8;
    public const int maxMapY = 6;
	/// <summary>
	/// Bounds of the loaded grid, checked by every isWithinMap overload and by the scans over
	/// tiles.
	/// </summary>
	public static int mapTotalX;
	public static int mapTotalY;
	public GameObject draggingUnit;
	public ShrineMapTile dragSelectValidMoveTile;
	public ShrineMapTile dragSelectTile;
	/// <summary>
	/// Rewritten every frame by updateUnitDragPos. While any unit is still easing back to its tile,
	/// checkPlayerEndTurn does not end the turn.
	/// </summary>
	private bool isUnitDragSnapBackAnimating;
    private ShrineMapTile onsenTile = null;
    [HideInInspector]
    public WinCondition winCondition;
	private InitPosPattern initPlayerPosPattern;
	private InitPosPattern initEnemyPosPattern;
	/// <summary>
	/// Win targets. Only the fields that match winCondition are filled; getWinTargetArrow uses the
	/// first non-null one to decide which markers to draw.
	/// </summary>
	private ShrineUnitInterface targetEnemyUnit;
	/// <summary>
	/// Filled for MOVE_SPECIFIC. checkWinLoseCondition wins the stage when a friendly unit stands
	/// on any of these tiles, and getRandomInitPosition never spawns a unit on them.
	/// </summary>
	private ShrineMapTile[] targetMoveMapTiles;
	/// <summary>
	/// Filled for DESTROY_SPECIFIC. Units are never spawned on these tiles; the win itself is read
	/// from ShrineBattleData's remaining counters.
	/// </summary>
	private ShrineMapTile[] targetPurifyMapTile;
	private Transform targetTransform;
	private GameObject[] winTargetArrows;
	/// <summary>
	/// isWinStage is recomputed by every checkWinLoseCondition call. isStageEnd stays set until
	/// FinishStageClear clears it, and it blocks checkPlayerEndTurn and the enemy loop in the
	/// meantime.
	/// </summary>
	private bool isStageEnd;
	private bool isWinStage;
	public ShrineFaceListController faceList;
	private ShrinePauseMenuController objPauseMenu;
	public bool playingDrop;
	public Scout masterScout;
	public GameObject preScout;
	public Coroutine atkLoadStill = null;
	public Coroutine defLoadStill = null;
    private bool isTutorialDialog;
	[HideInInspector]
	public bool isTutorialMode = false;
    public bool isFreeTutorialMode = false;
    public bool isLectureRequestMode = false;
    private GameObject tutorialBlock;
    /// <summary>
    /// Scripted tutorial progress. selectTile accepts only one grid cell per step, and the steps
    /// advance from selectTile, the battle code and the dialog coroutines.
    /// </summary>
    private enum TutorialStep
    {
        None,
        ChoosePlayerFirst,
        ChooseEnemyFirst,
        WaitEnemyFirst,
        FirstSingleBattle,
        EndSingleBattle,
        AfterSingleBattleDialog,
        BeforeChoosePlayerSecond,
        ChoosePlayerSecond,
        ChooseEnemySecond,
        StartGroupBattle
    }

    private TutorialStep currentTutorialStep;
	/// <summary>
	/// Id of the last one-liner shown, or -1 if none. StartBattle, showEnemyTurnStart and
	/// checkWinLoseCondition compare it with &lt;0, &lt;=1, &lt;2 and &lt;3, so those gates depend
	/// on the numeric order of the OneLiner values.
	/// </summary>
	private int oneLinerState = -1;

	/// <summary>
	/// One tile's entry in a unit's reach. isMoveable marks a tile reachable within the cost and
	/// step limits. isAttackable marks a tile that is not reachable but lies within attackRange of
	/// a reachable tile. isShowable is set for either case. path lists tile ids from the start tile
	/// to this tile, both included.
	/// </summary>
	public class MoveObj
	{
		public int id { get; set; }
		public bool isMoveable { get; set; }
		public bool isAttackable { get; set; }
		public bool isShowable { get; set; }
		public List<int> path { get; set; }
	}

	protected override void OnAwake()
	{
		base.OnAwake();
		// Registered in Awake, so Instance is available before any Start or coroutine in the scene
		// runs.
		__Instance = this;
	}

	// Use this for initialization
	protected override void OnStart()
	{
		// Chooses the tutorial variant before the battle builds. Without the tutorial flag, stage
		// 1 is the scripted tutorial and stage 2 is the free tutorial. Otherwise a request whose
		// type is 5, on stage 1, runs in lecture mode. Every mode except plain play gets the
		// tutorial overlay.
		base.OnStart();
		SoundManager.Instance.PlayBGM(BGM_PACK_ID.N_01);
        if (!GameData.Instance.playerData.isTutorialComplete())
        {
            tutorialBlock = Instantiate(KTUIRoot.Instance.tutorialBlockObject);
            if (ShrineBattleData.Instance.nStageNum == 1)
            {
                isTutorialMode = true;
            }else if (ShrineBattleData.Instance.nStageNum == 2)
            {
                isFreeTutorialMode = true;
            }
        } else if (ShrineBattleData.Instance.nRequestId != 0 && ConstData.Instance.requestData[ConstData.Instance.requestDetailData[ShrineBattleData.Instance.nRequestId].request_id].type == 5 && ShrineBattleData.Instance.nStageNum == 1)
        {
            isLectureRequestMode = true;
            tutorialBlock = Instantiate(KTUIRoot.Instance.tutorialBlockObject);
        }
        currentTutorialStep = TutorialStep.None;
		cardFaceSelectedStatus.ClearAll();
		cardFaceSelectedStatus.gameObject.SetActive(false);
		StartCoroutine(ShrineBattleInit());
	}
	/// <summary>
	/// Static so it outlives a scene reload. While it is true, OnUpdate returns before touching the
	/// HUD or the state machine, so nothing reads the half-built unit lists.
	/// </summary>
	private static volatile bool isReadyShrineBattleInitInsideProgress = false;

	protected override void GetReady()
	{
		// Starts Starting, which loads the command data and ends initial loading.
		StartCoroutine(Starting());
	}

	/// <summary>
	/// Requests the command data for id 2 and stores the first entry in kcd. A failure leaves for
	/// the title screen.
	/// </summary>
	private IEnumerator Starting()
	{
		// 行動力を取得する
		AsyncProcess _ap_get = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetKobanCommand, NetworkReceiveData_GetKobanCommand>(new NetworkSendData_GetKobanCommand(new int[] { 2 })));
		_ap_get.m_isShowProgress = true;
		_ap_get.m_isFade = false;

		yield return _ap_get.WaitEnd();

		if (_ap_get.isSuccess)
		{
			AsyncProcess_ResultData_Network<NetworkReceiveData_GetKobanCommand> arncgkc = _ap_get.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_GetKobanCommand>;
			kcd = new KobanCommandData();
			kcd.RecieveData(arncgkc.recieveData.cd[0]);
		}
		else
		{//失敗したら
			CationGameController.Instance.SceneReply_Error_GotoTitle(_ap_get.m_nErrorCode, true);
		}
		// Cleared on both outcomes. On failure the title transition is already under way.
		isInitialLoading = false;
	}

	private IEnumerator ShrineBattleInit()
	{
		// NOTE: prevent multi tap inside
		if (isReadyShrineBattleInitInsideProgress) { yield return null; }
		// Taken for the whole build. It is released after the HUD is filled and before the
		// placement wait, so OnUpdate can refresh text while currState is still None.
		isReadyShrineBattleInitInsideProgress = true;

		// Reads the request id and stage number from ShrineBattleData, which the previous scene or
		// dungeonNextStage filled before loading this scene.
		nDungeonId = ShrineBattleData.Instance.nRequestId;
		nStageTotal = ConstData.Instance.requestDungeonData.getDungeonsOfDetail(nDungeonId).Count;
		nStageNum = ShrineBattleData.Instance.nStageNum;
        stageNum.text = nStageNum.ToString();
        // For example, a dungeon with 3 stages shows "/3"; a dungeon with 0 stages shows "/∞".
        stageTotal.text = "/" + (nStageTotal>0?nStageTotal.ToString():"∞");
        var nextState = State.None;

        // The turn limit for this stage is copied into ShrineBattleData, where
        // getStateFromLoadData and the tutorial checks compare it with nRemainingTurn.
        ShrineBattleData.Instance.nTotalTurn = ConstData.Instance.requestDungeonData.getDungeon(nDungeonId, nStageNum).turn;
        nStageId = ShrineBattleData.Instance.nStageId;
        // Must come first: it spawns the map that initUnitsFromLoadData parents units to, and it
        // sets winCondition, which initWinConditionTargets switches on.
        initMap(nStageId);
		// Spawns every unit from the saved data. It yields between spawns, so this coroutine waits
		// for all of them.
		yield return initUnitsFromLoadData();
		// Runs after the units exist, because KILL_SPECIFIC takes the first entry of
		// listEnemyShrineUnits.
		initWinConditionTargets();
		// Places units on their saved tileIds rather than random tiles, so a resumed stage keeps
		// its layout.
		yield return initUnitPositionsFromLoadData();
		// Counts enemies already dead in the loaded data, so the final bonus includes kills made
		// before a reload. Dead enemies that had also acted keep their finished look.
		foreach (var enemy in listEnemyShrineUnits)
		{
			if ((enemy as ShrineUnitNpc).shrineUnitData.nHp <= 0)
			{
				nEnemyDefeated += 1;
				if (enemy.shrineUnitData.isActionFinished) { enemy.setUnitActionFinish(true); }
			}
		}
		// A positive "csp" pref sends the stage through the intro states. BeforeShowChoices later
		// resets it to 0, so a later reload resumes the stage instead.
		if (PlayerPrefs.GetInt("csp") > 0)
		{
			nextState = State.BeforeShowStageInfo;
		}
		else
		{
			// Otherwise the state is rebuilt from the units' move and action flags, and the UI of
			// any unit caught between moving and acting is restored below.
			nextState = getStateFromLoadData();
			foreach (var unit in listPlayerShrineUnits)
			{
				if (!unit.shrineUnitData.isDead)
				{
					// A unit that moved but has not acted becomes the active unit again. Its reach
					// is built from its original tile (oTileId) so CommandReturn can still undo
					// the move, and it gets its attack highlights and return button back.
					if (unit.shrineUnitData.isMoveFinished && !unit.shrineUnitData.isActionFinished)
					{
						activeShrineUnit = unit;
						unit.selectUnit();
						showAttackableInteractablePositions(unit, true);
						showCommandEnd(unit);
						// The tap marker is shown only when the unit actually left its original
						// tile.
						if (unit.shrineUnitData.tileId != unit.shrineUnitData.oTileId)
						{
							unit.showTapAction(true);
						}
						// A leader on either side of a possible fight means doBattle would start a
						// group battle, so the larger battle zone is highlighted as well.
						if (hasLeaderAttackableTargets(unit))
						{
                            foreach (var tile in getBattleMapTiles(getTile(unit.shrineUnitData.tileId), null))
							{
								tile.highlightBattleZone();
							}
						}
					}
					else if (!unit.shrineUnitData.isMoveFinished)
					{
						// Units that have not moved get a clean, unselected look.
						unit.unselectUnit();
					}
					else if (unit.shrineUnitData.isActionFinished)
					{
						unit.setUnitActionFinish(true);
					}
				}
			}
		}
		// Score and drop count come from persisted values, so they carry over between stages of
		// the same dungeon.
		nScore = PlayerPrefs.GetInt("cds");
		score.text = nScore.ToString();
		dropRewardNum.text = "x" + ShrineBattleData.Instance.dropList.Count;
		currDisplayType = UnitInfoDisplay.TARGET;
		updateUnitInfoDisplayChange();
		// NOTE : For preventing from multitap logic dead lock 
		isReadyShrineBattleInitInsideProgress = false;
		// The 1.5 s wait below matches the one-second delay plus one-second drop tween that the
		// placement code gives each unit.
		turnRemain.text = ShrineBattleData.Instance.nRemainingTurn.ToString();
		yield return new WaitForSeconds(1.5f);
        // After the units land, any living player unit standing on a treasure box opens it. The
        // yield runs these interactions one at a time, because doInteract takes the popup lock.
        foreach (var unit in listPlayerShrineUnits)
        {
            if (unit.shrineUnitData.isDead)
            {
                continue;
            }
            ShrineMapTile curTile = getTile(unit.shrineUnitData.tileId);
            if (curTile.canPassiveInteract())
            {
                switch ((StageArrangementItemType)curTile.mapItemId)
                {
                    case StageArrangementItemType.TREASUREBOX:
                        activeShrineUnit = unit;
                        yield return StartCoroutine(doInteract(unit, curTile, true, false));
                        break;
                }
            }
        }
        // A scout id in the saved data queues the scout popup. ScoutPopUp sets isScoutWaiting at
        // once, so the state machine waits behind it.
        if(ShrineBattleData.Instance.scoutId > 0)
        {
            Instance.ScoutPopUp(ShrineBattleData.Instance.scoutId);
        }
		// The stage state is published only now, after placement, treasure handling and the scout
		// queue, so OnUpdate never runs a stage state on a half-restored board.
		currState = nextState;
        // In the scripted tutorial, exactly one dead enemy means the first single battle was
        // fought before a reload, so the tutorial resumes from that point.
        if (isTutorialMode)
        {
            int eKill = 0;
            foreach (var unit in listEnemyShrineUnits)
            {
                if (!unit.shrineUnitData.isFriendly && unit.shrineUnitData.isDead)
                {
                    eKill++;
                }
            }
            if (eKill == 1)
            {
                currentTutorialStep = TutorialStep.EndSingleBattle;
            }
        }
    }

    /// <summary>
    /// Runs every frame. It refreshes the HUD, then does the work of the current state. States
    /// whose work is a coroutine rely on that coroutine setting a waiting state before its first
    /// yield; StartCoroutine runs that far at once, so the same work is not started again on the
    /// next frame.
    /// </summary>
    protected override void OnUpdate()
	{
		base.OnUpdate();
		// Nothing runs while the build coroutine holds its flag.
		if (isReadyShrineBattleInitInsideProgress) { return; }
		turnRemain.text = ShrineBattleData.Instance.nRemainingTurn.ToString();
		score.text = nScore.ToString();
		dropRewardNum.text = "x" + ShrineBattleData.Instance.dropList.Count;
        // While a tutorial dialog is up, the state machine and the input upkeep pause, but the HUD
        // text still updates.
        if (isTutorialDialog)
        {
            return;
        }
		// Keeps the details highlight on the selected unit's current tile as that unit moves.
		moveSelectedFaceTile();
		switch (currState)
		{
			// showStartStageInfo sets ShowStageInfo before its first yield, so this branch starts
			// it only once.
			case State.BeforeShowStageInfo:
				StartCoroutine(showStartStageInfo());
				break;
			case State.ShowStageInfo:
				break;
			case State.BeforeShowWinTarget:
				// A "csp" value of 0 here skips straight to the player's first turn; any other
				// value goes through the choices step.
				if (PlayerPrefs.GetInt("csp") == 0)
				{
					currState = State.BeforePlayerTurn;
				}
				else
				{
					currState = State.BeforeShowChoices;
				}
				break;
			case State.ShowWinTarget:
				break;
			// Passes through ShowChoices to StartBattle in one frame, with startStage making the
			// second step.
			case State.BeforeShowChoices:
				currState = State.ShowChoices;
				// Cleared so that a reload from now on resumes the battle instead of replaying the
				// intro.
				PlayerPrefs.SetInt("csp", 0);
                startStage();
				break;
			case State.ShowChoices:
				break;
			// Before the first player turn, a boss whose storyBit has bit 1 set gets its opening
			// line. oneLinerState < 0 limits this to the first time, and the state waits here
			// until the line's popup closes.
			case State.StartBattle:
				if (!isPopUpOpen && oneLiner == null && oneLinerState < 0)
				{
					foreach(var boss in listEnemyShrineUnits)
					{
						if (boss.shrineUnitData.bossId > 0 && (ConstData.Instance.shrineBossData[boss.shrineUnitData.bossId].storyBit & 1) > 0)
						{
							isPopUpOpen = true;
							StartCoroutine(ShowOneLiner(boss.shrineUnitData.getCardData(), OneLiner.BEGINNING));
							break;
						}
					}
				}
				if (!isPopUpOpen)
				{
					currState = State.BeforePlayerTurn;
				}
				break;
			// showPlayerTurnStart switches to StartPlayerTurn synchronously, so both calls here
			// run exactly once per turn.
			case State.BeforePlayerTurn:
				StartCoroutine(showPlayerTurnStart());
				// Clears the action flags of living player units for the new turn and re-enables
				// the end-turn button.
				initTurn(true);
				break;
			case State.StartPlayerTurn:
				break;
			// Per-frame upkeep for the player turn: scripted tutorial hand-off, which units can be
			// selected, drag snap-back, drag highlights, then the win and turn-end checks.
			case State.PlayerTurn:
                if (isTutorialMode && currentTutorialStep == TutorialStep.EndSingleBattle)
                {
                    StartCoroutine(showTutorialBeforeChoosePlayerSecond());
                }
				// Recomputes which player units can be tapped, based on whether a unit is
				// currently active.
				checkPlayerUnitInteractStatus();
				updateUnitDragPos();
				updateSelectMovePath();
				if (!isPopUpOpen)
				{
					// Win and lose checks wait until no unit is mid-action, so a stage does not
					// end between a move and its attack.
					if(activeShrineUnit == null || activeShrineUnit.shrineUnitData.isActionFinished) { checkWinLoseCondition(); }
				}
				checkPlayerEndTurn();
				break;
			// Locks out input, then syncs the player side with the server; EndingTurn sets
			// BeforeEnemyTurn when the reply arrives.
			case State.BeforePlayerEndTurn:
				disablePlayerUnitsInteract();
				StartCoroutine(EndingTurn(State.BeforeEnemyTurn, true));
				// Set immediately so the sync coroutine starts only once.
				currState = State.PlayerEndTurn;
				break;
			case State.PlayerEndTurn:
				break;
			case State.BeforeEnemyTurn:
				// Waits while a popup or the turn-end sync still holds the lock;
				// showEnemyTurnStart then moves to StartEnemyTurn in the same frame.
				if (!isPopUpOpen)
				{
					initTurn(false);
					StartCoroutine(showEnemyTurnStart());
				}
				break;
			case State.StartEnemyTurn:
				break;
			case State.EnemyTurn:
				// The enemy loop runs as a single coroutine. The state moves on at once, so the
				// loop is not started again, and the coroutine later sets EnemyEndTurn itself.
				StartCoroutine(updateEnemyActions());
				currState = State.BeforeEnemyEndTurn;
				break;
			case State.BeforeEnemyEndTurn:
				break;
			// The enemy phase is complete, so the next frame starts a new player turn.
			case State.EnemyEndTurn:
				currState = State.BeforePlayerTurn;
				break;
			// Input is locked before the result popup appears. showStageClear switches to
			// StageClear synchronously, so this work runs once.
			case State.BeforeStageClear:
				disablePlayerUnitsInteract();
				StartCoroutine(showStageClear());
				break;
			case State.StageClear:
				break;
			case State.FinishStageClear:
				// A defeat offers the continue prefab once, and the defeatContinue latch keeps it
				// from being spawned on later frames.
				if (isStageEnd && !isWinStage && !defeatContinue)
				{
                    defeatContinue = true;
                    Instantiate(PrefabDefeatContinue);
				}
                else if (isStageEnd && isWinStage && !prepNext)
                {
					// A win with stages left, or in an endless dungeon (nStageTotal 0), loads the
					// next stage through the server.
					if (nStageNum < nStageTotal || nStageTotal == 0)
					{
						prepNext = true;
						StartCoroutine(dungeonNextStage());
					}
                    else
                    {
						// Final stage cleared: a score scaled by stage depth is added to "cds".
						// For example, stage 5 with 7 turns left and 12 enemies defeated gives
						// mult 1.04, koban floor(20.8)=20, turn bonus floor(14.56)=14 and enemy
						// bonus floor(12.48)=12, so 46 in total.
						float dungeonStageMassMult = 1f + (float)(Instance.nStageNum - 1) / 100f;
						int rewardKoban = Mathf.FloorToInt(20 * dungeonStageMassMult);
						int remTurnBonus = Mathf.FloorToInt(ShrineBattleData.Instance.nRemainingTurn * 2.0f * dungeonStageMassMult);
						int enemyDefBonus = Mathf.FloorToInt(Instance.nEnemyDefeated * 1 * dungeonStageMassMult);
						int score = rewardKoban + enemyDefBonus + remTurnBonus;
						// Added to the persisted total, not to nScore, and then the scene moves on
						// to the result screen.
						PlayerPrefs.SetInt("cds", PlayerPrefs.GetInt("cds") + score);

                        CationDaimyoResultController.isClear = 1;
                        CationDaimyoResultController.deckId = ShrineBattleData.Instance.nDeckId;
                        CationGameController.Instance.SceneReply_DaimyoResult();
					}
				}
				// Cleared on every FinishStageClear frame, so once a branch has run, later frames
				// in this state do nothing.
				isStageEnd = false;
				break;
		}
	}

    /// <summary>
    /// Asks the server to advance the stage, copies the returned stage and unit data into
    /// ShrineBattleData, then reloads this scene, which rebuilds itself from that data in
    /// ShrineBattleInit.
    /// </summary>
    public IEnumerator dungeonNextStage()
    {
        var ap = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_DungeonNextStage, NetworkRecieveData_DungeonNextStage>(new NetworkSendData_DungeonNextStage(nDungeonId, nStageNum)));
        yield return ap.WaitEnd();
        if (!ap.isSuccess)
        {
            CationGameController.Instance.SceneReply_Error_GotoTitle(ap.m_nErrorCode, true);
            // On failure the title transition is already under way, so the scene reload is
            // skipped.
            yield break;
        }
        else
        {
            var result = ap.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_DungeonNextStage>;
            ShrineBattleData.Instance.RecieveData(result.recieveData.ds);
		    // Unit data layout in the reply: du[0..4] are the player slots, du[5] is the friend
		    // slot, and du[6..11] are the enemy slots, which is why enemies read du[i + 6].
		    for (int i = 0; i < 6; i++)
		    {
			    if (i < 5)
			    {
				    ShrineBattleData.Instance.playerUnitData[i].RecieveData(result.recieveData.du[i]);
			    }
                else if (!GameData.Instance.playerData.isInTutorialDungeon())
                {
                    // The friend slot is left untouched inside the tutorial dungeon, matching
                    // initUnitsFromLoadData, which spawns no friend unit there.
                    ShrineBattleData.Instance.friendUnitData.RecieveData(result.recieveData.du[i]);
                }
			    ShrineBattleData.Instance.enemyUnitData[i].RecieveData(result.recieveData.du[i + 6]);
		    }
        }
        // The scene is reloaded even when its data is the same, because all battle state is
        // rebuilt from ShrineBattleData.
        CationGameController.Instance.ChangeScene(CationGameController.GameScene.ShrineBattle, true);
    }

	/// <summary>
	/// Restores the board for a continue after a defeat. Dead player units are put back on random
	/// starting tiles, every player unit is healed to full, and all living units have their action
	/// flags cleared.
	/// </summary>
	public void initContinue()
	{
		foreach (var unit in listPlayerShrineUnits)
		{
			if (unit.shrineUnitData.isDead)
			{
				// Uses the same pattern chosen for this stage's opening placement, and the
				// fallback widening applies when those tiles are taken.
				var toGrid = getRandomInitPosition(unit, initPlayerPosPattern);
				unit.thisGameObject.transform.position = new Vector3(toGrid.localPosition.x, toGrid.localPosition.y, toGrid.localPosition.z);
				toGrid.unit = unit;
				unit.shrineUnitData.tileId = toGrid.id;
				unit.thisGameObject.transform.SetParent(unitParent.transform, false);
			}
			// Runs for living units too, so every player unit starts the continue at full HP.
			unit.shrineUnitData.nHp = unit.shrineUnitData.nMaxHp;
			unit.unsetUnitActionFinish();
		}
		// Dead enemies are left as they are; only living enemies get their action flags reset.
		foreach (var unit in listEnemyShrineUnits)
		{
			if (!unit.shrineUnitData.isDead)
			{
				unit.unsetUnitActionFinish();
			}
		}
	}

	/// <summary>
	/// Rebuilds the state from saved unit flags. With no player unit moved, a turn count still at
	/// the stage's total means the stage has not started, so it shows the intro; otherwise a fresh
	/// player turn starts. A partly played turn resumes in PlayerTurn.
	/// </summary>
	private State getStateFromLoadData()
	{
		int playerCt = 0;
		int playerMoveFinishCt = 0;
		int playerActionFinishCt = 0;
		
		// Only living units count, so dead units never hold a turn open.
		foreach (var unit in listPlayerShrineUnits)
		{
			if (!unit.shrineUnitData.isDead)
			{
				playerCt += 1;
				if (unit.shrineUnitData.isMoveFinished) { playerMoveFinishCt += 1; }
				if (unit.shrineUnitData.isActionFinished) { playerActionFinishCt += 1; }
			}
		}
		if (playerMoveFinishCt == 0)
		{
			if (ShrineBattleData.Instance.nRemainingTurn == ShrineBattleData.Instance.nTotalTurn)
				return State.BeforeShowStageInfo;
			else
				return State.BeforePlayerTurn;
		}
		else if (playerMoveFinishCt > 0 && playerActionFinishCt != playerCt)
		{
			// Some units have moved and at least one living unit has not acted, so the player's
			// turn continues.
			return State.PlayerTurn;
		}
		else{ 
		    // Every living player unit has acted. Each branch below returns PlayerTurn with input
		    // locked, so checkPlayerEndTurn sees all units finished and ends the turn through the
		    // usual sync path once no popup is open.
		    int enemyCt = 0;
	    	int enemyMoveFinishCt = 0;
	    	int enemyActionFinishCt = 0;
		    foreach (var enemy in listEnemyShrineUnits)
		    {
			    if (!enemy.shrineUnitData.isDead)
			    {
				enemyCt += 1;
				if (enemy.shrineUnitData.isMoveFinished) { enemyMoveFinishCt += 1; }
				if (enemy.shrineUnitData.isActionFinished) { enemyActionFinishCt += 1; }
			        }
		    }
		    if (enemyMoveFinishCt == 0) 
		    { 
			    disablePlayerUnitsInteract();
			    return State.PlayerTurn; 
		    }
		    else if (enemyMoveFinishCt > 0 && enemyActionFinishCt != enemyCt)
		    {
			    disablePlayerUnitsInteract();
			    return State.PlayerTurn;
		    }
		    else 
		    { 
			    disablePlayerUnitsInteract();
			    return State.PlayerTurn; 
		    }
		}
	}

	/// <summary>
	/// Restores the win targets from saved ids instead of choosing them again.
	/// </summary>
	private void initWinConditionTargetsFromLoadData()
	{
		switch(winCondition)
		{
			case WinCondition.KILL_SPECIFIC:
				// Looks the saved id up among both unit lists, so the target still resolves after
				// the lists are rebuilt in a new order.
				targetEnemyUnit = getUnitByUnitId(ShrineBattleData.Instance.targetEnemyUnitId);
				break;
			case WinCondition.MOVE_SPECIFIC:
				targetMoveMapTiles = getTargetMoveMapTiles();
				break;
			case WinCondition.DESTROY_SPECIFIC:
                List<ShrineMapTile> ms_list = new List<ShrineMapTile>();
                foreach (var ms_id in ShrineBattleData.Instance.targetPurifyMapTileIds)
                {
                    ShrineMapTile ms = getTile(ms_id);
                    ms_list.Add(ms);
                }
                targetPurifyMapTile = ms_list.ToArray();
				break;
		}
	}

	/// <summary>
	/// Chooses the win targets for a freshly built stage and saves their ids into ShrineBattleData
	/// so a reload can restore them.
	/// </summary>
	private void initWinConditionTargets()
	{
		switch(winCondition)
		{
			case WinCondition.KILL_SPECIFIC:
				// The target is whichever enemy filled the first non-empty enemy slot in
				// initUnitsFromLoadData.
				targetEnemyUnit = listEnemyShrineUnits[0];
                ShrineBattleData.Instance.targetEnemyUnitId = targetEnemyUnit.shrineUnitData.id;
				break;
			case WinCondition.MOVE_SPECIFIC:
				targetMoveMapTiles = getTargetMoveMapTiles();
				// Ids are saved alongside the tiles so a reload can find them again.
				ShrineBattleData.Instance.targetMoveMapTileId = new int[targetMoveMapTiles.Length];
				for (int ct = 0; ct < targetMoveMapTiles.Length; ct++)
				{
					ShrineBattleData.Instance.targetMoveMapTileId[ct] = targetMoveMapTiles[ct].id;
				}
				break;
			case WinCondition.DESTROY_SPECIFIC:
				targetPurifyMapTile = getTargetPurifyMapTiles();
				List<int> ms_list = new List<int>();
				foreach (var ms in targetPurifyMapTile)
				{
					ms_list.Add(ms.id);
				}
				// The saved flag and tile ids let a reload restore these target tiles.
				ShrineBattleData.Instance.hasTargetPurifyMapTiles = true;
				ShrineBattleData.Instance.targetPurifyMapTileIds = ms_list.ToArray();
				break;
		}
	}

	/// <summary>
	/// Spawns the map for the stage and derives the win condition and the starting area patterns
	/// from the stage data. Placement and targeting read these fields afterwards.
	/// </summary>
	private void initMap(int nStageId)
	{
		shrineBattleMap = Instantiate(PrefabShrineBattleMap) as GameObject;
		mapData = shrineBattleMap.GetComponent<ShrineMapController>();
		// Loads this stage's tile layout.
		mapData.loadMapByStageId(nStageId, false);
		winCondition = (WinCondition)ConstData.Instance.shrineStageData[nStageId].nWinCondition;
		initPlayerPosPattern = getPlayerInitPosPattern(winCondition);
		initEnemyPosPattern = getEnemyInitPosPattern(winCondition);
	}

	/// <summary>
	/// Picks one starting-area pattern at random from those allowed for the win condition;
	/// KILL_SPECIFIC allows only the player's own area.
	/// </summary>
	private InitPosPattern getPlayerInitPosPattern(WinCondition winCondition)
	{
		List<InitPosPattern> patternList = new List<InitPosPattern>();

		switch (winCondition)
		{
			case WinCondition.KILL_SPECIFIC:
				patternList.Add(InitPosPattern.OWN_AREA);
				break;
			case WinCondition.ALL_KILL:
				patternList.Add(InitPosPattern.OWN_AREA);
				patternList.Add(InitPosPattern.OWN_MIDDLE_AREA);
				break;
			case WinCondition.MOVE_SPECIFIC:
				patternList.Add(InitPosPattern.OWN_AREA);
				patternList.Add(InitPosPattern.OWN_MIDDLE_AREA);
				break;
			case WinCondition.DESTROY_SPECIFIC:
				patternList.Add(InitPosPattern.OWN_AREA);
				patternList.Add(InitPosPattern.OWN_MIDDLE_AREA);
				break;
			default:
				patternList.Add(InitPosPattern.OWN_AREA);
				patternList.Add(InitPosPattern.OWN_MIDDLE_AREA);
				break;
		}

		// Picks one entry of the list at random.
		return patternList[GameMath.rand(patternList.Count)];
	}

	/// <summary>
	/// The enemy counterpart of getPlayerInitPosPattern, with the same allowed patterns.
	/// isValidInitPosPattern mirrors the areas for each side.
	/// </summary>
	private InitPosPattern getEnemyInitPosPattern(WinCondition winCondition)
	{
		List<InitPosPattern> patternList = new List<InitPosPattern>();

		switch (winCondition)
		{
			case WinCondition.KILL_SPECIFIC:
				patternList.Add(InitPosPattern.OWN_AREA);
				break;
			case WinCondition.ALL_KILL:
				patternList.Add(InitPosPattern.OWN_AREA);
				patternList.Add(InitPosPattern.OWN_MIDDLE_AREA);
				break;
			case WinCondition.MOVE_SPECIFIC:
				patternList.Add(InitPosPattern.OWN_AREA);
				patternList.Add(InitPosPattern.OWN_MIDDLE_AREA);
				break;
			case WinCondition.DESTROY_SPECIFIC:
				patternList.Add(InitPosPattern.OWN_AREA);
				patternList.Add(InitPosPattern.OWN_MIDDLE_AREA);
				break;
			default:
				patternList.Add(InitPosPattern.OWN_AREA);
				patternList.Add(InitPosPattern.OWN_MIDDLE_AREA);
				break;
		}

		return patternList[GameMath.rand(patternList.Count)];
	}

	/// <summary>
	/// Spawns a unit object for every filled save slot and registers it. Object names carry a
	/// running number; OnPushButton, the lookups by name and the tutorial arrows all rely on those
	/// names.
	/// </summary>
	private IEnumerator initUnitsFromLoadData()
	{
		// Units share one parent placed slightly in front of the map on z, so they draw over the
		// tiles.
		Vector3 position = new Vector3(0.0f, 0.0f, -2.0f + -0.01f);
		unitParent = new GameObject("UnitParent");
		unitParent.transform.position = position;
		unitParent.transform.SetParent(shrineBattleMap.GetComponent<ShrineMapController>().mapHolder.transform, false);
		// For example, five player cards become PlayerUnit1 to PlayerUnit5 and the friend becomes
		// PlayerUnit6. The number still advances past the friend slot in the tutorial dungeon, so
		// the first enemy is EnemyUnit7 in both cases.
		int unitId = 1;
		for (int i = 0; i < 5; i++)
        {
            // An empty player slot has card id 0 and gets no unit.
            if (ShrineBattleData.Instance.playerUnitData[i].nCardId == 0)
            {
                continue;
            }
			// Each unit is cloned from a hidden template inside the shared prefab, then
			// initialised and activated.
			GameObject playerUnit = Instantiate(PrefabShrineAllUnits.transform.Find("PlayerShrineKeyUnit").gameObject) as GameObject;
			// A frame is yielded before each unit is initialised, so building the units is spread
			// over several frames.
			yield return null;
			playerUnit.GetComponent<ShrineUnitPlayerCard>().init(ShrineBattleData.Instance.playerUnitData[i]);
			playerUnit.SetActive(true);
			playerUnit.GetComponent<ShrineUnitPlayerCard>().checkSetUnitLeader();
			shrineUnits.Add(playerUnit);
			playerUnit.name = "PlayerUnit" + unitId;
			listPlayerShrineUnits.Add(playerUnit.GetComponent<ShrineUnitInterface>());
			// Drag messages from player units go to this scene, which handles them in OnDragStart,
			// OnDragging and OnDragEnd.
			playerUnit.GetComponent<KTUIDragMove>().messageReciever = this.gameObject;
			// Nothing is tappable until checkPlayerUnitInteractStatus opens input on the first
			// player turn.
			playerUnit.GetComponent<ShrineUnitPlayerCard>().isSelectable = false;

			unitId += 1;
		}
        // The friend unit is added to the player list like the others, but its leader status is
        // never checked.
        if (!GameData.Instance.playerData.isInTutorialDungeon())
        {
            GameObject friendUnit = Instantiate(PrefabShrineAllUnits.transform.Find("PlayerShrineKeyUnit").gameObject) as GameObject;
            yield return null;
            friendUnit.GetComponent<ShrineUnitPlayerCard>().init(ShrineBattleData.Instance.friendUnitData);
            friendUnit.SetActive(true);
            shrineUnits.Add(friendUnit);
            friendUnit.name = "PlayerUnit" + unitId;
            listPlayerShrineUnits.Add(friendUnit.GetComponent<ShrineUnitInterface>());
            friendUnit.GetComponent<KTUIDragMove>().messageReciever = this.gameObject;
            friendUnit.GetComponent<ShrineUnitPlayerCard>().isSelectable = false;
        }
		// Advances even when no friend is spawned, so enemy numbering stays the same in every
		// mode.
		unitId += 1;

		for (int i = 0; i < 6; i++)
        {
            // An empty enemy slot has shrineNpcId 0.
            if (ShrineBattleData.Instance.enemyUnitData[i].shrineNpcId == 0)
            {
                continue;
            }
			GameObject enemyUnit = Instantiate(
				PrefabShrineAllUnits.transform.Find("EnemyShrineKeyUnit").gameObject) as GameObject;
			yield return null;
			enemyUnit.GetComponent<ShrineUnitNpc>().init(ShrineBattleData.Instance.enemyUnitData[i]);
			enemyUnit.SetActive(true);
			enemyUnit.GetComponent<ShrineUnitNpc>().checkSetUnitLeader();
			enemyUnit.name = "EnemyUnit" + unitId;
			shrineUnits.Add(enemyUnit);
			listEnemyShrineUnits.Add(enemyUnit.GetComponent<ShrineUnitInterface>());
			// Enemy buttons send their messages to their own object instead of to this scene.
			enemyUnit.GetComponent<KTUIButton>().messageReciever = enemyUnit.gameObject;
			unitId += 1;
		}
		// The face list is built only after both unit lists are complete.
		faceList.init(listPlayerShrineUnits, listEnemyShrineUnits);
	}

	/// <summary>
	/// Places living units on random starting tiles for their side, or on fixed tiles in the
	/// scripted tutorial. Each unit starts 20 units above its tile and drops into place over one
	/// second after a one-second delay.
	/// </summary>
	private IEnumerator initUnitPositions()
	{
        if (isTutorialMode)
        {
            initUnitPositionsTutorial();
        }
        else
        {
            foreach (var unit in listPlayerShrineUnits)
            {
                yield return null;
                if (unit.shrineUnitData.isDead)
                {
                    continue;
                }
                unit.thisGameObject.transform.SetParent(unitParent.transform, false);
                var toGrid = getRandomInitPosition(unit, initPlayerPosPattern);
                // The world position is set 20 units up, and the tween then moves the local
                // position down to the tile.
                unit.thisGameObject.transform.position = new Vector3(toGrid.localPosition.x, toGrid.localPosition.y, toGrid.localPosition.z) + Vector3.up * 20;
                // tileId and tile.unit are written at once, so while the drop animation plays the
                // board logic already treats the tile as taken.
                unit.thisGameObject.transform.DOLocalMove(toGrid.localPosition, 1).SetEase(Ease.OutCirc).SetDelay(1);
                toGrid.unit = unit;
                unit.shrineUnitData.tileId = toGrid.id;
            }

            foreach (var unit in listEnemyShrineUnits)
            {
                yield return null;
                if (unit.shrineUnitData.isDead)
                {
                    continue;
                }
                unit.thisGameObject.transform.SetParent(unitParent.transform, false);
                var toGrid = getRandomInitPosition(unit, initEnemyPosPattern);
                unit.thisGameObject.transform.position = new Vector3(toGrid.localPosition.x, toGrid.localPosition.y, toGrid.localPosition.z) + Vector3.up * 20;
                unit.thisGameObject.transform.DOLocalMove(toGrid.localPosition, 1).SetEase(Ease.OutCirc).SetDelay(1);
                toGrid.unit = unit;
                unit.shrineUnitData.tileId = toGrid.id;
            }
        }
	}

    /// <summary>
    /// Places the scripted tutorial's units on fixed tiles by card id. Any other player card goes
    /// to tile 11.
    /// </summary>
    private void initUnitPositionsTutorial()
    {
        foreach (var unit in listPlayerShrineUnits)
        {
            ShrineMapTile toGrid = null;
            // Each tile id here maps through getTile, so for example tile 10 is column 1, row 3.
            if(unit.shrineUnitData.nCardId == 203)
            {
                toGrid = getTile(10);
            }else if (unit.shrineUnitData.nCardId == 86)
            {
                toGrid = getTile(13);
            }else if(unit.shrineUnitData.nCardId == 50)
            {
                toGrid = getTile(14);
            } else if (unit.shrineUnitData.nCardId == 51)
            {
                toGrid = getTile(16);
            } 
            else if(unit.shrineUnitData.nCardId == 1344)
            {
                toGrid = getTile(15);
            }
            else
            {
                toGrid = getTile(11);
            }
            unit.thisGameObject.transform.SetParent(unitParent.transform, false);
            unit.thisGameObject.transform.position = new Vector3(toGrid.localPosition.x, toGrid.localPosition.y, toGrid.localPosition.z)+ Vector3.up * 20;
            unit.thisGameObject.transform.DOLocalMove(toGrid.localPosition, 1).SetEase(Ease.OutCirc).SetDelay(1);
            toGrid.unit = unit;
            unit.shrineUnitData.tileId = toGrid.id;
        }

        // The enemy leader goes to tile 3, the first non-leader enemy to tile 2, and every later
        // enemy to tile 4.
        int enemyCt = 0; 
        foreach (var unit in listEnemyShrineUnits)
        {
            ShrineMapTile toGrid = null;
            if (unit.shrineUnitData.isLeader)
            {
                toGrid = getTile(3);
            }
            else if(enemyCt == 0)
            {
                toGrid = getTile(2);
                enemyCt = 1;
            }else
            {
                toGrid = getTile(4);
            }
            unit.thisGameObject.transform.SetParent(unitParent.transform, false);
            unit.thisGameObject.transform.position = new Vector3(toGrid.localPosition.x, toGrid.localPosition.y, toGrid.localPosition.z)+ Vector3.up * 20;
            unit.thisGameObject.transform.DOLocalMove(toGrid.localPosition, 1).SetEase(Ease.OutCirc).SetDelay(1);
            toGrid.unit = unit;
            unit.shrineUnitData.tileId = toGrid.id;
        }
    }

	/// <summary>
	/// Puts each living unit on its saved tile and plays the same drop animation. Its sort order is
	/// set from the tile at once, so it draws above that tile while it falls.
	/// </summary>
	private IEnumerator initUnitPositionsFromLoadData()
	{
		ShrineMapTile initTile = null;
		foreach (var unit in listPlayerShrineUnits)
		{
			yield return null;
			if (unit.shrineUnitData.isDead)
			{
				continue;
			}
			unit.thisGameObject.transform.SetParent(unitParent.transform, false);
			initTile = getTile(unit.shrineUnitData.tileId);
			// Unlike the random placement, this sets the local position, so the drop starts 20
			// units above the tile in map space.
			unit.thisGameObject.transform.localPosition = new Vector3(initTile.localPosition.x, initTile.localPosition.y, initTile.localPosition.z)+ Vector3.up * 20;
			unit.thisGameObject.transform.DOLocalMove(initTile.localPosition, 1).SetEase(Ease.OutCirc).SetDelay(1);
			// A unit's sorting order is its tile's order plus 2 everywhere in this class, so units
			// draw above their own tile.
			unit.SetSortLayer(initTile.TileImage.sortingOrder + 2);
			initTile.unit = unit;
			unit.shrineUnitData.tileId = initTile.id;
		}

		foreach (var unit in listEnemyShrineUnits)
		{
			yield return null;
			if (unit.shrineUnitData.isDead)
			{
				continue;
			}
			unit.thisGameObject.transform.SetParent(unitParent.transform, false);
			initTile = getTile(unit.shrineUnitData.tileId);
            unit.thisGameObject.transform.localPosition = new Vector3(initTile.localPosition.x, initTile.localPosition.y, initTile.localPosition.z) + Vector3.up * 20;
            unit.thisGameObject.transform.DOLocalMove(initTile.localPosition, 1).SetEase(Ease.OutCirc).SetDelay(1);
			unit.SetSortLayer(initTile.TileImage.sortingOrder + 2);
			initTile.unit = unit;
			unit.shrineUnitData.tileId = initTile.id;
		}
	}

	/// <summary>
	/// Returns a random free tile in the side's starting area. The grid comes pre-shuffled, and a
	/// second random pick is made from the valid list. Win-target tiles and tiles whose field type
	/// is not one of the four listed are excluded.
	/// </summary>
	private ShrineMapTile getRandomInitPosition(ShrineUnitInterface unit, InitPosPattern initPosPattern)
	{
		List<ShrineMapTile> validMapGrids = new List<ShrineMapTile>();
        // The grid arrives shuffled, so the order of the valid list is already random.
        ShrineMapTile[,] shuffled_arr = mapData.getRandomizedGridShrineMapTiles();
        ShrineMapTile tile;
        for (int y = 0; y < shuffled_arr.GetLength(0); y += 1)
		{
			for (int x = 0; x < shuffled_arr.GetLength(1); x += 1)
			{
				tile = shuffled_arr[y,x];
				// Side and column check, done by isValidInitPosPattern.
				if (!isValidInitPosPattern(unit, tile, initPosPattern))
				{
					continue;
				}
				if (tile.unit != null)
				{
					continue;
				}
				// No unit may start on a move target or purify target tile.
				if (targetMoveMapTiles.isContains(tile) || (targetPurifyMapTile != null && Array.IndexOf(targetPurifyMapTile, tile) > -1))
				{
					continue;
				}
				// Only the four field types listed here can hold a starting unit.
				if (tile.getFieldType() != (int)ShrineMapTile.FiledType.NORMAL &&
					tile.getFieldType() != (int)ShrineMapTile.FiledType.FIELD &&
					tile.getFieldType() != (int)ShrineMapTile.FiledType.BRIDGE &&
                    tile.getFieldType() != (int)ShrineMapTile.FiledType.WATER_GOLDEN)
				{
					continue;
				}
				validMapGrids.Add(tile);
			}
		}
	
		// A random entry is chosen from the valid list.
		if (validMapGrids.Count > 0)
		{
			return validMapGrids[GameMath.rand(validMapGrids.Count)];
		}
		else
		{
			// WHOLE_MAP is the widest pattern, so null here means the map has no valid free tile
			// at all.
			if (initPosPattern == InitPosPattern.WHOLE_MAP)
			{
				return null;
			}
			// Widens the area by one enum step and tries again. For example, a full OWN_AREA falls
			// back to OWN_MIDDLE_AREA and then to WHOLE_MAP.
			return getRandomInitPosition(unit, (InitPosPattern)((int)initPosPattern + 1));
		}
	}

	/// <summary>
	/// Tests whether a tile lies in a side's starting area, by column only. Friendly units own the
	/// two highest columns and enemies the two lowest. The middle pattern adds every column between
	/// them that is not one of the other side's two columns.
	/// </summary>
	private bool isValidInitPosPattern(ShrineUnitInterface unit, ShrineMapTile grid, InitPosPattern initPosPattern)
	{
		if (unit.shrineUnitData.isFriendly)
		{
			switch (initPosPattern)
			{
				case InitPosPattern.OWN_AREA:
					// On an 8-column map, friendly OWN_AREA is columns 6 and 7, and
					// OWN_MIDDLE_AREA is columns 2 to 7.
					return grid.gridX == mapTotalX - 1 || grid.gridX == mapTotalX - 2;

				case InitPosPattern.OWN_MIDDLE_AREA:
					return (
						grid.gridX == mapTotalX - 1 ||
						grid.gridX == mapTotalX - 2 ||
						(grid.gridX < mapTotalX - 2 && grid.gridX > 1));

				case InitPosPattern.WHOLE_MAP:
				default:
					return true;
			}
		}
		else
		{
			// Enemy side: on an 8-column map, OWN_AREA is columns 0 and 1, and OWN_MIDDLE_AREA is
			// columns 0 to 5.
			switch (initPosPattern)
			{
				case InitPosPattern.OWN_AREA:
					return grid.gridX == 0 || grid.gridX == 1;

				case InitPosPattern.OWN_MIDDLE_AREA:
					return (
						grid.gridX == 0 ||
						grid.gridX == 1 ||
						(grid.gridX > 1 && grid.gridX < mapTotalX - 2));

				case InitPosPattern.WHOLE_MAP:
				default:
					return true;
			}
		}
	}

	/// <summary>
	/// Finds the move target as the first tile in scan order whose mapItemId is 1. Only one tile is
	/// returned. If none exists the data is treated as invalid and the game leaves for the title.
	/// </summary>
	private ShrineMapTile[] getTargetMoveMapTiles()
	{
		List<ShrineMapTile> tiles = new List<ShrineMapTile>();
		ConstShrineStageData stage = ConstData.Instance.shrineStageData[ShrineBattleData.Instance.nStageId];
		ShrineMapTile tile = null;
		ShrineMapTile tmpTile;
        ShrineMapTile[,] grid_arr = mapData.getGridShrineMapTiles();
        // The outer loop stops once a tile is found, and the inner break ends the current row, so
        // the first match wins.
        for (int y = 0; y < grid_arr.GetLength(0) && tile == null; y += 1)
        {
            for (int x = 0; x < grid_arr.GetLength(1); x += 1)
            {
                tmpTile = grid_arr[y,x];
                if (tmpTile.mapItemId == 1)
                {
                    tile = tmpTile;
                    tiles.Add(tmpTile);
                    break;
                }
            }
        }
		// A stage with this win condition must have a target tile; without one, the error path
		// sends the player to the title.
		if (tile == null)
		{
			DebugInfo.Log("<color=\"red\"> [ShrineBattle] target tile not found, adding first tile </color>");
            CationGameController.Instance.SceneReply_Error_GotoTitle(E_ERROR.INVALID_DATA, true);
			return null;
        }
        
		return tiles.ToArray();
	}

	/// <summary>
	/// Collects the first tile whose mapItemId is 3, in scan order. A stage without one yields
	/// null.
	/// </summary>
	private ShrineMapTile[] getTargetPurifyMapTiles()
	{
        int purifyNum = GameMath.rand(MAX_TARGET_DESTROY_NUM)+1;
        List<ShrineMapTile> tiles = new List<ShrineMapTile>();
		ShrineMapTile tile;
        ShrineMapTile[,] grid_arr = mapData.getGridShrineMapTiles();
        // The outer condition ends the scan after the first hit, so the list holds at most one
        // tile.
        for (int y = 0; y < grid_arr.GetLength(0) && tiles.Count == 0; y += 1)
        {
            for (int x = 0; x < grid_arr.GetLength(1); x += 1)
            {
                tile = grid_arr[y,x];
                if (tile.mapItemId == 3)
                {
                    tiles.Add(tile);
                    break;
                }
            }
        }
        // null rather than an empty array, which is what getRandomInitPosition and
        // getWinTargetArrow check for.
        if (tiles == null || tiles.Count <= 0) { return null; }
        return tiles.ToArray();
	}

	/// <summary>
	/// Resets flags at the start of a turn. For the player, living player units become ready again,
	/// living enemies are updated through setUnitActionFinish(false), and the end-turn button is
	/// enabled again. For the enemy, only living enemies become ready.
	/// </summary>
	private void initTurn(bool player)
	{
		if (player)
		{
			foreach (var unit in listPlayerShrineUnits)
			{
				if (!unit.shrineUnitData.isDead)
					unit.unsetUnitActionFinish();
			}
			foreach (var unit in listEnemyShrineUnits)
			{
				if (!unit.shrineUnitData.isDead)
					unit.setUnitActionFinish(false);
			}
            // Re-enabled here because disablePlayerUnitsInteract turned it off when the previous
            // player turn ended.
            playerTurnEndButton.GetComponent<KTUIButton>().disable = false;
		}
		else
		{
			foreach (var unit in listEnemyShrineUnits)
			{
				if (!unit.shrineUnitData.isDead)
					unit.unsetUnitActionFinish();
			}
		}
	}

	/// <summary>
	/// Locks player input: no player card can be selected and the end-turn button is disabled.
	/// initTurn and checkPlayerUnitInteractStatus turn input back on.
	/// </summary>
	private void disablePlayerUnitsInteract()
	{
		foreach (var item in listPlayerShrineUnits)
		{
			if (item is ShrineUnitPlayerCard)
			{
				((ShrineUnitPlayerCard)item).isSelectable = false;
			}
		}
        playerTurnEndButton.GetComponent<KTUIButton>().disable = true;
    }

	/// <summary>
	/// Recomputes isWinStage for the stage's win condition, queues the boss's closing line when one
	/// applies, then applies the lose rules. A lost stage overrides a win. BeforeStageClear is
	/// entered only when no popup is open; otherwise ShowOneLiner calls this method again when its
	/// line closes.
	/// </summary>
	private void checkWinLoseCondition()
	{
		ShrineUnitInterface boss = null;
		switch (winCondition)
		{
			case WinCondition.KILL_SPECIFIC:
				// The kill target is a unit reference, so its dead flag answers the win directly.
				isWinStage = targetEnemyUnit.shrineUnitData.isDead;
				// The victory line is shown when the target is a boss whose storyBit has bit 4
				// set. oneLinerState < 2 keeps the line from being shown again.
				if (!isPopUpOpen && oneLinerState < 2 && isWinStage && targetEnemyUnit.shrineUnitData.bossId > 0 && (ConstData.Instance.shrineBossData[targetEnemyUnit.shrineUnitData.bossId].storyBit & 4) > 0)
				{
					isPopUpOpen = true;
					StartCoroutine(ShowOneLiner(targetEnemyUnit.shrineUnitData.getCardData(), OneLiner.VICTORY));
				}
				break;
			case WinCondition.ALL_KILL:
				// Win only if every enemy is dead. boss ends up as a dead boss seen before the
				// first living enemy, and it is only used after a win, when all enemies are dead.
				bool flag = true;
				foreach (ShrineUnitInterface enemyUnit in listEnemyShrineUnits)
				{
					if (!enemyUnit.shrineUnitData.isDead)
					{
						flag = false;
						break;
					}
					else if (enemyUnit.shrineUnitData.bossId > 0)
					{
						boss = enemyUnit;
					}
				}
				isWinStage = flag;
				if (!isPopUpOpen && oneLinerState < 2 && isWinStage && boss != null && (ConstData.Instance.shrineBossData[boss.shrineUnitData.bossId].storyBit & 4) > 0)
				{
					isPopUpOpen = true;
					StartCoroutine(ShowOneLiner(boss.shrineUnitData.getCardData(), OneLiner.VICTORY));
				}
				break;
			case WinCondition.MOVE_SPECIFIC:
				// The first enemy with a boss id is the one that speaks the escape line.
				foreach (ShrineUnitInterface enemyUnit in listEnemyShrineUnits)
				{
					if (enemyUnit.shrineUnitData.bossId > 0)
					{
						boss = enemyUnit;
						break;
					}
				}
				isWinStage = false;
                // Any friendly unit on a target tile wins. The unit data is saved to the server
                // once, guarded by isStageEnd, which is set in the same step.
                foreach (var tmpTile in targetMoveMapTiles)
				{
					if (tmpTile.unit != null && tmpTile.unit.shrineUnitData.isFriendly)
					{
						if (!isPopUpOpen && !isStageEnd)
						{
							StartCoroutine(UpdateDungeonUnits());
						}
						isWinStage = true;
						isStageEnd = isWinStage;
						break;
					}
				}
				// The escape line uses storyBit bit 8 and the gate oneLinerState < 3.
				if (!isPopUpOpen && oneLinerState < 3 && isWinStage && boss != null && (ConstData.Instance.shrineBossData[boss.shrineUnitData.bossId].storyBit & 8) > 0)
				{
					isPopUpOpen = true;
					StartCoroutine(ShowOneLiner(boss.shrineUnitData.getCardData(), OneLiner.ESCAPE));
				}
				break;
			case WinCondition.DESTROY_SPECIFIC:
				foreach (ShrineUnitInterface enemyUnit in listEnemyShrineUnits)
				{
					if (enemyUnit.shrineUnitData.bossId > 0)
					{
						boss = enemyUnit;
						break;
					}
				}
				// Both remaining counters in ShrineBattleData must reach zero. doInteract updates
				// them from the server's replies.
				isWinStage = ShrineBattleData.Instance.nWinConditionRemaining_1 <= 0 && ShrineBattleData.Instance.nWinConditionRemaining_2 <= 0;
				if (!isPopUpOpen && oneLinerState < 2 && isWinStage && boss != null && (ConstData.Instance.shrineBossData[boss.shrineUnitData.bossId].storyBit & 4) > 0)
				{
					isPopUpOpen = true;
					StartCoroutine(ShowOneLiner(boss.shrineUnitData.getCardData(), OneLiner.ESCAPE));
				}
				break;
		}
		// The music follows the win state on every call, so the battle theme is restarted when the
		// stage is not won.
		if (isWinStage)
		{
			SoundManager.Instance.PlayBGM(BGM_PACK_ID.G_07);
		}
		else
		{
			SoundManager.Instance.PlayBGM(BGM_PACK_ID.N_01);
		}

		isStageEnd = isWinStage;
		// True when a dead player leader is found, and also true when no living player unit exists
		// at all. The first living unit clears it, and a dead leader later in the list sets it
		// again and stops the loop.
		bool leaderDown = true;

        // For example, the list [alive, dead leader] gives true, [alive, dead non-leader] gives
        // false, and [dead, dead] gives true.
        foreach (var unit in listPlayerShrineUnits)
		{
			if (!unit.shrineUnitData.isDead)
			{
                leaderDown = false;
			}
			else if (unit.shrineUnitData.isLeader)
			{
                leaderDown = true;
				break;
			}
		}
		// Running out of turns or losing the leader ends the stage as a defeat. The reason is
		// recorded for the result screen, with the turn limit taking precedence.
		if (ShrineBattleData.Instance.nRemainingTurn <= 0 || leaderDown)
		{
            if (ShrineBattleData.Instance.nRemainingTurn <= 0)
            {
                CationDaimyoResultController.defeatReason = CationDaimyoResultController.DefeatReason.DUNGEON_TURN;
            }
            else
            {
                CationDaimyoResultController.defeatReason = CationDaimyoResultController.DefeatReason.DUNGEON_LEADER;
            }
			// A defeat overrides any win computed above.
			isWinStage = false;
			isStageEnd = true;
			foreach (ShrineUnitInterface enemyUnit in listEnemyShrineUnits)
			{
				if (enemyUnit.shrineUnitData.bossId > 0)
				{
					boss = enemyUnit;
					break;
				}
			}
		}
        else
        {
            // GIVEUP is set as the default reason whenever no defeat applies, so the result screen
            // has a reason if the player quits.
            CationDaimyoResultController.defeatReason = CationDaimyoResultController.DefeatReason.GIVEUP;
        }

        // A pending popup such as a one-liner delays the result; ShowOneLiner calls this check
        // again when the popup closes.
        if (isStageEnd && !isPopUpOpen)
		{
			currState = State.BeforeStageClear;
		}
	}

	/// <summary>
	/// Runs each enemy in list order: it waits for pause and popups, moves the enemy, then lets it
	/// attack. The win and lose check runs after every enemy. When all have acted it syncs the
	/// enemy side with the server and hands the turn back through EnemyEndTurn.
	/// </summary>
	private IEnumerator updateEnemyActions()
	{
		// One contour system is reused for every enemy and reset with Init before each move
		// decision.
		ShrineContourSystem contourMap = new ShrineContourSystem(this);

		foreach (ShrineUnitInterface enemyUnit in listEnemyShrineUnits)
		{
			// Popups, including battles and one-liners from earlier enemies, finish before the
			// next enemy acts.
			while (isPause || isPopUpOpen)
			{
				yield return null;
			}

			// Dead enemies and enemies that already acted, for example in a resumed turn, are
			// skipped.
			if (enemyUnit.shrineUnitData.isDead || enemyUnit.shrineUnitData.isActionFinished) { continue; }

			// An enemy that already moved in a resumed turn goes straight to its action.
			if (!enemyUnit.shrineUnitData.isMoveFinished)
			{
				ShrineMoveStrategy moveStrategy = new ShrineMoveStrategy();
				// The contour system is reset before each decision, because earlier enemies may
				// have moved.
				contourMap.Init();
				ShrineMapTile moveDestTile = decideAutoMovement(enemyUnit, contourMap, moveStrategy);
				if (moveDestTile != null)
				{
					// Board data is updated before the walk animation, because animateUnitMovement
					// reads oTileId and the cached path for this unit.
					moveUnitToTargetTile(enemyUnit, moveDestTile);
					enemyUnit.selectUnit();
					// The walk animation plays before the caches are cleared, because the path it
					// follows comes from them.
					yield return StartCoroutine(animateUnitMovement(enemyUnit, moveDestTile));
					enemyUnit.unselectUnit();
					clearPositionHighlights();
					// Positions changed, so every unit's cached reach is stale.
					cached_move_positions.Clear();
					cached_move_hash.Clear();
				}
				// Set even when no destination was chosen, so decideAutoAction will consider this
				// enemy.
				enemyUnit.setUnitMoveFinish();
			}

			while (isPause)
				yield return null;

			// A new strategy object is made for each enemy.
			ShrineActionStrategy actionStrategy = new ShrineActionStrategy();
			ShrineUnitInterface targetActionUnit = decideAutoAction(enemyUnit, actionStrategy);
			if (targetActionUnit != null)
			{
				doBattle(enemyUnit, targetActionUnit);
				// doBattle starts the battle and returns at once, so this waits until the battle
				// has marked the enemy done and closed its popup.
				yield return new WaitUntil(() => enemyUnit.shrineUnitData.isActionFinished && !isPopUpOpen);
			}
			else
			{
				// An enemy with no target ends its action without fighting.
				enemyUnit.setUnitActionFinish(true);
			}

			while (isPause)
				yield return null;
			// Checked after each enemy, so a win or loss in the middle of the enemy phase stops
			// the loop.
			checkWinLoseCondition();
			if (isStageEnd) break;
		}

		// The turn is synced and handed back only if the stage did not end and no popup is open.
		if (!isPopUpOpen && !isStageEnd)
		{
			// Sends the enemy side's state to the server. EndingTurn sets BeforeEnemyEndTurn,
			// which is the waiting state the machine is already in.
			yield return StartCoroutine(EndingTurn(State.BeforeEnemyEndTurn, false));
			// Confirms that every living enemy has acted before giving the player the next turn,
			// and checks again for a stage end.
			if (isAllEnemyUnitsEnd())
			{
				checkWinLoseCondition();
				if (!isStageEnd)
					currState = State.EnemyEndTurn;
			}
		}
	}

	/// <summary>
	/// Shows both fighters' still images and then runs the one-on-one battle. The player's unit is
	/// always on the left: as attacker when the attacker is friendly, as defender otherwise.
	/// </summary>
	private IEnumerator startingSingleBattle(ShrineUnitInterface attacker, ShrineUnitInterface defender, Battle battle)
	{
		Instance.isPopUpOpen = true;
		// The popup lock is taken before the first yield. This keeps input and the enemy loop
		// waiting for the whole battle.
		if (attacker.shrineUnitData.isFriendly)
		{
			// Both images load at the same time; the two yields below wait for each of them.
			atkLoadStill = StartCoroutine(Instance.leftStill.loadStill(attacker.getCardData().nImageId));
			defLoadStill = StartCoroutine(Instance.rightStill.loadStill(defender.getCardData().nImageId));
			yield return atkLoadStill;
			yield return defLoadStill;
			atkLoadStill = StartCoroutine(Instance.leftStill.animateStill(false, 0, 0, attacker.getCardData().catName, 0, 0));
			defLoadStill = StartCoroutine(Instance.rightStill.animateStill(false, 0, 5, defender.getCardData().catName, 0, 0));

		}
		else
		{
			// Enemy attack: the attacker's image goes on the right and the friendly defender's on
			// the left.
			atkLoadStill = StartCoroutine(Instance.rightStill.loadStill(attacker.getCardData().nImageId));
			defLoadStill = StartCoroutine(Instance.leftStill.loadStill(defender.getCardData().nImageId));
			yield return atkLoadStill;
			yield return defLoadStill;
            atkLoadStill = StartCoroutine(Instance.leftStill.animateStill(false, 0, 0, defender.getCardData().catName, 0, 0));
			defLoadStill = StartCoroutine(Instance.rightStill.animateStill(false, 0, 5, attacker.getCardData().catName, 0, 0));
        }
        // A hidden object is shown and its animation restarted before the battle begins.
        Instance.Tai.gameObject.SetActive(true);
        Instance.Tai.BroadcastMessage("restartAnime", SendMessageOptions.DontRequireReceiver);
        // The battle coroutine runs to its end before the tutorial check below.
        yield return StartCoroutine(BattleSetup.singleBattle(battle));
        // In the scripted tutorial, the end of the first single battle starts the dialog that
        // leads to the second selection.
        if (isTutorialMode && currentTutorialStep == TutorialStep.FirstSingleBattle)
        {
            currentTutorialStep = TutorialStep.EndSingleBattle;
            StartCoroutine(showTutorialBeforeChoosePlayerSecond());
        }
    }

    /// <summary>
    /// Shows two tutorial dialogs with arrows aimed at the fixed unit names EnemyUnit7 and
    /// PlayerUnit3, then opens the next step. The step is set to AfterSingleBattleDialog first, so
    /// the PlayerTurn check in OnUpdate does not start this again while it runs.
    /// </summary>
    private IEnumerator showTutorialBeforeChoosePlayerSecond()
    {
        currentTutorialStep = TutorialStep.AfterSingleBattleDialog;
        yield return StartCoroutine(tutorialBlock.GetComponent<TutorialBlockController>().showDialog(TutorialProgress.DUNGEON_4, true ,false, true));
        tutorialBlock.GetComponent<TutorialBlockController>().showArrow(TutorialArrow.Highlight.DUNGEON_3, "EnemyUnit7");
        yield return new WaitForSeconds(1.5f);
        yield return StartCoroutine(tutorialBlock.GetComponent<TutorialBlockController>().showDialog(TutorialProgress.DUNGEON_5, true, false, true));
        tutorialBlock.GetComponent<TutorialBlockController>().showArrow(TutorialArrow.Highlight.DUNGEON_4, "PlayerUnit3");
        currentTutorialStep = TutorialStep.BeforeChoosePlayerSecond;
    }

    /// <summary>
    /// Starts the fight between two units and returns whether it went to the group battle. If
    /// neither side is a leader, a one-on-one battle runs as a coroutine and the result is false.
    /// Otherwise a BattleSetup instance runs a group battle and the result is true, which tells
    /// selectTile to reset the tap marker.
    /// </summary>
    private bool doBattle(ShrineUnitInterface attacker, ShrineUnitInterface defender)
    {
        // The battle field comes from the attacker's tile.
        int nFieldPointId = getTile(attacker.shrineUnitData.tileId).nBattleFieldId;
        // Only a fight between two non-leaders is one-on-one; any leader on either side makes it a
        // group battle.
        if (!attacker.shrineUnitData.isLeader && !defender.shrineUnitData.isLeader)
        {
            // Clears the board UI: the command button, highlights and cached reach, plus both
            // units' tap markers, outlines and tint.
            Instance.battleFightEnd();
            attacker.showTapAction(false);
            defender.showTapAction(false);
            attacker.dumCon.ResetOutLine();
            defender.dumCon.ResetOutLine();
            attacker.dumCon.ResetColor();
            defender.dumCon.ResetColor();
            var battle = BattleSetup.initSingleBattle(attacker, defender, nFieldPointId);
            selectForDetails(null);
            StartCoroutine(startingSingleBattle(attacker, defender, battle));
            // Returns at once; the battle goes on in startingSingleBattle.
            return false;
        }
        // The group battle object comes from the prefab reference and is initialised with both
        // sides and the field id.
        BattleSetup bSetup = Instantiate(masterBattleSetup);
        bSetup.initGroupBattle(attacker, defender, nFieldPointId);
        selectForDetails(null);
        // The second tutorial fight opens its dialog and removes the arrow.
        if (isTutorialMode && currentTutorialStep == TutorialStep.ChooseEnemySecond)
        {
            currentTutorialStep = TutorialStep.StartGroupBattle;
            StartCoroutine(tutorialBlock.GetComponent<TutorialBlockController>().showDialog(TutorialProgress.DUNGEON_6, true, false, true));
            tutorialBlock.GetComponent<TutorialBlockController>().hideArrow();
        }
        return true;
    }

    /// <summary>
    /// Uses the item on a tile. isAction is true for an active command and false for a passive
    /// treasure pickup. The side's unit data is sent to the server, and the reply replaces
    /// ShrineBattleData before the item's animation and result play. The unit is marked done at the
    /// end, and the popup lock is held throughout.
    /// </summary>
    private IEnumerator doInteract(ShrineUnitInterface interacter, ShrineMapTile itemTile, bool isPlayer, bool isAction)
	{
		// Waits for any other popup, then takes the lock before the network request.
		while (isPopUpOpen)
		{
			yield return null;
		}
		isPopUpOpen = true;
		List<ShrineUnitData.NetworkData_Mini> shrineUnitsMini = new List<ShrineUnitData.NetworkData_Mini>();
		// An active use marks the unit's action through setUnitActionFinish(false) before the
		// request is sent.
		if (isAction)
		{
			interacter.setUnitActionFinish(false);
		}
		// Only the acting side's units are sent.
		if (isPlayer)
		{
			foreach (ShrineUnitInterface player in listPlayerShrineUnits)
			{
				shrineUnitsMini.Add(new ShrineUnitData.NetworkData_Mini(player.shrineUnitData));
			}
		}
		else
		{
			foreach (ShrineUnitInterface enemy in listEnemyShrineUnits)
			{
				shrineUnitsMini.Add(new ShrineUnitData.NetworkData_Mini(enemy.shrineUnitData));
			}
		}
		// For an active use, the command buttons, tap markers and highlights are cleared before
		// the request goes out.
		if (isAction)
		{
			itemTile.hideCommands();
			activeShrineUnit.resetTapAction();
			ShrineBattle.Instance.closeCommandEnd();
			clearPositionHighlights();
		}
		// Sends the unit snapshot, the acting unit's id and the tile id.
		AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_InteractItem, NetworkRecieveData_InteractItem>(new NetworkSendData_InteractItem(shrineUnitsMini, interacter.shrineUnitData.id, itemTile.id)));
		asyncProcess.m_isShowProgress = false;
		asyncProcess.m_isFade = false;
		yield return asyncProcess.WaitEnd();
		if (!asyncProcess.isSuccess)
		{
			CationGameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode, true);
		}
		else
		{
			AsyncProcess_ResultData_Network<NetworkRecieveData_InteractItem> result = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_InteractItem>;
			// The reply replaces the stage data and every unit slot, with the same slot layout as
			// in dungeonNextStage.
			ShrineBattleData.Instance.RecieveData(result.recieveData.ds);
			for (int i = 0; i < 6; i++)
			{
				if (i < 5)
				{
					ShrineBattleData.Instance.playerUnitData[i].RecieveData(result.recieveData.du[i]);
				}
				else if (!GameData.Instance.playerData.isInTutorialDungeon())
				{
					ShrineBattleData.Instance.friendUnitData.RecieveData(result.recieveData.du[i]);
				}
			    ShrineBattleData.Instance.enemyUnitData[i].RecieveData(result.recieveData.du[i + 6]);
		    }
			// The tile's item id picks the animation and the local tile change.
			switch ((StageArrangementItemType)itemTile.mapItemId)
			{
				// Plays the magic animation facing the tile and shows the first remaining counter
				// on the tile. When the reply's pr is 1 and the counter has reached 0, the tile
				// gets the finished sprite and an extra one-second pause.
				case StageArrangementItemType.NEKOGAMI:
					itemTile.changeInteractAnime(ShrineMapTile.InteractEffect.PURIFY);
					SoundManager.Instance.PlaySE(SE_ID.G_038);
					yield return StartCoroutine(interacter.dumCon.animateAction(AnimeController.AnimeEnum.MGC, getDir(interacter.shrineUnitData.tileId, itemTile.id), DumController._Effect.ATTACK, 1));
					// The label shows the counter as received from the server.
					itemTile.mapItemCount.text = ShrineBattleData.Instance.nWinConditionRemaining_1.ToString();
					if (result.recieveData.pr == 1 && ShrineBattleData.Instance.nWinConditionRemaining_1 == 0)
					{
						itemTile.changeInteractAnime(ShrineMapTile.InteractEffect.PURIFY);
						SoundManager.Instance.PlaySE(SE_ID.G_011);
						itemTile.MapItem.sprite = SpriteCorrecter.GetSpriteMapItem(4);
						yield return new WaitForSeconds(1f);
					}
					break;
				// The tile's item is cleared before the attack animation plays.
				case StageArrangementItemType.ROCK:
				case StageArrangementItemType.NYANKOWARROCK:
					itemTile.mapItemId = 0;
					itemTile.MapItem.sprite = null;
                    itemTile.changeInteractAnime(ShrineMapTile.InteractEffect.ATTACK);
                    yield return StartCoroutine(interacter.dumCon.animateAction(AnimeController.AnimeEnum.ATK, getDir(interacter.shrineUnitData.tileId, itemTile.id), DumController._Effect.ATTACK, 0));
                    break;
				// A positive pr chooses drop pr - 1 from this request's drop table. The box is
				// removed, and the result popup is shown until it destroys itself.
				case StageArrangementItemType.TREASUREBOX:
					if (result.recieveData.pr > 0)
					{
						// The drop is stored in newestDrops, which PlayDropSequence reads and
						// clears.
						ShrineBattle.Instance.newestDrops = new DropListData[] { ConstData.Instance.requestDropData[ShrineBattleData.Instance.nRequestId].getDropData(result.recieveData.pr - 1) };
						itemTile.changeInteractAnime(ShrineMapTile.InteractEffect.PURIFY);
						itemTile.mapItemId = 0;
						itemTile.MapItem.sprite = null;

						var battleResult = Instantiate(masterBattleResult);
						battleResult.init(-1, 1);
						// Unity's null check turns true once the popup object is destroyed, which
						// ends this wait.
						yield return new WaitWhile(() => battleResult != null);
					}
					break;
			}
		}
		// Final cleanup. An active use ends the unit and clears every cache. A passive player
		// pickup ends the active unit and clears activeShrineUnit, which unsetActiveShrineUnit
		// left set when it started this coroutine.
		if (isAction)
		{
			itemTile.hideCommands();
			activeShrineUnit.resetTapAction();
			ShrineBattle.Instance.closeCommandEnd();
			activeShrineUnit.setUnitActionFinish(true);
			ShrineBattle.Instance.unsetActiveShrineUnit();
			clearPositionHighlights();
			cached_move_positions.Clear();
			cached_move_hash.Clear();
		}
		else
		{
			// Passive enemy pickups end the interacting unit directly.
			if (isPlayer)
            {
				activeShrineUnit.setUnitActionFinish(true);
                activeShrineUnit = null;
            }
            else
            {
				interacter.setUnitActionFinish(true);
            }
        }
        // Lock released last, after all result popups have closed.
        isPopUpOpen = false;
    }

	/// <summary>
	/// Walks a unit along its cached path, stopping only at the turns. Each straight segment is
	/// interpolated in local space at 0.2 seconds per unit of distance. The sort order is blended
	/// between tiles so the unit layers correctly, and the walk starts with a 0.5-second pause. At
	/// the end the unit is snapped exactly onto targetTile.
	/// </summary>
	private IEnumerator animateUnitMovement(ShrineUnitInterface unit, ShrineMapTile targetTile)
	{
		Vector3 yOffSet = new Vector3(0, 0, 0);
		// The path comes from the unit's cached reach, so this must run before the caches are
		// cleared.
		MoveObj obj = cached_move_positions[unit.shrineUnitData.id][cached_move_hash[unit.shrineUnitData.id][targetTile.id]];
		List<int> listPath = obj.path;
		List<int> minPath = new List<int>();
		List<AnimeController.DirecEnum> minPathDir = new List<AnimeController.DirecEnum>();
		// The first direction comes from the first step; a single-tile path gets NOCHANGE.
		AnimeController.DirecEnum currDir = listPath.Count >= 2 ? getDir(listPath[0], listPath[1]) : AnimeController.DirecEnum.NOCHANGE;
		minPathDir.Add(currDir);
		// Records the tile before each change of direction. For example, path [1,7,13,14] gives
		// directions DOWN, DOWN, RIGHT, so minPath becomes [13,14] with minPathDir [DOWN, RIGHT].
		for (int i = 2; i < listPath.Count; i++)
		{
			var dir = getDir(listPath[i - 1], listPath[i]);
			if (dir != currDir)
			{
				minPath.Add(listPath[i - 1]);
				currDir = dir;
				minPathDir.Add(currDir);
			}
		}
		// The final tile is always the last stop, so a straight path becomes a single segment.
		minPath.Add(listPath[listPath.Count - 1]);
		float fTime = 0;
		SoundManager.Instance.PlaySE(SE_ID.Shrine_UnitMove, 1f, true);
		for (int i = 0; i < minPath.Count; i++)
		{
			// A zero offset vector is added to every segment target.
			Vector3 nextTile = getTile(minPath[i]).localPosition + yOffSet;
			// 動作開始
			Vector3 original = unit.thisGameObject.transform.localPosition;
			fTime = 0;

			// Moving 5 local units takes 1 second.
			float moveTime = Vector3.Magnitude(unit.thisGameObject.transform.localPosition - nextTile) * 0.2f;
			ShrineMapTile prevTile;
			// The first segment starts from the origin tile, which moveUnitToTargetTile recorded
			// in oTileId.
			if (i == 0)
			{
				prevTile = getTile(unit.shrineUnitData.oTileId);
				unit.SetSortLayer(prevTile.TileImage.sortingOrder + 2);
				yield return StartCoroutine(GameFuncs.WaitForSeconds(0.5f));
			}
			else
			{
				prevTile = getTile(minPath[i - 1]);
				unit.SetSortLayer(prevTile.TileImage.sortingOrder + 2);
			}

			if (unit.dumCon != null)
			{
				unit.dumCon.ChangeDumAnimation(AnimeController.AnimeEnum.WLK, minPathDir[i], 1f);
			}
			
			// Time accumulates frame by frame, and the lerp factor goes past 1 only on the last
			// frame of a segment.
			while (fTime < moveTime)
			{
				// 経過時間割合計算
				fTime += Time.deltaTime;

				// nowtileとnexttileを線形補間
				// モンスターの座標更新
				unit.thisGameObject.transform.localPosition = Vector3.Lerp(original, nextTile, fTime / moveTime);
				// The order is rounded from a blend of the two tiles' orders, so the unit crosses
				// tile layers smoothly.
				unit.SetSortLayer(Mathf.RoundToInt(Mathf.Lerp(prevTile.TileImage.sortingOrder + 2, getTile(minPath[i]).TileImage.sortingOrder + 2, fTime / moveTime)));

				yield return null;
			}
		}
		// Stops the walking sound that was started looping before the first segment.
		SoundManager.Instance.StopSE(SE_ID.Shrine_UnitMove);

		// アニメーションを戻す
		if (unit.dumCon != null)
		{
			unit.dumCon.ChangeDumAnimation(AnimeController.AnimeEnum.STD, AnimeController.DirecEnum.NOCHANGE, 1f);
		}
		// Snaps onto the exact target position at the end of the walk.
		unit.thisGameObject.transform.localPosition = new Vector3(targetTile.localPosition.x, targetTile.localPosition.y, targetTile.localPosition.z);
	}

    /// <summary>
    /// Chooses a facing for a step between two tile ids. Row-in-column position is (id - 1) % 6,
    /// and the column band is id / 6. The vertical result wins when the band difference is the
    /// larger one. For example, getDir(1,7) is DOWN and getDir(13,14) is RIGHT.
    /// </summary>
    public AnimeController.DirecEnum getDir(int frm, int to)
    {
        // The same tile means no turn.
        if (frm == to) { return AnimeController.DirecEnum.NOCHANGE; }
        var left_to_right = AnimeController.DirecEnum.LEFT;
        var up_to_down = AnimeController.DirecEnum.DOWN;
        // A lower target id gives UP; otherwise the default is DOWN.
        if (frm > to)
        {
            up_to_down = AnimeController.DirecEnum.UP;
        }
        // RIGHT when the target sits later within its column; otherwise LEFT.
        if ((frm - 1) % 6 < (to - 1) % 6)
        {
            left_to_right = AnimeController.DirecEnum.RIGHT;
        }

        // Equal differences resolve to the horizontal direction.
        if (Mathf.Abs(frm / 6 - to / 6) > Mathf.Abs((frm - 1) % 6 - (to - 1) % 6))
        {
            return up_to_down;
        }
        return left_to_right;
    }

    /// <summary>
    /// Picks an enemy's destination tile using its move pattern, or returns null when it should not
    /// move. The reach cache for this unit is filled first, so the strategy can use it and
    /// animateUnitMovement can find the path afterwards.
    /// </summary>
    private ShrineMapTile decideAutoMovement(ShrineUnitInterface unit, ShrineContourSystem contourMap, ShrineMoveStrategy moveStrategy)
    {
        if (unit == null || unit.shrineUnitData.isMoveFinished) { return null; }
        // Called for its side effect of filling the reach cache.
        getPossibleMovePositions(unit);
        moveStrategy.Init(unit, this, contourMap);
        ShrineMoveAlgo moveAlgo = new ShrineMoveAlgo();
        var algoPattern = unit.shrineUnitData.getMoveAlgo();
        ShrineMapTile dest = moveAlgo.getDestination(moveStrategy, (ShrineMoveAlgoPattern)algoPattern);
        if (dest != null)
        {
            return dest;
        }
        return null;
    }

    /// <summary>
    /// Picks the unit an enemy should act against, or null. Only a unit that has moved and not yet
    /// acted is considered.
    /// </summary>
    private ShrineUnitInterface decideAutoAction(ShrineUnitInterface unit, ShrineActionStrategy actionStrategy)
	{
		if (unit == null || !unit.shrineUnitData.isMoveFinished || unit.shrineUnitData.isActionFinished) { return null; }
		actionStrategy.Init(unit, this);
		ShrineActionAlgo actionAlgo = new ShrineActionAlgo();
		ShrineUnitInterface target = actionAlgo.decideActionTarget(actionStrategy);
		return target;
	}

	/// <summary>
	/// True when every living enemy has acted; dead enemies count as finished.
	/// </summary>
	private bool isAllEnemyUnitsEnd()
	{
		bool res = true;
		foreach (var unit in listEnemyShrineUnits)
		{
			if (!unit.shrineUnitData.isDead && !unit.shrineUnitData.isActionFinished)
			{
				res = false;
				break;
			}
		}
		return res;
	}

	/// <summary>
	/// Ends the player turn on its own once every living player unit has acted, unless a popup is
	/// open, the stage has ended, or a unit is still sliding back after a drag.
	/// </summary>
	private void checkPlayerEndTurn()
	{
		// Waits for the snap-back so the turn does not end while a unit is still moving on screen.
		if (isUnitDragSnapBackAnimating) { return; }
		if (listPlayerShrineUnits != null && listPlayerShrineUnits.Count > 0)
		{
			bool turnEnd = true;
			foreach (var unit in listPlayerShrineUnits)
			{
				if (!unit.shrineUnitData.isDead && !unit.shrineUnitData.isActionFinished)
				{
					turnEnd = false;
					break;
				}
			}
			// BeforePlayerEndTurn locks input and starts the server sync on the next frame.
			if (turnEnd && !isPopUpOpen && !isStageEnd)
			{
				currState = State.BeforePlayerEndTurn;
			}
		}
	}
    
	/// <summary>
	/// Sets which player units can be tapped, every frame of the player turn. With a unit active,
	/// every player unit is selectable so another one can be chosen, except while a battle replay
	/// is playing. With none active, only living units that have not acted are selectable.
	/// </summary>
	private void checkPlayerUnitInteractStatus()
	{	
		// The casts below assume every player-list entry is a ShrineUnitPlayerCard, which is the
		// only kind initUnitsFromLoadData adds.
		if (activeShrineUnit != null)
		{
            foreach (var unit in listPlayerShrineUnits)
			{
				if (!CationBattleReplayController.replayingBattle)
					(unit as ShrineUnitPlayerCard).isSelectable = true;
				else
					(unit as ShrineUnitPlayerCard).isSelectable = false;
			}
		}
    	else
    	{
        	foreach (var unit in listPlayerShrineUnits)
        	{
            	if (!unit.shrineUnitData.isDead && !unit.shrineUnitData.isActionFinished)
            	{
                	(unit as ShrineUnitPlayerCard).isSelectable = true;
            	}
            	else
            	{
                	(unit as ShrineUnitPlayerCard).isSelectable = false;
            	}
        	}
    	}
    }

    /// <summary>
    /// Eases every unit except the dragged one back toward its tile's grid position each frame, and
    /// snaps it once it is within 0.001. While any unit is still easing,
    /// isUnitDragSnapBackAnimating is set and the unit's sort order is 0.
    /// </summary>
    private void updateUnitDragPos()
	{
		// Cleared first, so it reports only whether a unit eased this frame.
		isUnitDragSnapBackAnimating = false;
		for (int x = 0; x < mapTotalX; x++)
		{
			for (int y = 0; y < mapTotalY; y++)
			{
				if (mapData.getShrineMapTileByGrid(x, y).unit != null)
				{
					// The unit being dragged follows the pointer instead of its tile.
					if (draggingUnit == null || (mapData.getShrineMapTileByGrid(x, y).unit != draggingUnit.GetComponent<ShrineUnitInterface>()))
					{
						var val = mapData.gridPositionArray[x, y];
						var dif = val - mapData.getShrineMapTileByGrid(x, y).unit.thisGameObject.transform.localPosition;
						// Once close enough, the unit snaps onto the tile and gets its tile-based
						// sort order back.
						if (dif.magnitude < 0.001f)
						{
							mapData.getShrineMapTileByGrid(x, y).unit.thisGameObject.transform.localPosition = val;
							mapData.getShrineMapTileByGrid(x, y).unit.SetSortLayer(mapData.getShrineMapTileByGrid(x, y).TileImage.sortingOrder + 2);
						}
						else
						{
							mapData.getShrineMapTileByGrid(x, y).unit.SetSortLayer(0);
							// Exponential smoothing: each frame removes 1 - 0.01^(3*dt) of the
							// gap. At 60 fps that is about 21% per frame, and about 99% of the gap
							// is closed in one third of a second.
							mapData.getShrineMapTileByGrid(x, y).unit.thisGameObject.transform.localPosition += dif * (1 - Mathf.Pow(0.01f, 3f * GameMath.DeltaTime()));
							isUnitDragSnapBackAnimating = true;
						}
					}
				}
			}
		}
	}

    /// <summary>
    /// Per-frame drag feedback. The current valid drop tile gets the temporary move highlight, and
    /// every other tile loses it. Enemies not under the pointer have their hover tap marker reset.
    /// </summary>
    private void updateSelectMovePath()
	{
		// Reapplied every frame, because the loop below clears the highlight on every other tile.
		if (dragSelectValidMoveTile != null)
		{
			dragSelectValidMoveTile.highlightMoveTemp();
		}
        ShrineMapTile tile;
        ShrineMapTile[,] grid_arr = mapData.getGridShrineMapTiles();
        for (int y = 0; y < grid_arr.GetLength(0); y += 1)
        {
            for (int x = 0; x < grid_arr.GetLength(1); x += 1)
            {
                tile = grid_arr[y,x];
				if (dragSelectValidMoveTile == null || dragSelectValidMoveTile != tile)
				{
					tile.resetMoveTempHighlight();
				}
                // Only the hovered enemy keeps the hover marker that OnDragging set.
                if (dragSelectTile == null || dragSelectTile != tile)
				{
					if(tile.unit != null && !tile.unit.shrineUnitData.isFriendly && tile.unit.resetTapAction()){}
				}
			}
		}
	}

	/// <summary>
	/// Sets ShowChoices and spawns the start-next prefab. This coroutine does not advance the state
	/// itself.
	/// </summary>
	private IEnumerator showChoices()
	{
		currState = State.ShowChoices;
		var startNext = Instantiate(PrefabStartNext);
		yield return new WaitForSeconds(0.5f);
	}

	/// <summary>
	/// Shows the stage intro until the popup destroys itself, then moves to BeforeShowWinTarget.
	/// The state is set before the first yield, so OnUpdate starts this only once.
	/// </summary>
	private IEnumerator showStartStageInfo()
	{
		currState = State.ShowStageInfo;
		var startStageInfo = Instantiate(PrefabStartStageInfo);
		startStageInfo.initStageStartInfo(nStageNum, winCondition);
		SoundManager.Instance.PlaySE(SE_ID.Shrine_StageStart);
		// Unity's null check turns true once the intro object is destroyed.
		yield return new WaitWhile(() => startStageInfo != null);
		closeStartStageInfo();
	}

	/// <summary>
	/// Moves on only from ShowChoices, so a late or repeated call has no effect.
	/// </summary>
	public void startStage()
	{
		if (currState == State.ShowChoices)
			currState = State.StartBattle;
	}

	/// <summary>
	/// Moves on only from ShowStageInfo, so a late or repeated call has no effect.
	/// </summary>
	public void closeStartStageInfo()
	{
		if (currState == State.ShowStageInfo)
			currState = State.BeforeShowWinTarget;
	}

	/// <summary>
	/// Builds the win-target markers and returns them. A kill target gets one arrow on the unit;
	/// move targets get highlighted tiles and one glowing marker on the first target tile; purify
	/// targets get one arrow per tile. Otherwise every enemy gets an arrow, which is the ALL_KILL
	/// case.
	/// </summary>
	private GameObject[] getWinTargetArrow()
	{
		Vector3 offsetPos = Vector3.up;
		GameObject[] objList;
		// Priority follows which target field is set; initWinConditionTargets fills only the one
		// for the win condition.
		if (targetEnemyUnit != null)
		{
			offsetPos = Vector3.zero;
			objList = new GameObject[1];
			targetTransform = targetEnemyUnit.dumCon.transform;
			GameObject arr = Instantiate(PrefabWinTargetArrow, offsetPos, Quaternion.identity);
			arr.transform.SetParent(targetTransform, false);
			// Divides by the parent's x scale, so the arrow keeps its size whatever the unit's
			// scale.
			arr.transform.localScale = arr.transform.localScale / arr.transform.parent.localScale.x;
			arr.FindFromNameInChild("arrow", int.MaxValue).SetActive(true);
			objList[0] = arr;
		}
		else if (targetMoveMapTiles != null)
		{
			// Every target tile is highlighted, but only the first gets a marker object.
			foreach (var tmpTile in targetMoveMapTiles)
			{
				tmpTile.highlightMoveTo();
			}
			offsetPos = Vector3.back * 2.5f;
			objList = new GameObject[1];
			targetTransform = targetMoveMapTiles[0].transform;
			GameObject arr = Instantiate(PrefabWinTargetArrow, offsetPos, Quaternion.identity);
			arr.transform.SetParent(targetTransform, false);
			arr.FindFromNameInChild("glow", int.MaxValue).SetActive(true);
			arr.GetComponent<SetSortingLayer>().OrderInLayer = targetMoveMapTiles[0].GetComponent<SetSortingLayer>().OrderInLayer + 2;
			arr.GetComponent<SetSortingLayer>().isChild = true;
			objList[0] = arr;
		}
		else if (targetPurifyMapTile != null)
		{
			// One arrow per purify tile, offset toward the camera on z.
			objList = new GameObject[targetPurifyMapTile.Length];
			offsetPos = Vector3.back * 3.0f;
			int i = 0;
			foreach (var tmpTile in targetPurifyMapTile)
			{
				targetTransform = tmpTile.transform;
				GameObject arr = Instantiate(PrefabWinTargetArrow, offsetPos, Quaternion.identity);
				arr.transform.SetParent(targetTransform, false);
				arr.FindFromNameInChild("arrow", int.MaxValue).SetActive(true);
				objList[i] = arr;
				++i;
			}
		}
		else
		{
			// No explicit target: every enemy in the list gets an arrow, including dead ones.
			offsetPos = Vector3.zero;
			objList = new GameObject[listEnemyShrineUnits.Count];
			int i = 0;
			foreach (var unit in listEnemyShrineUnits)
			{
				targetTransform = unit.dumCon.transform;
				GameObject arr = Instantiate(PrefabWinTargetArrow, offsetPos, Quaternion.identity);
				arr.transform.SetParent(targetTransform, false);
				arr.transform.localScale = arr.transform.localScale / arr.transform.parent.localScale.x;
				arr.FindFromNameInChild("arrow", int.MaxValue).SetActive(true);
				objList[i] = arr;
				++i;
			}
		}
		return objList;
	}

	/// <summary>
	/// Plays a focus particle on each target marker, staggered one second apart, waits until all
	/// have played, then goes on to the choices or the player turn. When the display mode is
	/// TARGET, the standing markers from updateUnitInfoDisplayChange are reused and kept. Otherwise
	/// temporary markers are made here and destroyed afterwards.
	/// </summary>
	private IEnumerator showWinTarget()
	{
		currState = State.ShowWinTarget;
		// In TARGET mode the markers already exist, so none are made.
		if (currDisplayType != UnitInfoDisplay.TARGET)
        {
		    winTargetArrows = getWinTargetArrow();
        }
        // particle! it focuses on target
		int count = 0;
		foreach (var arr in winTargetArrows)
		{
			GameObject particle = Instantiate(PrefabWinTargetFocusParticle);
			particle.transform.SetParent(arr.transform, false);
			var psMain = particle.GetComponent<ParticleSystem>().main;
			// Delays are 1 s, 2 s, 3 s and so on per marker.
			psMain.startDelay = new ParticleSystem.MinMaxCurve(1f + count * 1f);
			count += 1;
		}
		// For example, two markers give delays of 1 s and 2 s, and the wait is 4 s.
		yield return new WaitForSeconds(2f + count * 1f);
        // Only markers made by this call are removed; the standing TARGET-mode markers stay.
        if (currDisplayType != UnitInfoDisplay.TARGET)
        {
            if (targetMoveMapTiles != null)
            {
                foreach (var tmpTile in targetMoveMapTiles)
                {
                    tmpTile.resetHighLightMoveTo();
                }
            }
            foreach (var arr in winTargetArrows)
            {
                Destroy(arr);
            }
        }
		// The same "csp" rule as OnUpdate's BeforeShowWinTarget case.
		if (PlayerPrefs.GetInt("csp") == 0)
		{
			currState = State.BeforePlayerTurn;
		}
		else
		{
			currState = State.BeforeShowChoices;
		}
	}

    /// <summary>
    /// Shows the player-turn banner for about two seconds, then any first-turn tutorial dialog, and
    /// then moves to PlayerTurn. The state is set to StartPlayerTurn before the first yield, so
    /// OnUpdate starts this only once per turn.
    /// </summary>
    private IEnumerator showPlayerTurnStart()
	{
		currState = State.StartPlayerTurn;
		SoundManager.Instance.PlaySE(SE_ID.Shrine_StartBattle);
		// The message coroutine is stepped by hand instead of being started, so it can be cut off
		// after a time limit.
		KTUIYesNo.Blocked yesno = new KTUIYesNo.Blocked();
		KTUIYesNo ts = Instantiate(PrefabPlayerTurnStart);
		IEnumerator turnStart = yesno.Message("", ts, null, false, 0);
		float timer = 2f;
		// Runs until the message ends or about 2 seconds of frame time pass, passing each yielded
		// value back to Unity.
		while (timer > 0f && turnStart.MoveNext())
		{
			timer -= Time.deltaTime;
			yield return turnStart.Current;
		}
		// The banner is closed explicitly, because the loop may stop before the message closes
		// itself.
		ts.Exit();

        // The scripted tutorial's opening dialogs play only before its first step.
        if (isTutorialMode && currentTutorialStep == TutorialStep.None)
        {
            tutorialBlock.GetComponent<TutorialBlockController>().showArrow(TutorialArrow.Highlight.DUNGEON_1, "PlayerUnit2");
            yield return StartCoroutine(tutorialBlock.GetComponent<TutorialBlockController>().showDialog(TutorialProgress.DUNGEON_1, true, false, true));
            yield return new WaitForSeconds(1.5f);
            yield return StartCoroutine(tutorialBlock.GetComponent<TutorialBlockController>().showDialog(TutorialProgress.DUNGEON_2, true, false, true));
        }else if (isFreeTutorialMode && ShrineBattleData.Instance.nRemainingTurn == ShrineBattleData.Instance.nTotalTurn)
        {
            // In the free tutorial, and in lecture mode below, the dialog is shown only on the
            // stage's first turn, when remaining turns still equal the total.
            yield return StartCoroutine(tutorialBlock.GetComponent<TutorialBlockController>().showDialog(TutorialProgress.DUNGEON_8, true, false, true));
        } else if (isLectureRequestMode && ShrineBattleData.Instance.nRemainingTurn == ShrineBattleData.Instance.nTotalTurn)
        {
            yield return StartCoroutine(tutorialBlock.GetComponent<TutorialBlockController>().showLectureRequestDialog(ConstData.Instance.requestDetailData[nDungeonId].detail_id,true));
        }
        closeTurnStart();
	}

	/// <summary>
	/// Shows the boss's appearance line if it has one, then the enemy-turn banner, and then moves
	/// to EnemyTurn. The state is set before the first yield, so OnUpdate starts this only once.
	/// </summary>
	private IEnumerator showEnemyTurnStart()
	{
		currState = State.StartEnemyTurn;
		// The appearance line uses storyBit bit 2, and oneLinerState <= 1 keeps it from repeating
		// after later lines.
		if (oneLinerState <= 1)
		{
			ShrineUnitInterface boss = null;
			foreach (ShrineUnitInterface enemyUnit in listEnemyShrineUnits)
			{
				if (enemyUnit.shrineUnitData.bossId > 0)
				{
					boss = enemyUnit;
					break;
				}
			}
			// This line is awaited, unlike the others, so the banner follows it.
			if (!isPopUpOpen && oneLinerState <= 1 && boss != null && (ConstData.Instance.shrineBossData[boss.shrineUnitData.bossId].storyBit & 2) > 0)
			{
				isPopUpOpen = true;
				yield return StartCoroutine(ShowOneLiner(boss.shrineUnitData.getCardData(), OneLiner.OUTOFNOWHERE));
			}
		}
		SoundManager.Instance.PlaySE(SE_ID.G_040);
		KTUIYesNo.Blocked yesno = new KTUIYesNo.Blocked();
		KTUIYesNo ts = Instantiate(PrefabEnemyTurnStart);
		IEnumerator turnStart = yesno.Message("", ts, null, false, 0);
		float timer = 2f;
		// The same timed, hand-stepped banner as the player turn.
		while (timer > 0f && turnStart.MoveNext())
		{
			timer -= Time.deltaTime;
			yield return turnStart.Current;
		}
		ts.Exit();
		closeTurnStart();
	}

	/// <summary>
	/// Moves on only from the two banner states, so a late call does nothing.
	/// </summary>
	public void closeTurnStart()
	{
		if (currState == State.StartPlayerTurn)
			currState = State.PlayerTurn;
		else if (currState == State.StartEnemyTurn)
			currState = State.EnemyTurn;
	}

	/// <summary>
	/// Waits for open popups, such as a closing one-liner, then shows the win or loss result.
	/// Tutorial follow-ups run after it closes, and then the state moves to FinishStageClear.
	/// </summary>
	private IEnumerator showStageClear()
	{
		currState = State.StageClear;
		// The state is already StageClear, so OnUpdate does not start this coroutine twice while
		// it waits.
		while (isPopUpOpen)
		{
			yield return null;
		}
		ShrineStageClear stageClear = Instantiate(PrefabStageClear);
		stageClear.setResult(isWinStage);
		// Continues once the result object is destroyed.
		yield return new WaitWhile(() => stageClear != null);
        // The free tutorial shows its closing dialog only on a win and resets its step either way.
        if (isFreeTutorialMode)
        {
            if (isWinStage)
            {
                yield return StartCoroutine(tutorialBlock.GetComponent<TutorialBlockController>().showDialog(TutorialProgress.DUNGEON_9, true, false, true));
            }
            currentTutorialStep = TutorialStep.None;
        }
        else if (isTutorialMode)
        {
            tutorialBlock.GetComponent<TutorialBlockController>().hideArrow();
        }
		closeStageClear();
	}

	/// <summary>
	/// Moves on only from StageClear, so a late or repeated call does nothing.
	/// </summary>
	public void closeStageClear()
	{
		if (currState == State.StageClear)
			currState = State.FinishStageClear;
	}

	/// <summary>
	/// Restores full HP on the stored cards that match the player units by unique id, falling back
	/// to the selected helper's card outside the tutorial dungeon.
	/// </summary>
	private void resetPlayerUnitsHp()
	{
		foreach (var unit in listPlayerShrineUnits)
		{
			// Empty and zero-id card entries are skipped.
			for (int i = 0; i < GameData.Instance.cardData.Length; i++)
			{
				if (GameData.Instance.cardData[i] == null || GameData.Instance.cardData[i].uniqueID == 0)
					continue;
				if (GameData.Instance.cardData[i].uniqueID == unit.shrineUnitData.nUniqueId)
				{
					GameData.Instance.cardData[i].nHp = GameData.Instance.cardData[i].nMaxHp;
                }
                else if (!GameData.Instance.playerData.isInTutorialDungeon() && HelperFactory.helpers[PlayerPrefs.GetInt("fid")].cardData.uniqueID == unit.shrineUnitData.nUniqueId)
                {
                    HelperFactory.helpers[PlayerPrefs.GetInt("fid")].cardData.nHp = HelperFactory.helpers[PlayerPrefs.GetInt("fid")].cardData.nMaxHp;
                }
			}
		}
	}

	/// <summary>
	/// After a unit moves, a return button is placed on its original tile so the move can be
	/// undone; OnPushButton handles it as "CommandReturn". The scripted tutorial shows no button.
	/// </summary>
	public void showCommandEnd(ShrineUnitInterface unit)
	{
		if (isTutorialMode)
        {
            return;
        }
		// z is taken from the prefab's z minus 3.05, which puts the button in front of the tile.
		Vector3 zOffSetVec = new Vector3(0f, 0f, PrefabCommandEnd.transform.position.z - 3.05f);
		// A unit that has not moved has nothing to undo.
		if (unit.shrineUnitData.isMoveFinished)
		{
			commandReturn = Instantiate(PrefabCommandReturn, zOffSetVec, Quaternion.identity);
			commandReturn.messageReciever = this.gameObject;
			// Parented to the origin tile (oTileId), which is where unmoveUnitFromTargetTile sends
			// the unit back.
			commandReturn.transform.SetParent(getTile(unit.shrineUnitData.oTileId).transform, false);
			commandReturn.name = "CommandReturn";
			commandReturn.gameObject.SendMessage("restartAnime", false, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Removes the return button and every tile's battle-zone highlight; this is the cleanup for
	/// showCommandEnd and for the leader highlights.
	/// </summary>
	public void closeCommandEnd()
	{
		if (commandReturn != null)
            Destroy(commandReturn.gameObject);
        ShrineMapTile tile;
        ShrineMapTile[,] grid_arr = mapData.getGridShrineMapTiles();
        for (int y = 0; y < grid_arr.GetLength(0); y += 1)
        {
            for (int x = 0; x < grid_arr.GetLength(1); x += 1)
            {
                tile = grid_arr[y,x];
				tile.resetHighlightBattleZone();
			}
		}
	}

    /// <summary>
    /// Pushes the current info mode to every unit. In TARGET mode the win-target markers are built
    /// the first time and then kept.
    /// </summary>
    public void updateUnitInfoDisplayChange()
	{
		foreach (var unit in listPlayerShrineUnits)
		{
			unit.changeInfoDisplay(currDisplayType);
		}
		foreach (var unit in listEnemyShrineUnits)
		{
			unit.changeInfoDisplay(currDisplayType);
		}
		// Built only once, because winTargetArrows stays set after the first build.
		if (currDisplayType == UnitInfoDisplay.TARGET && winTargetArrows == null)
		{
			winTargetArrows = getWinTargetArrow();
		}
	}

	/// <summary>
	/// Shows a character's line and holds the popup lock until the line object destroys itself.
	/// oneLinerState records which line was shown, which gates later lines. If the stage has
	/// already ended, the result is checked again, because checkWinLoseCondition held
	/// BeforeStageClear back while this popup was open.
	/// </summary>
	private IEnumerator ShowOneLiner(CardData cardData, OneLiner oneLinerId)
	{
		isPopUpOpen = true;
		// Recorded before the popup opens, so the gates see it right away.
		oneLinerState = (int)oneLinerId;
		// An existing line object is reused instead of spawning a second one; the wait below then
		// covers it.
		if (oneLiner == null)
		{
			oneLiner = Instantiate(masterOneLiner);
			yield return StartCoroutine(oneLiner.Init(cardData, oneLinerId));
		}
		// Unity's null check turns true once the line object is destroyed.
		yield return new WaitWhile(() => oneLiner != null);
		isPopUpOpen = false;
		// Re-runs the check that was deferred while this line was on screen.
		if (isStageEnd)
		{
			checkWinLoseCondition();
		}
	}

    /// <summary>
    /// Handles every named button message in the scene. Most actions are refused in the scripted
    /// tutorial, before the battle starts, or while a popup is open.
    /// </summary>
    public void OnPushButton(string name)
    {
        if (name == "Back")
        {
            CationGameController.Instance.SceneReply_GotoTitle();
        }
        else if (name == "ShrineTurnEnd")
		{
            // The scripted tutorial controls when the turn ends, so this button does nothing
            // there.
            if (isTutorialMode)
            {
                return;
            }
			// Takes the popup lock while the confirm dialog is open; that dialog reports back to
			// this scene.
			if (currState > State.StartBattle && !isPopUpOpen)
			{
				isPopUpOpen = true;
				GameObject yesnoObj = Instantiate(PrefabPlayerTurnEndYesNo);
                ShrinePlayerTurnEndYesNo yesno = yesnoObj.GetComponent<ShrinePlayerTurnEndYesNo>();
                yesno.recieveObject = this.gameObject;
				yesno.text = LocalizationManager.instance.GetLocalizedValue("MSG_DUNGEON_END_TURN");
            }
        }
        else if (name == "Options")
		{
            // Toggles the pause menu. It opens with isPause set, which also stops the enemy loop.
            // If the display mode is not TARGET, win-target markers are made for the menu to show.
            if (isTutorialMode)
            {
                return;
            }
			if (currState > State.StartBattle && !isPopUpOpen)
			{
				if (objPauseMenu == null)
				{
					isPause = true;
					objPauseMenu = Instantiate(PrefabPauseMenu);
                    if (currDisplayType != UnitInfoDisplay.TARGET)
                    {
                        objPauseMenu.arrow = getWinTargetArrow();
                    }
				}
				else
				{
					objPauseMenu.Exit();
				}
			}
        }
        else if (name == "ShrineDisplayChange")
		{
			// Cycles TARGET, HP and NAME and back to TARGET; see UnitInfoDisplay.
			currDisplayType = currDisplayType + 1 < UnitInfoDisplay.NUM ? (currDisplayType + 1) : UnitInfoDisplay.TARGET;
			updateUnitInfoDisplayChange();
		}
		else if (name == "CommandEnd")
		{
			// Ends the active unit's action where it stands, clears its reach and highlights, and
			// saves the battle progress so a reload resumes from here. An active unit must exist.
			ShrineMapTile getTargetTile = getTile(activeShrineUnit.shrineUnitData.tileId);
			activeShrineUnit.setUnitActionFinish(true);
			unsetActiveShrineUnit();
			clearPositionHighlights();
			cached_move_positions.Clear();
			cached_move_hash.Clear();
			closeCommandEnd();
            // Progress is saved after every explicit end of a unit's action.
            ShrineBattleData.Instance.SaveProgressData(ShrineSaveDataRWStatus.Mode.BattleProgressData);
		}
		else if (name == "CommandReturn")
		{
			// Undoes the move: the unit goes back to oTileId and can move again.
			// showPossibleMovePositions then reuses the reach cache, which was built from that
			// same origin tile, or rebuilds it from there.
			unmoveUnitFromTargetTile(activeShrineUnit, getTile(activeShrineUnit.shrineUnitData.tileId));
			activeShrineUnit.selectUnit();
			closeCommandEnd();
			// Reach is shown again from the restored tile.
			showPossibleMovePositions(activeShrineUnit);
			showPossibleAttackPositions(activeShrineUnit);
		}
        else if (name.StartsWith("PlayerUnit"))
        {
            // Taps on unit faces are ignored outside the player's turn.
            if (currState != State.PlayerTurn)
            {
                return;
            }
            ShrineUnitInterface pUnit = getShrineUnitByObjectName(name);
            if (pUnit != null)
            {
				// Tapping a unit that has moved ends its action, as the CommandEnd button does.
				// Tapping a unit that has acted shows its details, and tapping a ready unit
				// selects it on the map.
				if (pUnit.shrineUnitData.isMoveFinished && !pUnit.shrineUnitData.isActionFinished)
				{
					if(!isTutorialMode) { OnPushButton("CommandEnd"); }
				}
				else if (pUnit.shrineUnitData.isActionFinished) { selectForDetails(pUnit); }
				else { selectTile(getTile(pUnit.shrineUnitData.tileId), false); }
            }
        }
		else if (name == "SingleFightSkip")
		{
			// Skips the single battle replay.
			CationBattleReplayController.SkipReplaySingleBattle();
		}
    }

    /// <summary>
    /// Finds a unit by object name, trying player units before enemies. The names come from
    /// initUnitsFromLoadData.
    /// </summary>
    private ShrineUnitInterface getShrineUnitByObjectName(string name)
    {
        foreach (ShrineUnitInterface unit in listPlayerShrineUnits)
        {
            if (unit.thisGameObject.name == name)
            {
                return unit;
            }
        }
        foreach (ShrineUnitInterface unit in listEnemyShrineUnits)
        {
            if (unit.thisGameObject.name == name)
            {
                return unit;
            }
        }
        return null;
    }

    /// <summary>
    /// Marks every living player unit done and clears the selection; checkPlayerEndTurn then ends
    /// the turn on the next frame.
    /// </summary>
    public void EndPlayerTurn()
    {
        foreach (var unit in listPlayerShrineUnits)
        {
            if (!unit.shrineUnitData.isDead)
                unit.setUnitActionFinish(true);
        }
        clearPositionHighlights();
        closeCommandEnd();
        unsetActiveShrineUnit();
    }
	
	/// <summary>
	/// Sends one side's unit state to the server at the end of its turn, copies the reply into
	/// ShrineBattleData, releases the popup lock and sets nextState. nextState is set on both
	/// outcomes; on failure the title transition is already running.
	/// </summary>
	private IEnumerator EndingTurn(State nextState, bool isPlayer)
	{
		// Takes the lock when it is free; when another popup holds it, waits for it to close
		// first.
		if (!isPopUpOpen)
		{
			isPopUpOpen = true;
		}
		else
		{
			while (isPopUpOpen)
			{
				yield return null;
			}
		}
		// Only the side that just finished is sent.
		List<ShrineUnitData.NetworkData_Mini> shrineUnitsMini = new List<ShrineUnitData.NetworkData_Mini>();
		if (isPlayer)
		{
			foreach (ShrineUnitInterface player in listPlayerShrineUnits)
			{
				shrineUnitsMini.Add(new ShrineUnitData.NetworkData_Mini(player.shrineUnitData));
			}
		}
		else
		{
			foreach (ShrineUnitInterface enemy in listEnemyShrineUnits)
			{
				shrineUnitsMini.Add(new ShrineUnitData.NetworkData_Mini(enemy.shrineUnitData));
			}
		}

		// The same request as UpdateDungeonUnits, but with one side only and no progress overlay.
		AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_DungeonEndAction, NetworkRecieveData_DungeonEndAction>(new NetworkSendData_DungeonEndAction(nDungeonId, shrineUnitsMini)));
		asyncProcess.m_isShowProgress = false;
		asyncProcess.m_isFade = false;
		yield return asyncProcess.WaitEnd();
		if (!asyncProcess.isSuccess)
		{
			CationGameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode, true);
		}
		else
		{
			AsyncProcess_ResultData_Network<NetworkRecieveData_DungeonEndAction> result = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_DungeonEndAction>;
			// The reply replaces the stage data and every unit slot, with the same layout as in
			// dungeonNextStage.
			ShrineBattleData.Instance.RecieveData(result.recieveData.ds);
			for (int i = 0; i < 6; i++)
			{
				if (i < 5)
				{
					ShrineBattleData.Instance.playerUnitData[i].RecieveData(result.recieveData.du[i]);
				}
				else if (!GameData.Instance.playerData.isInTutorialDungeon())
				{
					ShrineBattleData.Instance.friendUnitData.RecieveData(result.recieveData.du[i]);
				}
				ShrineBattleData.Instance.enemyUnitData[i].RecieveData(result.recieveData.du[i + 6]);
			}
		}
		// The lock is released before the state changes, so the next state's popup gates pass.
		isPopUpOpen = false;
		currState = nextState;
    }

    /// <summary>
    /// Saves the board to the server, then leaves for the home scene.
    /// </summary>
    public void Pause()
    {
        StartCoroutine(PausingDungeon());
    }

    /// <summary>
    /// The home transition starts only after the save finishes.
    /// </summary>
    public IEnumerator PausingDungeon()
    {
		yield return StartCoroutine(UpdateDungeonUnits());
        CationGameController.Instance.SceneReply_CationHome();
    }

	/// <summary>
	/// Saves every unit on both sides to the server under the popup lock, with a processing
	/// overlay. Unlike EndingTurn, the reply is not copied into ShrineBattleData.
	/// </summary>
	private IEnumerator UpdateDungeonUnits()
	{
		// Waits for other popups, then takes the lock itself.
		while (isPopUpOpen)
		{
			yield return null;
		}
		isPopUpOpen = true;
		// Both sides are sent, players first.
		List<ShrineUnitData.NetworkData_Mini> shrineUnitsMini = new List<ShrineUnitData.NetworkData_Mini>();
		foreach (ShrineUnitInterface player in listPlayerShrineUnits)
		{
			shrineUnitsMini.Add(new ShrineUnitData.NetworkData_Mini(player.shrineUnitData));
		}
		foreach (ShrineUnitInterface enemy in listEnemyShrineUnits)
		{
			shrineUnitsMini.Add(new ShrineUnitData.NetworkData_Mini(enemy.shrineUnitData));
		}

		AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_DungeonEndAction, NetworkRecieveData_DungeonEndAction>(new NetworkSendData_DungeonEndAction(nDungeonId, shrineUnitsMini)));
		// The overlay is hidden only on success; the error path goes to the title instead.
		KTUIRoot.ShowProcessing(true, null);
		yield return asyncProcess.WaitEnd();
		if (!asyncProcess.isSuccess)
		{
			CationGameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode, true);
		}
		else
		{
			KTUIRoot.HideProcessing(null);
		}
		isPopUpOpen = false;
	}

	/// <summary>
	/// Handles a tap, or a drag drop, on a tile during the player's turn. It shows unit details,
	/// then chooses a case: activate a ready unit; attack or interact after it has moved; move to a
	/// valid tile; move next to the tapped target and prepare the attack; or cancel. isDragStart
	/// lets a cancelled tap switch straight to another friendly unit. Scripted tutorial steps
	/// advance at the end.
	/// </summary>
	public void selectTile(ShrineMapTile shrineMapTile, bool isDragStart = false)
	{
        // In the scripted tutorial each step accepts exactly one grid cell. A wrong tap plays the
        // error sound, and steps not listed here ignore taps entirely.
        if (isTutorialMode)
        {
            if (currentTutorialStep == TutorialStep.None)
            {
                if (shrineMapTile.gridX != 3 || shrineMapTile.gridY !=3)
                {
                    SoundManager.Instance.PlaySE(SE_ID.Shrine_MoveError, 1f, false);
                    return;
                }
            }
            else if (currentTutorialStep == TutorialStep.ChoosePlayerFirst)
            {
                if (shrineMapTile.gridX != 1 || shrineMapTile.gridY !=2)
                {
                    SoundManager.Instance.PlaySE(SE_ID.Shrine_MoveError, 1f, false);
                    return;
                }
                
            }else if (currentTutorialStep == TutorialStep.WaitEnemyFirst)
            {
                if (shrineMapTile.gridX != 1 || shrineMapTile.gridY !=2)
                {
                    SoundManager.Instance.PlaySE(SE_ID.Shrine_MoveError, 1f, false);
                    return;
                }
            }else if (currentTutorialStep == TutorialStep.BeforeChoosePlayerSecond)
            {
                if (shrineMapTile.gridX != 3 || shrineMapTile.gridY !=1)
                {
                    SoundManager.Instance.PlaySE(SE_ID.Shrine_MoveError, 1f, false);
                    return;
                }
            } else if (currentTutorialStep == TutorialStep.ChoosePlayerSecond)
            {
                if (shrineMapTile.gridX != 0 || shrineMapTile.gridY !=1)
                {
                    SoundManager.Instance.PlaySE(SE_ID.Shrine_MoveError, 1f, false);
                    return;
                }
            }else if (currentTutorialStep == TutorialStep.ChooseEnemySecond)
            {
                if (shrineMapTile.gridX != 0 || shrineMapTile.gridY !=1)
                {
                    SoundManager.Instance.PlaySE(SE_ID.Shrine_MoveError, 1f, false);
                    return;
                }
            }else
            {
                // Steps waiting on dialogs or battles ignore taps entirely.
                return;
            }
        }
        // Tapping a unit shows its details, unless a drag is resolving onto a valid move tile.
        if (shrineMapTile.unit != null && dragSelectValidMoveTile == null)
        {
            selectForDetails(shrineMapTile.unit);
        }
		// Selection and board actions happen only during the player's own turn, with no popup
		// open.
		if (currState != State.PlayerTurn || isPopUpOpen) { return; }
		// No active unit: tapping a ready friendly unit makes it active, shows its reach and fills
		// the status card.
		if (activeShrineUnit == null && shrineMapTile.unit != null && (shrineMapTile.unit as ShrineUnitInterface).shrineUnitData.isFriendly &&
			!shrineMapTile.unit.shrineUnitData.isActionFinished)
		{
			SoundManager.Instance.PlaySE(SE_ID.Shrine_MoveOk);
            activeShrineUnit = shrineMapTile.unit;
			shrineMapTile.unit.selectUnit();
			showPossibleMovePositions(shrineMapTile.unit);
			showPossibleAttackPositions(shrineMapTile.unit);
			cardFaceSelectedStatus.gameObject.SetActive(true);
			cardFaceSelectedStatus.InitByShrineUnitData(activeShrineUnit.shrineUnitData);
		}
		else if (activeShrineUnit != null)
		{
			// A unit that has already acted ignores further taps until it is deselected.
			if (activeShrineUnit.shrineUnitData.isActionFinished)
			{
				return;
			}
			else if (activeShrineUnit.shrineUnitData.isMoveFinished)
			{
				// After moving, the tap either attacks an enemy in range, uses an item in range,
				// or just resets the tap marker. Both checks read the reach cache, measured from
				// the unit's current tile.
				if (isValidAttack(activeShrineUnit, getTile(activeShrineUnit.shrineUnitData.tileId), shrineMapTile) && !isPopUpOpen)
				{
					// Only a group battle resets the tap marker here; doBattle's one-on-one path
					// clears the markers itself.
					if (doBattle(activeShrineUnit, shrineMapTile.unit))
					{
						activeShrineUnit.resetTapAction();
					}
				}
				else if (isValidInteract(activeShrineUnit, getTile(activeShrineUnit.shrineUnitData.tileId), shrineMapTile) && !isPopUpOpen)
				{
					// The item is used as an active command, which ends the unit's action when it
					// finishes.
					StartCoroutine(doInteract(activeShrineUnit, shrineMapTile, true, true));
				}
				else
				{
					activeShrineUnit.resetTapAction();
				}
			}
			else if (isValidMove(activeShrineUnit, shrineMapTile))
			{
				// Direct move: the unit turns toward the tile and the board data is updated at
				// once. The walk shown here is only an animation change, not a tween.
				activeShrineUnit.dumCon.ChangeDumAnimation(AnimeController.AnimeEnum.WLK, getDir(activeShrineUnit.shrineUnitData.tileId, shrineMapTile.id), 0.5f);
                activeShrineUnit.dumCon.ChangeColor(Color.white);
                // Also records oTileId, so the return button can undo this move.
                moveUnitToTargetTile(activeShrineUnit, shrineMapTile);
				clearPositionHighlights();
				// With targets in range, the cache built from the origin tile is kept, so the
				// following attack and return checks use it. With no targets, the cache is
				// dropped.
				if (hasAttackableTargets(activeShrineUnit))
				{
					showAttackableInteractablePositions(activeShrineUnit);
					if (hasLeaderAttackableTargets(activeShrineUnit))
					{
						foreach (var tmpTile in getBattleMapTiles(shrineMapTile, null))
						{
							tmpTile.highlightBattleZone();
						}
                    }
				}
                else{
                    cached_move_positions.Clear();
			        cached_move_hash.Clear();
				}
				// Places the return button on the origin tile.
				showCommandEnd(activeShrineUnit);
			}
			else
			{
				// The tap is neither a move nor an action from the current tile, so the code tries
				// to move the unit next to the tapped target.
				bool isDragAttackMoveDone = false;
				// A drag may have ended over a valid drop tile, or over the unit's own tile. If
				// the tapped tile can be attacked from there, the unit moves to that tile.
				if (dragSelectValidMoveTile != null && (dragSelectValidMoveTile.unit == (activeShrineUnit as ShrineUnitInterface) || isValidMove(activeShrineUnit, dragSelectValidMoveTile)))
				{
					// Attack range is measured from the drop tile, not from the unit's current
					// tile.
					if (isValidAttack(activeShrineUnit, dragSelectValidMoveTile, shrineMapTile) && !isPopUpOpen)
					{
						moveUnitToTargetTile(activeShrineUnit, dragSelectValidMoveTile);
						activeShrineUnit.dumCon.ChangeDumAnimation(AnimeController.AnimeEnum.WLK, getDir(dragSelectValidMoveTile.id, shrineMapTile.id), 0.5f);
                        activeShrineUnit.dumCon.ChangeColor(Color.white);
                        clearPositionHighlights();
						if (hasLeaderAttackableTargets(activeShrineUnit))
                        {
							foreach (var tmpTile in getBattleMapTiles(dragSelectValidMoveTile, null))
							{
								tmpTile.highlightBattleZone();
							}
						}
						showAttackableInteractablePositions(activeShrineUnit);
						showCommandEnd(activeShrineUnit);
						isDragAttackMoveDone = true;
					}
				}
				// Otherwise a tile is chosen automatically: the nearest free reachable tile within
				// attackRange of the tapped tile. Attack takes precedence over interaction.
				if (!isDragAttackMoveDone)
				{
					// Both helpers may return the unit's own tile when it is already in range.
					var attackValidMoveTile = isValidAttackGetRandomMove(activeShrineUnit, shrineMapTile);
					var interactValidMoveTile = isValidInteractGetRandomMove(activeShrineUnit, shrineMapTile);
					// The unit moves to the chosen tile and faces the target; the player still has
					// to tap again to attack.
					if (attackValidMoveTile != null)
					{
						moveUnitToTargetTile(activeShrineUnit, attackValidMoveTile);
						activeShrineUnit.dumCon.ChangeDumAnimation(AnimeController.AnimeEnum.WLK, getDir(attackValidMoveTile.id, shrineMapTile.id), 0.5f);
                        activeShrineUnit.dumCon.ChangeColor(Color.white);
                        clearPositionHighlights();
						if (hasLeaderAttackableTargets(activeShrineUnit))
						{
							foreach (var tmpTile in getBattleMapTiles(getTile(activeShrineUnit.shrineUnitData.tileId), null))
							{
								tmpTile.highlightBattleZone();
							}
						}
						showAttackableInteractablePositions(activeShrineUnit);
						showCommandEnd(activeShrineUnit);
					}
					else if (interactValidMoveTile != null)
					{
						moveUnitToTargetTile(activeShrineUnit, interactValidMoveTile);
						activeShrineUnit.dumCon.ChangeDumAnimation(AnimeController.AnimeEnum.WLK, getDir(interactValidMoveTile.id, shrineMapTile.id), 0.5f);
                        activeShrineUnit.dumCon.ChangeColor(Color.white);
                        clearPositionHighlights();
						showAttackableInteractablePositions(activeShrineUnit);
						showCommandEnd(activeShrineUnit);
					}
					else if (shrineMapTile.unit == null || (shrineMapTile.unit as ShrineUnitInterface).shrineUnitData.isFriendly)
					{
						// Tapping an empty or friendly tile that cannot be reached cancels the
						// selection. On a drag start, the tapped friendly unit becomes active in
						// its place, and the leader battle zone is shown if it has already moved.
						SoundManager.Instance.PlaySE(SE_ID.Shrine_MoveError);
						UnselectTile();
						// activeShrineUnit is null here only because UnselectTile just cleared it,
						// so a drag start switches the active unit.
						if (isDragStart && activeShrineUnit == null && shrineMapTile.unit != null && (shrineMapTile.unit as ShrineUnitInterface).shrineUnitData.isFriendly &&
						    !shrineMapTile.unit.shrineUnitData.isActionFinished)
						{
							activeShrineUnit = shrineMapTile.unit;
							shrineMapTile.unit.selectUnit();
							if (activeShrineUnit.shrineUnitData.isMoveFinished && hasLeaderAttackableTargets(activeShrineUnit))
							{
								foreach (var tmpTile in getBattleMapTiles(getTile(activeShrineUnit.shrineUnitData.tileId), null))
								{
									tmpTile.highlightBattleZone();
								}
							}
							showPossibleMovePositions(shrineMapTile.unit);
							showPossibleAttackPositions(shrineMapTile.unit);
						}
					}
				}
			}
		}
        // After a tap passes the gates above, the scripted tutorial advances one step. Arrows
        // point at fixed unit names, and the marker on tile 1's unit is hidden on the second
        // approach.
        if (isTutorialMode)
        {
            if(currentTutorialStep == TutorialStep.None)
            {
                currentTutorialStep = TutorialStep.ChoosePlayerFirst;
                tutorialBlock.GetComponent<TutorialBlockController>().showArrow(TutorialArrow.Highlight.DUNGEON_2, "EnemyUnit9");
            } else if (currentTutorialStep == TutorialStep.ChoosePlayerFirst)
            {
                currentTutorialStep = TutorialStep.ChooseEnemyFirst;
                StartCoroutine(showTutorialDungeon3());
            } else if (currentTutorialStep == TutorialStep.WaitEnemyFirst)
            {
                currentTutorialStep = TutorialStep.FirstSingleBattle;
                tutorialBlock.GetComponent<TutorialBlockController>().hideArrow();
            } else if (currentTutorialStep == TutorialStep.BeforeChoosePlayerSecond)
            {
                currentTutorialStep = TutorialStep.ChoosePlayerSecond;
                tutorialBlock.GetComponent<TutorialBlockController>().showArrow(TutorialArrow.Highlight.DUNGEON_5, "EnemyUnit7");
                if (getTile(1).unit != null)
                {
                    getTile(1).unit.showTapAction(false);
                }
            }else if (currentTutorialStep == TutorialStep.ChoosePlayerSecond)
            {
                currentTutorialStep = TutorialStep.ChooseEnemySecond;
                if (getTile(1).unit != null)
                {
                    getTile(1).unit.showTapAction(false);
                }
            }
        }
	}

    /// <summary>
    /// Waits a second, shows tutorial dialog 3, then allows the first enemy tap.
    /// </summary>
    private IEnumerator showTutorialDungeon3()
    {
        yield return new WaitForSeconds(1f);
        yield return StartCoroutine(tutorialBlock.GetComponent<TutorialBlockController>().showDialog(TutorialProgress.DUNGEON_3, true, false, true));
        currentTutorialStep = TutorialStep.WaitEnemyFirst;
    }

    /// <summary>
    /// Drops the active unit and every trace of its selection: its look, its highlights and all
    /// cached reach.
    /// </summary>
    public void UnselectTile()
	{
		if (activeShrineUnit != null)
		{
			activeShrineUnit.unselectUnit();
		}
		unsetActiveShrineUnit();
		clearPositionHighlights();
		cached_move_positions.Clear();
		cached_move_hash.Clear();
	}

    /// <summary>
    /// Toggles the details card for a unit. Passing the currently selected unit, or null, closes
    /// the card. Tapping the active unit does nothing unless it is already selected. Selecting a
    /// different ready friendly unit while the active one has not moved drops that active unit
    /// first.
    /// </summary>
    public void selectForDetails(ShrineUnitInterface unit)
    {
		// The active unit already shows its details through selectTile.
		if (activeShrineUnit == unit && unit != selectedShrineUnit) { return; }
        // The previous selection's highlight, face marker and card are cleared first.
        if (selectedShrineUnit != null)
		{
			if (selectedTile != null)
			{
				selectedTile.resetHighLightSelected();
			}
            selectedShrineUnit.faceCon.setSelectedUnit(false);
			cardFaceSelectedStatus.ClearAll();
			cardFaceSelectedStatus.gameObject.SetActive(false);
		}
        // Selection is refused while a popup is open; the else branch then clears the selection.
        if (selectedShrineUnit != unit && unit != null && !isPopUpOpen)
        {
			// Lets the player look at another ready unit without keeping an unmoved unit active.
			if (activeShrineUnit != unit && !unit.shrineUnitData.isActionFinished && unit.shrineUnitData.isFriendly && activeShrineUnit != null && !activeShrineUnit.shrineUnitData.isMoveFinished)
			{
				UnselectTile();
			}
			selectedShrineUnit = unit;
            selectedShrineUnit.faceCon.setSelectedUnit(true);
			// A dead unit has no tile, so only its card is shown.
			if (!unit.shrineUnitData.isDead)
			{
				selectedTile = getTile(unit.shrineUnitData.tileId);
				selectedTile.highlightSelected();
			}
			cardFaceSelectedStatus.gameObject.SetActive(true);
			cardFaceSelectedStatus.InitByShrineUnitData(unit.shrineUnitData);
		}
        else
        {
            selectedTile = null;
			selectedShrineUnit = null;
			cardFaceSelectedStatus.ClearAll();
			cardFaceSelectedStatus.gameObject.SetActive(false);
		}
    }

    /// <summary>
    /// Face-list tap: a living, ready friendly unit is selected on the map as if its tile were
    /// tapped; any other unit only shows its details.
    /// </summary>
    public void selectFace(ShrineUnitInterface unit)
    {
		if (unit != null)
		{
			if (!unit.shrineUnitData.isDead && unit.shrineUnitData.isFriendly && !unit.shrineUnitData.isActionFinished) { selectTile(Instance.getTile(unit.shrineUnitData.tileId), false); }
			else { selectForDetails(unit); }
		}
    }

	/// <summary>
	/// Runs every frame from OnUpdate. It moves the selection highlight to follow the selected
	/// unit's tile, and removes it once the unit dies.
	/// </summary>
	public void moveSelectedFaceTile()
	{
		if (selectedTile == null || selectedShrineUnit == null) { return; }
		if (!selectedShrineUnit.shrineUnitData.isDead)
		{
			// Acts only when the unit's tileId has changed since the last frame.
			if (selectedTile.id != selectedShrineUnit.shrineUnitData.tileId)
			{
				selectedTile.resetHighLightSelected();
				selectedTile = getTile(selectedShrineUnit.shrineUnitData.tileId);
				selectedTile.highlightSelected();
			}
		}
		else
		{
			selectedTile.resetHighLightSelected();
		}
	}

	/// <summary>
	/// Clears the face marker and tile highlight but keeps selectedShrineUnit, unlike
	/// selectForDetails.
	/// </summary>
	public void unSelectFace()
	{
		if (selectedShrineUnit != null)
		{
			if (selectedTile != null)
			{
				selectedTile.resetHighLightSelected();
			}
			selectedShrineUnit.faceCon.setSelectedUnit(false);
		}
	}

	/// <summary>
	/// Clears board UI and every cached reach before a battle, because units may die or move during
	/// it.
	/// </summary>
	public void battleFightEnd()
	{
		closeCommandEnd();
		clearPositionHighlights();
		cached_move_positions.Clear();
		cached_move_hash.Clear();
	}

	/// <summary>
	/// Living units from both sides, players first. The occupancy and nearby-unit queries below use
	/// it.
	/// </summary>
	public List<ShrineUnitInterface> getAllAliveUnits()
	{
		List<ShrineUnitInterface> aliveUnits = new List<ShrineUnitInterface>();
		foreach (var unit in listPlayerShrineUnits)
		{
			if (!unit.shrineUnitData.isDead)
			{
				aliveUnits.Add(unit);
			}
		}
		foreach (var unit in listEnemyShrineUnits)
		{
			if (!unit.shrineUnitData.isDead)
			{
				aliveUnits.Add(unit);
			}
		}
		return aliveUnits;
	}

	/// <summary>
	/// Exposes the map controller to the AI strategy and contour classes that receive this scene.
	/// </summary>
	public ShrineMapController getMapData()
	{
		return mapData;
	}

	public void showSelectedUnitPosition(ShrineUnitInterface unit)
	{
		getTile(unit.shrineUnitData.tileId).highlightSelected();
	}

	/// <summary>
	/// Marks the unit's own tile and highlights every tile its cached reach marks as movable,
	/// building the cache if needed.
	/// </summary>
	public void showPossibleMovePositions(ShrineUnitInterface unit)
	{
		ShrineMapTile actorTile = getTile(unit.shrineUnitData.tileId);
		// The unit's own tile gets its out button and mask effect.
		actorTile.OutButton.SetActive(true);
		actorTile.showMaskEffect();
        
        List<MoveObj> positions = Instance.getPossibleMovePositions(unit);
        foreach (var p in positions)
        {
            if (p.isMoveable)
            {
                getTile(p.id).highlightMovable();
            }
        }
    }

    /// <summary>
    /// Highlights every tile in reach that is attackable but not movable. For enemies that can
    /// actually be reached, it also shows a tap marker: level 2 when either side is a leader, the
    /// case doBattle sends to a group battle, and level 1 otherwise. Reachable items get a
    /// can-purify or can-attack command hint.
    /// </summary>
    public void showPossibleAttackPositions(ShrineUnitInterface unit)
    {
        List<MoveObj> positions = Instance.getPossibleMovePositions(unit);
		foreach (var p in positions)
		{
			if (p.isAttackable)
			{
				ShrineMapTile tile = getTile(p.id);
				tile.highlightAttackable();
                if (tile.unit != null && !tile.unit.shrineUnitData.isFriendly)
		        {
					// The marker appears only when some free reachable tile lets the unit strike
					// this enemy.
					if (isValidAttackGetRandomMove(unit, tile) != null)
                    {
					    if (unit.shrineUnitData.isLeader || tile.unit.shrineUnitData.isLeader)
					    {
					    	tile.unit.showTapAction(true, 2);
					    }
					    else
					    {
					    	tile.unit.showTapAction(true, 1);
					    }
                    }
				}
				else if(isValidInteractGetRandomMove(unit,tile) != null)
				{
					switch ((StageArrangementItemType)tile.mapItemId)
					{
						case StageArrangementItemType.NEKOGAMI:
							tile.showCommandCanPurify();
							break;
						case StageArrangementItemType.ROCK:
						case StageArrangementItemType.NYANKOWARROCK:
							tile.showCommandCanAttack();
							break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Used after a move. It marks enemies and items within attackRange of the current tile, taking
	/// candidates from the cached reach. useOldTilePos builds a missing cache from the origin tile,
	/// which keeps the return command and later checks working. An existing cache is used as it is.
	/// </summary>
	public void showAttackableInteractablePositions(ShrineUnitInterface unit, bool useOldTilePos = false)
	{
		List<MoveObj> positions = Instance.getPossibleMovePositions(unit, useOldTilePos);
        foreach (var p in positions)
		{
			ShrineMapTile tile = getTile(p.id);
            // The cache was built from the origin tile, so range is measured again from the tile
            // the unit stands on now.
            if (p.isAttackable && getSpacesAway(p.id, unit.shrineUnitData.tileId) <= unit.shrineUnitData.attackRange
                && tile.unit != null && tile.unit.shrineUnitData.isFriendly != unit.shrineUnitData.isFriendly)
            {
                tile.highlightAttackable();
                tile.unit.showTapAction(true);
			}
			else if (p.isAttackable && getSpacesAway(p.id, unit.shrineUnitData.tileId) <= unit.shrineUnitData.attackRange)
			{
				// An attackable entry with no enemy unit offers the item's command instead.
				switch ((StageArrangementItemType)tile.mapItemId)
				{
					case StageArrangementItemType.NEKOGAMI:
						tile.showCommandPurify();
						break;
					case StageArrangementItemType.ROCK:
					case StageArrangementItemType.NYANKOWARROCK:
						tile.showCommandAttack();
						break;
				}
			}
		}
    }

	/// <summary>
	/// Resets every tile's highlights and commands, and hides the tap markers of every unit except
	/// the active one.
	/// </summary>
	public void clearPositionHighlights()
	{
        ShrineMapTile tile;
        ShrineMapTile[,] grid_arr = mapData.getGridShrineMapTiles();
        for (int y = 0; y < grid_arr.GetLength(0); y += 1)
        {
            for (int x = 0; x < grid_arr.GetLength(1); x += 1)
            {
                tile = grid_arr[y,x];
                tile.resetHighlights();
                tile.hideCommands();
				// The active unit keeps its tap marker, which shows that it is selected.
				if (tile.unit != null && !ReferenceEquals(tile.unit, activeShrineUnit))
				{
                    tile.unit.showTapAction(false);
				}
			}
		}
	}

    /// <summary>
    /// Clears the active unit. If a living friendly unit ends on a treasure box, the box is opened
    /// first as a passive pickup, and activeShrineUnit is cleared when that pickup finishes.
    /// </summary>
    public void unsetActiveShrineUnit()
    {
        if (activeShrineUnit != null && activeShrineUnit.shrineUnitData.isFriendly && !activeShrineUnit.shrineUnitData.isDead)
        {
            ShrineMapTile getTargetTile = getTile(activeShrineUnit.shrineUnitData.tileId);
            // Only items that allow passive use are checked, and of those only treasure boxes
            // trigger here.
            if (getTargetTile.canPassiveInteract())
            {
                switch ((StageArrangementItemType)getTargetTile.mapItemId)
                {
                    case StageArrangementItemType.TREASUREBOX:
                        StartCoroutine(doInteract(activeShrineUnit, getTargetTile, true, false));
                        // Returns early so doInteract can still reach the unit through
                        // activeShrineUnit.
                        return;
                }
            }
        }
        activeShrineUnit = null;
    }

    /// <summary>
    /// Moves a unit in board data only, with no animation: the old tile is vacated, the new tile
    /// takes the unit, and the origin is kept in oTileId for undo. The unit is marked as moved.
    /// </summary>
    private void moveUnitToTargetTile(ShrineUnitInterface unit, ShrineMapTile toShrineMapTile)
	{
		// The old tile is vacated before the new one is filled; if both are the same tile, the
		// unit stays on it.
		getTile(unit.shrineUnitData.tileId).unit = null;
		toShrineMapTile.unit = unit;
		// Overwritten on every move, so undo returns to the tile the unit stood on before its
		// latest move.
		unit.shrineUnitData.oTileId = unit.shrineUnitData.tileId;
		unit.shrineUnitData.tileId = toShrineMapTile.id;
		unit.SetSortLayer(toShrineMapTile.TileImage.sortingOrder + 2);
		unit.setUnitMoveFinish();
	}

	/// <summary>
	/// Reverses moveUnitToTargetTile: the unit goes back to oTileId, its current tile is vacated,
	/// and it may move again.
	/// </summary>
	private void unmoveUnitFromTargetTile(ShrineUnitInterface unit, ShrineMapTile fromShrineMapTile)
	{
		getTile(unit.shrineUnitData.oTileId).unit = unit;
		// If the unit never left, the tile just filled must not be cleared.
		if (unit.shrineUnitData.oTileId != fromShrineMapTile.id)
		{
			fromShrineMapTile.unit = null;
		}
		unit.shrineUnitData.tileId = unit.shrineUnitData.oTileId;
		unit.SetSortLayer(getTile(unit.shrineUnitData.oTileId).TileImage.sortingOrder + 2);
		unit.unsetUnitMoveFinish();
	}

	/// <summary>
	/// Linear search by unit id over both lists; it returns null when no unit matches.
	/// </summary>
	public ShrineUnitInterface getUnitByUnitId(int id)
	{
		foreach (ShrineUnitInterface unit in listPlayerShrineUnits)
		{
			if (unit.shrineUnitData.id == id) { return unit; }
		}
		foreach (ShrineUnitInterface unit in listEnemyShrineUnits)
		{
			if (unit.shrineUnitData.id == id) { return unit; }
		}
		return null;
	}

	/// <summary>
	/// Maps a 1-based tile id to grid coordinates. For example, id 14 gives column (13/6)=2 and row
	/// (13%6)=1.
	/// </summary>
	public ShrineMapTile getTile(int id)
	{
		var index_arr_x = (id - 1) / (int)maxMapY;
        var index_arr_y = (id - 1) % (int)maxMapY;
		return mapData.getShrineMapTileByGrid(index_arr_x, index_arr_y);
	}

	/// <summary>
	/// Movement cost for a unit to enter a tile. A tile held by the other side, or carrying item 3,
	/// 4, 5 or 12, costs INVALID_MOVE_COST. Items 10 and 11 use the costs of field entry 12 for the
	/// unit's military type, plus a job offset. Any other tile uses its own per-type cost, plus the
	/// discount for the first of three job slots that matches.
	/// </summary>
	private int getGridCost(ShrineMapTile grid_unit, ShrineUnitInterface unit)
	{
		// Opposing units block both entering and passing through; friendly units do not.
		if (grid_unit.unit != null && grid_unit.unit as ShrineUnitInterface != null && (
			(unit.shrineUnitData.isFriendly && !((ShrineUnitInterface)grid_unit.unit).shrineUnitData.isFriendly) ||
			(!unit.shrineUnitData.isFriendly && ((ShrineUnitInterface)grid_unit.unit).shrineUnitData.isFriendly)
		))
		{
			return INVALID_MOVE_COST;
		}
		// Field entry 12's cost plus its job offset, applied to tiles with either item id.
		if (grid_unit.mapItemId == 11 || grid_unit.mapItemId == WARNING_TURN_OFFSET)
		{
			int baseCost = 0;
			var shrineField = ConstData.Instance.shrineFieldData[12];
			switch (unit.shrineUnitData.milType)
			{
				case MilitaryType.SPEAR:
					baseCost = shrineField.nSpearCost;
					break;
				case MilitaryType.HORSE:
					baseCost = shrineField.nHorseCost;
					break;
				case MilitaryType.GUN:
					baseCost = shrineField.nGunCost;
					break;
			}

			// Only the first matching job slot out of three adds its offset.
			for (int i = 1; i <= 3; ++i)
			{
				if (unit.shrineUnitData.nJobType == shrineField.getJobOffset(i))
				{
                    baseCost += shrineField.getJobOffsetValue(i);
					break;
				}
			}
			return baseCost;
		}
		else if (grid_unit.mapItemId == 5 || grid_unit.mapItemId == 12 || grid_unit.mapItemId == 3 || grid_unit.mapItemId == 4)
		{
			// These item ids make a tile impassable.
			return INVALID_MOVE_COST;
		}
		else if (unit.shrineUnitData.milType == 0)
		{
			//Spear
			if (unit.shrineUnitData.nJobType == grid_unit.discountJobType(1))
			{
				// military type 0 is compared directly against the number, in the same three-slot
				// discount pattern as the horse and gun branches.
				return grid_unit.spearCost + grid_unit.moveDiscount(1);
			}
			else if (unit.shrineUnitData.nJobType == grid_unit.discountJobType(2))
			{
				return grid_unit.spearCost + grid_unit.moveDiscount(2);
			}
			else if (unit.shrineUnitData.nJobType == grid_unit.discountJobType(3))
			{
				return grid_unit.spearCost + grid_unit.moveDiscount(3);
			}
			return grid_unit.spearCost;
		}
		else if (unit.shrineUnitData.milType == MilitaryType.HORSE)
		{
			//Horse
			if (unit.shrineUnitData.nJobType == grid_unit.discountJobType(1))
			{
				return grid_unit.horseCost + grid_unit.moveDiscount(1);
			}
			else if (unit.shrineUnitData.nJobType == grid_unit.discountJobType(2))
			{
				return grid_unit.horseCost + grid_unit.moveDiscount(2);
			}
			else if (unit.shrineUnitData.nJobType == grid_unit.discountJobType(3))
			{
				return grid_unit.horseCost + grid_unit.moveDiscount(3);
			}
			return grid_unit.horseCost;
		}
		else if (unit.shrineUnitData.milType == MilitaryType.GUN)
		{
			//Gun
			if (unit.shrineUnitData.nJobType == grid_unit.discountJobType(1))
			{
				return grid_unit.gunCost + grid_unit.moveDiscount(1);
			}
			else if (unit.shrineUnitData.nJobType == grid_unit.discountJobType(2))
			{
				return grid_unit.gunCost + grid_unit.moveDiscount(2);
			}
			else if (unit.shrineUnitData.nJobType == grid_unit.discountJobType(3))
			{
				return grid_unit.gunCost + grid_unit.moveDiscount(3);
			}
            return grid_unit.gunCost;
        }
		// Any other military type cannot move.
		return INVALID_MOVE_COST;
	}

	/// <summary>
	/// Straight-line distance in grid cells. getPath uses it as its heuristic and range cap;
	/// isValidAttack and isValidInteract use it for their range test.
	/// </summary>
	private double getDistance(ShrineMapTile g1, ShrineMapTile g2)
	{
		return Math.Sqrt((g1.gridX - g2.gridX) * (g1.gridX - g2.gridX)
			+ (g1.gridY - g2.gridY) * (g1.gridY - g2.gridY));
	}

	/// <summary>
	/// Removes and returns the open-set id with the lowest score, or -1 if the set is empty. The
	/// scan is linear, and on ties the earliest entry wins.
	/// </summary>
	private int popLowestFscore(List<int> arr, Dictionary<int, double> garr)
	{
		int lowest = -1;
		int lowest_arr_loc;
		for (int i = 0; i < arr.Count; i++)
		{
			// lowest is an index into arr; garr is looked up by the ids stored there.
			if (lowest == -1 || garr[arr[lowest]] > garr[arr[i]])
			{
				lowest = i;
			}
		}
		if (lowest == -1) { return lowest; }
		lowest_arr_loc = arr[lowest];
		arr.RemoveAt(lowest);
		return lowest_arr_loc;
	}

	/// <summary>
	/// Walks the parent links back from cur and reverses them, so the list starts at the start tile
	/// and ends at cur. Count - 1 is the number of steps.
	/// </summary>
	private List<int> reconstructPath(Dictionary<int, int> parent_nodes, int cur)
	{
		List<int> path = new List<int>();
		path.Add(cur);
		while (parent_nodes.ContainsKey(cur))
		{
			cur = parent_nodes[cur];
			path.Add(cur);
		}
		path.Reverse();
		return path;
	}

	/// <summary>
	/// A* search from sid to gid over 4-connected tiles, limited to the ids in phash. Step cost is
	/// the entered tile's getGridCost and the heuristic is straight-line distance. It returns the
	/// id path, or null when the goal is the start, is held by the other side, is too costly, lies
	/// beyond MAX_MOVE_NUM, or cannot be reached within DEFAULT_MAX_MOVE_COST total.
	/// </summary>
	private List<int> getPath(ShrineUnitInterface unit, int sid, int gid, Dictionary<int, int> phash)
	{
        // we want to find the path from sid to gid
        if (sid == gid) {
            // Callers treat the start tile separately, so null is returned here.
            return null;
        }
		ShrineMapTile start = getTile(sid);
		ShrineMapTile goal = getTile(gid);
		if (goal.unit != null && unit.shrineUnitData.isFriendly != ((ShrineUnitInterface)goal.unit).shrineUnitData.isFriendly)
		{
			return null;
		}
		// Rejects goals that cost too much to enter or lie farther than MAX_MOVE_NUM in a straight
		// line, before any search is done.
		if (getGridCost(goal, unit) > DEFAULT_MAX_MOVE_COST) { return null; }
		if (getDistance(start, goal) > MAX_MOVE_NUM) { return null; }
		// Only the keys of these dictionaries are used; their values are placeholders.
		Dictionary<int, int> closedset = new Dictionary<int, int>();
		List<int> openset = new List<int>();
		Dictionary<int, int> came_from = new Dictionary<int, int>();
		Dictionary<int, double> g_score = new Dictionary<int, double>();
		Dictionary<int, double> f_score = new Dictionary<int, double>();
		g_score[sid] = 0;
		// The start's score is just the heuristic, because g is 0.
		f_score[sid] = g_score[sid] + getDistance(start, goal);
		openset.Add(sid);
		while (openset.Count > 0)
		{
			// The -1 sentinel can be returned only when the open set is empty.
			int cur = popLowestFscore(openset, f_score);
			if (cur == -1)
			{
				return null;
			}
			// The goal is checked when it is popped, so its g score is final; the summed path cost
			// must stay within DEFAULT_MAX_MOVE_COST.
			if (cur == gid)
			{
				if (g_score[cur] > DEFAULT_MAX_MOVE_COST) { return null; }
				return reconstructPath(came_from, gid);
			}
			// Expanded nodes are closed so they are not expanded again.
			closedset[cur] = 1;
			List<int> neighbours = new List<int>();
			// Next column, same row: ids in a column are consecutive, so a neighbour across
			// columns is 6 ids away.
			int t_id = cur + maxMapY;
			if (isWithinMap(t_id))
			{
				ShrineMapTile t_grid = getTile(t_id);

				// Tiles outside the reach diamond passed in phash are closed rather than searched.
				if (!phash.ContainsKey(t_id))
				{
					closedset[t_id] = 1;
				}
				else if (closedset.ContainsKey(t_id) ||
					getGridCost(t_grid, unit) > DEFAULT_MAX_MOVE_COST  ||(t_grid.unit != null && unit.shrineUnitData.isFriendly != ((ShrineUnitInterface)t_grid.unit).shrineUnitData.isFriendly)
				)
				{
					closedset[t_id] = 1;
				}
				else
				{
					neighbours.Add(t_id);
				}
			}
			// Previous column. Ids start at 1, so t_id > 0 keeps the search on the map.
			t_id = cur - maxMapY;
			if (t_id > 0)
			{
				ShrineMapTile t_grid = getTile(t_id);

				if (!phash.ContainsKey(t_id))
				{
					closedset[t_id] = 1;
				}
				else if (closedset.ContainsKey(t_id) ||
					getGridCost(t_grid, unit) > DEFAULT_MAX_MOVE_COST  || (t_grid.unit != null && unit.shrineUnitData.isFriendly != ((ShrineUnitInterface)t_grid.unit).shrineUnitData.isFriendly)
				)
				{
					closedset[t_id] = 1;
				}
				else
				{
					neighbours.Add(t_id);
				}
			}
			// Previous row. When t_id % 6 == 0, cur is row 0 of its column, so cur - 1 would wrap
			// into the previous column's last row.
			t_id = cur - 1;
			if (t_id % maxMapY != 0 && t_id > 0)
			{
				ShrineMapTile t_grid = getTile(t_id);

				if (!phash.ContainsKey(t_id))
				{
					closedset[t_id] = 1;
				}
				else if (closedset.ContainsKey(t_id) ||
					getGridCost(t_grid, unit) > DEFAULT_MAX_MOVE_COST ||(t_grid.unit != null && unit.shrineUnitData.isFriendly != ((ShrineUnitInterface)t_grid.unit).shrineUnitData.isFriendly)
				)
				{
					closedset[t_id] = 1;
				}
				else
				{
					neighbours.Add(t_id);
				}
			}
			// Next row. When cur % 6 == 0, cur is the last row of its column; for example, id 12
			// must not link to 13.
			t_id = cur + 1;
			if (cur % maxMapY != 0 && isWithinMap(t_id))
			{
				ShrineMapTile t_grid = getTile(t_id);

				if (!phash.ContainsKey(t_id))
				{
					closedset[t_id] = 1;
				}
				else if (closedset.ContainsKey(t_id) ||
					getGridCost(t_grid, unit) > DEFAULT_MAX_MOVE_COST ||(t_grid.unit != null && unit.shrineUnitData.isFriendly != ((ShrineUnitInterface)t_grid.unit).shrineUnitData.isFriendly)
				)
				{
					closedset[t_id] = 1;
				}
				else
				{
					neighbours.Add(t_id);
				}
			}
			// Standard A* relaxation. An id not yet in the open set is always recorded; one
			// already there is updated only when the new g is lower.
			for (int i = 0; i < neighbours.Count; i++)
			{
				ShrineMapTile t_grid = getTile(neighbours[i]);
				// g accumulates the entry cost of each tile, so the start tile's own cost is never
				// counted.
				double tenative_g_score = g_score[cur] + getGridCost(t_grid, unit);
				bool in_openset = false;
				for (int j = 0; j < openset.Count; j++)
				{
					if (neighbours[i] == openset[j])
					{
						in_openset = true;
						break;
					}
				}
				if (!in_openset || g_score[neighbours[i]] > tenative_g_score)
				{
					came_from[neighbours[i]] = cur;
					g_score[neighbours[i]] = tenative_g_score;
					f_score[neighbours[i]] = g_score[neighbours[i]] + getDistance(t_grid, goal);
					if (!in_openset)
					{
						openset.Add(neighbours[i]);
					}
				}
			}
		}
		// The reachable region ran out without finding the goal.
		return null;
	}

	/// <summary>
	/// True when an opposing unit, or an item that allows active use, lies within attackRange of
	/// the unit's current tile. selectTile uses this to decide whether the reach cache is kept
	/// after a move.
	/// </summary>
	private bool hasAttackableTargets(ShrineUnitInterface unit)
	{
		List<ShrineMapTile> attackableList = getAttackableTileList(unit);
		if (attackableList == null || attackableList.Count <= 0)
		{
			return false;
		}
		foreach (var tile in attackableList)
		{
			if (tile.unit != null && tile.unit.shrineUnitData.isFriendly != unit.shrineUnitData.isFriendly)
			{
				return true;
			}
			else if (tile.canActiveInteract())
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True when an opposing unit in range, or the unit itself, is a leader. Those are the pairs
	/// doBattle turns into a group battle, so callers then highlight the battle zone.
	/// </summary>
	private bool hasLeaderAttackableTargets(ShrineUnitInterface unit)
	{
		List<ShrineMapTile> attackableList = getAttackableTileList(unit);
		if (attackableList == null || attackableList.Count <= 0)
		{
			return false;
		}
		foreach (var tile in attackableList)
		{
			if (tile.unit != null && tile.unit.shrineUnitData.isFriendly != unit.shrineUnitData.isFriendly)
			{
				if (tile.unit.shrineUnitData.isLeader || unit.shrineUnitData.isLeader)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Every map tile within Manhattan attackRange of the unit's current tile, except the unit's
	/// own tile. The box is scanned and then filtered by exact distance.
	/// </summary>
	private List<ShrineMapTile> getAttackableTileList(ShrineUnitInterface unit)
	{
		ShrineMapTile cur = getTile(unit.shrineUnitData.tileId);
		List<ShrineMapTile> attackableList = new List<ShrineMapTile>();
		// The loops span the box of side 2*attackRange + 1, clipped to the map.
		for (int j = cur.gridY - unit.shrineUnitData.attackRange; j <= cur.gridY + unit.shrineUnitData.attackRange; j++)
		{
			if (j < 0 || j >= mapTotalY) { continue; }
			for (int i = cur.gridX - unit.shrineUnitData.attackRange; i <= cur.gridX + unit.shrineUnitData.attackRange; i++)
			{
				if (i < 0 || i >= mapTotalX) { continue; }
				// The same id formula as getTile, in reverse.
				var index = j + (i * maxMapY) + 1;
				if (!isWithinMap(index)) { continue; }
				if (index == unit.shrineUnitData.tileId) { continue; }     // the unit itself
                // Cuts the box down to a diamond; for example, range 1 keeps the four orthogonal
                // neighbours.
                if (getSpacesAway(index, cur.id) <= unit.shrineUnitData.attackRange)
				{
					attackableList.Add(getTile(index));
				}
			}
		}
		return attackableList;
	}
	
	/// <summary>
	/// Grid coordinate bounds check against the loaded map size.
	/// </summary>
	public bool isWithinMap(int x, int y)
	{
		if (x < 0 || y < 0 || x >= mapTotalX || y >= mapTotalY)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Null is treated as outside the map.
	/// </summary>
	public bool isWithinMap(ShrineMapTile tile)
	{
		if (tile == null) { return false; }
		int x = tile.gridX;
		int y = tile.gridY;
		if (x < 0 || y < 0 || x >= mapTotalX || y >= mapTotalY)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Bounds check by tile id, using the same decoding as getTile.
	/// </summary>
	public bool isWithinMap(int gridId)
	{
		// Id 0 decodes to row -1 (C# remainder keeps the sign) and is rejected. On an 8-column
		// map, id 49 decodes to column 8 and is rejected too.
		int x = (gridId - 1) / (int)maxMapY;
        int y = (gridId - 1) % (int)maxMapY;
		if (x < 0 || y < 0 || x >= mapTotalX || y >= mapTotalY) { return false; }
		return true;
	}

	/// <summary>
	/// Manhattan distance between two tile ids in grid steps.
	/// </summary>
	public int getSpacesAway(int gridId1, int gridId2)
	{
		// Returns 0 for the same id, and also for an id off the map.
		if (gridId1 == gridId2) { return 0; }
		if (!isWithinMap(gridId1) || !isWithinMap(gridId2)) { return 0; }
		ShrineMapTile grid1 = getTile(gridId1);
		ShrineMapTile grid2 = getTile(gridId2);
		return Math.Abs(grid1.gridY - grid2.gridY) + Math.Abs(grid1.gridX - grid2.gridX);
	}

    /// <summary>
    /// True only when the target tile is in the unit's cached reach, marked movable, and empty. A
    /// tile that is not cached, including when the cache was cleared, is never a valid move.
    /// </summary>
    public bool isValidMove(ShrineUnitInterface unit, ShrineMapTile grid_unit)
    {
		// The unit's own tile is never a move target.
		if (unit.shrineUnitData.tileId == grid_unit.id) { return false; }
        if (cached_move_hash.ContainsKey(unit.shrineUnitData.id) && cached_move_hash[unit.shrineUnitData.id].ContainsKey(grid_unit.id))
		{
			MoveObj obj = cached_move_positions[unit.shrineUnitData.id][cached_move_hash[unit.shrineUnitData.id][grid_unit.id]];
			// Friendly units can be passed through while pathing, so an occupied tile can be
			// marked movable; the empty check here keeps a unit from stopping on one.
			if (obj.isMoveable && grid_unit.unit == null)
			{
				return true;
			}
			return false;
        }
        else
		{
			return false;
		}
    }

    /// <summary>
    /// True when attackTile lies within attackRange of moveTile in a straight line, is marked
    /// attackable in the unit's reach cache, and holds an opposing unit. With range 1 only
    /// orthogonal neighbours pass, because a diagonal is about 1.41 away.
    /// </summary>
    public bool isValidAttack(ShrineUnitInterface unit, ShrineMapTile moveTile, ShrineMapTile attackTile)
    {
		if (unit.shrineUnitData.tileId == attackTile.id) { return false; }
		// Straight-line distance: with range 2, (2,0) and (1,1) pass but (2,1), about 2.24 away,
		// does not.
		if (getDistance(moveTile, attackTile) > unit.shrineUnitData.attackRange) { return false; }
			if (cached_move_hash.ContainsKey(unit.shrineUnitData.id) && cached_move_hash[unit.shrineUnitData.id].ContainsKey(attackTile.id))
            {
				MoveObj obj = cached_move_positions[unit.shrineUnitData.id][cached_move_hash[unit.shrineUnitData.id][attackTile.id]];
				// Tiles held by enemies are never movable, so enemies near reachable tiles get
				// isAttackable in getPossibleMovePositions.
				if (obj.isAttackable && attackTile.unit != null && (attackTile.unit as ShrineUnitInterface).shrineUnitData.isFriendly != unit.shrineUnitData.isFriendly)
				{
					return true;
				}
				return false;
            }
			return false;
    }

    /// <summary>
    /// The interaction counterpart of isValidAttack. The tile must be marked attackable and hold an
    /// item that allows active use.
    /// </summary>
    public bool isValidInteract(ShrineUnitInterface unit, ShrineMapTile moveTile, ShrineMapTile attackTile)
    {
        if (unit.shrineUnitData.tileId == attackTile.id) { return false; }
        // The same straight-line range test as isValidAttack.
        if (getDistance(moveTile, attackTile) > unit.shrineUnitData.attackRange) { return false; }
            if (cached_move_hash.ContainsKey(unit.shrineUnitData.id) && cached_move_hash[unit.shrineUnitData.id].ContainsKey(attackTile.id))
            {
                MoveObj obj = cached_move_positions[unit.shrineUnitData.id][cached_move_hash[unit.shrineUnitData.id][attackTile.id]];
                // An item tile gets isAttackable only if getGridCost made it unreachable, for
                // example item ids 3, 4, 5 and 12.
                if (obj.isAttackable && attackTile.canActiveInteract())
                {
                    return true;
                }
                return false;
            }
            return false;
    }

    /// <summary>
    /// Returns the tile the unit should attack from, or null. The current tile is used when the
    /// target is already close enough by isAttackableDistance. Otherwise it is the reachable free
    /// tile within attackRange of the target that is closest to the unit, accepted only if
    /// isValidAttack also passes from there.
    /// </summary>
    public ShrineMapTile isValidAttackGetRandomMove(ShrineUnitInterface unit, ShrineMapTile attackTile)
    {
		if (unit.shrineUnitData.tileId == attackTile.id) { return null; }
		ShrineMapTile bestMove = null;
		// Closeness here means adjacent, or up to 2 tiles for GUN units, regardless of
		// attackRange.
		if (isAttackableDistance(unit.shrineUnitData.tileId, attackTile.id, unit.shrineUnitData.milType == MilitaryType.GUN))
		{
			bestMove = getTile(unit.shrineUnitData.tileId);
		}
		// The unit's own tile is never a candidate below, because getAvailableNeighbourFieldPoints
		// skips occupied tiles.
		if (bestMove == null)
		{
			// For example, with the unit at (5,3) and range 1 against a target at (2,3), the
			// candidates are (1,3), (3,3), (2,2) and (2,4), and (3,3) is closest at 2 steps.
			HashSet<int> list = getAvailableNeighbourFieldPoints(attackTile.id, unit.shrineUnitData.attackRange);
			int lowest = 999;
			foreach (int val in list)
            {
				if (cached_move_hash.ContainsKey(unit.shrineUnitData.id) && cached_move_hash[unit.shrineUnitData.id].ContainsKey(val))
				{
					MoveObj obj = cached_move_positions[unit.shrineUnitData.id][cached_move_hash[unit.shrineUnitData.id][val]];
					// A candidate must be movable in the cached reach and empty.
					if (obj.isMoveable && getTile(val).unit == null)
					{
						// Strictly-less comparison: on a tie the first candidate in set order
						// wins.
						int space = getSpacesAway(val, unit.shrineUnitData.tileId);
						if (space < lowest)
						{
							bestMove = getTile(val);
							lowest = space;
						}
					}
				}
			}
		}
		if (bestMove == null) { return null; }
		// The final range test uses straight-line distance, so a candidate picked by Manhattan
		// distance can still be rejected.
		if (isValidAttack(unit, bestMove, attackTile)) { return bestMove; }
		return null;
    }

    /// <summary>
    /// The same tile choice as isValidAttackGetRandomMove, validated with isValidInteract instead.
    /// </summary>
    public ShrineMapTile isValidInteractGetRandomMove(ShrineUnitInterface unit, ShrineMapTile attackTile)
    {
        if (unit.shrineUnitData.tileId == attackTile.id) { return null; }
        ShrineMapTile bestMove = null;
        if (isAttackableDistance(unit.shrineUnitData.tileId, attackTile.id, unit.shrineUnitData.milType == MilitaryType.GUN))
        {
            bestMove = getTile(unit.shrineUnitData.tileId);
        }
        if (bestMove == null)
        {
            // Free tiles within attackRange of the item tile.
            HashSet<int> list = getAvailableNeighbourFieldPoints(attackTile.id, unit.shrineUnitData.attackRange);
            int lowest = 999;
            foreach (int val in list)
            {
                if (cached_move_hash.ContainsKey(unit.shrineUnitData.id) && cached_move_hash[unit.shrineUnitData.id].ContainsKey(val))
                {
                    MoveObj obj = cached_move_positions[unit.shrineUnitData.id][cached_move_hash[unit.shrineUnitData.id][val]];
                    if (obj.isMoveable && getTile(val).unit == null)
                    {
                        int space = getSpacesAway(val, unit.shrineUnitData.tileId);
                        if (space < lowest)
                        {
                            bestMove = getTile(val);
                            lowest = space;
                        }
                    }
                }
            }
        }
        if (bestMove == null) { return null; }
        if (isValidInteract(unit, bestMove, attackTile)) { return bestMove; }
        return null;
    }

	/// <summary>
	/// Builds or returns the unit's reach. It collects tiles within MAX_MOVE_NUM + attackRange of
	/// the start, marks each movable when getPath finds a path of at most MAX_MOVE_NUM steps, and
	/// then marks non-movable tiles within attackRange of any movable one as attackable. The result
	/// is cached per unit id until one of the clear calls.
	/// </summary>
	public List<MoveObj> getPossibleMovePositions(ShrineUnitInterface unit, bool useOldTilePos = false)
	{
		// A cached list is returned as it is, whatever useOldTilePos says, so the start tile is
		// fixed by whichever call builds the cache first.
		if (cached_move_positions.ContainsKey(unit.shrineUnitData.id))
		{
			return cached_move_positions[unit.shrineUnitData.id];
		}
		
		List<int> list_field_points = new List<int>();
		Dictionary<int, int> phash = new Dictionary<int, int>();
		List<MoveObj> pending_pos = new List<MoveObj>();
		Dictionary<int, int> all_pending_pos = new Dictionary<int, int>();

		// useOldTilePos builds reach from the tile the unit stood on before its move; otherwise
		// from its current tile.
		int start_id = 0;
		if (useOldTilePos)
		{
			start_id = unit.shrineUnitData.oTileId;
		}
		else
        {
			start_id = unit.shrineUnitData.tileId;
        }
        ShrineMapTile start_tile = getTile(start_id);
        // Scans the diamond of radius MAX_MOVE_NUM + attackRange around the start. With range 1
        // that radius is 6 steps.
        for (int x = start_tile.gridX - MAX_MOVE_NUM - unit.shrineUnitData.attackRange; x < mapTotalX
             && Math.Abs(x - start_tile.gridX) <= MAX_MOVE_NUM + unit.shrineUnitData.attackRange; x += 1)
        {
			if (x < 0) { continue; }
            // Each column is walked downward from the start row, then upward below; both loops
            // stop at the diamond edge.
            for (int y = start_tile.gridY; y >= 0 && Math.Abs(x - start_tile.gridX) + Math.Abs(y - start_tile.gridY) <= MAX_MOVE_NUM + unit.shrineUnitData.attackRange; y -= 1)
            {
                list_field_points.Add(mapData.getShrineMapTileByGrid(x, y).id);
                phash[mapData.getShrineMapTileByGrid(x, y).id] = 1;
            }
            // Starts one row past the start so the start row is not added twice.
            for (int y = start_tile.gridY + 1; y < mapTotalY && Math.Abs(x - start_tile.gridX) + Math.Abs(y - start_tile.gridY) <= MAX_MOVE_NUM + unit.shrineUnitData.attackRange; y += 1)
            {
                list_field_points.Add(mapData.getShrineMapTileByGrid(x, y).id);
                phash[mapData.getShrineMapTileByGrid(x, y).id] = 1;
            }
        }
		// First pass: one MoveObj per candidate tile, with paths searched only inside this diamond
		// through phash.
		for (int i = 0; i < list_field_points.Count; i++)
		{
			ShrineMapTile cur = getTile(list_field_points[i]);
			MoveObj cur_obj = new MoveObj();
			cur_obj.id = cur.id;
            
            // this is the starting position so always valid
			if (cur.id == start_id)
			{
				cur_obj.isMoveable = true;
				cur_obj.isAttackable = false;
				cur_obj.isShowable = true;
				cur_obj.path = new List<int>();
				cur_obj.path.Add(cur.id);
			}
			else if(
                (cur.unit != null && unit.shrineUnitData.isFriendly != ((ShrineUnitInterface)cur.unit).shrineUnitData.isFriendly)||
				getGridCost(cur, unit) > DEFAULT_MAX_MOVE_COST
			)
			{
				// Tiles held by the other side or too costly to enter are neither moved to nor
				// searched. The second pass may still mark them attackable.
				cur_obj.isMoveable = false;
				cur_obj.isAttackable = false;
				cur_obj.isShowable = false;
				cur_obj.path = null;
			}
			else
			{
				// A friendly-occupied tile can get a path; isValidMove later refuses to stop
				// there.
				List<int> path = getPath(unit, start_id, list_field_points[i], phash);
				if (path == null)
				{
					cur_obj.isMoveable = false;
					cur_obj.isAttackable = false;
					cur_obj.isShowable = false;
					cur_obj.path = null;
				}
				else if (path.Count - 1 > MAX_MOVE_NUM)
				{
					// More than MAX_MOVE_NUM steps is out of reach, even when the cost fits.
					cur_obj.isMoveable = false;
					cur_obj.isAttackable = false;
					cur_obj.isShowable = false;
					cur_obj.path = null;
				}
				else
				{
					cur_obj.isMoveable = true;
					cur_obj.isAttackable = false;
					cur_obj.isShowable = true;
					cur_obj.path = path;
				}
			}
			// The index is recorded before the add, so it points at this object.
			all_pending_pos[cur_obj.id] = pending_pos.Count;
			pending_pos.Add(cur_obj);
		}
		// Second pass: every movable tile marks the non-movable tiles within its attack diamond as
		// attackable, so enemies next to any reachable tile become targets.
		for (int i = 0; i < pending_pos.Count; i++)
		{
			MoveObj cur_obj = pending_pos[i];
			if (cur_obj.isMoveable)
			{
				List<int> attackableList = new List<int>();
				ShrineMapTile cur = getTile(cur_obj.id);
				// The same diamond walk as above, with radius attackRange around the movable tile.
				for (int j = cur.gridX - unit.shrineUnitData.attackRange; j < mapTotalX && Math.Abs(j - cur.gridX) <= unit.shrineUnitData.attackRange; j += 1)
				{
					if (j < 0) { continue; }
					for (int k = cur.gridY; k >= 0 && Math.Abs(j - cur.gridX) + Math.Abs(k - cur.gridY) <= unit.shrineUnitData.attackRange; k -= 1)
					{
						attackableList.Add(mapData.getShrineMapTileByGrid(j, k).id);
					}
					for (int k = cur.gridY + 1; k < mapTotalY && Math.Abs(j - cur.gridX) + Math.Abs(k - cur.gridY) <= unit.shrineUnitData.attackRange; k += 1)
					{
						attackableList.Add(mapData.getShrineMapTileByGrid(j, k).id);
					}
				}
				for (int j = 0; j < attackableList.Count; j++)
				{
					// Tiles outside the first diamond have no entry and are skipped.
					if (all_pending_pos.ContainsKey(attackableList[j]))
					{
						int loc = all_pending_pos[attackableList[j]];
						MoveObj cur_attack_obj = pending_pos[loc];
						// Movable tiles are never marked attackable, which keeps the two flags
						// exclusive.
						if (!cur_attack_obj.isMoveable)
						{
							cur_attack_obj.isAttackable = true;
							cur_attack_obj.isShowable = true;
						}
					}
				}
			}
		}
		// Both caches are written together, so every lookup that indexes one through the other
		// stays consistent.
		cached_move_positions[unit.shrineUnitData.id] = pending_pos;
		cached_move_hash[unit.shrineUnitData.id] = all_pending_pos;
		return pending_pos;
    }

    /// <summary>
    /// Starting a drag selects the unit's tile as a drag-start tap and leaves a half-transparent
    /// copy of its sprite at its starting point. Drags are ignored in the scripted tutorial and
    /// outside the player's turn.
    /// </summary>
    public void OnDragStart(string name)
    {
		if (isTutorialMode) {
            return;
        }
        if (currState == State.PlayerTurn)
        {
            // Resolved by object name among the spawned units.
            draggingUnit = GetUnitFromName(name);
            // isDragStart lets this drag switch away from another active unit.
            selectTile(getTile(draggingUnit.GetComponent<ShrineUnitInterface>().shrineUnitData.tileId), true);
            draggingUnit.GetComponent<ShrineUnitPlayerCard>().dragOverTapAction();
            if (activeShadow != null)
            {
                Destroy(activeShadow.gameObject);
            }
            // Any previous ghost is destroyed so only one copy exists.
            activeShadow = new GameObject().transform;
			SpriteAnime draggingUnitSprite = draggingUnit.GetComponentInChildren<SpriteAnime>();
			// The copy uses the default sprite material and fades to half opacity over half a
			// second.
			var ghostCloneUnit = Instantiate(draggingUnitSprite, activeShadow).GetComponent<SpriteRenderer>();
			ghostCloneUnit.material = SpriteCorrecter.GetMaterial(SpriteCorrecter.MaterialID.SpriteDefault);
			activeShadow.SetParent(draggingUnit.transform.parent, false);
			activeShadow.position = draggingUnit.transform.position;
			
			ghostCloneUnit.DOFade(0.5f, 0.5f).SetEase(Ease.Linear);
        }
    }

    /// <summary>
    /// Finds a spawned unit object by name; returns null when none matches.
    /// </summary>
    protected GameObject GetUnitFromName(string name)
    {
		foreach (var unit in shrineUnits)
        {
            if (unit.name == name)
            {
                return unit;
            }
        }
        return null;
    }

    /// <summary>
    /// Each drag frame, finds the tile nearest the dragged unit using a distance with x stretched
    /// to fit the map's proportions. Only tiles within half the map's vertical extent count. That
    /// tile becomes dragSelectTile, and it also becomes dragSelectValidMoveTile when the active,
    /// unmoved unit can move there.
    /// </summary>
    public void OnDragging(string name)
    {
        if (draggingUnit != null)
        {
				// Starts from a very large distance so the first tile in range always replaces it.
				float smallestDis = 10000000;
				int i, j;
            	// Half the vertical span between opposite grid corners; it is the acceptance
            	// radius.
            	float kDiff = Mathf.Abs((mapData.getShrineMapTileByGrid(mapTotalX - 1, mapTotalY - 1).localPosition -
                	mapData.getShrineMapTileByGrid(0, 0).localPosition).y * 0.5f);
            	// Scale factor applied to x offsets, so the tile distance metric follows the map's
            	// diagonal layout.
            	float aspect = kDiff / ((mapData.getShrineMapTileByGrid(mapTotalX - 1, 0).localPosition -
                	mapData.getShrineMapTileByGrid(0, mapTotalY - 1).localPosition).x * 0.5f);
				for (i = 0; i < mapTotalX; i++)
				{
					for (j = 0; j < mapTotalY; j++)
					{
						Vector3 val = mapData.getShrineMapTileByGrid(i, j).localPosition;
						Vector3 dif = val - draggingUnit.transform.localPosition;
						// An elliptical distance: horizontal offsets are scaled by aspect before
						// combining with vertical ones.
						float dis = Mathf.Sqrt(dif.x * dif.x * aspect * aspect + dif.y * dif.y);
						// When no tile is within range, dragSelectTile keeps its value from the
						// previous frame.
						if (dis < kDiff)
						{
							if (dis < smallestDis)
							{
								smallestDis = dis;
								dragSelectTile = mapData.getShrineMapTileByGrid(i, j);
							}
						}
					}
				}
				// The drop tile counts only if it is in the dragged unit's cached reach and marked
				// movable.
				if (dragSelectTile != null && cached_move_hash.ContainsKey(draggingUnit.GetComponent<ShrineUnitInterface>().shrineUnitData.id) && cached_move_hash[draggingUnit.GetComponent<ShrineUnitInterface>().shrineUnitData.id].ContainsKey(dragSelectTile.id))
				{
					MoveObj obj = cached_move_positions[draggingUnit.GetComponent<ShrineUnitInterface>().shrineUnitData.id][cached_move_hash[draggingUnit.GetComponent<ShrineUnitInterface>().shrineUnitData.id][dragSelectTile.id]];

					if (obj.isMoveable)
					{
						// The unit's own tile also counts, so dropping back in place still works
						// for drag-to-attack.
						if (dragSelectTile.unit == null || dragSelectTile.unit == activeShrineUnit)
						{
							// After a unit has moved it cannot pick another move tile by dragging.
							if (!activeShrineUnit.shrineUnitData.isMoveFinished)
							{
								dragSelectValidMoveTile = dragSelectTile;
							}
						}
					}
				}
				if (dragSelectTile.unit != null && !(dragSelectTile.unit as ShrineUnitInterface).shrineUnitData.isFriendly && dragSelectTile.unit.dragOverTapAction()) { }
        }
    }

    /// <summary>
    /// A drop acts as a tap on the last hovered tile, and then all drag state and the ghost copy
    /// are cleared.
    /// </summary>
    public void OnDragEnd(string name)
    {
        // selectTile still sees dragSelectValidMoveTile here, which is what lets a drag end in
        // move-and-attack.
        if (dragSelectTile != null)
        {
            selectTile(dragSelectTile, false);
        }
        // Cleared after selectTile, so its drag-attack branch can use them first.
        draggingUnit = null;
        dragSelectValidMoveTile = null;
		dragSelectTile = null;
        if (activeShadow != null)
        {
            Destroy(activeShadow.gameObject);
        }
    }

    /// <summary>
    /// True only for orthogonal neighbours one step apart.
    /// </summary>
    public bool isNeighbouring(int gridId1, int gridId2)
    {
        return getSpacesAway(gridId1, gridId2) == 1;
    }

    /// <summary>
    /// Range test with fixed reach: GUN units reach up to 2 tiles by Manhattan distance, every
    /// other type exactly 1. The same tile or an off-map id is never in range.
    /// </summary>
    public bool isAttackableDistance(int activeFieldPointId, int targetFieldPointId, bool isGun)
    {
        if (activeFieldPointId == targetFieldPointId) { return false; }
        if (!isWithinMap(activeFieldPointId) || !isWithinMap(targetFieldPointId)) { return false; }
        // For example, a gun two tiles away in a straight line, or one step diagonally, is in
        // range.
        if (isGun)
        {
            if (getSpacesAway(activeFieldPointId, targetFieldPointId) <= 2)
            {
                return true;
            }
        }
        else
        {
            if (getSpacesAway(activeFieldPointId, targetFieldPointId) == 1)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// returns a list of shrine player units that are neighbours to the player unit specified in the param list
    /// also includes the param unit
    /// </summary>
    /// <param name="shrineUnit">shrineUnit to be checked</param>
    /// <returns></returns>
    public List<ShrineUnitInterface> getNeighbouringFriendlyUnits(ShrineUnitInterface shrineUnit)
    {
        // The queried unit is always the first entry.
        List<ShrineUnitInterface> neighbourList = new List<ShrineUnitInterface>();
        neighbourList.Add(shrineUnit);
        int fieldPointId = shrineUnit.shrineUnitData.tileId;
        // Neighbour ids step by mapTotalY per column and by 1 per row, and each is bounds-checked
        // before getTile is called.
        int potentialFieldPointId = fieldPointId + mapTotalY;
        if (potentialFieldPointId <= mapTotalX * mapTotalY)
        {
            ShrineMapTile potentialNeighbour = getTile(potentialFieldPointId);
            if (potentialNeighbour.unit != null && potentialNeighbour.unit.shrineUnitData.isFriendly == shrineUnit.shrineUnitData.isFriendly)
            {
                neighbourList.Add(potentialNeighbour.unit);
            }
        }

        potentialFieldPointId = fieldPointId - mapTotalY;
        if (potentialFieldPointId > 0)
        {
            ShrineMapTile potentialNeighbour = getTile(potentialFieldPointId);
            if (potentialNeighbour.unit != null && potentialNeighbour.unit.shrineUnitData.isFriendly == shrineUnit.shrineUnitData.isFriendly)
            {
                neighbourList.Add(potentialNeighbour.unit);
            }
        }

        potentialFieldPointId = fieldPointId - 1;
        // Row 0's id minus one would wrap into the previous column, so that case is skipped.
        if (potentialFieldPointId % mapTotalY != 0 && potentialFieldPointId > 0)
        {
            ShrineMapTile potentialNeighbour = getTile(potentialFieldPointId);
            if (potentialNeighbour.unit != null && potentialNeighbour.unit.shrineUnitData.isFriendly == shrineUnit.shrineUnitData.isFriendly)
            {
                neighbourList.Add(potentialNeighbour.unit);
            }
        }

        potentialFieldPointId = fieldPointId + 1;
        // The last row of a column has no next-row neighbour.
        if (fieldPointId % mapTotalY != 0 && potentialFieldPointId <= mapTotalX * mapTotalY)
        {
            ShrineMapTile potentialNeighbour = getTile(potentialFieldPointId);
            if (potentialNeighbour.unit != null && potentialNeighbour.unit.shrineUnitData.isFriendly == shrineUnit.shrineUnitData.isFriendly)
            {
                neighbourList.Add(potentialNeighbour.unit);
            }
        }
        return neighbourList;
    }

    /// <summary>
    /// returns the free field points around a centre
    /// </summary>
    /// <param name="fieldPoint">Center of circle query</param>
    /// <param name="spaces">in radius</param>
    /// <returns>list of ids</returns>
    public HashSet<int> getAvailableNeighbourFieldPoints(int fieldPoint, int spaces)
    {
        // Candidates come from the box around the centre, clamped to the map, and are then
        // filtered by Manhattan distance and occupancy.
        HashSet<int> availableNeighbourFieldPoints = new HashSet<int>();
        ShrineMapTile origin = getTile(fieldPoint);
        int xCentre = origin.gridX;
        int yCentre = origin.gridY;
        // Clamped so the loops never leave the grid.
        int potentialXLower = xCentre - spaces > 0 ? xCentre - spaces : 0;
        int potentialXUpper = xCentre + spaces < mapTotalX - 1 ? xCentre + spaces : mapTotalX - 1;
        int potentialYLower = yCentre - spaces > 0 ? yCentre - spaces : 0;
        int potentialYUpper = yCentre + spaces < mapTotalY - 1 ? yCentre + spaces : mapTotalY - 1;
        for (int x = potentialXLower; x <= potentialXUpper; ++x)
        {
            for (int y = potentialYLower; y <= potentialYUpper; ++y)
            {
                if (!isWithinMap(x, y))
                {
                    continue;
                }
                ShrineMapTile potentialNeighbourGrid = mapData.getShrineMapTileByGrid(x, y);
                // The box is cut down to a diamond; for example, spaces 1 leaves the four
                // neighbours and the centre.
                if (getSpacesAway(origin.id, potentialNeighbourGrid.id) > spaces)
                {
                    continue;
                }

                // The centre itself is usually held by the target and is dropped here.
                if (!isOccupied(potentialNeighbourGrid.id))
                {
                    availableNeighbourFieldPoints.Add(potentialNeighbourGrid.id);
                }
            }
        }
        return availableNeighbourFieldPoints;
    }

    /// <summary>
    /// Checks living units' tileIds instead of tile.unit; dead units do not block.
    /// </summary>
    public bool isOccupied(int fieldPointId)
    {
        // Builds a fresh list on every call, so the cost grows with both board size and unit
        // count.
        foreach (ShrineUnitInterface unit in getAllAliveUnits())
        {
            if (unit.shrineUnitData.tileId == fieldPointId)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// returns the list of field points that can attack a given field point
    /// </summary>
    /// <param name="targetFieldPointId"></param>
    /// <param name="isGun"></param>
    /// <returns></returns>
    public HashSet<int> getAttackablePosList(int targetFieldPointId, bool isGun)
    {
        // Scans a 5x5 box, which covers the largest reach of 2.
        ShrineMapTile mapTile = getTile(targetFieldPointId);
        HashSet<int> res = new HashSet<int>();
        // Each candidate id is measured by getSpacesAway from its real grid position, so only
        // tiles at the allowed distance are kept.
        for (int j = mapTile.gridY - 2; j <= mapTile.gridY + 2; j += 1)
        {
            for (int i = mapTile.gridX - 2; i <= mapTile.gridX + 2; i += 1)
            {
                // The same id formula as getTile, in reverse.
                int index = j + (i * maxMapY) + 1;
                if (!isWithinMap(index)) { continue; };
                if (isGun)
                {
                    if (getSpacesAway(index, targetFieldPointId) <= 2)
                    {
                        res.Add(index);
                    }
                }
                else
                {
                    if (getSpacesAway(index, targetFieldPointId) == 1)
                    {
                        res.Add(index);
                    }
                }
            }
        }
        return res;
    }

    /// <summary>
    /// returns list of opposite side unit with distance from unit smaller than param spaces
    /// </summary>
    public List<ShrineUnitInterface> getNearByUnitsOppSide(ShrineUnitInterface unit, int spaces)
    {
        // Living opposing units within Manhattan distance spaces of the unit.
        List<ShrineUnitInterface> res = new List<ShrineUnitInterface>();
        ShrineMapTile mapTile = getTile(unit.shrineUnitData.tileId);
		foreach (ShrineUnitInterface tmpUnit in getAllAliveUnits())
		{
			// Same-side units are skipped first, so the self check below never matches.
			if (unit.shrineUnitData.isFriendly == tmpUnit.shrineUnitData.isFriendly) { continue; }
			if (tmpUnit.Equals(unit)) { continue; }
			ShrineMapTile tmpMapTile = getTile(tmpUnit.shrineUnitData.tileId);
			if (mapTile != null && tmpMapTile != null)
			{
				int difference = Math.Abs(mapTile.gridX - tmpMapTile.gridX);
				difference += Math.Abs(mapTile.gridY - tmpMapTile.gridY);
				if (difference <= spaces)
				{
					res.Add(tmpUnit);
				}
			}
		}
		return res;
    }

    /// <summary>
    /// gets the map tiles around the 2 points
    /// </summary>
    /// <param name="activePoint">attacker point (can be null)</param>
    /// <param name="targetPoint">target point (can be null)</param>
    /// <returns></returns>
    public List<ShrineMapTile> getBattleMapTiles(ShrineMapTile activePoint, ShrineMapTile targetPoint)
    {
        // Gathers the tiles around a fight: a diamond of radius 3 around activePoint, and a
        // diamond of radius 2 around targetPoint when an enemy stands there. Centres are excluded,
        // and a tile covered by both diamonds appears twice.
        List<ShrineMapTile> tileList = new List<ShrineMapTile>();
        for (int x = -3; x <= 3; x++)
        {
            for (int y = -3; y <= 3; y++)
            {
                if (x == 0 && y == 0) { continue; }
                int distance = Math.Abs(x) + Math.Abs(y);
                // Off-map coordinates are skipped when getShrineMapTileByGrid returns null.
                if (activePoint != null && distance <= 3)
                {
                    ShrineMapTile tile = mapData.getShrineMapTileByGrid(activePoint.gridX + x, activePoint.gridY + y);
                    if (tile != null)
                    {
                        tileList.Add(tile);
                    }
                }
                // The target diamond is added only for an enemy-held tile different from
                // activePoint, and activePoint itself is kept out of it.
                if (targetPoint != null && targetPoint != activePoint &&
                    targetPoint.unit != null && !((ShrineUnitInterface)targetPoint.unit).shrineUnitData.isFriendly && distance <= 2)
                {
                    ShrineMapTile tile = mapData.getShrineMapTileByGrid(targetPoint.gridX + x, targetPoint.gridY + y);
                    if (tile != null && tile != activePoint)
                    {
                        tileList.Add(tile);
                    }
                }
            }

        }
        return tileList;
    }

    /// <summary>
    /// returns the battle units around
    /// </summary>
    /// <param name="originFieldPointId"></param>
    /// <param name="friendly">can either get friendly or enemy, not both</param>
    /// <returns></returns>
    public List<ShrineUnitInterface> getBattleUnits(int originFieldPointId, bool friendly)
    {
        // Returns the living unit at the origin tile, whichever side it is on, plus living units
        // of the requested side nearby: friendly units within 3 steps, enemies within 2. These
        // radii match the diamonds drawn by getBattleMapTiles.
        List<ShrineUnitInterface> res = new List<ShrineUnitInterface>();
        ShrineMapTile mapTile = getTile(originFieldPointId);
        // getTile returns null only if the map controller returns null for those coordinates.
        if (mapTile == null) { return null; }
        foreach (ShrineUnitInterface tmpUnit in getAllAliveUnits())
        {
            // The unit on the origin tile is included whichever side is requested.
            if (tmpUnit.shrineUnitData.tileId == originFieldPointId)
            {
                res.Add(tmpUnit); continue;
            }

            ShrineMapTile tmpMapTile = getTile(tmpUnit.shrineUnitData.tileId);
            if (tmpMapTile != null && tmpUnit.shrineUnitData.isFriendly == friendly)
            {
                // Friendly units are gathered from a wider radius than enemies.
                int range = friendly ? 3 : 2;
                int difference = Math.Abs(tmpMapTile.gridX - mapTile.gridX);
                difference += Math.Abs(tmpMapTile.gridY - mapTile.gridY);
                if (difference <= range)
                {
                    res.Add(tmpUnit);
                }
            }
        }
        return res;
    }

    /// <summary>
    /// returns list of same side unit with distance from unit smaller than param spaces
    /// </summary>
    /// <param name="unit">The unit getting checked</param>
    /// <param name="spaces">range of neighbour</param>
    /// <returns></returns>
    public List<ShrineUnitInterface> getNearByUnitsSameSide(ShrineUnitInterface unit, int spaces)
    {
        List<ShrineUnitInterface> res = new List<ShrineUnitInterface>();
        ShrineMapTile mapTile = getTile(unit.shrineUnitData.tileId);
        foreach (ShrineUnitInterface tmpUnit in getAllAliveUnits())
        {
            if (unit.shrineUnitData.isFriendly != tmpUnit.shrineUnitData.isFriendly) { continue; }
            if (tmpUnit.Equals(unit)) { continue; }
            ShrineMapTile tmpMapTile = getTile(tmpUnit.shrineUnitData.tileId);
            if (mapTile != null && tmpMapTile != null)
            {
                int difference = Math.Abs(mapTile.gridX - tmpMapTile.gridX);
                difference += Math.Abs(mapTile.gridY - tmpMapTile.gridY);
                if (difference <= spaces)
                {
                    res.Add(tmpUnit);
                }
            }
        }
        return res;
    }

    /// <summary>
    /// determines if the points are within an area
    /// </summary>
    /// <param name="targetTile"></param>
    /// <param name="tile"></param>
    /// <param name="spaces"></param>
    /// <returns></returns>
    public bool isWithinArea(ShrineMapTile targetTile, ShrineMapTile tile, int spaces)
	{
		// Manhattan distance test, inclusive: spaces 0 matches only the same tile.
		int gridX = Math.Abs(tile.gridX - targetTile.gridX);
		int gridY = Math.Abs(tile.gridY - targetTile.gridY);
		return gridX + gridY <= spaces;
    }

    /// <summary>
    /// Turns a comma-separated reward string into name and count pairs. Each entry is split on '_',
    /// with field 0 as the name and field 1 as the count.
    /// </summary>
    public static List<KeyValuePair<string, int>> GetDropRewardsFromString(string rewardString)
    {
        List<KeyValuePair<string,int>> ret = new List<KeyValuePair<string, int>>();
        // An empty string gives an empty list without calling the split helpers.
        if(rewardString.Length > 0)
        {
            string[] s = rewardString.SplitCsv(',');
            foreach (string val in s)
            {
                string dropName = val.SplitName(0, '_');
                int dropCount = val.SplitNameInt(1, '_');
                ret.Add(new KeyValuePair<string, int>(dropName, dropCount));
            }
        }
        return ret;
    }

	/// <summary>
	/// Slides the map holder to the given x and y over one second; z is always set to 0.
	/// </summary>
	public void MoveShrineBattleMap(Vector3 newPos)
	{
		mapData.mapHolder.transform.DOLocalMove(new Vector3(newPos.x,newPos.y,0.0f), 1).SetEase(Ease.OutCubic);
	}

    /// <summary>
    /// Plays the flash that flies from the middle of the screen to the treasure icon, then presses
    /// Cancel on the battle result. Holds the popup lock while it plays; with nothing to show, it
    /// only releases the lock.
    /// </summary>
    public void PlayDropSequence()
    {
        // Nothing to show, so the lock is simply released.
        if(newestDrops == null || newestDrops.Length <= 0)
        {
            isPopUpOpen = false;
            return;
        }
		// The flash is reset to a fixed start position and full scale before each run.
		dropFlash.rectTransform.anchoredPosition = new Vector2(-257, -6);
		dropFlash.rectTransform.localScale = Vector3.one;
        isPopUpOpen = true;
        playingDrop = true;
        // The sequence runs 0.2 s fade-in, 0.5 s hold, 1 s flight with shrink, 0.5 s, 0.5 s
        // fade-out and a 1 s wait, about 3.7 s in total.
        Sequence seq = DOTween.Sequence();
        seq.Append(dropFlash.DOFade(1f,0.2f));
        seq.AppendInterval(0.5f);
        seq.Append(dropFlash.rectTransform.DOPath(new Vector3[] { new Vector3(0f, -2.5f), GameObject.Find("icon_treasure").transform.position }, 1f, PathType.CatmullRom));
        seq.Join(dropFlash.rectTransform.DOScale(new Vector3(0.3f, 0.3f, 1f), 1f));
        seq.Append(dropFlash.DOFade(1f, 0.5f));
        seq.Append(dropFlash.DOFade(0f, 0.5f));
        // Cancel is pressed on the result screen, which closes the drop display there.
        seq.AppendInterval(1.0f).OnComplete(()=>
        {
            BattleResult.Instance.OnPushButton("Cancel");
            return;
        });
        // Cleared right away, so calling this again before the sequence ends only releases the
        // lock.
        newestDrops = null;
    }

    /// <summary>
    /// Queues the scout popup. isScoutWaiting makes isPopUpOpen report true at once, so the battle
    /// waits for the scout even before it is shown.
    /// </summary>
    public void ScoutPopUp(int shrineNpcId)
    {
        isScoutWaiting = true;
        StartCoroutine(ShowScout(shrineNpcId));
    }

    /// <summary>
    /// Waits on the private flag, because isPopUpOpen itself includes isScoutWaiting. It then takes
    /// the real lock, plays a two-second intro and spawns the scout window with the dungeon and
    /// stage numbers.
    /// </summary>
    private IEnumerator ShowScout(int shrineNpcId)
    {
        // Waiting on isPopUpOpen here would never end, since isScoutWaiting is still true.
        yield return new WaitWhile(() => _isPopUpOpen);
        isPopUpOpen = true;
        isScoutWaiting = false;
        // The real lock is taken before the queued flag is cleared, so isPopUpOpen never drops to
        // false in between.
        yield return new WaitForSeconds(0.5f);
        SoundManager.Instance.PlaySE(SE_ID.Shrine_StartBattle);
        preScout.SetActive(true);
        preScout.BroadcastMessage("restartAnime", SendMessageOptions.DontRequireReceiver);
        yield return new WaitForSeconds(2f);
        preScout.SetActive(false);
        Scout scout = Instantiate(masterScout);
        // The lock taken above stays set here; the scout window takes over the popup.
        scout.Init(shrineNpcId, nDungeonId, nStageNum);
    }

    /// <summary>
    /// Clears the singleton when the scene object is destroyed, so a later scene sets its own.
    /// </summary>
    protected override void OnDestroyCalled()
    {
		base.OnDestroyCalled();
		__Instance = null;
	}
}
