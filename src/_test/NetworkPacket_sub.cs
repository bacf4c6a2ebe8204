/*
 * Defines paired request and response message types for the client's server protocol. Every send
 * type derives from NetworkSendData and identifies its request by returning one E_PROTOCOL value
 * from GetProtocol. Its public fields, set in the constructor or assigned later by the caller,
 * form the request payload. Receive types derive from NetworkRecieveData and only declare result
 * fields with empty defaults, so these classes never fill them; most also offer a constructor that
 * hands an existing base object to the base class. The GetData family shares one protocol value
 * and differs only in the short string codes each constructor stores in getList, with composite
 * requests reusing the codes published as static fields on the single-code types.
 */
using System.Collections.Generic;

/// <summary>
/// Request carrying a display ID and password; the constructor stores both strings as given, with
/// no check for null or empty values.
/// </summary>
public class NetworkSendData_InputDataContinueCode : NetworkSendData
{
	public string uid;

	public string pw;

	public NetworkSendData_InputDataContinueCode(string displayId, string password)
	{
		uid = displayId;
		pw = password;
	}

	/// <summary>
	/// Returns a constant, so the payload fields never affect which protocol value an instance
	/// reports.
	/// </summary>
	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_INPUT_DATA_CONTINUE_CODE;
	}
}
/// <summary>
/// Response to the continue-code input request. Both constructors set every result field to zero or
/// string.Empty, so a field that is never assigned later reads as zero or empty rather than null.
/// </summary>
public class NetworkReceiveData_InputDataContinueCode : NetworkRecieveData
{
	public short lvl;

	public string name;

	public byte sc;

	public int kb;

	public int kbp;

	public NetworkReceiveData_InputDataContinueCode()
	{
		lvl = 0;
		name = string.Empty;
		sc = 0;
		kb = 0;
		kbp = 0;
	}

	/// <summary>
	/// Only the base-class portion comes from recieveBase; this type's own fields are reset here
	/// rather than copied, so they keep their defaults until assigned. The other receive types
	/// follow the same pattern.
	/// </summary>
	public NetworkReceiveData_InputDataContinueCode(NetworkRecieveData recieveBase)
		: base(recieveBase)
	{
		lvl = 0;
		name = string.Empty;
		sc = 0;
		kb = 0;
		kbp = 0;
	}
}
/// <summary>
/// Same credentials as the continue-code input request, plus a publish session value obtained when
/// the object is built.
/// </summary>
public class NetworkSendData_ExecDataContinue : NetworkSendData
{
	public string uid;

	public string pw;

	public string publish_session;

	public NetworkSendData_ExecDataContinue(string displayId, string password)
	{
		uid = displayId;
		pw = password;
		// RenewPublishSession is called once per instance, inside the constructor, so creating
		// this request makes that call even if the object is never sent, and a second instance
		// makes a second call.
		publish_session = NetConf.Instance.RenewPublishSession();
	}

	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_EXEC_DATA_CONTINUE;
	}
}
/// <summary>
/// Response to the continue execution request; both constructors zero every field, player_id
/// included.
/// </summary>
public class NetworkReceiveData_ExecDataContinue : NetworkRecieveData
{
	public byte sc;

	public uint player_id;

	public int kb;

	public int kbp;

	public NetworkReceiveData_ExecDataContinue()
	{
		sc = 0;
		player_id = 0u;
		kb = 0;
		kbp = 0;
	}

	public NetworkReceiveData_ExecDataContinue(NetworkRecieveData recieveBase)
		: base(recieveBase)
	{
		sc = 0;
		player_id = 0u;
		kb = 0;
		kbp = 0;
	}
}
/// <summary>
/// Request with no payload; the protocol value alone identifies it.
/// </summary>
public class NetworkSendData_ContinueDungeon : NetworkSendData
{
	public NetworkSendData_ContinueDungeon()
	{
	}

	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_CONTINUE_DUNGEON;
	}
}
/// <summary>
/// Response whose three result references all start as null, so readers must null-check any that
/// are never assigned.
/// </summary>
public class NetworkReceiveData_ContinueDungeon : NetworkRecieveData
{
	public GameData.NetworkData gd;

	public ShrineBattleData.NetworkData ds;

	public ShrineUnitData.NetworkData[] du;

	public NetworkReceiveData_ContinueDungeon()
	{
		gd = null;
		ds = null;
		du = null;
	}

	public NetworkReceiveData_ContinueDungeon(NetworkRecieveData recieveBase)
		: base(recieveBase)
	{
		gd = null;
		ds = null;
		du = null;
	}
}
/// <summary>
/// Debug request carrying one integer, stored unchanged.
/// </summary>
public class NetworkSendData_DebugCharge : NetworkSendData
{
	public int bld;

	public NetworkSendData_DebugCharge(int bld)
	{
		this.bld = bld;
	}

	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_DEBUG_CHARGE;
	}
}
public class NetworkRecieveData_DebugCharge : NetworkRecieveData
{
	public GameData.NetworkData gd;

