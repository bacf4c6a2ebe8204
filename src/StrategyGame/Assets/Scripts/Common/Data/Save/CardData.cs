/*
 * Holds one owned card's saved state: its catalog id, growth arrays, charge, experience, skills,
 * limit-break values and flags. Values such as cost, rank, job and names are not stored; they are
 * read through cardData and cardBaseData, which InitConstData reloads from ConstData whenever id
 * differs from the last cached id. The same state moves three ways: RWInside reads or writes it in
 * a fixed order for saves, RecieveData copies it in from a NetworkData packet, and CreateSendData
 * copies it out into a new one. getRelation scores how well two card bases get along as 0, 1 or 2.
 */
using System;
using UnityEngine;

/// <summary>
/// 武将データ
/// </summary>
public partial class CardData : SavedBaseData {

    //----------------------------------------
    //	定数/enum/struct/class
    //----------------------------------------
    #region === 定数/enum/struct/class ===

    /// <summary>
	/// 最大特性数
	/// </summary>
	public const int MAX_PROPERTY = 5;

    /// <summary>
	/// 最大スキル枠数
	/// </summary>
	public const int MAX_SKILL_SLOTS = 3;

    /// <summary>
    /// 合体スキル最大枚数
    /// </summary>
    public const int MAX_COOPERATE_CARD = 4;

    /// <summary>
    /// 習得スキル数
    /// </summary>
    public const int MAX_LEARN_SKILL_INDEX = 26;

    #endregion

    //----------------------------------------
    //	変数
    //----------------------------------------
    #region === 変数 ===

    private int __id_bak;
    /// <summary>
    /// Catalog entries cached for __id_bak; only InitConstData refills them, and only when id has
    /// changed, so repeated reads skip the ConstData lookups.
    /// </summary>
    private ConstCardData __cardData_bak;
    private ConstCardBaseData __cardBaseData_bak;

    /// <summary>
    /// Backing store for id; the cache fields are not updated when it changes and only catch up on
    /// the next cardData or cardBaseData read.
    /// </summary>
    private int __id;

    /// <summary>
    /// Allocates every array at its fixed length (5 parameters, 5 train levels, MAX_SKILL_SLOTS,
    /// MAX_LEARN_SKILL_INDEX, MAX_COOPERATE_CARD). RWInside, RecieveData and CreateSendData all
    /// work on these existing arrays without replacing them, so these lengths set how many elements
    /// move.
    /// </summary>
    public CardData() {
        this.uniqueID = 0;
        {
            this.nParameters = new int[5];
            for (int i = 0; i < 5; ++i) {
                this.nParameters[i] = 0;
            }
        }
        this.nTrainLevelLimit = 0;
        {
            this.nTrainLevel = new short[5];
            for (int i = 0; i < 5; ++i) {
                this.nTrainLevel[i] = 0;
            }
        }
        this.nTotalTrainLevel = 0;
        this.nExp = 0;
		this.nMaxHp = 0;
		this.nHp = 0;
        // The recovery time starts at construction, stored as local-time text rather than as a
        // DateTime.
        this.hpUpdated = DateTime.Now.ToString();
        this.nDeed = 0;
        {
            this.nSkillIndex = new int[MAX_SKILL_SLOTS];
            for (int i = 0; i < MAX_SKILL_SLOTS; ++i) {
                this.nSkillIndex[i] = 0;
            }
        }
        {
            this.nLearnSkillIndex = new int[MAX_LEARN_SKILL_INDEX];
            for (int i = 0; i < MAX_LEARN_SKILL_INDEX; ++i) {
                this.nLearnSkillIndex[i] = 0;
            }
        }
        this.nLimitBreakFlag = 0;
        this.nLimitBreakLevel = 0;
        this.nLimitBreakExp = 0;
        this.nLimitBreakExecLevel = 0;
		this.nStatus = 0;	// 00000000
		this.isActionFlag = false;
        {
            this.nFriendCards = new uint[MAX_COOPERATE_CARD];
            for (int i = 0; i < MAX_COOPERATE_CARD; ++i) {
                this.nFriendCards[i] = 0;
            }
        }
        this.isHelper = false;
    }

    /// <summary>
    /// 武将定義データ
    /// </summary>
    public ConstCardData cardData {
        // Calls InitConstData first so the entry returned matches the current id and not the one
        // cached before id last changed.
        get { this.InitConstData(); return this.__cardData_bak; }
        // Only the entry's id is kept (0 for null); the object itself is not stored, and the next
        // read looks the id up in ConstData again.
        set { this.id = (value != null) ? value.id : 0; }
    }

