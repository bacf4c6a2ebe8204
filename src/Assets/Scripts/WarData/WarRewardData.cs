/// <summary>
/// Groups the rank, daimyo-win and occupation rewards of a war result. Each part is built only when
/// its record is non-null, so a missing part leaves its field as it was, which is null on a fresh
/// object.
/// </summary>
public class WarRewardData : SavedBaseData{
	public class NetworkData : NetworkData_Base
	{
		public WarRankRewardData.NetworkData wrrw;
		public WarDaimyoWinRewardData.NetworkData wdwrw;
		public WarOccupyRewardData.NetworkData wocrw;
	}
	
	public WarRankRewardData warRankReward;
	public WarDaimyoWinRewardData warDaimyoWinReward;
	public WarOccupyRewardData warOccupyReward;
	
	public override SavedBaseData RecieveData( NetworkData_Base _data  ){
		NetworkData value = _data as NetworkData;

		
		if( value.wrrw != null )
		{
			warRankReward = new WarRankRewardData();
			warRankReward.RecieveData( value.wrrw );
		}
		
		if( value.wdwrw != null  )
		{
			warDaimyoWinReward = new WarDaimyoWinRewardData();
			warDaimyoWinReward.RecieveData( value.wdwrw );
		}
		
		if( value.wocrw != null )
		{
			warOccupyReward = new WarOccupyRewardData();
			warOccupyReward.RecieveData( value.wocrw );
		}
			
		return this;
	}
	
	
}
