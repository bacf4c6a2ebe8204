/*
 * Holds one wrestle event's settings. RecieveData copies the server's short-named NetworkData
 * fields into readable ones, casts the theme, status and phase codes to their enums, parses four
 * registration and event dates, and returns the same object. No code here reads the fields after
 * they are set.
 */
using UnityEngine;

public class WrestleInfoData : SavedBaseData
{
    public class NetworkData : NetworkData_Base
    {
		public int id ;
		public int th ;
		public int sub_th ;
		/// <summary>
		/// The strings start as null, so an absent value skips the matching date parse or leaves
		/// banner and button null.
		/// </summary>
		public string reg_st = null;
		public string reg_ed = null;
		public string st = null;
		public string ed = null;
		public byte stt ;
		public byte ph ;
        public short rrwv ;
        public short rkv ;
		public int	rwc;
        public string bnr = null;
        public string btn = null;
    };
	
	public int   id;
	public WrestleMainTheme theme;
	public int  subTheme;
	public System.DateTime regStartDate;
	public System.DateTime regEndDate;
	public System.DateTime startDate;
	public System.DateTime endDate;
	public WrestleStatus status;
	public WrestlePhase phase;
	public short rankRewardVer;
	public short rankingVer = 0;
	public int   rewardCardId;
	public string banner;
	public string button;
	
	
	public override SavedBaseData RecieveData( NetworkData_Base _data  ){
        // _data must be this nested NetworkData type; any other type makes value null, and the
        // next line then throws.
        NetworkData value = _data as NetworkData;

		id = value.id;
		theme = (WrestleMainTheme)value.th;
		subTheme = value.sub_th;
        // Each of the four dates is set only when its string is non-empty, so a missing one keeps
        // its earlier value. Each string must match the pattern exactly, or ParseExact throws
        // FormatException.
        if (string.IsNullOrEmpty(value.reg_st) == false)
        {
            regStartDate = System.DateTime.ParseExact( value.reg_st, "yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture );
        }
        if (string.IsNullOrEmpty(value.reg_ed) == false)
        {
            regEndDate = System.DateTime.ParseExact( value.reg_ed, "yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture );
        }
        if (string.IsNullOrEmpty(value.st) == false)
        {
            startDate = System.DateTime.ParseExact( value.st, "yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture );
        }
        if (string.IsNullOrEmpty(value.ed) == false)
        {
            endDate = System.DateTime.ParseExact( value.ed, "yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture );
        }
		// Raw codes are cast without range checks, so an unknown byte becomes an unnamed enum
		// value.
		status = (WrestleStatus)value.stt;
		phase = (WrestlePhase)value.ph;
        rankRewardVer = value.rrwv;
        rankingVer = value.rkv;
		rewardCardId = value.rwc;
		banner = value.bnr;
		button = value.btn;
		
		// Returns this same instance, now filled.
		return this;
	}
	
}
