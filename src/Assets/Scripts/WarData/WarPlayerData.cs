/// <summary>
/// Holds a player's war state received from the server and derives the current riceball count from
/// client time; RecieveData records Time.time in GameWorkData as the baseline that GetNowRiceball
/// measures from.
/// </summary>
public class WarPlayerData : SavedBaseData{
	public class NetworkData : NetworkData_Base
	{
		public byte side;
		public int rnk;
		public byte ln;
		public uint pt_1;
		public uint pt_2;
		public uint pt_3;
		public int twp;
		public short rb;
		public int rbrs;
		public byte btls;
	}
	
	public byte          side;
	public int           rank;
	public WarLane       lane;
	public uint          point_1;
	public uint          point_2;
	public uint          point_3;
	public int           totalWarPoint;
	private short		__nRiceball = 0;
	public short		riceball
	{
		get { return GetNowRiceball(); }
		set { __nRiceball = value; }
	}
	/// <summary>
	/// Seconds already counted toward recovery at receive time; added to the client seconds that
	/// have passed since then.
	/// </summary>
	public int			riceballRecStart;
	public WarBattlePlayerStatus    battleStatus;
	
	public override SavedBaseData RecieveData( NetworkData_Base _data  ){
		NetworkData value = _data as NetworkData;

        this.side         = (byte)value.side;
        this.rank         = value.rnk;
        this.lane         = (WarLane)value.ln;
        this.point_1      = value.pt_1;
        this.point_2      = value.pt_2;
        this.point_3      = value.pt_3;
		this.totalWarPoint= value.twp;
		this.riceball     = value.rb;
		this.riceballRecStart = value.rbrs;
		this.battleStatus = (WarBattlePlayerStatus)value.btls;
		GameWorkData.Instance.nClientCountStartedWar = (int)UnityEngine.Time.time;
		
		return this;
	}

	//	riceballは、30分で1回復する
	public short GetNowRiceball()
	{
		short sRiceball = this.__nRiceball;
		// A stored count of 8 or more is returned as it is, with no recovery and no capping.
		if (sRiceball < 8) {
			// Example: stored 5, riceballRecStart 1000 and 2600 seconds since receive give
			// (1000+2600)/1800 = 2 in integer division, so the result is 7.
			sRiceball += (short)((riceballRecStart + (int)UnityEngine.Time.time - GameWorkData.Instance.nClientCountStartedWar)/1800);
			if (sRiceball > 8) {
				sRiceball = 8;
			}
		}
		
		return sRiceball;
	}
}
