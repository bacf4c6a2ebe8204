public static partial class GameDefine
{
	/// <summary>
	/// Shared game constants (point-to-pixel scale, training, food and tutorial limits) plus
	/// helpers that turn points into screen fractions from the camera's current size and build
	/// localization keys for reward names. fPoint2Pixel and fPixel2Point are reciprocals, 100 and
	/// 0.01, so a point is one hundredth of a screen pixel count in the conversions below.
	/// </summary>
	public const float	fPoint2Pixel		= 100.0f;
	public const float	fPixel2Point		= 0.01f;
	
	public const int SEARCH_USE_FRIEND_POINT				= 100;
	public const int MAX_CONSUMABLE_HISTORY					= 10;
	public const int MAX_CATION_TRAINING_MATERIAL			= 20;		// 鍛錬の幻の数
	public const int MAX_CATION_TRAINING_LEVEL				= 20;		// 鍛錬により最大レベル値
	public const int MAX_CATION_TRAIN_LEVEL_LIMIT			= 100;		// 鍛錬可能な武将のレベル上限
	public const int MAX_CATION_TRAINER_TYPE				= 25;		// 鍛錬モードの種別
	public const int MAX_CATION_SKILLUP_MATERIAL			= 10;
	public const int MAX_CATION_DELETE_CARD					= 20;
	
	public const int MAX_CATION_SKILL_LEVEL					= 5;

	public const int FOOD_RECOVER_TIME						= 360; // 6分
	public const int FOOD_SMALL_TICKET_RECOVER_AMOUNT		= 10;
	public const int FOOD_MED_TICKET_RECOVER_AMOUNT			= 20;
	public const int FOOD_LARGE_TICKET_RECOVER_AMOUNT		= 30;

	public const int TUTORIAL_LOTTERY_DRAW_NUM				= 3;
	public const int TUTORIAL_DUNGEON_STAGE_NUM				= 2;
	public const int TUTORIAL_DUNGEON_STAGE_TOTAL_TURNS		= 10;
	public const int TUTORIAL_DUNGEON_ID					= 31;
	public const int TUTORIAL_EVENT_ID						= 7;

	public const int DAIMYO_REQUEST_START_DAIMYO_ID			= 7;

	public static float fPointX2ScreenX
	{
		get
		{
			// Equals 100 / wxScreen, read from the camera singleton on every access so it follows
			// the current width; for example a width of 800 gives 0.125, and a width of zero gives
			// float infinity.
			return (1.0f / (CameraMain.Instance.wxScreen * fPixel2Point));
		}
	}

	public static float fPointY2ScreenY
	{
		get
		{
			return (1.0f / (CameraMain.Instance.wyScreen * fPixel2Point));
		}
	}

	public static string GetRewardNameLabel(RewardTypeEnum type, int id)
	{
		switch (type)
		{
		case RewardTypeEnum.ITEM:
		case RewardTypeEnum.PROP:
		case RewardTypeEnum.TRAINER:
		case RewardTypeEnum.LIMIT_BREAK_TRAINER:
		case RewardTypeEnum.REFINE_TRAINER:
		case RewardTypeEnum.TRAINER_RANDOM:
		case RewardTypeEnum.PROP_MULTIPLE:
			// ToString("00") pads to at least two digits: a type whose value is 3 with id 5 gives
			// "MSG_GENERAL_REWARD_NAME_03_05", while id 123 stays "123".
			return string.Format("MSG_GENERAL_REWARD_NAME_{0}_{1}", ((int)type).ToString("00"), id.ToString("00"));
		case RewardTypeEnum.CARD:
			return "MSG_BUSHO_CATNAME_" + id.ToString();
		case RewardTypeEnum.BACKGROUND_AVATAR:
			return "MSG_VILLAGE_AVATAR_BG";
		case RewardTypeEnum.VILLAGE_AVATAR:
			return "MSG_VILLAGE_AVATAR_FACILITY";
		default:
			// Types not listed above ignore id and get a key built from the type number alone.
			return string.Format("MSG_GENERAL_REWARD_NAME_{0}", ((int)type).ToString("00"));
		}
	}

	/// <summary>
	/// A single shared plain object, usable where a non-null value that compares only by reference
	/// is needed.
	/// </summary>
	public static object nullObject = new object();
}
