/*
 * Holds one friend entry: the friend's name, level, user id, last login value and a leader card.
 * The constructor creates the leader, and both RWInside and RecieveData then fill that same object
 * in place rather than replacing it.
 */
using UnityEngine;

/// <summary>
/// フレンド枠
/// </summary>
public class CationFriendData : SavedBaseData {

    //----------------------------------------
    //	変数
    //----------------------------------------
    #region === 変数 ===

    private string __name = string.Empty;

    /// <summary>
    /// An entry that is never filled still reads as level 1 with user id 1.
    /// </summary>
    public CationFriendData() {
        this.nLevel = 1;
        this.name = string.Empty;
        this.user_id = 1;
        this.nLastLogin = 0;
        this.leader = new CardData();
    }

    /// <summary>
    /// ユーザー名
    /// </summary>
    public string name {
        get { return this.__name; }
        set {
            this.__name = value;
        }
    }

    /// <summary>
    /// レベル
    /// </summary>
    public int nLevel { get; set; }

    /// <summary>
    /// ユーザーID
    /// </summary>
    public uint user_id { get; set; }

    /// <summary>
    /// 最終ログイン日時
    /// </summary>
    public int nLastLogin { get; set; }

    /// <summary>
    /// リーダー
    /// </summary>
    public CardData leader { get; set; }

    #endregion

    //----------------------------------------
    //	機能系
    //----------------------------------------
    #region === 機能系 ===

    // シリアライズ
    protected override SavedBaseData RWInside(DataRW data, object param) {
        // Level and last login pass through uint and are cast back; the leader's fields follow
        // these four in the stream, in CardData's own RWInside order.
        this.nLevel = (int)data.RW_MS((uint)this.nLevel);
        this.name = data.RW(this.name);
        this.user_id = data.RW(this.user_id);
        this.nLastLogin = (int)data.RW_MS((uint)this.nLastLogin);
        this.leader.RW(data, param);
        return this;
    }

    /// <summary>
    /// パケットデータの受け取り
    /// </summary>
    /// <param name="_data"></param>
    public override SavedBaseData RecieveData(NetworkData_Base _data) {
        NetworkData data = _data as NetworkData;
        this.nLevel = data.lv;
        this.name = data.nm;
        this.user_id = data.uid;
        this.nLastLogin = data.ll;
        // Fills the existing leader from the nested card packet, including its catalog id.
        this.leader.RecieveData(data.ld);
        return this;
    }

    /// <summary>
	/// パケット送信データの作成
	/// </summary>
	/// <returns></returns>
	public override SavedBaseData.NetworkData_Base CreateSendData() {
        // Only level, name and user id are copied; ll and ld stay at their defaults.
        NetworkData data = new NetworkData();
        {
            data.lv = this.nLevel;
            data.nm = this.name;
            data.uid = this.user_id;
        }
        return data;
    }

    /// <summary>
    /// パケット送信データ定義
    /// </summary>
	public class NetworkData : NetworkData_Base {

		public string nm;
		public int lv;
		public uint uid;
		public int ll;
        public CardData.NetworkData ld;
	}

    #endregion
}
