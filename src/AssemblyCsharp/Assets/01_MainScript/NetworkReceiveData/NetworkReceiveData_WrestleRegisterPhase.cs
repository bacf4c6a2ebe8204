/// <summary>
/// Holds only the wrestle player data wrpd, which starts null.
/// </summary>
public class NetworkReceiveData_WrestleRegisterPhase : NetworkRecieveData
{
    public WrestlePlayerData.NetworkData wrpd;

    public NetworkReceiveData_WrestleRegisterPhase()
    {
        wrpd = null;
    }
}
