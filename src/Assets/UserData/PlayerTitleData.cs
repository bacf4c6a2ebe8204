/*
 * Holds two int arrays of title data taken from the server. RecieveData assigns the received
 * arrays by reference, so levels and toNextLevels are the same array objects as in the message.
 */
using UnityEngine;

public class PlayerTitleData : SavedBaseData
{
	public int[] levels {get;private set;}			// 0-59のレベルのインデックス純
	public int[] toNextLevels {get;private set;}	// 0- 4 x レベルの値
	public PlayerTitleData() : base()
	{
	}

	public override SavedBaseData RecieveData (SavedBaseData.NetworkData_Base _data)
	{
		NetworkData recieveData = ( _data as NetworkData );
		levels = recieveData.ttl;
		toNextLevels = recieveData.ttl_val;

		return this;
	}

	public class NetworkData : NetworkData_Base
	{
        public int[] ttl;
        public int[] ttl_val;
	}
}
