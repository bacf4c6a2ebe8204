/*
 * Holds a set of rewards along with a start grade, an end grade and a rank, all copied from a
 * server message.
 */
using UnityEngine;

public class PhaseRewardData : SavedBaseData{
	public RewardData[] rewardDataList;
	public int startGrade;
	public int endGrade;
	public int rank;

	public PhaseRewardData():base(){
	}


	public override SavedBaseData RecieveData (SavedBaseData.NetworkData_Base _data)
	{
		NetworkData recieveData = ( _data as NetworkData );

		// When rdl is null, the existing rewardDataList is kept as it was, which is null on a new
		// object. The three ints are still overwritten.
		if( recieveData.rdl != null )
		{
			rewardDataList = new RewardData[recieveData.rdl.Length];
			rewardDataList.RecieveData( recieveData.rdl );
		}

		startGrade = recieveData.st_gr;
		endGrade = recieveData.ed_gr;
		rank = recieveData.rnk;

		return this;
	}


	public class NetworkData : NetworkData_Base
	{
		public RewardData.NetworkData[] rdl;
		public int st_gr;
		public int ed_gr;
		public int rnk;
	}

}
