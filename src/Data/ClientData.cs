/*
 * Holds two kinds of client-side game data, the player's own profile and one shop entry, each
 * derived from SavedBaseData and filled from a server payload by RecieveData. The player profile
 * also goes through RWInside with a DataRW, and builds an outgoing payload in CreateSendData. Its
 * food value is never stored as the current amount: the getter adds recovery based on seconds
 * elapsed since the last receipt, using the Unity clock and a start time kept in GameWorkData. The
 * shop entry keeps its payload fields read-only and turns its command code into a category, a
 * reward type and id, and localization label keys.
 */
using System;

/// <summary>
/// Player profile, copied field by field between this object, the DataRW passed to RWInside, and
/// the short-named NetworkData payload.
/// </summary>
public class SelfData : SavedBaseData
{
    /// <summary>
    /// Both start at 1 in the constructor and travel as p_sr and p_ur in the payload.
    /// </summary>
    public int protectKiwami;
    public int protectKirameki;
    // Player info
    // プレイヤーの名前
    public string name { get; set; }

    // レベル
    public int nLevel
    {
        get; set;
    }

    /// <summary>
    /// Raw food count as last set; readers go through nFood, which adds time-based recovery on top
    /// of this value.
    /// </summary>
    private int __nFood;

    // 最大レベル
    public int nMaxLevel;

    public bool isLoginGetData;

    // 経験値
    public int nExp
    {
        get; set;
    }

    // ヤリクリ券数
    public int nLotteryPoint { get; set; }

    // 所持銭(お金)
    public int nZeni { get; set; }

    // 所持小判
    public int nKoban { get; set; }

    // 小判有料
    public int nKobanPaid { get; set; }

    // 小判無料
    public int nKobanNonPaid { get; set; }

    // 武将枠数
    public int nCardLimit { get; set; }

    // 所属部屋の武将枠数
    public int nFriendLimit { get; set; }

    // 火のヒント枚数
    public int nPropFire { get; set; }

    // 地のヒント枚数
    public int nPropEarth { get; set; }

    // 風のヒント枚数
    public int nPropWind { get; set; }

    // 水のヒント枚数
    public int nPropWater { get; set; }

    // 天のヒント枚数
    public int nPropSky { get; set; }

    // おいしい
    public int nFood
    {
        // Recomputed on every read, so two reads some seconds apart can differ even when nothing
        // was set in between.
        get
        {
            // 現在のフードレベルを取得して返す
            return GetNowFood();
        }
        set
        {
            // Stored as given, with no clamp to nMaxFood; the cap is applied only when reading.
            __nFood = value;
        }
    }

    // フード最大値
    public int nMaxFood { get; set; }

    // フード自動回復量
    public int nAutoRecoverFood { get; set; }

    // フード自動回復開始時点の経過時間(GameWorkData.nClientCountStartedを基準とする)
    public int nFoodRecoverStarted { get; set; }

    public short nTutorialId { get; set; }
    public byte nTutorialState { get; set; }
    public int[] nTutorialFlag { get; set; }
    public int[] nLimitedTutorialFlag { get; set; }

    public int nFollowLimit { get; set; }
    public int nFollowerLimit { get; set; }

    public int nTutorial { get; set; }

    public uint uHelperId { get; set; }
    public uint uHelperDataId { get; set; }

    /// <summary>
    /// Bit field of screens already seen; hasFinishFirstView tests one bit per TutorialFirstView
    /// value.
    /// </summary>
    public uint uFirstViewFlag { get; set; }


    /// <summary>
    /// Level starts at 1 and the level cap at 100, matching the mlv default in NetworkData; every
    /// other counter starts at zero.
    /// </summary>
    public SelfData()
    {
        protectKiwami = 1;
        protectKirameki = 1;
        // Player info
        name = "Player";

        nLevel = 1;
        nMaxLevel = 100;

        nExp = 0;
        nLotteryPoint = 0;
        nZeni = 0;
        nKoban = 0;
        nKobanPaid = 0;
        nKobanNonPaid = 0;
        nCardLimit = 0;
        nFriendLimit = 0;
        nPropFire = 0;
        nPropEarth = 0;
        nPropWind = 0;
        nPropWater = 0;
        nPropSky = 0;
        // Goes through the setter, so this zeroes the raw backing field.
        nFood = 0;
        nMaxFood = 0;
        nAutoRecoverFood = 0;
        nFoodRecoverStarted = 0;

        nTutorial = 0;

        uHelperId = 0;
        uHelperDataId = 0;

        // 初めて見る画面
        uFirstViewFlag = 0;

        nFollowLimit = 0;
        nFollowerLimit = 0;
    }

