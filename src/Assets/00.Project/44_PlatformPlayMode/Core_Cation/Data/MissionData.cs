/// <summary>
/// Holds one mission entry from the server: ids, a reward type, id and count, an element type, two
/// parameters, cleared and collected flags, progress values and a uint time value. These are
/// exposed through getter-only properties over private fields. RecieveData is the only writer; it
/// copies the short-named NetworkData fields and turns the byte flags cl and rw into bools.
/// </summary>
public class MissionData : SavedBaseData
{
	//============================================================
	// 定義.
	//============================================================
	private int			__id;
	/// <summary>
	/// No constructor sets these fields, so they read 0 or false until RecieveData runs.
	/// </summary>
	public int			id { get { return __id; } }
	private byte		__rewardType;
	public	byte		rewardType { get { return __rewardType; } }
	private int			__rewardId;
	public int			rewardId { get { return __rewardId; } }
	private int			__rewardCount;
	public int			rewardCount { get { return __rewardCount; } }
	private short		__elementType;
	public short		elementType { get { return __elementType; } }
	private int			__param1;
	public int			param1 { get { return __param1; } }
	private int			__param2;
	public int			param2 { get { return __param2; } }
	private bool		__isCleared;
	public bool			isCleared { get { return __isCleared; } }
	private bool		__isRewardCollected;
	public bool			isRewardCollected { get { return __isRewardCollected; } }
	private int			__currentProgress;
	public int			currentProgress { get { return __currentProgress; } }
	private int			__maxProgress;
	public int			maxProgress { get { return __maxProgress; } }
	private uint		__minsLeft;
	public uint			minsLeft { get { return __minsLeft; } }

	//============================================================
	// public function
	//============================================================
	/// <summary>
	/// 受信データをセットする.
	/// </summary>
	/// <param name="data">受信データ</param>
	/// <returns>o</returns>
	public override SavedBaseData RecieveData(NetworkData_Base _data)
	{
		var data = _data as NetworkData;
		__id = data.id;
		__rewardType = data.rt;
		__rewardId = data.rid;
		__rewardCount = data.rn;
		__elementType = data.el;
		__param1 = data.pa_1;
		__param2 = data.pa_2;
		// Any nonzero byte counts as true, so cl = 2 gives isCleared true.
		__isCleared = (data.cl == 0) ? false : true;
		__isRewardCollected = (data.rw == 0) ? false : true;
		__currentProgress = data.pg;
		__maxProgress = data.mpg;
		// tl is copied unchanged into minsLeft.
		__minsLeft = data.tl;
		return this;
	}

	//============================================================
	// 受信用データ.
	//============================================================
	public class NetworkData : NetworkData_Base
	{
		public int id;
		public byte rt;
		public int rid;
		public int rn;
		public short el;
		public int pa_1;
		public int	pa_2;
		public byte cl;
		public byte rw;
		public int pg;
		public int mpg;
		public uint	tl;
	}
}
