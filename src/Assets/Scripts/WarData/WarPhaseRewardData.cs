/// <summary>
/// Wraps the rank and occupation rewards of a phase and builds each one only when its record is
/// present, so an absent part leaves the existing field untouched, which stays null on a fresh
/// object.
/// </summary>
public class WarPhaseRewardData : SavedBaseData{
	public class NetworkData : NetworkData_Base
	{
		public WarRankRewardData.NetworkData wrrw;
		public WarOccupyRewardData.NetworkData wocrw;
	}
	
	public WarRankRewardData warRankReward;
	public WarOccupyRewardData warOccupyReward;
	
	public override SavedBaseData RecieveData( NetworkData_Base _data  ){
		NetworkData value = _data as NetworkData;


		if( value.wrrw != null )
		{
			warRankReward = new WarRankRewardData();
			warRankReward.RecieveData( value.wrrw );
		}

		if( value.wocrw != null )
		{
			warOccupyReward = new WarOccupyRewardData();
			warOccupyReward.RecieveData( value.wocrw );
		}
		
		return this;
	}
	
	
}
