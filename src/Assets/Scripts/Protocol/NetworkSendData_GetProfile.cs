/// <summary>
/// Request for the save-profile protocol. The empty constructor leaves name and cmt null and tt
/// zero, so callers must assign them directly.
/// </summary>
public class NetworkSendData_UpdateProfile : NetworkSendData{
  public string name;
  public string cmt;
	public int tt;

  public NetworkSendData_UpdateProfile() {
    
  }

  public override E_PROTOCOL GetProtocol() { return E_PROTOCOL.E_PROTOCOL_SAVE_PROFILE_DATA; }
}
