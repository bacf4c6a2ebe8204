/*
 * Holds one gacha entry from the server: a name, start and end times, banner and sort ids, a cost
 * resource, and the required and held amounts. Values are set only through RecieveData, which also
 * marks the entry as received. isValid is true only after that has happened and while local time
 * is inside the window that includes the start and excludes the end. RecieveHaveItemNum updates
 * only the held amount.
 */
using System;

public class LotteryGachaData : SavedBaseData
{
	private bool	bReceived;

	//============================================================
	// 定義.
	//============================================================
	public int nID { get; private set; }
	public string sGachaName { get; private set; }
	public NetworkDateTime dStartDate { get; private set; }
	public NetworkDateTime dEndDate { get; private set; }
	private int __nBannerID;
	public int nBannerID { get { return __nBannerID; } }			// ストーリー案内表示をする場合の最新SMS情報詳細ID
	private int __nSortID;
	public int nSortID { get { return __nSortID; } }				// ガチャ表示順序ID（１から連番で指定）
	public int nResourceKind { get; private set; }			// ガチャコストリソース種別
	public int nResourceID { get; private set; }				// ガチャコストリソース＋IDで判断
	public int nNeedItemNum { get; private set; }			// ガチャ使用時に必要となるリソース数

	public int nHaveItemNum { get; private set; }			// ガチャ使用時に必要となるリソース数

	//============================================================
	// コンストラクタ.
	//============================================================
	public LotteryGachaData()
	{
		sGachaName = string.Empty;
		dStartDate = new NetworkDateTime();
		dEndDate = new NetworkDateTime();
	}

	public override bool isValid()
	{
		// With a start of 10:00 and an end of 12:00 it is true at 10:00 and at 11:59 and false at
		// 12:00. Before any RecieveData it is false whatever the times are.
		return bReceived && dStartDate.Actual <= DateTime.Now && DateTime.Now < dEndDate.Actual;
	}

	/// <summary>
	/// 受信データをセットする.
	/// </summary>
	/// <param name="data">受信データ</param>
	/// <returns>o</returns>
	public override SavedBaseData RecieveData(NetworkData_Base _data)
	{
		var data = _data as NetworkData;
		nID = data.id;
		sGachaName = data.gn;
		// Fills the NetworkDateTime objects created in the constructor instead of replacing them.
		dStartDate.RecieveData(data.sd);
		dEndDate.RecieveData(data.ed);
		__nBannerID = data.bid;
		__nSortID = data.sid;
		nResourceKind = data.kid;
		nResourceID = data.rid;
		nNeedItemNum = data.nin;
		nHaveItemNum = data.hin;
		bReceived = true;
		return this;
	}

	/// <summary>
	/// Changes only nHaveItemNum and leaves bReceived and therefore isValid untouched.
	/// </summary>
	public void RecieveHaveItemNum(int nHaveItem)
	{
		nHaveItemNum = nHaveItem;
	}

	//============================================================
	// 受信用クラス.
	//============================================================
	public class NetworkData : NetworkData_Base
	{
		public int id;
		public string gn;
		public NetworkDateTime.NetworkData sd;
		public NetworkDateTime.NetworkData ed;
		public int bid;
		public int sid;
		public int kid;
		public int rid;
		public int	nin;
		public int	hin;
	}
}