    /// <summary>
    /// One call sequence passes each current value to DataRW and keeps the returned one, so the
    /// order of these calls sets the layout, and moving or inserting a line changes it for all data
    /// that passes through here.
    /// </summary>
    protected override SavedBaseData RWInside(DataRW data, System.Object param)
    {
        protectKiwami = data.RW_MSU(protectKiwami);
        protectKirameki = data.RW_MSU(protectKirameki);

        nLevel = data.RW_MSU(nLevel);
        nMaxLevel = data.RW_MSU(nMaxLevel);
        nExp = data.RW_MSU(nExp);
        name = data.RW(name);
        nLotteryPoint = data.RW_MSU(nLotteryPoint);
        nZeni = data.RW_MSU(nZeni);
        nKoban = data.RW_MSU(nKoban);
        nKobanPaid = data.RW_MSU(nKobanPaid);
        nKobanNonPaid = data.RW_MSU(nKobanNonPaid);

        nCardLimit = data.RW_MSU(nCardLimit);
        nFriendLimit = data.RW_MSU(nFriendLimit);

        nPropFire = data.RW_MSU(nPropFire);
        nPropEarth = data.RW_MSU(nPropEarth);
        nPropWind = data.RW_MSU(nPropWind);
        nPropWater = data.RW_MSU(nPropWater);
        nPropSky = data.RW_MSU(nPropSky);

        // The value handed over comes from the nFood getter, so it already includes time-based
        // recovery; the setter then stores the returned value as the raw count.
        nFood = data.RW_MSU(nFood);
        nMaxFood = data.RW_MSU(nMaxFood);
        nAutoRecoverFood = data.RW_MSU(nAutoRecoverFood);
        nFoodRecoverStarted = data.RW_MSU(nFoodRecoverStarted);

        nTutorial = data.RW_MSU(nTutorial);

        // The unsigned fields use the RW_MS overload, the signed ones RW_MSU.
        uHelperId = data.RW_MS(uHelperId);
        uHelperDataId = data.RW_MS(uHelperDataId);

        uFirstViewFlag = data.RW_MS(uFirstViewFlag);

        nFollowLimit = data.RW_MSU(nFollowLimit);
        nFollowerLimit = data.RW_MSU(nFollowerLimit);

        return this;
    }

    /// <summary>
    /// The payload is cast with as, so a payload of any other type yields null and the first field
    /// read throws.
    /// </summary>
    public override SavedBaseData RecieveData(NetworkData_Base _data)
    {
        NetworkData data = _data as NetworkData;

        protectKiwami = data.p_sr;
        protectKirameki = data.p_ur;
        // Player info
        nLevel = data.lv;
        nMaxLevel = data.mlv;
        nExp = data.ex;
        name = data.nm;

        nLotteryPoint = data.lp;
        nZeni = data.zn;

        nKoban = data.kb;
        nKobanPaid = data.kbp;
        nKobanNonPaid = data.kbnp;

        nCardLimit = data.cdl;
        nFriendLimit = data.frl;

        nFollowLimit = data.fol;
        nFollowerLimit = data.frl;

        nPropFire = data.pf;
        nPropEarth = data.pe;
        nPropWind = data.pwi;
        nPropWater = data.pwa;
        nPropSky = data.ps;

        // Stores the server's raw food count; recovery since frs is added later by the getter.
        nFood = data.fo;
        nMaxFood = data.fm;
        nAutoRecoverFood = data.arf;
        nFoodRecoverStarted = data.frs;

        nTutorial = data.ppt;

        uHelperId = data.hid;
        uHelperDataId = data.hdid;

        uFirstViewFlag = data.tut_f;

        // おいしい回復用にクライアント時間を保存
        GameWorkData.Instance.nClientCountStarted = (int)UnityEngine.Time.time;

        // 通信終了
        return this;
    }

