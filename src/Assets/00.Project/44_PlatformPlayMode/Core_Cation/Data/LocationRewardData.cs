/// <summary>
/// Holds a location entry (id, longitude, latitude and name) and copies it to and from NetworkData,
/// where id, llg, llt and nm carry the same values. RecieveData and CreateSendData are mirror
/// copies, and every field starts at 0 or an empty string.
/// </summary>
public class LocationRewardData : SavedBaseData
{
	public int nID;
	public int nLongitude;
	public int nLatitude;
	public string locationName;
	
	public class NetworkData : NetworkData_Base
	{
		public int id;
		public int llg;
		public int llt;
		public string nm;
		
		public NetworkData()
		{
			id = 0;
			llg = 0;
			llt = 0;
			nm = string.Empty;
		}
	}

	public LocationRewardData()
	{
		nID = 0;
		nLongitude = 0;
		nLatitude = 0;
		locationName = string.Empty;
	}

	public override SavedBaseData RecieveData(NetworkData_Base _data)
	{
		// _data must be a LocationRewardData.NetworkData; otherwise the cast gives null and the
		// next line throws.
		var data = _data as NetworkData;
		nID = data.id;
		nLongitude = data.llg;
		nLatitude = data.llt;
		locationName = data.nm;
		return this;
	}

	public override NetworkData_Base CreateSendData()
	{
		var sendData = new NetworkData()
		{
			id = this.nID,
			llg = this.nLongitude,
			llt = this.nLatitude,
			nm = this.locationName
		};
		return sendData;
	}
}