    /// <summary>
    /// 武将ベース定義データ
    /// </summary>
    public ConstCardBaseData cardBaseData {
        get { this.InitConstData(); return this.__cardBaseData_bak; }
        // Writes the same id field as the cardData setter, so both entries are then looked up from
        // that one value.
        set { this.id = (value != null) ? value.id : 0; }
    }

    /// <summary>
	/// ユニークID
	/// </summary>
    public uint uniqueID { get; set; }

    /// <summary>
    /// カードカタログID.
    /// 設定で cardData と cardBaseData も連動します
    /// </summary>
    public int id {
        get {
            return this.__id;
        }
        // Only the stored value changes here; InitConstData detects the change by comparing
        // against __id_bak.
        set {
            if (this.__id != value) {
                this.__id = value;
            }
        }
    }

    /// <summary>
	/// 武将ベースID
	/// </summary>
	public int nCardBaseId {
        // Reading cardData refreshes the card cache first, which InitConstData relies on when it
        // asks for this value during its base lookup.
        get { return (this.cardData != null) ? this.cardData.nCardBaseId : 0; }
    }

    /// <summary>
	/// 武将名
	/// </summary>
	public string name {
        // The key uses the catalog id in plain decimal, e.g. id 105 gives MSG_BUSHO_NAME_105; a
        // card with no catalog entry yields an empty string without any lookup.
        get { return (this.cardData != null) ? LocalizationManager.instance.GetLocalizedValue("MSG_BUSHO_NAME_" + this.id.ToString()) : string.Empty; }
    }

    /// <summary>
	/// 武将名
	/// </summary>
	public string catName {
        get { return (this.cardData != null) ? LocalizationManager.instance.GetLocalizedValue("MSG_BUSHO_CATNAME_" + this.id.ToString()) : string.Empty; }
    }

    /// <summary>
    /// 武将名(よみがな)
    /// </summary>
    public string yomigana {
        get { return (this.cardData != null) ? LocalizationManager.instance.GetLocalizedValue("MSG_BUSHO_READ_" + this.id.ToString()) : string.Empty; }
    }

    /// <summary>
    /// 各能力
    /// </summary>
    public int[] nParameters { get; set; }

    /// <summary>
	/// 獣力
	/// </summary>
	public byte nCost {
        get { return (this.cardData != null) ? this.cardData.nCost : (byte)0; }
    }

	/// <summary>
	/// レアリティ
	/// </summary>
	public byte nRank {
        get { return (this.cardData != null) ? this.cardData.nRank : (byte)0; }
    }

	/// <summary>
	/// 五行
	/// </summary>
	public byte nProperty {
        get { return (this.cardData != null) ? this.cardData.nProperty : (byte)0; }
    }
    /// <summary>
	/// 武将種別
	/// </summary>
	public byte nJob {
        get { return (this.cardBaseData != null) ? this.cardBaseData.nJob : (byte)0; }
    }
    /// <summary>
	/// 兵科
	/// </summary>
	public byte nMilType {
        get { return (this.cardBaseData != null) ? this.cardBaseData.nMilType : (byte)0; }
    }
    /// <summary>
	/// 性別
	/// </summary>
	public byte nSex {
        get { return (this.cardBaseData != null) ? this.cardBaseData.nSex : (byte)0; }
    }

    /// <summary>
	/// 現在の鍛錬レベル制限値
	/// </summary>
	public byte nTrainLevelLimit { get; set; }

    /// <summary>
	/// 各能力鍛錬値
	/// </summary>
	public short[] nTrainLevel { get; set; }

    /// <summary>
    /// Sum of the nTrainLevel entries, recomputed only in RecieveData; e.g. levels 3, 0, 5, 1, 2
    /// give 11.
    /// </summary>
    public short nTotalTrainLevel { get; set; }

    /// <summary>
	/// 経験値
	/// </summary>
	public int nExp { get; set; }

    /// <summary>
    /// 最大チャージ
    /// </summary>
    public short nMaxHp { get; set; }

    /// <summary>
    /// チャージ
    /// </summary>
    public short nHp { get; set; }

    /// <summary>
    /// 回復日時
    /// </summary>
    public string hpUpdated { get; set; }

