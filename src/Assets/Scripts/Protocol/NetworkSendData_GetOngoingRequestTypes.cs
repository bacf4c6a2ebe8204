/// <summary>
/// Request with no payload for ongoing request types, and a wide response that gathers
/// RequestTypeData, MockPlayerData, GameData, wrestle and war records in one reply. Both response
/// constructors set every reference field to null and the byte fields to zero. The copy constructor
/// first copies the base record. It does not list gun, but that field still starts at the language
/// default of zero, so both constructors leave the object in the same state.
/// </summary>
public class NetworkSendData_GetOngoingRequestTypes : NetworkSendData{
  public NetworkSendData_GetOngoingRequestTypes() {}
  public override E_PROTOCOL GetProtocol(){ return E_PROTOCOL.E_PROTOCOL_GET_ONGOING_REQUEST_TYPES; }
}

public class NetworkRecieveData_GetOngoingRequestTypes : NetworkRecieveData{
  public RequestTypeData.NetworkData[] rtd;
  public byte mock;
  public MockPlayerData.NetworkData mpd;
  public GameData.NetworkData gd;
  public WrestleInfoData.NetworkData wrid;
  public WrestlePlayerData.NetworkData wrpd;
  public PhaseRewardData.NetworkData[] wrrd;
  public byte wrpn;
  public WarInfoData.NetworkData waid;
  public WarPlayerData.NetworkData wapd;
  public WarPhaseRewardData.NetworkData[] warprd;
  public byte wapn;
  public byte gun;
  public WarRewardData.NetworkData warrd;
  
  public NetworkRecieveData_GetOngoingRequestTypes() {
    rtd = null;
    mock = 0;
    mpd = null;
    gd = null;
    wrid = null;
    wrpd = null;
    wrrd = null;
    wrpn = 0;
    waid = null;
    wapd = null;
    wapn = 0;
    gun = 0;
    warrd = null;
    warprd = null;
  }

  public NetworkRecieveData_GetOngoingRequestTypes( NetworkRecieveData recieveBase ) : base( recieveBase ) {
    rtd     = null;
    mock    = 0;
    mpd     = null;
    gd      = null;
    wrid    = null;
    wrpd    = null;
    wrrd    = null;
    wrpn    = 0;
    waid    = null;
    wapd    = null;
    wapn    = 0;
    warrd   = null;
    warprd  = null;
  }
}
