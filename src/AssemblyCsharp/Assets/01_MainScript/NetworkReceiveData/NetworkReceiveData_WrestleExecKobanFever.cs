/// <summary>
/// Holds game data and wrestle player data from the response, and both start null.
/// </summary>
public class NetworkReceiveData_WrestleExecKobanFever : NetworkRecieveData
{
	public GameData.NetworkData			gd;
	public WrestlePlayerData.NetworkData wrpd;

	public NetworkReceiveData_WrestleExecKobanFever()
	{
		this.gd		= null;
		this.wrpd	= null;
	}
}