	/// <summary>
	/// 武功
	/// </summary>
	public int nDeed { get; set; }

	/// <summary>
	/// スキル番号
	/// </summary>
	public int[] nSkillIndex { get; set; }

	/// <summary>
	/// 習得スキル開放状態 (0:習得可能, 1:習得済み, 2:未開放)
	/// </summary>
	public int[] nLearnSkillIndex { get; set; }

	/// <summary>
	/// 限界突破開放フラグ
	/// </summary>
	public uint nLimitBreakFlag { get; set; }

	/// <summary>
	/// 限界突破レベル
	/// </summary>
	public byte nLimitBreakLevel { get; set; }

	/// <summary>
	/// 限界突破経験値
	/// </summary>
	public uint nLimitBreakExp { get; set; }

	/// <summary>
	/// 上位武将限界突破レベル
	/// </summary>
	public byte nLimitBreakExecLevel { get; set; }

	/// <summary>
	/// 初期スキル
	/// </summary>
	public int nInitSkill {
        get { return (this.cardData != null) ? this.cardData.nInitSkill : 0; }
    }

	/// <summary>
	/// イメージID
	/// </summary>
	public short nImageId {
        get { return (this.cardData != null) ? this.cardData.nImageId : (short)0; }
    }

    /// <summary>
	/// 性格
	/// </summary>
	public string personality {
        // Here the id is zero-padded to four digits, e.g. id 12 gives
        // MSG_CARD_CHARACTER_LINES_0012, unlike the unpadded keys that name and catName use.
        get { return (this.cardData != null) ? LocalizationManager.instance.GetLocalizedValue("MSG_CARD_CHARACTER_LINES_" + this.cardData.id.ToString("0000")) : string.Empty; }
    }

    /// <summary>
	/// 経歴
	/// </summary>
	public string history {
        get { return (this.cardData != null) ? LocalizationManager.instance.GetLocalizedValue("MSG_CARD_CHARACTER_HISTORY_" + this.cardData.id.ToString("0000")) : string.Empty; }
    }

    /// <summary>
	/// あいさつ
	/// </summary>
	public string slogan {
        get { return (this.cardData != null) ? LocalizationManager.instance.GetLocalizedValue("MSG_CARD_CHARACTER_SLOGAN_" + this.cardData.id.ToString("0000")) : string.Empty; }
    }

    /// <summary>
	/// ステータス
	/// </summary>
	public byte nStatus { get; set; }

    /// <summary>
	/// 行動済みフラグ
	/// </summary>
	public bool isActionFlag { get; set; }

    /// <summary>
	/// 合体スキルを取得
	/// </summary>
	public uint[] nFriendCards { get; set; }

    /// <summary>
	/// ヘルパー
	/// </summary>
	public bool isHelper { get; set; }
    /// <summary>
    /// 保護
    /// </summary>
    public bool isProtect { get; set; }

    /// <summary>
    /// 取得日
    /// </summary>
    public DateTime date { get; set; }

    #endregion

    //----------------------------------------
    //	関数
    //----------------------------------------
    #region === 関数 ===

    /// <summary>
    /// 各能力の鍛錬値成長を取得
    /// </summary>
    /// <param name="parameter"></param>
    /// <returns></returns>
    public byte getParamTrainExtValue(CardParameter parameter) {
        return (this.cardData != null) ? this.cardData.getParamTrainExtValue(parameter) : (byte)0;
    }

    /// <summary>
    /// 各能力の基礎値を取得
    /// </summary>
    /// <param name="parameter"></param>
    /// <returns></returns>
    public int getParamValue(CardParameter parameter) {
        return (this.cardData != null) ? this.cardData.getParamValue(parameter) : 0;
    }

    /// <summary>
	/// 定数系をセットアップ.
	/// カードID が変わったタイミングで読み直したいのでここでやる
	/// </summary>
	private void InitConstData() {
		// Lookups run only when id differs from the last cached id; because __id_bak starts at 0,
		// an id of 0 never triggers one and both caches stay null.
		if (this.id != this.__id_bak) {
			// Updated before the lookups because the base lookup reads nCardBaseId, which goes
			// through cardData and calls back into this method; with __id_bak already matching,
			// that inner call returns at once instead of recursing.
			this.__id_bak = this.id;
			// A non-positive id, or ConstData or its table not being loaded, leaves the cache
			// null.
			this.__cardData_bak = (this.id > 0) ? (ConstData.Instance != null && ConstData.Instance.cardData != null) ? ConstData.Instance.cardData[this.id] : null : null;
			// Must come after the card entry is cached, because nCardBaseId reads that entry to
			// get the base index.
			this.__cardBaseData_bak = (this.id > 0) ? (ConstData.Instance != null && ConstData.Instance.cardBaseData != null) ? ConstData.Instance.cardBaseData[this.nCardBaseId] : null : null;
		}
	}

