/// <summary>
/// Holds game data and war player data, and both start null.
/// </summary>
public class NetworkReceiveData_WarExecKobanRiceball : NetworkRecieveData
{
	public GameData.NetworkData gd;
	public WarPlayerData.NetworkData wpd;

	public NetworkReceiveData_WarExecKobanRiceball()
	{
		gd = null;
		wpd = null;
	}
}
