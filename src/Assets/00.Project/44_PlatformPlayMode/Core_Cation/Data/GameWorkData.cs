/*
 * Holds game-wide working state in one lazily created instance: the chosen event type and request
 * detail id, client start counters, a button lock flag, training inputs and results, gacha data,
 * and the player, info and deck data for the wrestle and war modes. Instance calls CreateInstance
 * on every access, so the first read builds the object and later reads return the same one. The
 * chosenEventType setter and the chosenRequestDetailId getter work together: choosing MOCK clears
 * the stored detail id, and the getter reports 0 while WRESTLE or MOCK is chosen.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 共通
/// </summary>
public class GameWorkData
{
	private static GameWorkData __Instance = null;
	public static GameWorkData Instance
	{
		get
		{
			CreateInstance();
			return __Instance;
		}
	}

	/// <summary>
	/// Private, so CreateInstance is the only way to build it. Fields not set here keep their
	/// initializer or default values; for example nClientCountStartedWar stays 0 and
	/// warOpponentList gets three null slots.
	/// </summary>
	private GameWorkData()
	{
		isLoginBonus = false;
		specialRule = new SpecialRule();

		nClientCountStarted = 0;
		nClientCountStartedWrestle = 0;

		// ボタンの有効無効
		bAllButtonDisable = false;

		// lottery gacha.
		dataLotteryGacha = new LotteryGachaParentData();

		// 鍛錬情報
		cationTrainingWorkData = null;
		targetCardUniqueId = 0;
		listTrainingMaterialCardUniqueId = new List<UInt32>();
	}

	public SpecialRule specialRule { get; private set; }

	public string maintenanceStart = string.Empty;
	public string maintenanceEnd = string.Empty;

	// lottery gacha.
	public LotteryGachaParentData dataLotteryGacha { get; set; }

	/// <summary>
	/// Rule switches held in specialRule. The constructor calls Init, which calls Clear, so
	/// isDisable_Slide starts false, and Clear can reset it again later.
	/// </summary>
	public class SpecialRule
	{
		public bool isDisable_Slide;

		public SpecialRule()
		{
			Init();
		}

		public void Init()
		{
			Clear();
		}

		public void Clear()
		{
			isDisable_Slide = false;
		}
	}

	// 鍛錬情報
	public class CationTrainingWorkData
	{
		public enum Type
		{
			Training,	// 強化練
		}
		public enum Result
		{
			None,			// 未実施
			Fail,			// 失敗
			Success,		// 成功
			GreatSuccess,	// 成功（大）
			SuperGreatSuccess	// 成功（超大）
		}

		// 強化練=強化先カード
		public CardData cardTraining;
		// 素札
		public TrainingMaterial[] materialCard;
		public CationTrainingWorkData.Result result;
		public CationTrainingWorkData.Type type;
		// 鍛錬前
		public int nBeforeLevel;
		public int nExp;
		// 鍛錬後
		public int nAfterLevel;
		public int nNextLvExp;
		public int nAfterAtk;
		public int nAfterDef;
		public int nAfterSpd;
		public int nAfterVir;
		public int nAfterStg;
	}

	/// <summary>
	/// Builds the instance and runs InitInstance only when none exists yet. Later calls find
	/// __Instance set and return without doing anything.
	/// </summary>
	public static void CreateInstance()
	{
		if (__Instance == null)
		{
			__Instance = new GameWorkData();
			__Instance.InitInstance();
		}
	}

	/// <summary>
	/// Runs once, right after construction, from CreateInstance.
	/// </summary>
	public void InitInstance()
	{

	}

	/// <summary>
	/// Each of these flags compares chosenEventType with a single CationEventType value, so at most
	/// one of them is true at a time.
	/// </summary>
	public bool isDaimyo { get { return chosenEventType == CationEventType.DAIMYO; } }
	public bool isNonDaimyo { get { return chosenEventType == CationEventType.NONDAIMYO; } }
	public bool isMock { get { return chosenEventType == CationEventType.MOCK; } }
	public bool isWrestle { get { return chosenEventType == CationEventType.WRESTLE; } }
	public bool isWar { get { return chosenEventType == CationEventType.WAR; } }
	public CationEventType chosenEventType
	{
		get
		{
			return __chosenEventType;
		}
		set
		{
			__chosenEventType = value;
			// Choosing MOCK zeroes the stored id. A later switch to DAIMYO, for example, then
			// reads 0 instead of an id stored before MOCK.
			if (__chosenEventType == CationEventType.MOCK)
			{
				chosenRequestDetailId = 0;
			}
		}
	}
	private CationEventType __chosenEventType;
	public int chosenRequestDetailId
	{
		get
		{
			// Reports 0 under WRESTLE or MOCK but keeps the stored value under WRESTLE. Example:
			// set 5, choose WRESTLE and it reads 0; then choose WAR and it reads 5 again.
			return isWrestle || isMock ? 0 : __chosenRequestDetailId;
		}
		set
		{
			__chosenRequestDetailId = value;
		}
	}
	private int __chosenRequestDetailId;

	public bool isLoginBonus;

	public int nClientCountStarted;
	public int nClientCountStartedWrestle;
	public int nClientCountStartedWar;

	public bool bAllButtonDisable;

	public CardList.Mode	cardSelectMode;

	public CationTrainingWorkData cationTrainingWorkData;
	public List<UInt32> listTrainingMaterialCardUniqueId = new List<UInt32>();	// 鍛錬素材UniqueId配列
	public List<int> listTrainingMaterialTrainerId = new List<int>();	// 鍛錬素材UniqueId配列
	public UInt32 targetCardUniqueId;					// 育成カードUniqueId
	public UInt32 skillUpTrainerCardUniqueId;			// スキル継承の継承カードUniqueId
	public int targetSkillUpTransferId;					// 育成カードTransferId
	public int trainerSkillTransferId;					// 育成カードTransferId
	public UInt32 levelUpCardUniqueId;
	public CationGameController.GameScene levelUpAfterScene;
	public CationGameController.GameScene prevScene;
	
	// 狩りMOCKからの、タイトル_最初の画面へ遷移するか？
	public bool isStartMockFirstView;

	// 決戦
	public WrestlePlayerData	wrestlePlayer = new WrestlePlayerData();
	public WrestleInfoData		wrestleInfo = new WrestleInfoData();
	public WrestleDeckData		wrestleDeck = new WrestleDeckData();

	// 国盗り
	public WarPlayerData	warPlayer = new WarPlayerData();
	public WarInfoData		warInfo = new WarInfoData();
	public int				warChangePhase = 0;	// 相手変更回数
	public WarPlayerDeckData warPlayerDeck = new WarPlayerDeckData();
	/// <summary>
	/// Three slots that start null; each must be assigned before it is read.
	/// </summary>
	public WarOpponentData[] warOpponentList = new WarOpponentData[3];

	// 国盗り報酬
	public WarRewardData		warRewardData;
	/// <summary>
	/// warRewardData and this array start null and have to be assigned before use.
	/// </summary>
	public WarPhaseRewardData[]	warPhaseRewards;

	public bool					isLanguageChanged = false;
}