    #endregion

    //----------------------------------------
    //	機能系
    //----------------------------------------
    #region === 機能系 ===

    // シリアライズ
    protected override SavedBaseData RWInside(DataRW data, object param) {
        // Fields are read or written in exactly this order, which is the saved layout; inserting,
        // removing or reordering a line changes what existing save data decodes into. Each scalar
        // is assigned back from the call's result.
        this.id = data.RW_MSU(this.id);
        this.uniqueID = data.RW_MS(this.uniqueID);
        // Arrays are passed to RWArray in place, so the element count comes from the constructor's
        // allocation.
        data.RWArray(this.nParameters);
        this.nTrainLevelLimit = data.RW_MS(this.nTrainLevelLimit);
        data.RWArray(this.nTrainLevel);
        this.nExp = data.RW_MS(this.nExp);
        this.nMaxHp = data.RW_MS(this.nMaxHp);
        this.nHp = data.RW_MS(this.nHp);
        this.hpUpdated = data.RW(this.hpUpdated);
        this.nDeed = data.RW_MSU(this.nDeed);
        data.RWArray(this.nSkillIndex);
        data.RWArray(this.nLearnSkillIndex);
        this.nLimitBreakFlag = data.RW_MS(this.nLimitBreakFlag);
        this.nLimitBreakLevel = data.RW_MS(this.nLimitBreakLevel);
        this.nLimitBreakExp = data.RW_MS(this.nLimitBreakExp);
        this.nLimitBreakExecLevel = data.RW_MS(this.nLimitBreakExecLevel);
        this.nStatus = data.RW_MS(this.nStatus);
        this.isActionFlag = data.RW(this.isActionFlag);
        data.RWArray(this.nFriendCards);
        this.isHelper = data.RW(this.isHelper);
        return this;
    }


	/// <summary>
	/// パケットデータの受け取り
	/// </summary>
	/// <param name="_data"></param>
	public override SavedBaseData RecieveData(NetworkData_Base _data) {
		// The packet must be this class's NetworkData; for any other type the as-cast yields null.
		NetworkData data = _data as NetworkData;
		this.uniqueID = data.uid;
		// Changing id here also makes the next catalog read reload cardData and cardBaseData.
		this.id = data.id;
		// CopyArray takes the destination first, as the reversed calls in CreateSendData show; the
		// card's own arrays are filled, not replaced.
		OtherExtension.CopyArray<int>(this.nParameters, data.param, 0);
		this.nTrainLevelLimit = data.tl_lim;
		OtherExtension.CopyArray<short>(this.nTrainLevel, data.t_lv, 0);
		// The packet carries no total, so it is rebuilt from the per-parameter levels; the reset
		// to 0 stops repeated calls from adding onto an old sum.
		this.nTotalTrainLevel = 0;
		foreach(var level in this.nTrainLevel) {
			this.nTotalTrainLevel += level;
		}
		this.nExp = data.exp;
		this.nMaxHp = data.max_hp;
		this.nHp = data.hp;
		this.hpUpdated = data.hp_upd;
		this.nDeed = data.deed;
		OtherExtension.CopyArray<int>(this.nSkillIndex, data.sk, 0);
		OtherExtension.CopyArray<int>(this.nLearnSkillIndex, data.l_sk, 0);
		this.nLimitBreakFlag = data.lb_flag;
		this.nLimitBreakLevel = data.lb_level;
		this.nLimitBreakExp = data.lb_exp;
		this.nLimitBreakExecLevel = data.lb_ex_level;
		this.nStatus = data.st;
		this.isActionFlag = data.is_act;
		OtherExtension.CopyArray<uint>(this.nFriendCards, data.f_cards, 0u);
		this.isHelper = data.is_helper;
        this.isProtect = data.is_protect;
		return this;
	}


