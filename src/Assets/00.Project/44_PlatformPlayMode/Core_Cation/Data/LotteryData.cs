/*
 * Holds one lottery entry and converts it to and from its network form. RecieveData copies a
 * NetworkData into the properties, turning byte flags into bools and the start and end strings
 * into dates through ParseDate. CreateSendData does the reverse, writing bools as 1 or 0 and dates
 * in the same text pattern. RWInside passes the id, counts, flags, price, rank and text properties
 * through a DataRW in a fixed order.
 */
using System;
using System.Globalization;

public class LotteryData : SavedBaseData
{
	/// <summary>
	/// Starts with zero counts, false flags, empty strings and default DateTime values, so an
	/// instance that never received data still formats cleanly in CreateSendData.
	/// </summary>
	public LotteryData()
	{
		nID = 0;
		startDate = new DateTime();
		endDate = new DateTime();
		bTimeLimited = false;
		nBargainCount = 0;
		nPlayerBargainCount = 0;
		nDrawCount = 0;
		nPlayerDrawCount = 0;
		bRequireKoban = false;
		bRequireKobanPaid = false;
		nPrice = 0;
		bDrawSingleAllow = false;
		bDrawTenAllow = false;
		guaranteedRank = 0;
		bannerImage = string.Empty;
		nFeatureCardID = 0;
		name = string.Empty;
		summary = string.Empty;
		details = string.Empty;
		warning = string.Empty;
	}

	public int nID { get; set; }
	public DateTime startDate { get; set; }
	public DateTime endDate { get; set; }
	public bool bTimeLimited { get; set; }
	public int nBargainCount { get; set; }
	public int nPlayerBargainCount { get; set; }
	public int nDrawCount { get; set; }
	public int nPlayerDrawCount { get; set; }
	public bool bRequireKoban { get; set; }
	public bool bRequireKobanPaid { get; set; }
	public int nPrice { get; set; }
	public bool bDrawSingleAllow { get; set; }
	public bool bDrawTenAllow { get; set; }
	/// <summary>
	/// Kept as a single byte on both sides: RecieveData copies rnkg in, and CreateSendData writes
	/// it back without conversion.
	/// </summary>
	public byte guaranteedRank { get; set; }
	public string bannerImage { get; set; }
	public int nFeatureCardID { get; set; }
	public string name { get; set; }
	public string summary { get; set; }
	public string details { get; set; }
	public string warning { get; set; }

	/// <summary>
	/// Each property passes through data in this order, and the returned value replaces it.
	/// </summary>
	protected override SavedBaseData RWInside(DataRW data, object param)
	{
		nID = data.RW_MS(nID);
		bTimeLimited = data.RW(bTimeLimited);
		nBargainCount = data.RW_MS(nBargainCount);
		nPlayerBargainCount = data.RW_MS(nPlayerBargainCount);
		nDrawCount = data.RW_MS(nDrawCount);
		nPlayerDrawCount = data.RW_MS(nPlayerDrawCount);
		bRequireKoban = data.RW(bRequireKoban);
		bRequireKobanPaid = data.RW(bRequireKobanPaid);
		nPrice = data.RW_MS(nPrice);
		bDrawSingleAllow = data.RW(bDrawSingleAllow);
		bDrawTenAllow = data.RW(bDrawTenAllow);
		guaranteedRank = data.RW_MS(guaranteedRank);
		bannerImage = data.RW(bannerImage);
		nFeatureCardID = data.RW_MS(nFeatureCardID);
		name = data.RW(name);
		summary = data.RW(summary);
		details = data.RW(details);
		warning = data.RW(warning);
		return this;
	}

