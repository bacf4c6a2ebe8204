/// <summary>
/// Holds game data, wrestle player data and wrestle deck data from the response, and all three
/// start null.
/// </summary>
public class NetworkReceiveData_WrestleRegister : NetworkRecieveData
{
	public GameData.NetworkData			gd;
	public WrestlePlayerData.NetworkData wrpd;
	public WrestleDeckData.NetworkData	wrdd;

	public NetworkReceiveData_WrestleRegister()
	{
		this.gd		= null;
		this.wrpd	= null;
		this.wrdd	= null;
	}
}
