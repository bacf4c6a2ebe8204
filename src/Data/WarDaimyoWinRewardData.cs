/// <summary>
/// Copies a win reward payload. The reward list is rebuilt only when rdl is present, so a null rdl
/// keeps any earlier rewardDataList, while daimyoId is overwritten on every call.
/// </summary>
public class WarDaimyoWinRewardData : SavedBaseData
{
	public new class NetworkData : SavedBaseData.NetworkData_Base
	{
		public RewardData.NetworkData[] rdl;

		public int dm;
	}

	public RewardData[] rewardDataList;

	public int daimyoId;

	public override SavedBaseData RecieveData(SavedBaseData.NetworkData_Base _data)
	{
		WarDaimyoWinRewardData.NetworkData networkData = _data as WarDaimyoWinRewardData.NetworkData;
		if (networkData.rdl != null)
		{
			this.rewardDataList = new RewardData[networkData.rdl.Length];
			this.rewardDataList.RecieveData(networkData.rdl);
		}
		this.daimyoId = networkData.dm;
		return this;
	}
}
