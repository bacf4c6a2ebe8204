/*
 * Keeps request progress: the current request id, two deck ids, and two 30-word bit sets marking
 * which requests are cleared and which were challenged. Data is saved and loaded locally through
 * RWInside, received from the server through RecieveData and sent back through CreateSendData.
 * Both flag arrays are allocated once in the constructor.
 */
using UnityEngine;

public class PlayerRequestData : SavedBaseData
{
	public short currRequestId {get;set;}
    public byte deckId { get; set; }
	public byte warDeckId { get; set; }
	public uint[] clearFlags {get;set;}
	public uint[] challengeFlags {get;set;}
    public PlayerRequestData() : base()
    {
        currRequestId = 0;
        deckId = 0;
		warDeckId = 0;
        clearFlags = new uint[30];
        challengeFlags = new uint[30];
    }

	protected override SavedBaseData RWInside(DataRW data, object param)
	{
		// The same method both reads and writes, so this field order defines the stored layout:
		// request id, deck id, war deck id, then the two flag arrays.
		currRequestId = data.RW_MS(currRequestId);
        deckId = data.RW_MS(deckId);
		warDeckId = data.RW_MS(warDeckId);
		data.RWArray(clearFlags);
		data.RWArray(challengeFlags);

		return this;
	}

	public override SavedBaseData RecieveData (SavedBaseData.NetworkData_Base _data)
    {
		NetworkData recieveData = ( _data as NetworkData );
        currRequestId = recieveData.cr;
        deckId = recieveData.did;
		warDeckId = recieveData.did_w;
		// The received cf and chf arrays are passed to OtherExtension.CopyArray together with the
		// arrays allocated in the constructor, rather than being assigned to the properties.
		OtherExtension.CopyArray<uint>(clearFlags, recieveData.cf, 0);
		OtherExtension.CopyArray<uint>(challengeFlags, recieveData.chf, 0);
        return this;
    }

	public override NetworkData_Base CreateSendData()
	{
		NetworkData data = new NetworkData();
		data.cr = currRequestId ;
        data.did = deckId;
		data.did_w = warDeckId;
        OtherExtension.CopyArray<uint>(data.cf, clearFlags, 0);
        OtherExtension.CopyArray<uint>(data.chf, challengeFlags, 0);
        return data;
	}

	public class NetworkData : NetworkData_Base
	{
        public NetworkData() : base()
        {
            cr = 0;
            did = 0;
            cf = new uint[30];
            chf = new uint[30];
        }

        public short cr;
        public byte did;
		public byte did_w;
        public uint[] cf;
        public uint[] chf;
    }

	/// <summary>
	/// Request ids start at 1 and map to bit (id-1)%32 of word (id-1)/32. For example, id 1 checks
	/// bit 0 of clearFlags[0], and id 33 checks bit 0 of clearFlags[1]. Thirty words cover ids up
	/// to 960.
	/// </summary>
	public bool isRequestCleared(int requestId){
		return ( ((1<<((requestId-1)%32))&(clearFlags[((requestId-1)/32)])) > 0 );
	}	

	public bool isRequestChallenged(int requestId){
		return ( ((1<<((requestId-1)%32))&(challengeFlags[((requestId-1)/32)])) > 0 );
	}	
}
