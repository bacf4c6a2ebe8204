/// <summary>
/// Request without fields that only names the war streak result protocol.
/// </summary>
public class NetworkSendData_GetWarStreakResult : NetworkSendData
{
    public NetworkSendData_GetWarStreakResult()
    {
    }

    public override E_PROTOCOL GetProtocol() { return E_PROTOCOL.E_PROTOCOL_GET_WAR_STREAK_RESULT; }
}
