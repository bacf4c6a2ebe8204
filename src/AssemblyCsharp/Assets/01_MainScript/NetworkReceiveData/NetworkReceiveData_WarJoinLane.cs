/// <summary>
/// Holds war info, the player's war data and an array of opponent data, and each starts null.
/// </summary>
public class NetworkReceiveData_WarJoinLane : NetworkRecieveData
{
	public WarInfoData.NetworkData wid;
	public WarPlayerData.NetworkData wpd;
	public WarOpponentData.NetworkData[] wpod;

	public NetworkReceiveData_WarJoinLane()
	{
		wid = null;
		wpd = null;
		wpod = null;
	}
}
