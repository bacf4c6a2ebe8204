// 通信パケット (前半: CationLogin - ConfirmCards と GetDataContinueCode。続きは NetworkPacket_sub.cs)
public class NetworkSendData_CationLogin : NetworkSendData
{
	public string account_id;

	public string publish_session;

	public string player_id;

	public byte login;

	public NetworkSendData_CationLogin(bool isLogin)
	{
		// Init is called before GetAccountID on every construction, while PublishSession and
		// PlayerID below are read straight from static NetConf members.
		NetConf.Instance.Init();
		account_id = NetConf.Instance.GetAccountID();
		publish_session = NetConf.PublishSession;
		player_id = NetConf.PlayerID;
		// The server gets a byte rather than a bool: isLogin true sends 1, false sends 0.
		login = (byte)(isLogin ? 1 : 0);
	}

	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_CATION_LOGIN;
	}
}
public class NetworkReceiveData_CationLogin : NetworkRecieveData
{
	public string player_id;

	public string session_id;

	public string inquiry_user_id;

	public int agree_ver;

	public int user_agree_ver;

	public int l_c_version;

	public NetworkReceiveData_CationLogin()
	{
		// player_id starts as null while the other strings start as string.Empty, so a test for an
		// unset player_id has to compare with null, not with an empty string.
		player_id = null;
		session_id = string.Empty;
		inquiry_user_id = string.Empty;
		agree_ver = 0;
		user_agree_ver = 0;
		l_c_version = 0;
	}

	public NetworkReceiveData_CationLogin(NetworkRecieveData recieveBase)
		: base(recieveBase)
	{
		player_id = null;
		session_id = string.Empty;
		inquiry_user_id = string.Empty;
		agree_ver = 0;
		user_agree_ver = 0;
		l_c_version = 0;
	}
}
public class NetworkSendData_CationTraining : NetworkSendData
{
	public uint target;

	public uint[] materials;

	public int[] trainers;

	public NetworkSendData_CationTraining(uint target, uint[] materials, int[] trainers)
	{
		// Both arrays are kept by reference, not copied, so a caller who changes them after
		// construction also changes what this request holds.
		this.target = target;
		this.materials = materials;
		this.trainers = trainers;
	}

	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_CATION_TRAINING;
	}
}
public class NetworkReceiveData_CationTraining : NetworkRecieveData
{
	public GameData.NetworkData gd;

	public int scT;

	public NetworkReceiveData_CationTraining()
	{
		gd = null;
		scT = 0;
	}

	public NetworkReceiveData_CationTraining(NetworkRecieveData recieveBase)
		: base(recieveBase)
	{
		gd = null;
		scT = 0;
	}
}
public class NetworkSendData_ChargeAndroid : NetworkSendData
{
	public string receipt;

	public NetworkSendData_ChargeAndroid(string receipt)
	{
		this.receipt = receipt;
	}

	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_CHARGE_ANDROID;
	}
}
public class NetworkRecieveData_ChargeAndroid : NetworkRecieveData
{
	public bool sc;

	public GameData.NetworkData gd;

	public NetworkRecieveData_ChargeAndroid()
	{
		sc = false;
		gd = null;
	}

	public NetworkRecieveData_ChargeAndroid(NetworkRecieveData recieveBase)
		: base(recieveBase)
	{
		sc = false;
		gd = null;
	}
}
public class NetworkSendData_CheckHome : NetworkSendData
{
	public NetworkSendData_CheckHome()
	{
	}

	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_CHECK_HOME;
	}
}
public class NetworkReceiveData_CheckHome : NetworkRecieveData
{
	public GameData.NetworkData gd;

	public LoginBonusData.NetworkData[] lgb;

	public int hn;

	public RewardData.NetworkData hlpr;

	public int prsn;

	public int msn;

	public int ann;

	public int[] lfid;

	public int[] anid;

	public BannerData.NetworkData[] bnd;

	public int prv_rnk;

	public string prv_rnk_st;

	public string rnk_st;

	public string rnk_ed;

	public int wrpn;

	public int wrpid;

	public PhaseRewardData.NetworkData[] wrrd;

	public int wapn;

	public int wapid;

	public WarRewardData.NetworkData warrd;

	public WarPhaseRewardData.NetworkData[] warprd;

	public LocationRewardData.NetworkData[] lrd;

