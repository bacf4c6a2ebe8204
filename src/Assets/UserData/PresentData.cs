/*
 * Holds one present as received from the server: its id, its reward type, id, quantity and source,
 * and its expiry and creation times. All properties have private setters, so after construction
 * only RecieveData fills them. Both times stay as the strings the server sent.
 */
using UnityEngine;

public class PresentData : SavedBaseData
{

    public PresentData():base(){
    }

    public uint presentId {
        get;
        private set;
    }
    public byte rewardType {
        get;
        private set;
    }
    public int rewardId {
        get;
        private set;
    }
    public int rewardQty {
        get;
        private set;
    }
    public int rewardSource {
        get;
        private set;
    }
    public string expiryTime {
        get;
        private set;
    }
    public string createdAt {
        get;
        private set;
    }


    /// <summary>
    /// Each property maps from one short field: id, rt, rid, rn, src, ex and ct, in that order.
    /// </summary>
    public override SavedBaseData RecieveData (SavedBaseData.NetworkData_Base _data)
	{
        NetworkData recieveData = (_data as NetworkData);

        presentId = recieveData.id;
        rewardType = recieveData.rt;
        rewardId = recieveData.rid;
        rewardQty = recieveData.rn;
        rewardSource = recieveData.src;
        expiryTime = recieveData.ex;
        createdAt = recieveData.ct;
        return this;
	}

    public class NetworkData : NetworkData_Base
    {
        public NetworkData() : base()
        {
        }
        public uint id;
        public byte rt;
        public int rid;
        public int rn;
        public int src;
        public string ex;
        public string ct;
    }
}