	/// <summary>
	/// パケット送信データの作成
	/// </summary>
	/// <returns></returns>
	public override SavedBaseData.NetworkData_Base CreateSendData() {
		// The NetworkData constructor has already sized the packet's arrays to match this card's,
		// so the copies below have targets; nTotalTrainLevel is not sent and the receiver rebuilds
		// it in RecieveData.
		NetworkData data = new NetworkData();
		{
			data.uid = this.uniqueID;
			data.id = this.id;
			OtherExtension.CopyArray<int>(data.param, this.nParameters, 0);
			data.tl_lim = this.nTrainLevelLimit;
			OtherExtension.CopyArray<short>(data.t_lv, this.nTrainLevel, 0);
			data.exp = this.nExp;
			data.max_hp = this.nMaxHp;
			data.hp = this.nHp;
			data.hp_upd = this.hpUpdated;
			data.deed = this.nDeed;
			OtherExtension.CopyArray<int>(data.sk, this.nSkillIndex, 0);
			OtherExtension.CopyArray<int>(data.l_sk, this.nLearnSkillIndex, 0);
			data.lb_flag = this.nLimitBreakFlag;
			data.lb_level = this.nLimitBreakLevel;
			data.lb_exp = this.nLimitBreakExp;
			data.lb_ex_level = this.nLimitBreakExecLevel;
			data.st = this.nStatus;
			data.is_act = this.isActionFlag;
			OtherExtension.CopyArray<uint>(data.f_cards, this.nFriendCards, 0u);
			data.is_helper = this.isHelper;
            data.is_protect = this.isProtect;
		}
		return data;
	}

	/// <summary>
	/// パケット送信データ定義
	/// </summary>
    [Serializable]
	public class NetworkData : NetworkData_Base {
		/// <summary>
		/// Packet form of the card; each field pairs with one property, copied in by RecieveData
		/// and out by CreateSendData.
		/// </summary>
		public uint uid;
		public int id;
		public byte tl_lim;
		public int[] param;
		public short[] t_lv;
		public int exp;
        public short max_hp;
        public short hp;
        public int deed;
		public int[] sk;
		public int[] l_sk;
		public uint lb_flag;
		public byte lb_level;
		public uint lb_exp;
		public byte lb_ex_level;
        public string hp_upd;
		public byte st;
		public bool is_act;
		public uint[] f_cards;
		public bool is_helper;
        public bool is_protect;

		/// <summary>
		/// Array lengths match CardData's own (5, 5, MAX_SKILL_SLOTS, MAX_LEARN_SKILL_INDEX,
		/// MAX_COOPERATE_CARD) because CreateSendData copies into these arrays.
		/// </summary>
		public NetworkData() {
			this.uid = 0;
			this.id = 0;
			this.tl_lim = 0;
			this.param = new int[5];
			this.t_lv = new short[5];
            this.max_hp = 0;
            this.hp = 0;
			this.deed = 0;
			this.sk = new int[MAX_SKILL_SLOTS];
			this.l_sk = new int[MAX_LEARN_SKILL_INDEX];
			this.lb_flag = 0;
			this.lb_level = 0;
			this.lb_exp = 0;
			this.lb_ex_level = 0;
            this.hp_upd = string.Empty;
			this.st = 0;
			this.is_act = false;
			this.f_cards = new uint[MAX_COOPERATE_CARD];
			this.is_helper = false;
            this.is_protect = false;
		}
	}

    #endregion

    //----------------------------------------
    //	その他
    //----------------------------------------
    #region === その他 ===

    public int getRelation(CardData cardData) {
        // Compares by base id, so two cards that share a base count as the same base and give 0.
        return this.getRelation(cardData.cardBaseData.id);
    }