	public NetworkReceiveData_CheckHome()
	{
		gd = null;
		// lgb and bnd start as empty arrays, so a fresh reply can be looped over without a null
		// check; lfid, anid, wrrd, warprd, lrd and the reference fields start as null and cannot.
		lgb = new LoginBonusData.NetworkData[0];
		hn = 0;
		hlpr = null;
		prsn = 0;
		msn = 0;
		ann = 0;
		lfid = null;
		anid = null;
		bnd = new BannerData.NetworkData[0];
		prv_rnk = 0;
		prv_rnk_st = string.Empty;
		rnk_st = string.Empty;
		rnk_ed = string.Empty;
		wrpn = 0;
		// wrpid is the only int here that starts at -1; wapid and every other int start at 0.
		wrpid = -1;
		wrrd = null;
		wapn = 0;
		wapid = 0;
		warrd = null;
		warprd = null;
		lrd = null;
	}

	public NetworkReceiveData_CheckHome(NetworkRecieveData recieveBase)
		: base(recieveBase)
	{
		gd = null;
		lgb = new LoginBonusData.NetworkData[0];
		hn = 0;
		hlpr = null;
		prsn = 0;
		msn = 0;
		ann = 0;
		lfid = null;
		anid = null;
		bnd = new BannerData.NetworkData[0];
		prv_rnk = 0;
		prv_rnk_st = string.Empty;
		rnk_st = string.Empty;
		rnk_ed = string.Empty;
		wrpn = 0;
		wrpid = -1;
		wrrd = null;
		wapn = 0;
		wapid = 0;
		warrd = null;
		warprd = null;
		lrd = null;
	}
}
public class NetworkSendData_CheckLocationReward : NetworkSendData
{
	public int id;

	public byte clm;

	public NetworkSendData_CheckLocationReward(int id, bool claim)
	{
		this.id = id;
		// claim true sends clm 1, false sends 0.
		clm = (byte)(claim ? 1 : 0);
	}

	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_CHECK_LOCATION_REWARD;
	}
}
public class NetworkReceiveData_CheckLocationReward : NetworkRecieveData
{
	public RewardData.NetworkData rd;

	public NetworkReceiveData_CheckLocationReward()
	{
		rd = null;
	}

	public NetworkReceiveData_CheckLocationReward(NetworkRecieveData recieveBase)
		: base(recieveBase)
	{
		rd = null;
	}
}
public class NetworkSendData_ClaimMissionRewards : NetworkSendData
{
	// ミッション種別 (1から)
	public int mt;

	// ミッションID (0: 種別内の全て)
	public int mid;

	/// <summary>
	/// The constructor is private, so callers go through ClaimReward or ClaimAll; for example
	/// ClaimReward(2, 15) gives mt 2 and mid 15, and ClaimAll(2) gives mt 2 and mid 0.
	/// </summary>
	private NetworkSendData_ClaimMissionRewards(int missionType, int missionId)
	{
		mt = missionType;
		mid = missionId;
	}

	public static NetworkSendData_ClaimMissionRewards ClaimReward(int missionType, int missionId)
	{
		return new NetworkSendData_ClaimMissionRewards(missionType, missionId);
	}

	public static NetworkSendData_ClaimMissionRewards ClaimAll(int missionType)
	{
		return new NetworkSendData_ClaimMissionRewards(missionType, 0);
	}

	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_CLAIM_MISSION_REWARDS;
	}
}
public class NetworkReceiveData_ClaimMissionRewards : NetworkRecieveData
{
	public GameData.NetworkData gd;

	public int[][] id;

	public NetworkReceiveData_ClaimMissionRewards()
	{
		gd = null;
		// id is a jagged array that starts as null rather than empty, so reading it needs a null
		// check until it is set.
		id = null;
	}

	public NetworkReceiveData_ClaimMissionRewards(NetworkRecieveData recieveBase)
		: base(recieveBase)
	{
		gd = null;
		id = null;
	}
}
public class NetworkSendData_ClaimPresent : NetworkSendData
{
	public uint[] prsids;

	public int pg;

	public int flt;

	public byte rvs;

	public NetworkSendData_ClaimPresent(uint[] presentIds, int page, int filter, bool reverse)
	{
		// The id array is stored by reference; reverse true becomes rvs 1, false becomes 0.
		prsids = presentIds;
		pg = page;
		flt = filter;
		rvs = (byte)(reverse ? 1 : 0);
	}

	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_CLAIM_PRESENT;
	}
}
public class NetworkReceiveData_ClaimPresent : NetworkRecieveData
{
	public GameData.NetworkData gd;

	public PresentData.NetworkData[] prsl;

	public int pg;

	public int ttpg;

	public int ttpr;

	public RewardData.NetworkData[] crl;

	public int mxerr;

	public NetworkReceiveData_ClaimPresent()
	{
		gd = null;
		// prsl and crl start as null, not as empty arrays, unlike the list fields of the CheckHome
		// and CollectResource replies.
		prsl = null;
		pg = 0;
		ttpg = 0;
		ttpr = 0;
		crl = null;
		mxerr = 0;
	}

