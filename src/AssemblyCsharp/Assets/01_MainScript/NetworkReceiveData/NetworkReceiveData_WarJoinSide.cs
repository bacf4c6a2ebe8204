/// <summary>
/// Holds war info, the player's war data and an array of daimyo data, and each starts null.
/// </summary>
public class NetworkReceiveData_WarJoinSide : NetworkRecieveData
{
	public WarInfoData.NetworkData wid;
	public WarPlayerData.NetworkData wpd;
	public WarDaimyoData.NetworkData[] wdad;

	public NetworkReceiveData_WarJoinSide()
	{
		wid = null;
		wpd = null;
		wdad = null;
	}
}
