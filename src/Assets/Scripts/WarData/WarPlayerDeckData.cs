/*
 * Copies a received war deck record, including its unit cards, and exposes the five joint skill
 * ids as an array.
 */
using System.Collections.Generic;

public class WarPlayerDeckData : SavedBaseData{
	public class NetworkData : NetworkData_Base
	{
		public byte did;
		public byte ldr;
		public byte fid;
		public WarUnitData.NetworkData[] cards;
		public int jsid1;
		public int jsid2;
		public int jsid3;
		public int jsid4;
		public int jsid5;
	}
	
	public byte did;
	public byte ldr;
	public byte fid;
	public WarUnitData[] cards;
	public int jsid1;
	public int jsid2;
	public int jsid3;
	public int jsid4;
	public int jsid5;
	
	public override SavedBaseData RecieveData( NetworkData_Base _data  ){
		NetworkData value = _data as NetworkData;

        this.did      = value.did;
        this.ldr      = value.ldr;
        this.fid      = value.fid;
		// value.cards must not be null, because its Length sizes the new array that RecieveData
		// then fills.
		this.cards    = new WarUnitData[ value.cards.Length ];
		this.cards.RecieveData( value.cards );
		this.jsid1    = value.jsid1;
		this.jsid2    = value.jsid2;
		this.jsid3    = value.jsid3;
		this.jsid4    = value.jsid4;
		this.jsid5    = value.jsid5;

		return this;
    }
	
	public int[] getJointSkills()
	{
		// The result always has five entries in jsid1 to jsid5 order, including unset ids, and is
		// a new array on each call.
		List<int> jsidList = new List<int>();
		jsidList.Add( jsid1 );
		jsidList.Add( jsid2 );
		jsidList.Add( jsid3 );
		jsidList.Add( jsid4 );
		jsidList.Add( jsid5 );
		return jsidList.ToArray();
	}

}
