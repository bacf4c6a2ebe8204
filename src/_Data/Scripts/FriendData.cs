/*
 * Holds one friend entry built from a server record. RecieveData copies the strings and numbers,
 * turns the byte flags into bools and builds the helper card. Name, level, uid, last-seen time,
 * helper card and comment can only be set this way.
 */
using Http;
using Network;

/// <summary>
/// フレンドデータ
/// </summary>
public class FriendData : SavedBaseData {
	/// <summary>
	/// Wire form using short field names; each byte flag counts as true when non-zero.
	/// </summary>
	public class NetworkData : NetworkData_Base {
		public string name;				// 名前
		public int lvl;					// レベル
		public string uid;				// id
		public uint lu;					// 最後にみた
		public CardData.NetworkData hc;	// お手伝い
		public byte fav;				// お気に入り
		public byte isf;				// フォロー状態
		public byte isfr;				// フォロワー状態
		public string cmt;				// コメント
		public byte cnf;				// フォロー申請できるかどうか
		public string add;				// フレンド追加時間

		public NetworkData() {
		}
	}

	public string				name {
		get;
		private set;
	}
	public int					level {
		get;
		private set;
	}
	public string				uid {
		get;
		private set;
	}
	public uint					lastSeen {
		get;
		private set;
	}
	public CardData				helperCard {
		get;
		private set;
	}
	public bool isFavourite {
		get;
		set;
	}
	public bool isFollowing {
		get;
		set;
	}
	public bool isFollower {
		get;
		set;
	}
	public string comment {
		get;
		private set;
	}
	public bool canFollow {
		get;
		set;
	}
	public string dateAdded {
		get;
		set;
	}

	public FriendData () {
	}

	public override SavedBaseData RecieveData ( NetworkData_Base _data ) {
		var data = _data as NetworkData;
		name			= data.name;
		uid				= data.uid;
		comment			        = data.cmt;
		level			        = data.lvl;
		lastSeen		        = data.lu;
		// Any non-zero byte means true.
		isFavourite		        = ( data.fav != 0 ? true : false );
		isFollowing		        = ( data.isf != 0 ? true : false );
		isFollower		        = ( data.isfr != 0 ? true : false );
		canFollow		        = ( data.cnf != 0 ? true : false );
		// A new CardData is built on each call, so an earlier helper card object is not reused.
		helperCard		        = new CardData ();
		helperCard.RecieveData ( data.hc );
		dateAdded		        = data.add;

		return this;
	}
}
