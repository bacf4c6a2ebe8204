/// <summary>
/// Holds a player's wrestle status from the server, turning byte flags into bools, and derives the
/// current stew from elapsed client time. RecieveData stores the raw stew and records Time.time in
/// GameWorkData as the baseline that GetNowStew measures from.
/// </summary>
public class WrestlePlayerData : SavedBaseData{
	public class NetworkData : NetworkData_Base
	{
		public string uid;
		public string name;
		public byte reg;
		public byte reg_ph;
        public byte grade;
        public int fv_gg;
        public byte fv;
		public int rnk;
        public byte fv_rm;
        public byte fv_bt_rm;
        public int bp;
        public int tbp;
		public byte bcr;
		public short stew;
		public int srs;
		
        public NetworkData()
        {
            // These defaults keep uid and name empty rather than null when they are not
            // overwritten.
            this.uid  = string.Empty;
            this.name = string.Empty;
        }
	}
	
	public string uid;
	public string name;
	public bool registered;
	public byte registeredPhase;
    public byte grade;
    public int feverGauge;
	public bool fever;
	public int rank;
	public byte feverRemain;
	public byte feverBattleRemain;
	public int battlePoint;
	public int totalBattlePoint;
	public byte battleCountRemain;
	
	private short		__nStew;
	public short		stew
	{
		get { return GetNowStew(); }
		set { __nStew = value; }
	}
	
	public int			stewRecStart;
	
	public override SavedBaseData RecieveData( NetworkData_Base _data  ){
		NetworkData value = _data as NetworkData;
		
		this.uid                = value.uid;
		this.name               = value.name;
		this.registered         = value.reg > 0;
		this.registeredPhase    = value.reg_ph;
		this.grade              = value.grade;
		this.feverGauge         = value.fv_gg;
		this.fever              = value.fv > 0;
		this.rank               = value.rnk;
		this.feverRemain        = value.fv_rm;
		this.feverBattleRemain  = value.fv_bt_rm;
		this.battlePoint        = value.bp;
		this.totalBattlePoint   = value.tbp;
		this.battleCountRemain  = value.bcr;
		this.stew               = value.stew;
		this.stewRecStart       = value.srs;
		GameWorkData.Instance.nClientCountStartedWrestle = (int)UnityEngine.Time.time;
		
		return this;
	}
	
	public bool isRegisteredPhase( WrestlePhase phase )
	{
		// Only phases 1 to 3 map to a bit; any other phase is reported as not registered.
		if( (int)phase < 1 || (int)phase > 3 )
		{
			return false;
		}
		// Phase n tests bit n-1: with registeredPhase 5 (binary 101), phase 3 checks 4 and is
		// true, while phase 2 checks 2 and is false.
		return (registeredPhase & (1<<((int)phase-1)) )>0;
	}
	
	//	stewは、約10分で1回復する
	public short GetNowStew()
	{
		short sStew = this.__nStew;
		if (sStew < 20) {
			// Example: stored 12, stewRecStart 300 and 1500 seconds since receive give 1800/600 =
			// 3, so the result is 15; stored values of 20 or more are returned unchanged.
			sStew += (short)((stewRecStart + (int)UnityEngine.Time.time - GameWorkData.Instance.nClientCountStartedWrestle)/600);
			if (sStew > 20) {
				sStew = 20;
			}
		}
		
		return sStew;
	}
	
}
