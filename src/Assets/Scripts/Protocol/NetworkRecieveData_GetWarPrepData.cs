/// <summary>
/// Receive record for war preparation data. Its only constructor nulls the four references, leaving
/// stk, fp and wapn at the default zero.
/// </summary>
public class NetworkReceiveData_GetWarPrepData : NetworkRecieveData
{
    public WarPlayerData.NetworkData wpd;
    public WarInfoData.NetworkData wid;
    public WarPlayerDeckData.NetworkData wpdd;
    public WarOpponentData.NetworkData[] wpod;
    public int stk;
    public byte fp;
    public byte wapn;

  public NetworkReceiveData_GetWarPrepData()
  {
    wid = null;
    wpd = null;
    wpdd = null;
    wpod = null;
  }
}