	public NetworkRecieveData_DebugCharge()
	{
		gd = null;
	}

	public NetworkRecieveData_DebugCharge(NetworkRecieveData recieveBase)
		: base(recieveBase)
	{
		gd = null;
	}
}
/// <summary>
/// Debug request carrying two string arrays. Both are stored by reference, so changes the caller
/// makes to either array after construction show up in setList or param.
/// </summary>
public class NetworkSendData_DebugData : NetworkSendData
{
	public string[] setList;

	public string[] param;

	public NetworkSendData_DebugData(string[] lst, string[] prm)
	{
		setList = lst;
		param = prm;
	}

	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_DEBUG_DATA;
	}
}
public class NetworkReceiveData_DebugData : NetworkRecieveData
{
	public GameData.NetworkData gd;

	public NetworkReceiveData_DebugData()
	{
		gd = null;
	}

	public NetworkReceiveData_DebugData(NetworkRecieveData recieveBase)
		: base(recieveBase)
	{
		gd = null;
	}
}
public class NetworkSendData_GetDebugData : NetworkSendData
{
	public NetworkSendData_GetDebugData()
	{
	}

	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_GET_DEBUG_DATA;
	}
}
/// <summary>
/// Response with five result references, each null until assigned; lg_data is an array and stays
/// null, not empty, if nothing fills it.
/// </summary>
public class NetworkReceiveData_GetDebugData : NetworkRecieveData
{
	public LoginBonusData.NetworkData[] lg_data;

	public MockPlayerData.NetworkData mpd;

	public WrestleInfoData.NetworkData wrid;

	public WarInfoData.NetworkData wid;

	public LocationRewardData.NetworkData lrd;

	public NetworkReceiveData_GetDebugData()
	{
		lg_data = null;
		mpd = null;
		wrid = null;
		wid = null;
		lrd = null;
	}

	public NetworkReceiveData_GetDebugData(NetworkRecieveData recieveBase)
		: base(recieveBase)
	{
		lg_data = null;
		mpd = null;
		wrid = null;
		wid = null;
		lrd = null;
	}
}
/// <summary>
/// Payload-free debug request identified only by its protocol value.
/// </summary>
public class NetworkSendData_DebugSkipTutorial : NetworkSendData
{
	public NetworkSendData_DebugSkipTutorial()
	{
	}

	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_DEBUG_SKIP_TUTORIAL;
	}
}
/// <summary>
/// Request carrying an array of unsigned IDs, kept by reference rather than copied; an empty or
/// null array is passed through as is.
/// </summary>
public class NetworkSendData_Delete : NetworkSendData
{
	public uint[] uid;

	public NetworkSendData_Delete(uint[] uniqueID)
	{
		uid = uniqueID;
	}

	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_DELETE;
	}
}
public class NetworkReceiveData_Delete : NetworkRecieveData
{
	public GameData.NetworkData gd;

	public NetworkReceiveData_Delete()
	{
		gd = null;
	}

	public NetworkReceiveData_Delete(NetworkRecieveData recieveBase)
		: base(recieveBase)
	{
		gd = null;
	}
}
/// <summary>
/// Request with four integer fields; the bool argument is converted to an int so that every payload
/// field is an integer.
/// </summary>
public class NetworkSendData_DoDungeonScout : NetworkSendData
{
	public int sid;

	public int rid;

	public int ds;

	public int itc;

	public NetworkSendData_DoDungeonScout(int shrineNpcID, int requestID, bool doScout, int itemCount)
	{
		sid = shrineNpcID;
		rid = requestID;
		// A true doScout becomes 1 and false becomes 0; for example, (12, 3, true, 5) yields sid
		// 12, rid 3, ds 1, itc 5.
		ds = (doScout ? 1 : 0);
		itc = itemCount;
	}

	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_DO_DUNGEON_SCOUT;
	}
}
/// <summary>
/// Response whose two integer fields start at zero and whose item reference starts as null.
/// </summary>
public class NetworkReceiveData_DoDungeonScout : NetworkRecieveData
{
	public int sc;

	public int sid;

	public PlayerItemData.NetworkData it;

	public NetworkReceiveData_DoDungeonScout()
	{
		sc = 0;
		sid = 0;
		it = null;
	}

	public NetworkReceiveData_DoDungeonScout(NetworkRecieveData recieveBase)
		: base(recieveBase)
	{
		sc = 0;
		sid = 0;
		it = null;
	}
}
/// <summary>
/// Request carrying id and num unchanged; no range check is made, so zero or negative counts reach
/// the payload as given.
/// </summary>
public class NetworkSendData_DoEmploy : NetworkSendData
{
	public int id;

	public int num;

	public NetworkSendData_DoEmploy(int id, int num)
	{
		this.id = id;
		this.num = num;
	}

	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_DO_EMPLOY;
	}
}
/// <summary>
/// Response with a GameData payload and a list; epl starts as null, not as an empty list, so
/// callers iterating it must check for null first.
/// </summary>
public class NetworkReceiveData_DoEmploy : NetworkRecieveData
{
	public GameData.NetworkData gd;

