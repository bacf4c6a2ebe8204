/*
 * Holds request categories received from the server. Each RequestTypeData exposes its id,
 * category, time left, two banner names and relation point through read-only properties, and may
 * also hold a gacha banner. The array extension finds an entry by id. After RecieveData, only
 * addRelationPoint changes a value.
 */
using UnityEngine;

public static class RequestTypeDataArrayExtension
{
	/// <summary>
	/// Scans the array in order and returns the first non-null entry whose id matches, or null when
	/// none matches. The array itself must not be null.
	/// </summary>
	public static RequestTypeData GetRequestTypeDataFromRequestId(this RequestTypeData[] requestTypeDataList, int requestId )
	{
		foreach(RequestTypeData data in requestTypeDataList )
		{
			if (data != null && data.id == requestId)
			{
				return data;
			}
		}
		
		return null;
	}
}

public class RequestTypeData : SavedBaseData
{
    private int __id;
    private int __categoryId;
    private int __timeLeft;
    private string __banner;     
    private string __homeBanner;
	private int __relationPoint;

    public BannerData gachaBanner;

    public int id
    {
        get { return __id; }
    }

    public int categoryId
    {
        get { return __categoryId; }
    }

    public int timeLeft
    {
        get { return __timeLeft; }
    }

    public string banner
    {
        get { return __banner; }
    }

    public string homeBanner
    {
        get { return __homeBanner; }
    }

    public int relationPoint
    {
        get { return __relationPoint; }
    }

    public RequestTypeData() : base()
    {

    }

    public override SavedBaseData RecieveData(NetworkData_Base _data)
    {
        NetworkData recieveData = (_data as NetworkData);

        __id = recieveData.id;
        __categoryId = recieveData.cid;
        __timeLeft = recieveData.tl;
        __banner = recieveData.bnr;
        __homeBanner = recieveData.hbnr;
        __relationPoint = recieveData.rel;

        // gachaBanner is replaced only when the message has one. Otherwise any previous banner
        // object stays.
        if (recieveData.gcbnr != null)
        {
            gachaBanner = new BannerData();
            gachaBanner.RecieveData(recieveData.gcbnr);
        }

        return this;
    }

	/// <summary>
	/// Changes only the local value, and the next RecieveData overwrites it with the server's rel.
	/// A negative rp subtracts.
	/// </summary>
	public void addRelationPoint( int rp ){
		__relationPoint += rp;
	}

    public class NetworkData : NetworkData_Base
    {
        public NetworkData() : base()
        {
            id = 0;
            cid = 0;
            tl = 0;
            bnr = string.Empty;
            hbnr = string.Empty;
            rel = 0;
            gcbnr = null;
        }

        public int id;
        public int cid;
        public int tl;
        public string bnr;
        public string hbnr;
        public int rel;
        public BannerData.NetworkData gcbnr;
    }
}
