/// <summary>
/// Request carrying one byte, pd_id, for the mock battle result protocol. The no-argument
/// constructor sends zero; the other sends the given byte.
/// </summary>
public class NetworkSendData_GetMockBattleResult : NetworkSendData
{
    public byte pd_id;

    public NetworkSendData_GetMockBattleResult()
    {
      pd_id = 0;
    }

    public NetworkSendData_GetMockBattleResult( byte pd_id )
    {
      this.pd_id = pd_id;
    }

    public override E_PROTOCOL GetProtocol() { return E_PROTOCOL.E_PROTOCOL_GET_MOCK_BATTLE_RESULT; }
}