	public List<EmployData.NetworkData> epl;

	public NetworkReceiveData_DoEmploy()
	{
		gd = null;
		epl = null;
	}

	public NetworkReceiveData_DoEmploy(NetworkRecieveData recieveBase)
		: base(recieveBase)
	{
		gd = null;
		epl = null;
	}
}
/// <summary>
/// Request holding one unsigned ID and an int array stored by reference.
/// </summary>
public class NetworkSendData_DoSkillSwap : NetworkSendData
{
	public uint uid;

	public int[] sk;

	public NetworkSendData_DoSkillSwap(uint uid, int[] skillID)
	{
		this.uid = uid;
		sk = skillID;
	}

	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_DO_SKILL_SWAP;
	}
}
public class NetworkReceiveData_DoSkillSwap : NetworkRecieveData
{
	public CardData.NetworkData cd;

	public NetworkReceiveData_DoSkillSwap()
	{
		cd = null;
	}

	public NetworkReceiveData_DoSkillSwap(NetworkRecieveData recieveBase)
		: base(recieveBase)
	{
		cd = null;
	}
}
/// <summary>
/// Request pairing an int ID with a list of compact unit records.
/// </summary>
public class NetworkSendData_DungeonEndAction : NetworkSendData
{
	public int rid;

	public List<ShrineUnitData.NetworkData_Mini> du_m;

	public NetworkSendData_DungeonEndAction(int requestID, List<ShrineUnitData.NetworkData_Mini> shrineUnitsMini)
	{
		rid = requestID;
		// The caller's list object is kept, not copied, so adding or removing entries after
		// construction changes du_m.
		du_m = shrineUnitsMini;
	}

	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_DUNGEON_END_ACTION;
	}
}
/// <summary>
/// Response with the same three fields as the next-stage response: ds and du start null, and sc
/// starts at zero.
/// </summary>
public class NetworkRecieveData_DungeonEndAction : NetworkRecieveData
{
	public ShrineBattleData.NetworkData ds;

	public ShrineUnitData.NetworkData[] du;

	public byte sc;

	public NetworkRecieveData_DungeonEndAction()
	{
		ds = null;
		du = null;
		sc = 0;
	}

	public NetworkRecieveData_DungeonEndAction(NetworkRecieveData recieveBase)
		: base(recieveBase)
	{
		ds = null;
		du = null;
		sc = 0;
	}
}
/// <summary>
/// Request carrying two ints unchanged.
/// </summary>
public class NetworkSendData_DungeonNextStage : NetworkSendData
{
	public int rid;

	public int stg_n;

	public NetworkSendData_DungeonNextStage(int requestId, int stageNum)
	{
		rid = requestId;
		stg_n = stageNum;
	}

	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_DUNGEON_NEXT_STAGE;
	}
}
/// <summary>
/// Both constructors leave ds and du null and sc at zero.
/// </summary>
public class NetworkRecieveData_DungeonNextStage : NetworkRecieveData
{
	public ShrineBattleData.NetworkData ds;

	public ShrineUnitData.NetworkData[] du;

	public byte sc;

	public NetworkRecieveData_DungeonNextStage()
	{
		ds = null;
		du = null;
		sc = 0;
	}

	public NetworkRecieveData_DungeonNextStage(NetworkRecieveData recieveBase)
		: base(recieveBase)
	{
		ds = null;
		du = null;
		sc = 0;
	}
}
/// <summary>
/// Request naming a set of report IDs and one EditReport action.
/// </summary>
public class NetworkSendData_EditReport : NetworkSendData
{
	public uint[] rid;

	public int act;

	public NetworkSendData_EditReport(uint[] reportIds, EditReport ed)
	{
		rid = reportIds;
		// The enum is sent as its underlying integer, so reordering or renumbering EditReport
		// members changes the value in the payload.
		act = (int)ed;
	}

	/// <summary>
	/// Overload for callers holding a List&lt;uint&gt;; a null list throws when ToArray is called
	/// on it.
	/// </summary>
	public NetworkSendData_EditReport(List<uint> reportIds, EditReport ed)
	{
		// ToArray makes a snapshot, so, unlike the array overload, later edits to the caller's
		// list do not reach rid; an empty list gives an empty array.
		rid = reportIds.ToArray();
		act = (int)ed;
	}

	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_EDITREPORT;
	}
}
/// <summary>
/// Response with a report array that starts null.
/// </summary>
public class NetworkRecieveData_EditReport : NetworkRecieveData
{
	public ReportData.NetworkData[] rd;

	public NetworkRecieveData_EditReport()
	{
		rd = null;
	}

	public NetworkRecieveData_EditReport(NetworkRecieveData recieveBase)
		: base(recieveBase)
	{
		rd = null;
	}
}
/// <summary>
/// Request carrying id and num unchanged.
/// </summary>
public class NetworkSendData_ExecFoodRecoveryTicket : NetworkSendData
{
	public int id;