    /// <summary>
    /// Builds a fresh payload from the current fields; nFriendLimit has no slot of its own here,
    /// and frl carries nFollowerLimit.
    /// </summary>
    public override SavedBaseData.NetworkData_Base CreateSendData()
    {
        // fo is read through the nFood getter, so the recovered, capped amount is sent rather than
        // the raw field.
        return new NetworkData
        {
            p_sr = protectKiwami,
            p_ur = protectKirameki,
            lv = nLevel,
            mlv = nMaxLevel,
            ex = nExp,
            nm = name,
            lp = nLotteryPoint,
            zn = nZeni,
            kb = nKoban,
            kbp = nKobanPaid,
            kbnp = nKobanNonPaid,
            cdl = nCardLimit,
            frl = nFollowerLimit,
            fol = nFollowLimit,
            pf = nPropFire,
            pe = nPropEarth,
            pwi = nPropWind,
            pwa = nPropWater,
            ps = nPropSky,
            fo = nFood,
            fm = nMaxFood,
            arf = nAutoRecoverFood,
            frs = nFoodRecoverStarted,
            ppt = nTutorial,
            hid = uHelperId,
            hdid = uHelperDataId,
            tut_f = uFirstViewFlag
        };
    }

    // 現在のフード数を計算取得する関数
    public int GetNowFood()
    {
        // 現在のフード数を取得し
        int nAns = __nFood;

        // フードが最大値に達していない場合は
        if (nAns < nMaxFood)
        {
            // フード回復開始時点からの経過時間を360で割った回数分、
            // 自動回復量をフード数に加算する。
            nAns += ((nFoodRecoverStarted + (int)UnityEngine.Time.time - GameWorkData.Instance.nClientCountStarted) / 360) * nAutoRecoverFood;

            // 加算後、最大値を超えている場合は、
            // フードに最大値を代入
            if (nAns > nMaxFood)
            {
                // Example: raw 10, max 50, frs 100, receipt at clock 380, now 1000, rate 5 gives
                // (100+1000-380)/360 = 2 whole steps, so 10+10 = 20; a long wait that gives 70 is
                // cut to 50, and a raw value already at or above max is returned unchanged.
                nAns = nMaxFood;
            }
        }

        // フード数を返却
        return nAns;
    }