    /// <summary>
    /// Scoring runs in stages. A like from either side gives 2 at once. Otherwise a distance is
    /// taken, either 50 for a dislike from either side or the folded affinity gap. A family bonus
    /// is then subtracted, and the remainder sets the score.
    /// </summary>
    public int getRelation(int id) {
    	var cardData2 = ConstData.Instance.cardBaseData[id];
    	// Gives 0 when either base entry is missing, either id is 0, or both are the same base.
    	if (this.cardBaseData == null || cardData2 == null) {
            return 0;
        }

    	if (this.cardBaseData.id == 0) {
    		return 0;
    	}
    	if (id == 0) {
    		return 0;
    	}
        if (this.cardBaseData.id == id) {
            return 0;
        }
        // Any of the five nLike slots on this base naming the other base gives 2.
        if (id == this.cardBaseData.nLike[0]) {
            return 2;
        }
        if (id == this.cardBaseData.nLike[1]) {
            return 2;
        }
        if (id == this.cardBaseData.nLike[2]) {
            return 2;
        }
        if (id == this.cardBaseData.nLike[3]) {
            return 2;
        }
        if (id == this.cardBaseData.nLike[4]) {
            return 2;
        }
        // The check runs both ways: the other base listing this one as liked also gives 2.
        if (this.cardBaseData.id == cardData2.nLike[0]) {
            return 2;
        }
        if (this.cardBaseData.id == cardData2.nLike[1]) {
            return 2;
        }
        if (this.cardBaseData.id == cardData2.nLike[2]) {
            return 2;
        }
        if (this.cardBaseData.id == cardData2.nLike[3]) {
            return 2;
        }
        if (this.cardBaseData.id == cardData2.nLike[4]) {
            return 2;
        }

        // A dislike from either side fixes the distance at 50; the family bonus is at most 20, so
        // at least 30 remains and the result is 0 in every such case.
        int difference = 0;
        if (id == this.cardBaseData.nDislike[0]) {
            difference = 50;
        } else if (id == this.cardBaseData.nDislike[1]) {
            difference = 50;
        } else if (id == this.cardBaseData.nDislike[2]) {
            difference = 50;
        } else if (id == this.cardBaseData.nDislike[3]) {
            difference = 50;
        } else if (id == this.cardBaseData.nDislike[4]) {
            difference = 50;
        } else if (this.cardBaseData.id == cardData2.nDislike[0]) {
            difference = 50;
        } else if (this.cardBaseData.id == cardData2.nDislike[1]) {
            difference = 50;
        } else if (this.cardBaseData.id == cardData2.nDislike[2]) {
            difference = 50;
        } else if (this.cardBaseData.id == cardData2.nDislike[3]) {
            difference = 50;
        } else if (this.cardBaseData.id == cardData2.nDislike[4]) {
            difference = 50;
        } else {
            int nAffinity1 = this.cardBaseData.nAffinity;
            int nAffinity2 = cardData2.nAffinity;

            // Absolute affinity gap, folded when above 50 so that values on the far side of 100
            // count as near: affinities 10 and 90 differ by 80, which folds to 20.
            if (nAffinity1 > nAffinity2) {
                difference = nAffinity1 - nAffinity2;
            } else {
                difference = nAffinity2 - nAffinity1;
            }

            if (difference > 50) {
                difference = 100 - difference;
            }
        }

        // Family bonus: 20 when one base is the other's father, mother or marriage partner by
        // index, 10 when both share a nonzero father or mother. The nonzero check keeps two bases
        // with no recorded parent from counting as siblings.
        int parent = 0;

        if (id == this.cardBaseData.nFatherIndex) {
            parent = 20;
        } else if (id == this.cardBaseData.nMotherIndex) {
            parent = 20;
        } else if (id == this.cardBaseData.nMarriageIndex) {
            parent = 20;
        } else if (this.cardBaseData.id == cardData2.nFatherIndex) {
            parent = 20;
        } else if (this.cardBaseData.id == cardData2.nMotherIndex) {
            parent = 20;
        } else if (this.cardBaseData.id == cardData2.nMarriageIndex) {
            parent = 20;
        } else if (this.cardBaseData.nFatherIndex != 0 && this.cardBaseData.nFatherIndex == cardData2.nFatherIndex) {
            parent = 10;
        } else if (this.cardBaseData.nMotherIndex != 0 && this.cardBaseData.nMotherIndex == cardData2.nMotherIndex) {
            parent = 10;
        }

        // A bonus larger than the distance gives 2 directly, e.g. distance 15 with bonus 20.
        if (difference < parent) {
            return 2;
        }

        difference -= parent;

        // Below 10 gives 2, below 26 (the value of MAX_LEARN_SKILL_INDEX) gives 1, and anything
        // else gives 0. For example, affinities 30 and 60 give 30; with a shared-parent bonus of
        // 10 that leaves 20 and a score of 1, and with no bonus the score is 0.
        if (difference < 10) {
            return 2;
        }

        if (difference < MAX_LEARN_SKILL_INDEX) {
            return 1;
        }

        return 0;
    }

    #endregion
}