	public int num;

	public NetworkSendData_ExecFoodRecoveryTicket(int id, int num)
	{
		this.id = id;
		this.num = num;
	}

	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_EXEC_FOOD_RECOVERY_TICKET;
	}
}
public class NetworkReceiveData_ExecFoodRecoveryTicket : NetworkRecieveData
{
	public GameData.NetworkData gd;

	public NetworkReceiveData_ExecFoodRecoveryTicket()
	{
		gd = null;
	}

	public NetworkReceiveData_ExecFoodRecoveryTicket(NetworkRecieveData recieveBase)
		: base(recieveBase)
	{
		gd = null;
	}
}
/// <summary>
/// Request carrying cid and num unchanged.
/// </summary>
public class NetworkSendData_ExecuteKobanCommand : NetworkSendData
{
	public int cid;

	public int num;

	public NetworkSendData_ExecuteKobanCommand(int cid, int num)
	{
		this.cid = cid;
		this.num = num;
	}

	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_EXECUTE_KOBAN_COMMAND;
	}
}
/// <summary>
/// Response with four fields reset the same way in both constructors: a zero byte, a null GameData
/// reference and two zeroed integers.
/// </summary>
public class NetworkReceiveData_ExecuteKobanCommand : NetworkRecieveData
{
	public byte sc;

	public GameData.NetworkData gd;

	public int curc;

	public int lim;

	public NetworkReceiveData_ExecuteKobanCommand()
	{
		sc = 0;
		gd = null;
		curc = 0;
		lim = 0;
	}

	public NetworkReceiveData_ExecuteKobanCommand(NetworkRecieveData recieveBase)
		: base(recieveBase)
	{
		sc = 0;
		gd = null;
		curc = 0;
		lim = 0;
	}
}
/// <summary>
/// Request whose single field takes the constructor's tutorial number as given.
/// </summary>
public class NetworkSendData_FinishTutorial : NetworkSendData
{
	public int ppt;

	public NetworkSendData_FinishTutorial(int nTutorial)
	{
		ppt = nTutorial;
	}

	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_FINISHTUTORIAL;
	}
}
public class NetworkReceiveData_FinishTutorial : NetworkRecieveData
{
	public GameData.NetworkData gd;

	public NetworkReceiveData_FinishTutorial()
	{
		gd = null;
	}

	public NetworkReceiveData_FinishTutorial(NetworkRecieveData recieveBase)
		: base(recieveBase)
	{
		gd = null;
	}
}
/// <summary>
/// Request whose constructor sets nothing, so p_uid and t_uid stay null until the caller assigns
/// them.
/// </summary>
public class NetworkSendData_ToggleFollowStatus : NetworkSendData
{
	public string p_uid;

	public string t_uid;

	public NetworkSendData_ToggleFollowStatus()
	{
	}

	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_TOGGLE_FOLLOW_STATUS;
	}
}
/// <summary>
/// Response with only a parameterless constructor that assigns nothing, so gd stays null and istg
/// stays 0 until filled; unlike most types above, it has no constructor taking a base object.
/// </summary>
public class NetworkReceiveData_ToggleFollowStatus : NetworkRecieveData
{
	public GameData.NetworkData gd;

	public byte istg;

	public NetworkReceiveData_ToggleFollowStatus()
	{
	}
}
public class NetworkSendData_GetFriendList : NetworkSendData
{
	public NetworkSendData_GetFriendList()
	{
	}

	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_GET_FRIEND_DATA_LIST;
	}
}
/// <summary>
/// Response with no explicit defaults: both arrays start null and nwf starts at 0 until filled.
/// </summary>
public class NetworkReceiveData_GetFriendList : NetworkRecieveData
{
	public FriendData.NetworkData[] flw;

	public FriendData.NetworkData[] flwr;

	public int nwf;

	public NetworkReceiveData_GetFriendList()
	{
	}
}
/// <summary>
/// Request whose only field, t_uid, must be assigned by the caller after construction and is null
/// otherwise.
/// </summary>
public class NetworkSendData_ToggleFavoriteStatus : NetworkSendData
{
	public string t_uid;

	public NetworkSendData_ToggleFavoriteStatus()
	{
	}

	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_TOGGLE_FAVOURITE_STATUS;
	}
}
public class NetworkReceiveData_ToggleFavoriteStatus : NetworkRecieveData
{
	public byte istg;

	public NetworkReceiveData_ToggleFavoriteStatus()
	{
	}
}
/// <summary>
/// Request with uid and name both left null by the constructor; the caller sets whichever search
/// field it needs.
/// </summary>
public class NetworkSendData_SearchFriend : NetworkSendData
{
	public string uid;

	public string name;

	public NetworkSendData_SearchFriend()
	{
	}

	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_SEARCH_FRIEND;
	}
}
public class NetworkReceiveData_SearchFriend : NetworkRecieveData
{
	public FriendData.NetworkData[] fdl;