	public NetworkReceiveData_ClaimPresent(NetworkRecieveData recieveBase)
		: base(recieveBase)
	{
		gd = null;
		prsl = null;
		pg = 0;
		ttpg = 0;
		ttpr = 0;
		crl = null;
		mxerr = 0;
	}
}
public class NetworkSendData_ClearNewFollowerNotify : NetworkSendData
{
	public NetworkSendData_ClearNewFollowerNotify()
	{
	}

	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_CLEAR_NEW_FOLLOWER_NOTIFY;
	}
}
public class NetworkSendData_ClearTutorialRequest : NetworkSendData
{
	public NetworkSendData_ClearTutorialRequest()
	{
	}

	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_CLEAR_TUTORIAL_REQUEST;
	}
}
public class NetworkRecieveData_ClearTutorialRequest : NetworkRecieveData
{
	public GameData.NetworkData gd;

	public NetworkRecieveData_ClearTutorialRequest()
	{
		gd = null;
	}

	public NetworkRecieveData_ClearTutorialRequest(NetworkRecieveData recieveBase)
		: base(recieveBase)
	{
		gd = null;
	}
}
public class NetworkSendData_CollectResource : NetworkSendData
{
	public int[] bid;

	public NetworkSendData_CollectResource(int[] buildingIds)
	{
		// The caller's array is stored as is, not copied.
		bid = buildingIds;
	}

	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_COLLECT_RESOURCE;
	}
}
public class NetworkReceiveData_CollectResource : NetworkRecieveData
{
	public GameData.NetworkData gd;

	public int[] bid;

	public int[] ra;

	public string[] rc;

	public NetworkReceiveData_CollectResource()
	{
		gd = null;
		// All three arrays start empty rather than null, so they can be looped over at once, while
		// gd stays null.
		bid = new int[0];
		ra = new int[0];
		rc = new string[0];
	}

	public NetworkReceiveData_CollectResource(NetworkRecieveData recieveBase)
		: base(recieveBase)
	{
		gd = null;
		bid = new int[0];
		ra = new int[0];
		rc = new string[0];
	}
}
public class NetworkSendData_CollectVisitorResource : NetworkSendData
{
	public int bid;

	public NetworkSendData_CollectVisitorResource(int buildingId)
	{
		bid = buildingId;
	}

	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_COLLECT_VISITOR_RESOURCE;
	}
}
public class NetworkReceiveData_CollectVisitorResource : NetworkRecieveData
{
	public GameData.NetworkData gd;

	public int cid;

	public VillageBuildingData.ReceiveData vb;

	public int rt;

	public int ra;

	public NetworkReceiveData_CollectVisitorResource()
	{
		gd = null;
		cid = 0;
		vb = null;
		rt = 0;
		ra = 0;
	}

	public NetworkReceiveData_CollectVisitorResource(NetworkRecieveData recieveBase)
		: base(recieveBase)
	{
		gd = null;
		cid = 0;
		vb = null;
		rt = 0;
		ra = 0;
	}
}
public class NetworkSendData_ConfirmCards : NetworkSendData
{
	public NetworkSendData_ConfirmCards()
	{
	}

	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_CONFIRM_CARDS;
	}
}
public class NetworkReceiveData_ConfirmCards : NetworkRecieveData
{
	public GameData.NetworkData gd;

	public int err;

	public NetworkReceiveData_ConfirmCards()
	{
		gd = null;
		err = 0;
	}

	public NetworkReceiveData_ConfirmCards(NetworkRecieveData recieveBase)
		: base(recieveBase)
	{
		gd = null;
		err = 0;
	}
}
public class NetworkSendData_GetDataContinueCode : NetworkSendData
{
	// タイトルからログイン前に送る (NetworkSendData_GetPlayerEnquiryDetails と同じくインストールで引く)
	public string publish_session;

	public string player_id;

	public NetworkSendData_GetDataContinueCode()
	{
		// Unlike the CationLogin request, this reads NetConf without calling NetConf.Instance.Init
		// first and sends no account id.
		publish_session = NetConf.PublishSession;
		player_id = NetConf.PlayerID;
	}

	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_GET_DATA_CONTINUE_CODE;
	}
}
public class NetworkReceiveData_GetDataContinueCode : NetworkRecieveData
{
	public string uid;

	public string pw;

	public string exp;

	public NetworkReceiveData_GetDataContinueCode()
	{
		// All three strings start as string.Empty, not null.
		uid = string.Empty;
		pw = string.Empty;
		exp = string.Empty;
	}

	public NetworkReceiveData_GetDataContinueCode(NetworkRecieveData recieveBase)
		: base(recieveBase)
	{
		uid = string.Empty;
		pw = string.Empty;
		exp = string.Empty;
	}
}
