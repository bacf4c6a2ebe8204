/*
 * Holds one banner's type, id and name as saved data and copies them to and from the network form,
 * whose fields are type, id and bnr.
 */
using UnityEngine;

public class BannerData : SavedBaseData
{
    public int nType;
    public int nID;
    public string bannerName;

    public BannerData()
        :base()
    {
        nType = 0;
        nID = 0;
        bannerName = string.Empty;
    }

    public override SavedBaseData RecieveData(NetworkData_Base _data)
    {
        // Expects a BannerData.NetworkData; any other type leaves nd null, and the field reads
        // below then throw.
        NetworkData nd = _data as NetworkData;

        nType = nd.type;
        nID = nd.id;
        bannerName = nd.bnr;

        return (this);	// 受け取った自身をリターンで返す
    }

    public override NetworkData_Base CreateSendData()
    {
        NetworkData data = new NetworkData();

        data.type = nType;
        data.id = nID;
        data.bnr = bannerName;

        return (data);
    }

    public class NetworkData : NetworkData_Base
    {
        public int type;
        public int id;
        public string bnr;

        public NetworkData()
            : base()
        {
            type = 0;
            id = 0;
            bnr = string.Empty;
        }
    }
};
