/// <summary>
/// Carries one side number, stored unchanged, for a request sent under the join-war-side protocol.
/// </summary>
public class NetworkSendData_WarJoinSide : NetworkSendData
{
    public int side;

    public NetworkSendData_WarJoinSide(int side)
    {
        this.side = side;
    }

    // プロトコル取得
    public override E_PROTOCOL GetProtocol()
    {
        return E_PROTOCOL.E_PROTOCOL_JOIN_WAR_SIDE;
    }
}
