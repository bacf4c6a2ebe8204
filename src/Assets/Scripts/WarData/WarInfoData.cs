/*
 * Holds one war's settings. RecieveData copies the server's short-named NetworkData fields into
 * readable fields, and two of those integers are bit masks that the other methods decode: one
 * holds weather per lane and one holds 18 territory bits. Call RecieveData first, because
 * getWeather and GetTerritoryCount only read the fields it sets.
 */
using UnityEngine;

public class WarInfoData : SavedBaseData {

    public class NetworkData : NetworkData_Base
    {
		public int id;
		public int dm_lf;
		public int dm_rg;
		public int mpid;
		public int tr_flag;
		public string st;
		public string ed;
		public byte stt;
		public byte ph;
		public int wt_flg;
		public short srwv;
		public short drrwv;
		public short trrwv;
		public short dwrwv;
		public short trwv;
		public short lfrwv;
		public int rwc;
		public byte s_won;		
		public string bnr;
    };
	
	public int   id;
	public int   daimyoLeft;
	public int   daimyoRight;
	public int   mapPointId;    
	public int   territoryFlag;
	public System.DateTime startDate;
	public System.DateTime endDate;
	public WarStatus status;
	public WarPhase phase;
	public int   weatherFlag;
	public short streakWinRewardVer;
	public short dailyRankRewardVer;
	public short totalRankRewardVer;
	public short daimyoWinRewardVer;
	public short endOccupyRewardVer;
	public short occupyRewardVer;
	public int   rewardCardId;
	public byte sideWon;
	public string banner;
	
	
	public override SavedBaseData RecieveData( NetworkData_Base _data )
	{
        // _data must be this nested NetworkData type; any other type makes value null, and the
        // next line then throws.
        NetworkData value = _data as NetworkData;

		id = value.id;
        daimyoLeft = value.dm_lf;
        daimyoRight = value.dm_rg;
        mapPointId = value.mpid;
		territoryFlag = value.tr_flag;
        // A null or empty date string leaves the earlier value in place, which is
        // DateTime.MinValue on a new object. A string that does not match the pattern makes
        // ParseExact throw FormatException.
        if (string.IsNullOrEmpty(value.st) == false)
        {
            startDate = System.DateTime.ParseExact(value.st, "yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
        }
        if (string.IsNullOrEmpty(value.ed) == false)
        {
            endDate = System.DateTime.ParseExact(value.ed, "yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
        }
		// Raw bytes are cast without range checks, so an unknown code becomes an unnamed enum
		// value.
		status = (WarStatus)value.stt;
		phase = (WarPhase)value.ph;
		weatherFlag = value.wt_flg;
		streakWinRewardVer = value.srwv;
		dailyRankRewardVer = value.drrwv;
		totalRankRewardVer = value.trrwv;
		daimyoWinRewardVer = value.dwrwv;
		endOccupyRewardVer = value.lfrwv;
		occupyRewardVer = value.trwv;
		rewardCardId = value.rwc;
		sideWon = value.s_won;
		banner = value.bnr;
		
		
		return null;
	}
	
	/// <summary>
	/// Bit n-1 of weatherFlag belongs to lane n. Returns 1 when that bit is set, otherwise 0, and 0
	/// for any other lane. For example, weatherFlag 5 gives 1 for lanes 1 and 3.
	/// </summary>
	public int getWeather( WarLane lane)
	{
		switch( lane )
		{
		case WarLane.LANE_1: return (weatherFlag&(1<<0));
		case WarLane.LANE_2: return (weatherFlag&(1<<1))>0?1:0;
		case WarLane.LANE_3: return (weatherFlag&(1<<2))>0?1:0;
		}
		
		return 0;
	}
	
	/// <summary>
	/// Counts the cleared bits among bits 0 to 17 of territoryFlag. Side 1 gets that count and any
	/// other side gets the 18 minus it. For example, a flag of 7 gives side 1 fifteen and side 2
	/// three.
	/// </summary>
	public int GetTerritoryCount( int side)
	{
		int territory_num_1 = 0;
		for (int i = 0; i < 18; i++)
		{
			if ((this.territoryFlag & (1 << i)) == 0)
			{
				territory_num_1++;
			}
		}
		
		if ( side == 1 )
		{
			return territory_num_1;
		}
		else
		{
			return (18 - territory_num_1);
		}
	}


	public WarInfoData()
	{
	}

} // WarInfoData