	/// <summary>
	/// 受信データをセットする.
	/// </summary>
	/// <param name="data">受信データ</param>
	/// <returns>o</returns>
	public override SavedBaseData RecieveData(NetworkData_Base _data)
	{
		// _data must be a NetworkData, because any other type makes the as cast give null and the
		// next line throw NullReferenceException.
		var data = _data as NetworkData;
		nID = data.id;
		// A missing or malformed date does not throw here, unlike in LoginBonusData, because
		// ParseDate falls back to the default DateTime.
		startDate = ParseDate(data.st);
		endDate = ParseDate(data.ed);
		// Any non-zero byte means true, so tl = 2 gives true and CreateSendData later sends it
		// back as 1.
		bTimeLimited = (data.tl == 0) ? false : true;
		nBargainCount = data.bc;
		nPlayerBargainCount = data.pbc;
		nDrawCount = data.dc;
		nPlayerDrawCount = data.pdc;
		bRequireKoban = (data.kb == 0) ? false : true;
		bRequireKobanPaid = (data.kbp == 0) ? false : true;
		nPrice = data.pr;
		// pack feeds the ten-draw flag and sin feeds the single-draw flag, and CreateSendData
		// keeps the same pairing.
		bDrawTenAllow = (data.pack == 0) ? false : true;
		bDrawSingleAllow = (data.sin == 0) ? false : true;
		guaranteedRank = data.rnkg;
		bannerImage = data.bn;
		nFeatureCardID = data.fc;
		name = data.name;
		summary = data.smry;
		details = data.dlts;
		warning = data.warn;
		return this;
	}

	/// <summary>
	/// Returns the parsed value when s matches the pattern exactly under the invariant culture.
	/// Null, empty or any other text gives default(DateTime) instead of an exception.
	/// </summary>
	private static DateTime ParseDate(string s)
	{
		DateTime result;
		if (!DateTime.TryParseExact(s, "yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
		{
			result = new DateTime();
		}
		return result;
	}

	/// <summary>
	/// 送信用データを生成.
	/// </summary>
	/// <returns>送信用データ</returns>
	public override NetworkData_Base CreateSendData()
	{
		// Dates go out in the pattern ParseDate reads, so a date received as text goes back as the
		// same text. A date that failed to parse goes out as the default DateTime in that pattern,
		// which ParseDate accepts again.
		var sendData = new NetworkData() {
			id = this.nID,
			st = this.startDate.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture),
			ed = this.endDate.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture),
			tl = (byte)((this.bTimeLimited) ? 1 : 0),
			bc = this.nBargainCount,
			pbc = this.nPlayerBargainCount,
			dc = this.nDrawCount,
			pdc = this.nPlayerDrawCount,
			kb = (byte)((this.bRequireKoban) ? 1 : 0),
			kbp = (byte)((this.bRequireKobanPaid) ? 1 : 0),
			pr = this.nPrice,
			pack = (byte)((this.bDrawTenAllow) ? 1 : 0),
			sin = (byte)((this.bDrawSingleAllow) ? 1 : 0),
			rnkg = this.guaranteedRank,
			bn = this.bannerImage,
			fc = this.nFeatureCardID,
			name = this.name,
			smry = this.summary,
			dlts = this.details,
			warn = this.warning
		};
		return sendData;
	}
	
	/// <summary>
	/// Network form of the entry. Its constructor sets every string to empty and every number to
	/// zero, so a new instance carries no null strings.
	/// </summary>
	public class NetworkData : NetworkData_Base
	{
		public int id;
		public string st;
		public string ed;
		public byte tl;
		public int bc;
		public int pbc;
		public int dc;
		public int pdc;
		public byte kb;
		public byte kbp;
		public int pr;
		public byte pack;
		public byte sin;
		public byte rnkg;
		public string bn;
		public int fc;
		public string name;
		public string smry;
		public string dlts;
		public string warn;

		public NetworkData()
		{
			id = 0;
			st = string.Empty;
			ed = string.Empty;
			tl = 0;
			bc = 0;
			pbc = 0;
			dc = 0;
			pdc = 0;
			kb = 0;
			kbp = 0;
			pr = 0;
			pack = 0;
			sin = 0;
			rnkg = 0;
			bn = string.Empty;
			fc = 0;
			name = string.Empty;
			smry = string.Empty;
			dlts = string.Empty;
			warn = string.Empty;
		}
	}
}