	public NetworkReceiveData_SearchFriend()
	{
	}
}
/// <summary>
/// Request carrying two ints, copied from the parameters t and e unchanged.
/// </summary>
public class NetworkSendData_GetAvailableRequests : NetworkSendData
{
	public int type;

	public int eid;

	public NetworkSendData_GetAvailableRequests(int t, int e)
	{
		type = t;
		eid = e;
	}

	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_GETAVAILABLEREQUESTS;
	}
}
/// <summary>
/// Response with an int array and a relation object, both null until assigned.
/// </summary>
public class NetworkRecieveData_GetAvailableRequests : NetworkRecieveData
{
	public int[] rid;

	public DaimyoRelationData.NetworkData dr;

	public NetworkRecieveData_GetAvailableRequests()
	{
		rid = null;
		dr = null;
	}

	public NetworkRecieveData_GetAvailableRequests(NetworkRecieveData recieveBase)
		: base(recieveBase)
	{
		rid = null;
		dr = null;
	}
}
/// <summary>
/// Request whose fields use narrow types, byte and short, so callers holding int values must cast
/// them; an int cast to byte keeps only its low 8 bits, so 300 becomes 44 in an unchecked context.
/// </summary>
public class NetworkSendData_GetDaimyoBattleResultData : NetworkSendData
{
	public byte pd_id;

	public short rd_id;

	/// <summary>
	/// The parameterless form sends both IDs as zero.
	/// </summary>
	public NetworkSendData_GetDaimyoBattleResultData()
	{
		pd_id = 0;
		rd_id = 0;
	}

	public NetworkSendData_GetDaimyoBattleResultData(byte pd_id, short rd_id)
	{
		this.pd_id = pd_id;
		this.rd_id = rd_id;
	}

	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_GETDAIMYOBATTLERESULTDATA;
	}
}
/// <summary>
/// Response carrying the battle result payload; most references start null and the scalar fields
/// start at zero.
/// </summary>
public class NetworkRecieveData_GetDaimyoBattleResultData : NetworkRecieveData
{
	public GameData.NetworkData gd;

	public int[] pu_st_hp;

	public int[] eu_st_hp;

	public int[] pu_ed_hp;

	public int[] eu_ed_hp;

	public ReportData.NetworkData rep;

	public DropListData[] dl;

	public byte cl;

	public byte fcl;

	public int[] aid;

	public byte sc;

	public int apt;

	public NetworkRecieveData_GetDaimyoBattleResultData()
	{
		gd = null;
		// The four HP arrays are preallocated with five zeroed slots each, so indexes 0 to 4 can
		// be read before any data arrives, while index 5 or above throws IndexOutOfRangeException
		// unless the array is replaced.
		pu_st_hp = new int[5];
		eu_st_hp = new int[5];
		pu_ed_hp = new int[5];
		eu_ed_hp = new int[5];
		rep = null;
		dl = null;
		cl = 0;
		fcl = 0;
		aid = null;
		sc = 0;
		apt = 0;
	}

	/// <summary>
	/// Same defaults as the parameterless constructor, including fresh five-slot arrays, on top of
	/// the base fields taken from recieveBase.
	/// </summary>
	public NetworkRecieveData_GetDaimyoBattleResultData(NetworkRecieveData recieveBase)
		: base(recieveBase)
	{
		gd = null;
		pu_st_hp = new int[5];
		eu_st_hp = new int[5];
		pu_ed_hp = new int[5];
		eu_ed_hp = new int[5];
		rep = null;
		dl = null;
		cl = 0;
		fcl = 0;
		aid = null;
		sc = 0;
		apt = 0;
	}
}
/// <summary>
/// Shared base of every GetData request: all subclasses report the same protocol value and differ
/// only in the getList codes their constructors store.
/// </summary>
public abstract class NetworkSendData_GetData : NetworkSendData
{
	/// <summary>
	/// Null after this constructor runs; each subclass constructor below then replaces it through
	/// SetGetList.
	/// </summary>
	public string[] getList;

	public NetworkSendData_GetData()
	{
		getList = null;
	}

	/// <summary>
	/// Stores the params array itself. A call with separate string arguments builds a new array,
	/// while passing an existing array shares it with the caller.
	/// </summary>
	protected void SetGetList(params string[] list)
	{
		getList = list;
	}

	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_GETDATA;
	}
}
/// <summary>
/// Free-form request in which the caller supplies any codes. With no arguments, params yields an
/// empty array, so getList is empty; passing null explicitly leaves getList null.
/// </summary>
public class NetworkSendData_GetDataMulti : NetworkSendData_GetData
{
	public NetworkSendData_GetDataMulti(params string[] commands)
	{
		SetGetList(commands);
	}
}
/// <summary>
/// Each single-code subclass from here publishes its code as a public static field and sends just
/// that one code.
/// </summary>
public class NetworkSendData_GetData_PlayerData : NetworkSendData_GetData
{
	/// <summary>
	/// These static fields are not readonly and are read at construction time, so reassigning one
	/// changes every later request that uses it, including the composite requests below.
	/// </summary>
	public static string getCommand = "pl";

