/// <summary>
/// Holds game-wide constants for battle, deck, village and war code: size and count limits, replay
/// speed bounds, score bonuses, recovery times in seconds where named so, resource caps and short
/// string codes. Every member is const except the two coordinate offsets at the end, which are
/// static fields that any code can reassign at run time. SkillAcquireEnum follows with a table of
/// ten rows of three ints.
/// </summary>
public static class CommonDefine
{
	public const int MAX_CARD = 5;

	public const int MAX_BATTLE_REPORT = 100;
	public const int MAX_BATTLE_PARTICIPANTS = 10;
	public const int MAX_BATTLE_TURNS = 10;

	public const int MAX_BATTLE_MAP_WIDTH = 9;
	public const int MAX_BATTLE_MAP_HEIGHT = 9;

    public const float DUM_MOVE_SPEED = 0.15f;
    public const float DUM_ANIME_SPEED = 1.5f;
    public const float MIN_BATTLEREPLAY_SPEED = 1.0f;
    public const float MAX_BATTLEREPLAY_SPEED = 3.0f;

    /// <summary>
    /// DEFAULT_DATE_STRING is written with dashes and a space, so it does not follow the slash
    /// layout of DATE_STRING_FORMAT.
    /// </summary>
    public const string DEFAULT_DATE_STRING 	= "1970-01-01 00:00:00";
    public const string DATE_STRING_FORMAT 		= "yyyy/MM/dd HH:mm:ss";

	/// <summary>
	/// Each short code in this class differs from the others, including CHOSEN_DAIMYO_ID and
	/// CHOSEN_REQUEST_ID further down; a new code should not reuse an existing value.
	/// </summary>
	public const string CHOSEN_EVENT_ID				= "eid";
	public const string CHOSEN_EVENT_IS_QUEST 		= "eiq";
	public const string CHOSEN_EVENT_DUNGEON_ID 	= "edid";
	public const string CHOSEN_FRIEND_ID			= "fid";
	public const string CHOSEN_DECK_ID				= "did";
	public const string COUNTING_STAGE_NUM			= "csn";
	public const string CHOSEN_IS_DAIMYO			= "cir";
	public const string CHOSEN_REQUEST_DETAIL_ID	= "rdid";
	public const string CHECK_IS_BETWEEN_STAGES		= "csp";
	public const string CHECK_IS_BATTLE_POPUP		= "cpp";
	public const string CUMULATIVE_DUNGEON_SCORE	= "cds";
	public const string CUMULATIVE_DUNGEON_DROPS	= "cdd";

	public const int MOCK_UNLOCK_LEVEL = 15;
	public const string MANAGING_DECK_ID	= "mdid";
	public const string MANAGING_DECK_TAB	= "mdt";
	public const string PREVIOUS_SCENE		= "ps";
	public const string UNLOCK_VILLAGE_TREE	= "uvt";

    public const int MAX_DECK = 5;
    public const int MIN_CARD_IN_DECK = 2;
    public const int MAX_CARD_IN_DECK = 5;
	public const int MAX_FORMATION = 10;
	
    public const int MAX_JOINT_SKILL_IN_DECK = 5;

    public const float MAX_DECK_COST = 10.0f;
   	/// <summary>
   	/// MAX_DECK_COST_DATA is twice MAX_DECK_COST; nothing here ties the two, so changing one leaves
   	/// the other as it is.
   	/// </summary>
   	public const byte MAX_DECK_COST_DATA = 20;

    public const int MAX_SKILL = 3;
	public const int MAX_STAGE_PARTICIPANT = 6;
    public const int MAX_SKILL_LEVEL_BY_TRAINING = 3;

    public const int PROPERTY_COUNT = 5;
    public const int MILITARY_COUNT = 3;
	public const int COST_COUNT	= 6;
	public const int RANK_COUNT	= 7;
    public const int JOB_COUNT = 10;
    
    public const float WINSCORE = 20f;
    public const float TURNBONUS = 2f;
	public const float ENEMYDEFEATBONUS = 1f;

    public const int MAX_DAIMYO_INDEX = 16;

    public const string CHOSEN_DAIMYO_ID = "cdid";
    public const string CHOSEN_REQUEST_ID = "crid";
    public const int SHINAN_IRAI_REQUEST_ID = 28;

    public const int VILLAGE_WIDTH = 12;
    public const int VILLAGE_HEIGHT = 14;
    public const int RECOVER_RATE_MULTIPLIER = 100;

    public const int MAX_BUILDER = 5;

    public const int VILLAGE_UNLOCK_LEVEL = 7;
    /// <summary>
    /// Both resource caps fit in an int; MAX_RESOURCE is one hundred times MAX_PROP_RESOURCE plus
    /// 99.
    /// </summary>
    public const int MAX_RESOURCE = 9999999;
    public const int MAX_PROP_RESOURCE = 99999;
    public const int STEW_RECOVER_TIME = 600;
	public const int MAX_FEVER_GAUGE = 20;
	/// <summary>
	/// MAX_STEW and MAX_RICEBALL are short rather than int, so assigning them to an int needs no
	/// cast but the reverse does.
	/// </summary>
	public const short MAX_STEW = 20;
	public const string LAST_WRESTLE_VIEWED = "lwv";
	public const byte MAX_POWERUP_GRADE = 13;

	// 戦の部分
	public const int RICEBALL_RECOVER_TIME = 1800;
	public const short MAX_RICEBALL = 8;
	public const int WAR_FULLPOWER_RICEBALL	= 3;
	public const string LAST_WAR_VIEWED = "lwav";

	/// <summary>
	/// These two are static fields, not const, so they are not compile-time values and a write
	/// anywhere changes them for all readers.
	/// </summary>
	public static int REVISION_COORDINATE_X_VALUE_TO_BATTLE_FIELD = 2;
	public static int REVISION_COORDINATE_Y_VALUE_TO_BATTLE_FIELD = 6;
}

public static class SkillAcquireEnum
{
	/// <summary>
	/// Public static two-dimensional array of 10 rows by 3 columns, read as HIDDEN_SKILL[row,
	/// column]; both the reference and its elements can be overwritten by any code.
	/// </summary>
	public static int[,] HIDDEN_SKILL = {
		{ 1, 14, 99 },
		{ 4, 15, 99 },
		{ 8, 16, 99 },
		{ 12, 20, 99 },
		{ 1, 5, 11 },
		{ 3, 7, 14 },
		{ 6, 9, 15 },
		{ 8, 11, 16 },
		{ 10, 14, 18 },
		{ 12, 16, 20 },
	};
}
