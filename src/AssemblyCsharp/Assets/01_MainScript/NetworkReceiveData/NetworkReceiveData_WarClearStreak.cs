/// <summary>
/// Holds only the game data gd, which starts null.
/// </summary>
public class NetworkReceiveData_WarClearStreak : NetworkRecieveData
{
	public GameData.NetworkData gd;

	public NetworkReceiveData_WarClearStreak()
	{
		gd = null;
	}
}