	public NetworkSendData_GetData_PlayerData()
	{
		SetGetList(getCommand);
	}
}
public class NetworkSendData_GetData_EquipData : NetworkSendData_GetData
{
	public static string getCommand = "eq";

	public NetworkSendData_GetData_EquipData()
	{
		SetGetList(getCommand);
	}
}
public class NetworkSendData_GetData_FormationData : NetworkSendData_GetData
{
	public static string getCommand = "fm";

	public NetworkSendData_GetData_FormationData()
	{
		SetGetList(getCommand);
	}
}
public class NetworkSendData_GetData_SelfData : NetworkSendData_GetData
{
	public static string getCommand = "slf";

	public NetworkSendData_GetData_SelfData()
	{
		SetGetList(getCommand);
	}
}
public class NetworkSendData_GetData_ScriptFlags : NetworkSendData_GetData
{
	public static string getCommand = "sf";

	public NetworkSendData_GetData_ScriptFlags()
	{
		SetGetList(getCommand);
	}
}
public class NetworkSendData_GetData_DungeonClearFlags : NetworkSendData_GetData
{
	public static string getCommand = "dcf";

	public NetworkSendData_GetData_DungeonClearFlags()
	{
		SetGetList(getCommand);
	}
}
public class NetworkSendData_GetData_HellDungeonClearFlags : NetworkSendData_GetData
{
	public static string getCommand = "hdcf";

	public NetworkSendData_GetData_HellDungeonClearFlags()
	{
		SetGetList(getCommand);
	}
}
public class NetworkSendData_GetData_FriendData : NetworkSendData_GetData
{
	public static string getCommand = "fr";

	public NetworkSendData_GetData_FriendData()
	{
		SetGetList(getCommand);
	}
}
public class NetworkSendData_GetData_GiftData : NetworkSendData_GetData
{
	public static string getCommand = "gf";

	public NetworkSendData_GetData_GiftData()
	{
		SetGetList(getCommand);
	}
}
public class NetworkSendData_GetData_InviteData : NetworkSendData_GetData
{
	public static string getCommand = "iv";

	public NetworkSendData_GetData_InviteData()
	{
		SetGetList(getCommand);
	}
}
public class NetworkSendData_GetData_BattleResultData : NetworkSendData_GetData
{
	public static string getCommand = "br";

	public NetworkSendData_GetData_BattleResultData()
	{
		SetGetList(getCommand);
	}
}
public class NetworkSendData_GetData_CollectionPlayerFlags : NetworkSendData_GetData
{
	public static string getCommand = "cpf";

	public NetworkSendData_GetData_CollectionPlayerFlags()
	{
		SetGetList(getCommand);
	}
}
public class NetworkSendData_GetData_CollectionWeaponFlags : NetworkSendData_GetData
{
	public static string getCommand = "cwf";

	public NetworkSendData_GetData_CollectionWeaponFlags()
	{
		SetGetList(getCommand);
	}
}
public class NetworkSendData_GetData_CollectionSengokuEquipFlags : NetworkSendData_GetData
{
	public static string getCommand = "csf";

	public NetworkSendData_GetData_CollectionSengokuEquipFlags()
	{
		SetGetList(getCommand);
	}
}
public class NetworkSendData_GetData_CollectionConsumablesFlags : NetworkSendData_GetData
{
	public static string getCommand = "ccf";

	public NetworkSendData_GetData_CollectionConsumablesFlags()
	{
		SetGetList(getCommand);
	}
}
public class NetworkSendData_GetData_GuideFlags : NetworkSendData_GetData
{
	public static string getCommand = "gdf";

	public NetworkSendData_GetData_GuideFlags()
	{
		SetGetList(getCommand);
	}
}
public class NetworkSendData_GetData_ConsumableData : NetworkSendData_GetData
{
	public static string getCommand = "ci";

	public NetworkSendData_GetData_ConsumableData()
	{
		SetGetList(getCommand);
	}
}
/// <summary>
/// Unlike its neighbours, this request sends two codes.
/// </summary>
public class NetworkSendData_GetData_SponsorData : NetworkSendData_GetData
{
	public static string getCommand = "sp";

	public NetworkSendData_GetData_SponsorData()
	{
		// getList becomes ["sp", "slf"] in that order; the second code is read from
		// NetworkSendData_GetData_SelfData, so changing that field changes this request too.
		SetGetList(getCommand, NetworkSendData_GetData_SelfData.getCommand);
	}
}
public class NetworkSendData_GetData_ShopData : NetworkSendData_GetData
{
	public static string getCommand = "sh";

	public NetworkSendData_GetData_ShopData()
	{
		SetGetList(getCommand);
	}
}
public class NetworkSendData_GetData_CeremonyExclusiveMsgFlags : NetworkSendData_GetData
{
	public static string getCommand = "cmf";

	public NetworkSendData_GetData_CeremonyExclusiveMsgFlags()
	{
		SetGetList(getCommand);
	}
}
public class NetworkSendData_GetData_EmergencyReportData : NetworkSendData_GetData
{
	public static string getCommand = "er";

