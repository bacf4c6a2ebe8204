/*
 * Holds a wrestle deck made of a leader byte, an fid byte, five card slots and five joint skill
 * ids, filled from a received record.
 */
using System.Collections.Generic;

public class WrestleDeckData : SavedBaseData{
	public class NetworkData : NetworkData_Base
	{
		public byte ldr;
		public byte fid;
		public CardData.NetworkData[] cards;
		public int jsid1;
		public int jsid2;
		public int jsid3;
		public int jsid4;
		public int jsid5;

		public NetworkData() 
		{
			cards = new CardData.NetworkData[5];
		}
	}
	
	public byte ldr;
	public byte fid;
	public CardData[] cards;
	public int jsid1;
	public int jsid2;
	public int jsid3;
	public int jsid4;
	public int jsid5;
	
	public WrestleDeckData() 
	{
		// Both this object and the network record start with five card slots; RecieveData fills
		// the existing array instead of allocating one sized to value.cards.
		this.cards = new CardData[5];
	}
	
	public override SavedBaseData RecieveData( NetworkData_Base _data  ){
		NetworkData value = _data as NetworkData;


        this.ldr = value.ldr;
        this.fid = value.fid;
		this.cards.RecieveData( value.cards );
		this.jsid1 = value.jsid1;
		this.jsid2 = value.jsid2;
		this.jsid3 = value.jsid3;
		this.jsid4 = value.jsid4;
		this.jsid5 = value.jsid5;
		
        return this;
    }
	
	public int[] getJointSkills()
	{
		// Returns a new five-entry array in jsid1 to jsid5 order on each call.
		List<int> jsidList = new List<int>();
		jsidList.Add( jsid1 );
		jsidList.Add( jsid2 );
		jsidList.Add( jsid3 );
		jsidList.Add( jsid4 );
		jsidList.Add( jsid5 );
		return jsidList.ToArray();
	}
	
}
