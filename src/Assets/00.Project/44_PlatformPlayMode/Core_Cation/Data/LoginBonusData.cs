/*
 * Keeps one login bonus record. RecieveData fills the fields from a received NetworkData, casting
 * its type code to LoginBonusType and parsing the optional start and end text as dates. RWInside
 * passes the ids, banner name and reward fields through a DataRW in a fixed order.
 */
using System;

//============================================================================================
// ログインデータ.
//============================================================================================
public class LoginBonusData : SavedBaseData
{
	/// <summary>
	/// Received form of the record; RecieveData copies each of these fields onto its counterpart
	/// below.
	/// </summary>
	public class NetworkData : NetworkData_Base
	{
		public int id;
		public int stid;
		public int edid;
		public int gid;
		public int tp;
		public string bnr;
		public string st;
		public string ed;
		public int brt;
		public int brid;
		public int brn;
	}

	//**************************************
	// 定義.
	//**************************************
	public int id;
	public int startId;
	public int endId;
	public int getId;
	public LoginBonusType loginBonusType;
	public string bannerName;
	public DateTime startDate;
	public DateTime endDate;
	public bool hasDate;
	public int bonusRewardType;
	public int bonusRewardId;
	public int bonusRewardNum;

	//**************************************
	// public Function.
	//**************************************
	public LoginBonusData()
	{
		id = 0;
		startId = 0;
		endId = 0;
		getId = 0;
		loginBonusType = LoginBonusType.ACCUMULATIVE;
		bannerName = string.Empty;
		startDate = new DateTime();
		endDate = new DateTime();
		hasDate = false;
		bonusRewardType = 0;
		bonusRewardId = 0;
		bonusRewardNum = 0;
	}

	/// <summary>
	/// Each value passes through data in this order, and the returned value replaces the field.
	/// </summary>
	protected override SavedBaseData RWInside(DataRW data, object param)
	{
		id = data.RW_MS(id);
		startId = data.RW_MS(startId);
		endId = data.RW_MS(endId);
		getId = data.RW_MS(getId);
		bannerName = data.RW(bannerName);
		bonusRewardType = data.RW_MS(bonusRewardType);
		bonusRewardId = data.RW_MS(bonusRewardId);
		bonusRewardNum = data.RW_MS(bonusRewardNum);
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
		id = data.id;
		startId = data.stid;
		endId = data.edid;
		getId = data.gid;
		// The int is cast without a range check, so a value that matches no LoginBonusType member
		// is kept as a bare number.
		loginBonusType = (LoginBonusType)data.tp;
		bannerName = data.bnr;

		// A null or empty string leaves the date as it was. Otherwise ParseExact needs the exact
		// pattern, with two-digit month and day and 24-hour time, and throws FormatException on
		// anything else.
		if (string.IsNullOrEmpty(data.st) == false)
		{
			startDate = DateTime.ParseExact(data.st, "yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
			// hasDate becomes true when either string is present and is never cleared here, so a
			// later call with both strings empty keeps an earlier true.
			hasDate = true;
		}

		if (string.IsNullOrEmpty(data.ed) == false)
		{
			endDate = DateTime.ParseExact(data.ed, "yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
			hasDate = true;
		}

		bonusRewardType = data.brt;
		bonusRewardId = data.brid;
		bonusRewardNum = data.brn;

		return this;
	}
}