	public NetworkSendData_GetData_EmergencyReportData()
	{
		SetGetList(getCommand);
	}
}
public class NetworkSendData_GetData_MissionData : NetworkSendData_GetData
{
	public static string getCommand = "md";

	public NetworkSendData_GetData_MissionData()
	{
		SetGetList(getCommand);
	}
}
public class NetworkSendData_GetData_RankingInfo : NetworkSendData_GetData
{
	public static string getCommand = "rki";

	public NetworkSendData_GetData_RankingInfo()
	{
		SetGetList(getCommand);
	}
}
/// <summary>
/// Holds two static codes instead of one getCommand field, so code that expects a getCommand member
/// will not find one here.
/// </summary>
public class NetworkSendData_GetData_PointReward : NetworkSendData_GetData
{
	public static string getCommandP = "prd";

	public static string getCommandR = "rrd";

	public NetworkSendData_GetData_PointReward()
	{
		// getList becomes ["prd", "rrd"] in that order.
		SetGetList(getCommandP, getCommandR);
	}
}
public class NetworkSendData_GetData_PowerBuffData : NetworkSendData_GetData
{
	public static string getCommand = "pbd";

	public NetworkSendData_GetData_PowerBuffData()
	{
		SetGetList(getCommand);
	}
}
public class NetworkSendData_GetData_EventWork : NetworkSendData_GetData
{
	public static string getCommand = "evw";

	public NetworkSendData_GetData_EventWork()
	{
		SetGetList(getCommand);
	}
}
public class NetworkSendData_GetData_LimitEventData : NetworkSendData_GetData
{
	public static string getCommand = "led";

	public NetworkSendData_GetData_LimitEventData()
	{
		SetGetList(getCommand);
	}
}
public class NetworkSendData_GetData_ActiveLeaderList : NetworkSendData_GetData
{
	public static string getCommand = "all";

	public NetworkSendData_GetData_ActiveLeaderList()
	{
		SetGetList(getCommand);
	}
}
public class NetworkSendData_GetData_UserClientSettings : NetworkSendData_GetData
{
	public static string getCommand = "ucs";

	public NetworkSendData_GetData_UserClientSettings()
	{
		SetGetList(getCommand);
	}
}
public class NetworkSendData_GetData_WarGod : NetworkSendData_GetData
{
	public static string getCommand = "wg";

	public NetworkSendData_GetData_WarGod()
	{
		SetGetList(getCommand);
	}
}
public class NetworkSendData_GetData_CationFriendData : NetworkSendData_GetData
{
	public static string getCommand = "fd";

	public NetworkSendData_GetData_CationFriendData()
	{
		SetGetList(getCommand);
	}
}
public class NetworkSendData_GetData_DeckData : NetworkSendData_GetData
{
	public static string getCommand = "dd";

	public NetworkSendData_GetData_DeckData()
	{
		SetGetList(getCommand);
	}
}
public class NetworkSendData_GetData_CollectionData : NetworkSendData_GetData
{
	public static string getCommand = "clc";

	public NetworkSendData_GetData_CollectionData()
	{
		SetGetList(getCommand);
	}
}
public class NetworkSendData_GetData_TrainerData : NetworkSendData_GetData
{
	public static string getCommand = "td";

	public NetworkSendData_GetData_TrainerData()
	{
		SetGetList(getCommand);
	}
}
public class NetworkSendData_GetData_RefineTrainerData : NetworkSendData_GetData
{
	public static string getCommand = "rtd";

	public NetworkSendData_GetData_RefineTrainerData()
	{
		SetGetList(getCommand);
	}
}
public class NetworkSendData_GetData_CardData : NetworkSendData_GetData
{
	public static string getCommand = "cd";

	public NetworkSendData_GetData_CardData()
	{
		SetGetList(getCommand);
	}
}
public class NetworkSendData_GetData_JointSkillData : NetworkSendData_GetData
{
	public static string getCommand = "jsd";

	public NetworkSendData_GetData_JointSkillData()
	{
		SetGetList(getCommand);
	}
}
public class NetworkSendData_GetData_DaimyoRelationData : NetworkSendData_GetData
{
	public static string getCommand = "dr";

	public NetworkSendData_GetData_DaimyoRelationData()
	{
		SetGetList(getCommand);
	}
}
public class NetworkSendData_GetData_PlayerRequestData : NetworkSendData_GetData
{
	public static string getCommand = "pr";

	public NetworkSendData_GetData_PlayerRequestData()
	{
		SetGetList(getCommand);
	}
}
public class NetworkSendData_GetData_PlayerLoginData : NetworkSendData_GetData
{
	public static string getCommand = "lg";

	public NetworkSendData_GetData_PlayerLoginData()
	{
		SetGetList(getCommand);
	}
}
public class NetworkSendData_GetData_PlayerItemData : NetworkSendData_GetData
{
	public static string getCommand = "it";

