/*
 * Holds one helper entry, filled either from a server reply or from saved binary. RecieveData
 * copies the short-named NetworkData fields into the readable fields. RWInside reads or writes the
 * same fields in a fixed order for saving. GetHelperList is a coroutine that requests the list,
 * converts the entries and stores the resulting array in HelperFactory.
 */
using System.Collections;
using System;

public class HelperData : SavedBaseData
{
	public CardData		cardData;		// 表示するカードの情報
	public string			uid;			// ヘルパーUID
	public string			name;			// プレイヤー名

	public string			selfIntro;		// ひとことメッセージ
	public int				level;			// プレイヤーレベル
	public string			lastUpdated;	// 最終更新
	public byte				isTarget;		// ターゲットかどうか（０＝ターゲットではない、１＝ターゲット）
	public byte				isFollow;		// フォロー中かどうか
	public byte				isFavourite;	// フェイバリット登録かどうか
	public int				helperNpcDataId;
	public short		cardTotalLevel;	// カードレベル+LB(初期LB値パターンの場合はカードLBでなく初期LB値を加算したLB値を利用)

	public class NetworkData : NetworkData_Base
	{
		public CardData.NetworkData	cd;	// カードパラメータ
		public string	hpid;	// ヘルパーUID
		public string	nm;	// プレイヤー名
		public string	si;	// ひとことメッセージ
		public int		lv;	// プレイヤーレベル
		public string	lu;	// 最終更新
		public byte	tg;	// ターゲットかどうか（０＝ターゲットではない、１＝ターゲット）
		public byte	flw;	// フォロー中かどうか
		public byte	fav;	// フェイバリット登録かどうか
		public int	npcid;	// IDの更新
		public short tl;	// カードレベル+LB(初期LB値パターンの場合はカードLBでなく初期LB値を加算したLB値を利用)
	}

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public HelperData()
	{
		// The constructor leaves uid, isFavourite, helperNpcDataId and cardTotalLevel unset, so
		// uid starts null and the others start at 0.
		cardData = new CardData();
		name = string.Empty;
		selfIntro = string.Empty;
		level = 0;
		lastUpdated = string.Empty;
		isTarget = 0;
		isFollow = 0;
	}

	protected override SavedBaseData RWInside(DataRW data, object param)
	{
		// The card data comes first and the other fields follow in this sequence. Reading and
		// writing must use the same sequence, so inserting or reordering a field makes existing
		// saved binaries read wrongly.
		cardData.RW(data, param);
		uid = data.RW(uid);
		name = data.RW(name);
		selfIntro = data.RW(selfIntro);
		level = data.RW(level);
		lastUpdated = data.RW(lastUpdated);
		isTarget = data.RW(isTarget);
		isFollow = data.RW(isFollow);
		isFavourite = data.RW(isFavourite);
		helperNpcDataId = data.RW(helperNpcDataId);
		cardTotalLevel = data.RW(cardTotalLevel);
		return this;
	}

	public override SavedBaseData RecieveData(NetworkData_Base _data)
	{
		// _data must be a HelperData.NetworkData. Any other type makes the as cast return null,
		// and the next line then throws.
		var data = _data as NetworkData;
		cardData.RecieveData(data.cd);
		uid = data.hpid;
		name = data.nm;
		selfIntro = data.si;
		level = data.lv;
		// Slashes in the last-updated text become hyphens, so "a/b/c" is stored as "a-b-c". A null
		// lu throws at this point.
		lastUpdated = data.lu.Replace('/', '-');
		isTarget = data.tg;
		isFollow = data.flw;
		isFavourite = data.fav;
		helperNpcDataId = data.npcid;
		cardTotalLevel = data.tl;
		return this;
	}

	////------------------------------------------------------------------
	///**
	 //* ヘルパー一覧の要求
	 //*
	 //*/
	////------------------------------------------------------------------
	public static IEnumerator GetHelperList()
	{
		// Cleared first, so code that checks HelperFactory sees the list as not ready until a
		// successful reply has been stored.
		HelperFactory.isReady = false;
		AsyncProcess process = new AsyncProcess( new AsyncProcess_Network<NetworkSendData_GetHelperList, NetworkReceiveData_GetHelperList>( new NetworkSendData_GetHelperList() ) );
		yield return process.WaitEnd();
		if( !process.isSuccess )
		{
			// On failure the error code goes to the title-return error handler, and isReady stays
			// false.
			CationGameController.Instance.SceneReply_Error_GotoTitle( process.m_nErrorCode, true );
		}
		else
		{
			var result = process.GetResult( 0 ) as AsyncProcess_ResultData_Network<NetworkReceiveData_GetHelperList>;
			// The array gets one slot per received entry before the entries are passed to the
			// array's RecieveData.
			HelperFactory.helpers = new HelperData[result.recieveData.hl.Length];
			HelperFactory.helpers.RecieveData( result.recieveData.hl );
			HelperFactory.isReady = true;
			HelperFactory.currentTime = result.recieveData.ct;
		}
	}
}
