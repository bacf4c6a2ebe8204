/*
 * Holds one ranking row with rank, name, param and uid, copied field by field from the server's
 * rnk, name, prm and uid.
 */
using UnityEngine;

public class RankData : SavedBaseData
{
	public int rank;
	public string name;
	public string param;
	public string uid;
	public RankData() : base()
	{
	}

	public override SavedBaseData RecieveData (SavedBaseData.NetworkData_Base _data)
    {
		NetworkData recieveData = ( _data as NetworkData );

		rank = recieveData.rnk;
		name = recieveData.name;
		param = recieveData.prm;
		uid = recieveData.uid;

        return this;
    }

	public class NetworkData : NetworkData_Base
	{
		public int rnk;
		public string name;
		public string prm;
		public string uid;
	}
}
