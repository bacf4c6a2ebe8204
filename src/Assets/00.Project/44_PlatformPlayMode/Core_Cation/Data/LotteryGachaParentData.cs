/// <summary>
/// Wraps a list of LotteryGachaData entries received together and picks the selected one.
/// RecieveData replaces the list when the payload carries one and marks the object as received.
/// isValid and GetSelectLotteryGachaData then look for entries that are non-null and valid
/// themselves, and the second also requires nID to equal nSelectID.
/// </summary>
public class LotteryGachaParentData : SavedBaseData
{
	/// <summary>
	/// Set only by RecieveData. Until then isValid returns false whatever the list holds.
	/// </summary>
	private bool					bReceived;

	private LotteryGachaResultData	__LotteryGachaResultData;
	public LotteryGachaResultData	LotteryGachaResultData
	{
		get
		{
			// Setting null is allowed, and the next get builds a fresh instance.
			if ( __LotteryGachaResultData == null )
			{
				// 参照時に null ならインスタンスを作る.
				__LotteryGachaResultData = new LotteryGachaResultData();
			}
			return	__LotteryGachaResultData;
		}
		set
		{
			__LotteryGachaResultData = value;
		}
	}

	//============================================================
	// 定義.
	//============================================================
	public int nSelectID { get; set; }
	public LotteryGachaData[] cGachaData { get; private set; }

	//============================================================
	// コンストラクタ.
	//============================================================
	public LotteryGachaParentData()
	{
		nSelectID = 0;
		// A single null slot, which isValid and the lookup skip until data arrives.
		cGachaData = new LotteryGachaData[1];
		bReceived = false;
	}

	public override bool isValid()
	{
		if(bReceived == false)
		{
			return false;
		}

		bool flag = false;
		foreach(var it in cGachaData)
		{
			if(it != null && it.isValid())
			{
				flag = true;
				break;
			}
		}
		return flag;
	}

	/// <summary>
	/// 受信データをセットする.
	/// </summary>
	/// <param name="data">受信データ</param>
	/// <returns>o</returns>
	public override SavedBaseData RecieveData(NetworkData_Base _data)
	{
		var data = _data as NetworkData;
		
		// 選択IDは０固定.
		nSelectID = 0;

		// A null gda keeps the previous list, yet the object still counts as received.
		if (data.gda != null)
		{
			cGachaData = cGachaData.RecieveData(data.gda);
		}

		bReceived = true;

		return this;
	}

	/// <summary>
	/// RecieveData sets nSelectID to 0, so this returns the first valid entry with nID 0 unless
	/// nSelectID is changed afterwards. It returns null when the parent is invalid or no entry
	/// matches.
	/// </summary>
	public LotteryGachaData GetSelectLotteryGachaData()
	{
		if(isValid() == false)
		{
			return null;
		}

		// 選択しているガチャの連想配列を検索
		foreach(var it in cGachaData)
		{
			if(it != null && it.isValid() && it.nID == nSelectID)
			{
				return it;
			}
		}
		return null;
	}

	//============================================================
	// 受信用クラス.
	//============================================================
	public class NetworkData : NetworkData_Base
	{
		public LotteryGachaData.NetworkData[] gda;
	}
}