    // ヒント枚数情報を返す
    public int GetProperty(int id)
    {
        // Index 0 to 4 picks fire, earth, wind, water, sky in that order; any other index,
        // negative included, yields 0.
        switch (id)
        {

            case 0:
                return nPropFire;
            case 1:
                return nPropEarth;
            case 2:
                return nPropWind;
            case 3:
                return nPropWater;
            case 4:
                return nPropSky;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Reads the tutorial step from the global GameData player record, not from this instance, so
    /// it gives the same answer on any SelfData object.
    /// </summary>
    public TutorialState getTutorialState()
    {
        return (TutorialState)GameData.Instance.playerData.nTutorial;
    }

    /// <summary>
    /// True only for tutorial steps 6 and 7.
    /// </summary>
    public bool isInTutorialDungeon()
    {
        return GameData.Instance.playerData.nTutorial == 6 || GameData.Instance.playerData.nTutorial == 7;
    }

    /// <summary>
    /// Any step of 99 or above counts as finished.
    /// </summary>
    public bool isTutorialComplete()
    {
        return GameData.Instance.playerData.nTutorial >= 99;
    }

    /// <summary>
    /// Value n tests bit n-1: for n = 3 the mask is 1 &lt;&lt; 2 = 4, so the result is true only
    /// when that bit of uFirstViewFlag is set.
    /// </summary>
    public bool hasFinishFirstView(TutorialFirstView firstView)
    {
        return (uFirstViewFlag & (1 << ((int)firstView - 1))) > 0;
    }

    /// <summary>
    /// Wire shape of the profile; RecieveData reads these fields and CreateSendData fills them, by
    /// short name.
    /// </summary>
    public class NetworkData : SavedBaseData.NetworkData_Base
    {
        public int p_sr;
        public int p_ur;

        //Player info
        public string nm;// プレイヤーの名前
        public int lv;// レベル
        /// <summary>
        /// Defaults to 100 so a payload that never sets mlv still gives the same cap as a new
        /// SelfData.
        /// </summary>
        public int mlv = 100;// Player max level
        public int ex;// 経験値
        public int lp;// ヤリクリ券数
        public int zn;// 所持銭(お金)
        public int kb;// 所持小判
        public int kbp;// 小判有料
        public int kbnp;// 小判無料
        public int cdl;// 武将枠数
        public int fol;// Follow limit
        public int frl;// Follower limit
        public int pf;// 火のヒント枚数
        public int pe;// 地のヒント枚数
        public int pwi;// 風のヒント枚数
        public int pwa;// 水のヒント枚数
        public int ps;// 天のヒント枚数
        public int fo;// フード
        public int fm;// フード最大値
        public int arf;// フード自動回復量
        public int frs;// フード自動回復開始時点の経過時間(GameWorkData.nClientCountStartedを基準とする)
        public uint ld;

        public int bc;
        public int dbc;

        /// <summary>
        /// Tutorial step, copied to and from nTutorial, which the tutorial checks compare against
        /// 6, 7 and 99.
        /// </summary>
        public int ppt;// チュートリアル
		public uint hid;
        public uint hdid;
        /// <summary>
        /// First-view bit field, copied to and from uFirstViewFlag.
        /// </summary>
        public uint tut_f;
    }

}

/// <summary>
/// One purchasable shop entry; its fields are set only by RecieveData, and every lookup below
/// starts from the command code in nCid.
/// </summary>
public class ShopData : SavedBaseData
{
    /// <summary>
    /// Private setters keep these values as received; outside code can only read them.
    /// </summary>
    public int nCid { get; private set; }	//Commandコード(KobanCommandType)
    public int nCurc { get; private set; }	//販売通貨(KobanCurrencyType)
    public int nLim { get; private set; }
    public int nMax { get; private set; }
    public bool bDailyLimited { get; private set; }
    public bool bMaxReached { get; private set; }
    public int nNum { get; private set; }	//個数(画面に表示する個数)	(丸めは考慮しなくて良い
    public int nPrice { get; private set; }
    /// <summary>
    /// Kept as the text the server sent; nothing here parses them into dates.
    /// </summary>
    public string dStartDate { get; private set; }
    public string dEndDate { get; private set; }

    public ShopData() : base()
    {
        nCid = 0;
        nCurc = 0;
        nLim = 0;
        nMax = 0;
        bDailyLimited = false;
        bMaxReached = false;
        nNum = 0;
        nPrice = 0;
        dStartDate = string.Empty;
        dEndDate = string.Empty;
    }

    /// <summary>
    /// Same cast as in SelfData: a payload of another type gives null and the first read throws.
    /// </summary>
    public override SavedBaseData RecieveData(NetworkData_Base _data)
    {
        NetworkData data = _data as NetworkData;
        nCid = data.cid;
        nCurc = data.curc;
        nLim = data.lim;
        nMax = data.mx;
        // The byte flags become bools by testing above zero, so any nonzero byte means true.
        bDailyLimited = data.dly > 0;
        bMaxReached = data.mxr > 0;
        nNum = data.num;
        nPrice = data.pc;
        dStartDate = data.st;   //UTC yyyy/MM/dd hh:mm:ss
        dEndDate = data.ed;     //UTC yyyy/MM/dd hh:mm:ss

        return this;
    }

    public KobanCommandType getKobanCommandType()
    {
        // Plain cast with no range check; a code outside the enum still converts and then matches
        // no case in the mappings below.
        return (KobanCommandType)nCid;
    }

    public KobanCategoryType getCategoryType()
    {
        // Several codes share one category; codes not listed, including unknown ones, give NONE,
        // and the label methods then fall back to MSG_GENERAL_NONE.
        switch (getKobanCommandType())
        {
            case KobanCommandType.LOTTERY:
                return KobanCategoryType.LOTTERY;
            case KobanCommandType.DUNGEON_CONTINUE:
                return KobanCategoryType.DUNGEON_CONTINUE;
            case KobanCommandType.SKILL_LEVELUP:
                return KobanCategoryType.SKILL_LEVELUP;
            case KobanCommandType.SKILL_TEACH:
                return KobanCategoryType.SKILL_TEACH;
            case KobanCommandType.LIMIT_BREAK:
                return KobanCategoryType.LIMIT_BREAK;
            case KobanCommandType.INCREASE_CARD_LIMIT:
            case KobanCommandType.INCREASE_BUILD_CAT:
            case KobanCommandType.BUILDING_FIRE:
            case KobanCommandType.BUILDING_EARTH:
            case KobanCommandType.BUILDING_WIND:
            case KobanCommandType.BUILDING_WATER:
            case KobanCommandType.BUILDING_SKY:
            case KobanCommandType.BUILDING_ZENI:
            case KobanCommandType.BUILDING_NP:
                return KobanCategoryType.SHOP_EXPANSION;
            case KobanCommandType.SCOUT_FEED:
            case KobanCommandType.REFINE_TRAINER_UNCOMMON:
            case KobanCommandType.REFINE_TRAINER_RARE:
            case KobanCommandType.REFINE_TRAINER_SUPERRARE:
                return KobanCategoryType.SHOP_ITEM;
            case KobanCommandType.FINISH_BUILD:
                return KobanCategoryType.FINISH_BUILD;
            case KobanCommandType.RECOVER_FOOD:
                return KobanCategoryType.SHOP_RICE;
            case KobanCommandType.WRESTLE_STEW:
                return KobanCategoryType.WRESTLE;
            case KobanCommandType.WAR_RICEBALL:
                return KobanCategoryType.WAR;
        }
        return KobanCategoryType.NONE;
    }

    public RewardTypeEnum getRewardTypeEnum()
    {
        // Only the scout feed, the three refine trainers and the five elemental buildings have a
        // reward type; the zeni and NP buildings give NONE.
        switch (getKobanCommandType())
        {
            case KobanCommandType.SCOUT_FEED:
                return RewardTypeEnum.ITEM;
            case KobanCommandType.REFINE_TRAINER_UNCOMMON:
            case KobanCommandType.REFINE_TRAINER_RARE:
            case KobanCommandType.REFINE_TRAINER_SUPERRARE:
                return RewardTypeEnum.REFINE_TRAINER;
            case KobanCommandType.BUILDING_FIRE:
            case KobanCommandType.BUILDING_EARTH:
            case KobanCommandType.BUILDING_WIND:
            case KobanCommandType.BUILDING_WATER:
            case KobanCommandType.BUILDING_SKY:
                return RewardTypeEnum.VILLAGE_AVATAR;
        }
        return RewardTypeEnum.NONE;
    }

    public int getRewardTypeId()
    {
        // Read together with getRewardTypeEnum: the same number means different things per type,
        // e.g. 3 is SCOUT_FEED under ITEM but the super rare trainer under REFINE_TRAINER.
        switch (getKobanCommandType())
        {
            case KobanCommandType.SCOUT_FEED:
                return 3;
            case KobanCommandType.REFINE_TRAINER_UNCOMMON:
                return 1;
            case KobanCommandType.REFINE_TRAINER_RARE:
                return 2;
            case KobanCommandType.REFINE_TRAINER_SUPERRARE:
                return 3;
            case KobanCommandType.BUILDING_FIRE:
                return 3;
            case KobanCommandType.BUILDING_EARTH:
                return 4;
            case KobanCommandType.BUILDING_WIND:
                return 5;
            case KobanCommandType.BUILDING_WATER:
                return 6;
            case KobanCommandType.BUILDING_SKY:
                return 7;
        }
        return 0;
    }

    public string getShopItemNameLabel()
    {
        // Shop items take their label from a RewardItem built from the reward type and id above,
        // not from a fixed key.
        if (getCategoryType() == KobanCategoryType.SHOP_ITEM)
        {
            RewardItem item = new RewardItem(getRewardTypeEnum(), getRewardTypeId());
            return item.getRewardItemNameLabel();
        }
        else if (getCategoryType() == KobanCategoryType.SHOP_EXPANSION)
        {
            // Every command mapped to SHOP_EXPANSION has a case here; a code reaching this block
            // without one falls to the final return.
            switch (getKobanCommandType())
            {
                case KobanCommandType.INCREASE_CARD_LIMIT:
                    return "MSG_SHOP_EXPAND_BUSHO";
                case KobanCommandType.INCREASE_BUILD_CAT:
                    return "MSG_SHOP_EXPAND_BUILD_CAT";
                case KobanCommandType.BUILDING_FIRE:
                    return "MSG_SHOP_EXPAND_BUILDING_FIRE";	//アジト焔拡張
                case KobanCommandType.BUILDING_EARTH:
                    return "MSG_SHOP_EXPAND_BUILDING_EARTH";	//アジト嵐拡張
                case KobanCommandType.BUILDING_WIND:
                    return "MSG_SHOP_EXPAND_BUILDING_WIND";	//アジト力拡張
                case KobanCommandType.BUILDING_WATER:
                    return "MSG_SHOP_EXPAND_BUILDING_WATER";	//アジト厳拡張
                case KobanCommandType.BUILDING_SKY:
                    return "MSG_SHOP_EXPAND_BUILDING_SKY";	//アジト命拡張
                case KobanCommandType.BUILDING_ZENI:
                    return "MSG_SHOP_EXPAND_BUILDING_ZENI";	//アジト富貴拡張
                case KobanCommandType.BUILDING_NP:
                    return "MSG_SHOP_EXPAND_BUILDING_NP";	//アジト無敵拡張
            }
        }
        else if (getCategoryType() == KobanCategoryType.SHOP_RICE)
        {
            return "MSG_SHOP_RICE_USEKOBAN";
        }
        else if (getCategoryType() == KobanCategoryType.WRESTLE)
        {
            return "MSG_SHOP_STEW_USEKOBAN";
        }
        else if (getCategoryType() == KobanCategoryType.WAR)
        {
            return "MSG_SHOP_RICEBALL_USEKOBAN";
        }
        // Reached for NONE, LOTTERY, DUNGEON_CONTINUE, skill, limit break and finish build
        // categories, which have no shop label.
        return "MSG_GENERAL_NONE";
    }

    public string getShopItemDescriptionLabel()
    {
        // Same category branches as getShopItemNameLabel, returning the description key for each
        // instead of the name key.
        if (getCategoryType() == KobanCategoryType.SHOP_ITEM)
        {
            RewardItem item = new RewardItem(getRewardTypeEnum(), getRewardTypeId());
            return item.getRewardItemDescriptionLabel();
        }
        else if (getCategoryType() == KobanCategoryType.SHOP_EXPANSION)
        {
            switch (getKobanCommandType())
            {
                case KobanCommandType.INCREASE_CARD_LIMIT:
                    return "MSG_SHOP_DIALOGBODY_EXPAND_BUSHO";
                case KobanCommandType.INCREASE_BUILD_CAT:
                    return "MSG_SHOP_DIALOGBODY_EXPAND_BUILD_CAT";
                case KobanCommandType.BUILDING_FIRE:
                    return "MSG_SHOP_DIALOGBODY_EXPAND_BUILDING_FIRE";	//アジト焔拡張
                case KobanCommandType.BUILDING_EARTH:
                    return "MSG_SHOP_DIALOGBODY_EXPAND_BUILDING_EARTH";	//アジト嵐拡張
                case KobanCommandType.BUILDING_WIND:
                    return "MSG_SHOP_DIALOGBODY_EXPAND_BUILDING_WIND";	//アジト力拡張
                case KobanCommandType.BUILDING_WATER:
                    return "MSG_SHOP_DIALOGBODY_EXPAND_BUILDING_WATER";	//アジト厳拡張
                case KobanCommandType.BUILDING_SKY:
                    return "MSG_SHOP_DIALOGBODY_EXPAND_BUILDING_SKY";	//アジト命拡張
                case KobanCommandType.BUILDING_ZENI:
                    return "MSG_SHOP_DIALOGBODY_EXPAND_BUILDING_ZENI";	//アジト富貴拡張
                case KobanCommandType.BUILDING_NP:
                    return "MSG_SHOP_DIALOGBODY_EXPAND_BUILDING_NP";	//アジト無敵拡張
            }
        }
        else if (getCategoryType() == KobanCategoryType.SHOP_RICE)
        {
            return "MSG_SHOP_RICE_USEKOBAN_DESC";
        }
        else if (getCategoryType() == KobanCategoryType.WRESTLE)
        {
            return "MSG_SHOP_STEW_USEKOBAN_DESC";
        }
        else if (getCategoryType() == KobanCategoryType.WAR)
        {
            return "MSG_SHOP_RICEBALL_USEKOBAN_DESC";
        }
        return "MSG_GENERAL_NONE";
    }

    /// <summary>
    /// Wire shape of a shop entry; dly and mxr are bytes read as flags by RecieveData.
    /// </summary>
    public class NetworkData : NetworkData_Base
    {
        public int cid;		//Commandコード(KobanCommandType)
        public int curc;	//販売通貨(KobanCurrencyType)
        public int lim;		//１日の購入限度回数 (-1:無制限)
        public int mx;
        public byte dly;	 //1:当日販売制限あり
        public byte mxr;
        public int num;		//個数(画面に表示する個数)	(丸めは考慮しなくて良い
        public int pc;		//純正価格
        public string st;		//開始日時(UTC yyyy/MM/dd hh:mm:ss)
        public string ed;		//終了日時(UTC yyyy/MM/dd hh:mm:ss)

        /// <summary>
        /// Strings start empty rather than null, so a payload that omits the dates still gives
        /// empty text to dStartDate and dEndDate.
        /// </summary>
        public NetworkData()
        {
            cid = 0;
            curc = 0;
            lim = 0;
            mx = 0;
            dly = 0;
            mxr = 0;
            num = 0;
            pc = 0;
            st = string.Empty;
            ed = string.Empty;
        }
    }
};
