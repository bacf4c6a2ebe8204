/// <summary>
/// Holds the returned wrestle player data in wrpd, which starts null.
/// </summary>
public class NetworkReceiveData_StartWrestleFever : NetworkRecieveData
{
	public WrestlePlayerData.NetworkData wrpd;

    public NetworkReceiveData_StartWrestleFever()
    {
		this.wrpd = null;
	}
}
