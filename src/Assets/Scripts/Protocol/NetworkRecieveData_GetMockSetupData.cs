/// <summary>
/// Receive record for mock setup data, holding two MockPlayerData records and a MockDeckData. Each
/// constructor nulls the records and zeroes bf, wt and npcid; one first copies a base record.
/// </summary>
public class NetworkReceiveData_GetMockSetupData : NetworkRecieveData{

  public MockPlayerData.NetworkData mpd; 
  public MockPlayerData.NetworkData empd; 
  public MockDeckData.NetworkData emdd;
  public byte bf;
  public byte wt;
  public int npcid;
  
  public NetworkReceiveData_GetMockSetupData()
  {
    mpd = null;
    empd = null;
    emdd = null;
    bf = 0;
    wt = 0;
    npcid = 0;
  }

  public NetworkReceiveData_GetMockSetupData( NetworkRecieveData recieveBase ) : base( recieveBase )
  {
    mpd = null;
    empd = null;
    emdd = null;    
    bf = 0;
    wt = 0;
    npcid = 0;
  }

}
