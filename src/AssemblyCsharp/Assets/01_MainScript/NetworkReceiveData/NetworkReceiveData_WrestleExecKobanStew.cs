/// <summary>
/// Holds game data and wrestle player data, and both start null.
/// </summary>
public class NetworkReceiveData_WrestleExecKobanStew : NetworkRecieveData
{
	public GameData.NetworkData			gd;
	public WrestlePlayerData.NetworkData wrpd;

	public NetworkReceiveData_WrestleExecKobanStew()
	{
		this.gd		= null;
		this.wrpd	= null;
	}
}
