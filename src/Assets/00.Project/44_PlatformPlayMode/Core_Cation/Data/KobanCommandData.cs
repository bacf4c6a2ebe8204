/// <summary>
/// Holds one server entry: an id, a category id, a price and a reward given as type, id and count.
/// The setters are private, so after construction the values change only through RecieveData, which
/// copies pc into nPrice, rt into nRewardType, rid into nRewardId, and the other fields directly.
/// All values start at 0.
/// </summary>
public class KobanCommandData : SavedBaseData
{
	public int nId
	{
		get;
		private set;
	}

	public int nCatId
	{
		get;
		private set;
	}

	public int nPrice
	{
		get;
		private set;
	}

	public int nRewardType
	{
		get;
		private set;
	}

	public int nRewardId
	{
		get;
		private set;
	}

	public int nNum
	{
		get;
		private set;
	}

	public KobanCommandData()
	{
		nId = 0;
		nCatId = 0;
		nPrice = 0;
		nRewardType = 0;
		nRewardId = 0;
		nNum = 0;
	}

	public override SavedBaseData RecieveData(NetworkData_Base _data)
	{
		// _data must be a KobanCommandData.NetworkData; otherwise the cast gives null and the next
		// line throws.
		var data = _data as NetworkData;
		nId = data.id;
		nCatId = data.cat_id;
		nPrice = data.pc;
		nRewardType = data.rt;
		nRewardId = data.rid;
		nNum = data.num;
		return this;
	}

	public class NetworkData : NetworkData_Base
	{
		public int	id;
		public int cat_id;
		public int	pc;
		public int	rt;
		public int	rid;
		public int	num;

		public NetworkData()
		{
			id = 0;
			cat_id = 0;
			pc = 0;
			rt = 0;
			rid = 0;
			num = 0;
		}
	}
}
