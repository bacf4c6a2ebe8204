/*
 * Holds the whole player state as a lazily created singleton with fixed-capacity arrays sized in
 * the constructor. RecieveData merges a server payload field by field: parts that are absent keep
 * their current values, and the open menus are refreshed afterwards. Most network routines in the
 * game end by passing the returned gd payload here. RWInside persists only the player, friend,
 * card, deck, joint skill, affection, item and request data. CreateSendData sends only the player,
 * card, deck and joint skill data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Network;
using Http;

//====================================================================
// ゲーム全体のデータ
//====================================================================
public class GameData : SavedBaseData {
	/// <summary>
	/// Wire payload; any field may be null and is then skipped on receipt.
	/// </summary>
	public class NetworkData : NetworkData_Base {
		public SelfData.NetworkData slf;
		public CationFriendData.NetworkData[] fd;
		public CardData.NetworkData[] cd;
		public DeckData.NetworkData[] dd;
		public int[] clc;
		public int[] td;
		public int[] rtd;
		public JointSkillData.NetworkData[] jsd;
		public DaimyoRelationData.NetworkData dr;
		public PlayerRequestData.NetworkData pr;
		public PlayerItemData.NetworkData it;
		public RequestTypeData.NetworkData[] rqtd;

		// 過去のメンテで格納を忘れていたので再取得
		public MissionData.NetworkData[] ml;
		/// <summary>
		/// Daily, weekly, start-dash and limited mission lists, each replacing its list whole when
		/// present.
		/// </summary>
		public MissionData.NetworkData[] dml;
		public MissionData.NetworkData[] wml;
		public MissionData.NetworkData[] sdml;
		public MissionData.NetworkData[] lml;
		/// <summary>
		/// Campaign flag words, 32 flags per word.
		/// </summary>
		public uint[] cf;

		public NetworkData() {
		}
	}

	/// <summary>
	/// Capacities are fixed here: 100 friends, 500 cards, 5 decks, 25 trainer values, 4 refine
	/// trainer values, 100 joint skills, 100 request types and 3 campaign flag words.
	/// </summary>
	private GameData () {
		playerData = new SelfData ();
		consumableHistory = new int[ 10 ];
		isChargeStoneNotify = false;
		cationFriendData = new CationFriendData[ 100 ];
		cardData = new CardData[ 500 ];
		deckData = new DeckData[5];
		collectionData = new List<int>();
		trainerData = new int[ 25 ];
		refineTrainerData = new int[ 4 ];
		jointSkillData = new JointSkillData[ 100 ];
		daimyoRelationData = new DaimyoRelationData();
		playerItemData = new PlayerItemData ();
		playerRequestData = new PlayerRequestData ();
		requestTypeData = new RequestTypeData[ 100 ];
		campaignFlags = new uint[ 3 ];
	}

	static GameData __Instance					= null;
	static public GameData Instance {
		// First access builds and initializes the instance.
		get { CreateInstance (); return __Instance; }
	}

	public SelfData							playerData {
		get;
		set;
	}

	public int[]							consumableHistory {
		get;
		private set;
	}

	// 最近の課金ボックス
	public bool								isChargeStoneNotify = false;

	public CationFriendData[]				cationFriendData {
		get;
		private set;
	}
	public CardData[]						cardData {
		get;
		private set;
	}
	public DeckData[]						deckData {
		get;
		private set;
	}
	public List<int> collectionData {
		get;
		private set;
	}		// 図鑑リスト
	public int[]							trainerData {
		get;
		private set;
	}
	public int[]							refineTrainerData {
		get;
		private set;
	}
	public JointSkillData[]					jointSkillData {
		get;
		private set;
	}		// 　奥義情報
	public DaimyoRelationData				daimyoRelationData {
		get;
		private set;
	}		// キャラ毎の相性情報
	public PlayerRequestData				playerRequestData {
		get;
		private set;
	}	// プレイヤーの依頼情報
	public PlayerItemData					playerItemData {
		get;
		private set;
	}
	public RequestTypeData[]				requestTypeData {
		get;
		private set;
	}		// 依頼の種類

	// ミッション
	public MissionData[] missionList {
		get;
		private set;
	}
	public MissionData[] dailyMissionList {
		get;
		private set;
	}
	public MissionData[] weeklyMissionList {
		get;
		private set;
	}
	public MissionData[] startDashMissionList {
		get;
		private set;
	}
	public MissionData[] limitedMissionList {
		get;
		private set;
	}

	// キャンペーンフラグ
	public uint[] campaignFlags {
		get;
		private set;
	}

	//====================================================================
	// シリアライズ
	//====================================================================

	static public void CreateInstance () {
		if ( __Instance == null ) {
			__Instance				= new GameData ();
			__Instance.InitSaveData ();
		}
	}
	/// <summary>
	/// Builds an initialized instance that is not stored as the singleton.
	/// </summary>
	static public GameData DebugCreateInstance () {
		var  gameData = new GameData ();
		gameData.InitSaveData ();
		return gameData;
	}

	/// <summary>
	/// The call order defines the save layout, so reading and writing must keep the same sequence.
	/// </summary>
	protected override SavedBaseData RWInside ( DataRW data, System.Object param ) {
		playerData.RW ( data, param );
		cationFriendData.RW ( data, param );
		cardData.RW ( data, param );
		deckData.RW ( data, param );
		jointSkillData.RW ( data, param );
		daimyoRelationData.RW ( data, param );
		playerItemData.RW ( data, param );
		playerRequestData.RW ( data, param );

		return this;
	}

	public override SavedBaseData RecieveData ( NetworkData_Base _data ) {

		// A payload of another type leaves all data unchanged but still refreshes the menus.
		NetworkData data = _data as NetworkData;
		if ( data != null ) {
			if ( data.slf != null ) {
				playerData.RecieveData ( data.slf );
			}
			if ( data.fd != null ) {
				cationFriendData.RecieveData ( data.fd );
			}
			if ( data.cd != null ) {
				cardData.RecieveData ( data.cd );
			}
			if ( data.dd != null ) {
				deckData.RecieveData ( data.dd );
			}
			if ( data.clc != null ) {
				// The collection list is replaced, not appended to.
				collectionData.Clear ();
				collectionData.AddRange ( data.clc );
			}
			if ( data.td != null ) {
				// Copies into the 25-slot array; a longer payload makes Array.Copy throw, and a
				// shorter one leaves the trailing values unchanged.
				Array.Copy ( data.td, trainerData, data.td.Length );
			}
			if ( data.rtd != null ) {
				// Same rule, with only 4 slots.
				Array.Copy ( data.rtd, refineTrainerData, data.rtd.Length );
			}
			if ( data.jsd != null ) {
				jointSkillData.RecieveData ( data.jsd );
			}
			if ( data.dr != null ) {
				daimyoRelationData.RecieveData ( data.dr );
			}
			if ( data.it != null ) {
				playerItemData.RecieveData ( data.it );
			}
			if ( data.pr != null ) {
				playerRequestData.RecieveData ( data.pr );
			}
			if ( data.rqtd != null ) {
				requestTypeData.RecieveData ( data.rqtd );
			}

			// 過去のメンテで格納を忘れていたので再取得
			if ( data.ml != null ) {
				// Rebuilds the list from the payload.
				missionList	= new MissionData[ data.ml.Length ];
				for ( int i=0; i<data.ml.Length; ++i ) {
					missionList[i] = new MissionData();
					missionList[i].RecieveData ( data.ml[i] );
				}
			} else if ( missionList == null ) {
				// Ensures the list is never null, so callers can iterate it before any mission
				// data arrives.
				missionList = new MissionData[ 0 ];
			}
			if ( data.dml != null ) {
				dailyMissionList	= new MissionData[ data.dml.Length ];
				for ( int i=0; i<data.dml.Length; ++i ) {
					dailyMissionList[i] = new MissionData();
					dailyMissionList[i].RecieveData ( data.dml[i] );
				}
			} else if ( dailyMissionList == null ) {
				dailyMissionList = new MissionData[ 0 ];
			}
			if ( data.wml != null ) {
				weeklyMissionList	= new MissionData[ data.wml.Length ];
				for ( int i=0; i<data.wml.Length; ++i ) {
					weeklyMissionList[i] = new MissionData();
					weeklyMissionList[i].RecieveData ( data.wml[i] );
				}
			} else if ( weeklyMissionList == null ) {
				weeklyMissionList = new MissionData[ 0 ];
			}
			if ( data.sdml != null ) {
				startDashMissionList	= new MissionData[ data.sdml.Length ];
				for ( int i=0; i<data.sdml.Length; ++i ) {
					startDashMissionList[i] = new MissionData();
					startDashMissionList[i].RecieveData ( data.sdml[i] );
				}
			} else if ( startDashMissionList == null ) {
				startDashMissionList = new MissionData[ 0 ];
			}
			if ( data.lml != null ) {
				limitedMissionList	= new MissionData[ data.lml.Length ];
				for ( int i=0; i<data.lml.Length; ++i ) {
					limitedMissionList[i] = new MissionData();
					limitedMissionList[i].RecieveData ( data.lml[i] );
				}
			} else if ( limitedMissionList == null ) {
				limitedMissionList = new MissionData[ 0 ];
			}

			// キャンペーンフラグ
			if ( data.cf != null ) {
				// Keeps the received array itself, so its length may differ from the 3 words
				// allocated in the constructor.
				campaignFlags	= data.cf;
			}
		}

		// 表示の更新まとめ
		if ( CommonMenu.Instance != null ) {
			// Refreshes each menu only if it currently exists.
			CommonMenu.Instance.Refresh ();
		}
		if ( CommonTopBar.Instance != null ) {
			CommonTopBar.Instance.Refresh();
		}

		return this;
	}

	public override NetworkData_Base CreateSendData () {
		var data = new NetworkData ();

		// Only these four parts are sent.
		data.slf = playerData.CreateSendData () as SelfData.NetworkData;
		data.cd = cardData.CreateSendData<CardData, CardData.NetworkData> ();
		data.dd = deckData.CreateSendData<DeckData, DeckData.NetworkData> ();
		data.jsd = jointSkillData.CreateSendData<JointSkillData, JointSkillData.NetworkData> ();

		return data;
	}

	public void InitSaveData () {
		// Resets to level 1 with no experience, then empties the collections that the save covers.
		playerData.nLevel							= 1;
		playerData.nExp								= 0;

		cationFriendData.Clear();
		cardData.Clear();
		deckData.Clear();
		jointSkillData.Clear();
	}

	//================================================
	// データのバイナリ化
	//================================================
	public byte[] GetSaveData () {
		var data = DataRW.CreateWriter ();
		return data.GetBinary ();
	}
	public bool SetSaveData ( byte[] buffer ) {
		DataRW.CreateReader ( buffer );
		return true;
	}

	//================================================
	// キャンペーン
	//================================================
	public bool checkCampaignFlag ( CampaignFlag fg ) {
		// Flag 37 reads word 37/32 = 1, bit 37%32 = 5.
		int idx	= (int)fg;
		int i	= (int)idx / 32;
		int j	= (int)idx % 32;
		// Flags beyond the received words read as off.
		if ( campaignFlags == null || i >= campaignFlags.Length ) {
			return false;
		}
		return ( campaignFlags[i] & ( 1 << j ) ) > 0;
	}

	public IEnumerator getCampaignFlags () {
		AsyncProcess asyncProcess = new AsyncProcess ( new AsyncProcess_Network<NetworkSendData_GetData_CampaignFlag, NetworkRecieveData_GetData> ( new NetworkSendData_GetData_CampaignFlag () ) );
		// Fades the screen and shows progress while the request runs.
		asyncProcess.m_isFade = true;
		asyncProcess.m_isShowProgress = true;
		yield return asyncProcess.WaitEnd ();

		if ( asyncProcess.isSuccess ) {
			AsyncProcess_ResultData_Network<NetworkRecieveData_GetData> result = asyncProcess.GetResult ( 0 ) as AsyncProcess_ResultData_Network<NetworkRecieveData_GetData>;
			// Merges the returned game data, which carries the campaign flags, into the singleton.
			GameData.Instance.RecieveData ( result.recieveData.gd );
		} else {
			CationGameController.Instance.SceneReply_Error_GotoTitle ( asyncProcess.m_nErrorCode, true );
		}
	}

	public void ClearChangeEquip () {
	}
}
