/*
 * Holds one reward: its type, id, quantity and source, filled from the server by RecieveData.
 * Type, id and quantity are read-only afterward, but rewardSource also has a setter so callers can
 * change it. A later RecieveData overwrites all four.
 */
using UnityEngine;

public class RewardData : SavedBaseData
{
    private byte _rt;
    public byte rewardType
    {
        get { return _rt; }
    }

    private int _rid;
    public int rewardId
    {
        get { return _rid; }
    }

    private int _num;
    public int rewardQty
    {
        get { return _num; }
    }

    private int _src;
    public int rewardSource
    {
        get { return _src; }
        set { _src = value; }
    }

    public RewardData() : base()
    {
    }

    public override SavedBaseData RecieveData(NetworkData_Base _data)
    {
        NetworkData recieveData = (_data as NetworkData);
        _rt = recieveData.rt;
        _rid = recieveData.rid;
        _num = recieveData.num;
        _src = recieveData.src;

        return this;
    }

    public class NetworkData : NetworkData_Base
    {
        public byte rt;
        public int rid;
        public int num;
        public int src;
    }
}
