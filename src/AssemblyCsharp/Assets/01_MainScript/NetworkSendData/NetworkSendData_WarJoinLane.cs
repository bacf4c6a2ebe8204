/// <summary>
/// Carries one lane number, stored unchanged, for a request sent under the join-war-lane protocol.
/// </summary>
public class NetworkSendData_WarJoinLane : NetworkSendData
{
    public int lane;

    public NetworkSendData_WarJoinLane(int lane)
    {
        this.lane = lane;
    }

    // プロトコル取得
    public override E_PROTOCOL GetProtocol()
    {
        return E_PROTOCOL.E_PROTOCOL_JOIN_WAR_LANE;
    }
}
