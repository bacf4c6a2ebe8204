/// <summary>
/// Turns a received rank-reward record into reward objects, a rank and a daimyo id; when rdl is
/// null, rewardDataList keeps its previous value.
/// </summary>
public class WarRankRewardData : SavedBaseData{
	public class NetworkData : NetworkData_Base
	{
		public RewardData.NetworkData[] rdl;
		public int rnk;
		public int dm;
	}

	public RewardData[] rewardDataList;
	public int rank;
	public int daimyoId;
	

	public override SavedBaseData RecieveData( NetworkData_Base _data  ){
		NetworkData value = _data as NetworkData;
		if (value.rdl != null) 
		{		
			rewardDataList = new RewardData[ value.rdl.Length ];
			rewardDataList.RecieveData( value.rdl );
		}

        rank = value.rnk;
		daimyoId = value.dm;

		return this;
	}
}
