/// <summary>
/// Turns a received occupation-reward record into reward objects, a count and a daimyo id; when rdl
/// is null, rewardDataList keeps its previous value.
/// </summary>
public class WarOccupyRewardData : SavedBaseData{
	public class NetworkData : NetworkData_Base
	{
		public RewardData.NetworkData[] rdl;
		public int num;
		public int dm;
	}

	public RewardData[] rewardDataList;
	public int num;
	public int daimyoId;
	

	public override SavedBaseData RecieveData( NetworkData_Base _data  ){
		NetworkData value = _data as NetworkData;
		if (value.rdl != null)
		{		
			rewardDataList = new RewardData[value.rdl.Length];
			rewardDataList.RecieveData(value.rdl);
		}
		
		num = value.num;
		daimyoId = value.dm;

		return this;
	}
	
	
}