	public NetworkSendData_GetData_PlayerItemData()
	{
		SetGetList(getCommand);
	}
}
public class NetworkSendData_GetData_CampaignFlag : NetworkSendData_GetData
{
	public static string getCommand = "cf";

	public NetworkSendData_GetData_CampaignFlag()
	{
		SetGetList(getCommand);
	}
}
/// <summary>
/// Builds the full list of codes for a complete data fetch.
/// </summary>
public class NetworkSendData_GetData_All : NetworkSendData_GetData
{
	public NetworkSendData_GetData_All()
	{
		// The initializer must hold exactly 38 elements to match the declared array size, so
		// adding or removing a code means changing the size too. The MissionData, PointReward and
		// ActiveLeaderList codes are absent, so that data needs its own request. SponsorData
		// contributes only its own code here, and SelfData is listed separately.
		List<string> list = new List<string>(new string[38]
		{
			NetworkSendData_GetData_PlayerData.getCommand,
			NetworkSendData_GetData_EquipData.getCommand,
			NetworkSendData_GetData_FormationData.getCommand,
			NetworkSendData_GetData_SelfData.getCommand,
			NetworkSendData_GetData_ScriptFlags.getCommand,
			NetworkSendData_GetData_DungeonClearFlags.getCommand,
			NetworkSendData_GetData_FriendData.getCommand,
			NetworkSendData_GetData_GiftData.getCommand,
			NetworkSendData_GetData_InviteData.getCommand,
			NetworkSendData_GetData_BattleResultData.getCommand,
			NetworkSendData_GetData_CollectionPlayerFlags.getCommand,
			NetworkSendData_GetData_CollectionWeaponFlags.getCommand,
			NetworkSendData_GetData_CollectionSengokuEquipFlags.getCommand,
			NetworkSendData_GetData_CollectionConsumablesFlags.getCommand,
			NetworkSendData_GetData_GuideFlags.getCommand,
			NetworkSendData_GetData_ConsumableData.getCommand,
			NetworkSendData_GetData_SponsorData.getCommand,
			NetworkSendData_GetData_ShopData.getCommand,
			NetworkSendData_GetData_CeremonyExclusiveMsgFlags.getCommand,
			NetworkSendData_GetData_EmergencyReportData.getCommand,
			NetworkSendData_GetData_RankingInfo.getCommand,
			NetworkSendData_GetData_HellDungeonClearFlags.getCommand,
			NetworkSendData_GetData_PowerBuffData.getCommand,
			NetworkSendData_GetData_EventWork.getCommand,
			NetworkSendData_GetData_LimitEventData.getCommand,
			NetworkSendData_GetData_WarGod.getCommand,
			NetworkSendData_GetData_CardData.getCommand,
			NetworkSendData_GetData_DeckData.getCommand,
			NetworkSendData_GetData_CollectionData.getCommand,
			NetworkSendData_GetData_TrainerData.getCommand,
			NetworkSendData_GetData_RefineTrainerData.getCommand,
			NetworkSendData_GetData_CationFriendData.getCommand,
			NetworkSendData_GetData_JointSkillData.getCommand,
			NetworkSendData_GetData_DaimyoRelationData.getCommand,
			NetworkSendData_GetData_PlayerItemData.getCommand,
			NetworkSendData_GetData_PlayerRequestData.getCommand,
			NetworkSendData_GetData_CampaignFlag.getCommand,
			NetworkSendData_GetData_PlayerLoginData.getCommand
		});
		// The client-settings code is appended only when isSaveToDB is true at construction time:
		// false gives 38 codes, and true gives 39 with the settings code last.
		if (ClientSettingData.isSaveToDB)
		{
			list.Add(NetworkSendData_GetData_UserClientSettings.getCommand);
		}
		// ToArray copies the entries, so getList does not share storage with the local list.
		SetGetList(list.ToArray());
	}
}
/// <summary>
/// Fetches two codes: friend data, then gift data.
/// </summary>
public class NetworkSendData_GetData_FriendCommand : NetworkSendData_GetData
{
	public NetworkSendData_GetData_FriendCommand()
	{
		SetGetList(NetworkSendData_GetData_FriendData.getCommand, NetworkSendData_GetData_GiftData.getCommand);
	}
}
/// <summary>
/// Fetches the self and emergency report codes, in that order.
/// </summary>
public class NetworkSendData_GetData_RecoverFromPause : NetworkSendData_GetData
{
	public NetworkSendData_GetData_RecoverFromPause()
	{
		SetGetList(NetworkSendData_GetData_SelfData.getCommand, NetworkSendData_GetData_EmergencyReportData.getCommand);
	}
}
/// <summary>
/// Fetches the emergency report and limited event codes, in that order.
/// </summary>
public class NetworkSendData_GetData_EmergencyReportCommand : NetworkSendData_GetData
{
	public NetworkSendData_GetData_EmergencyReportCommand()
	{
		SetGetList(NetworkSendData_GetData_EmergencyReportData.getCommand, NetworkSendData_GetData_LimitEventData.getCommand);
	}
}
