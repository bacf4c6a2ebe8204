/// <summary>
/// Request for a wrestle battle result. The two-argument constructor stores pd_id and maps fp true
/// to 1 and false to 0, while the empty one sends zeros.
/// </summary>
public class NetworkSendData_GetWrestleBattleResult : NetworkSendData
{
    public byte pd_id;
    public byte fp;

    public NetworkSendData_GetWrestleBattleResult()
    {
      pd_id = 0;
    }

    public NetworkSendData_GetWrestleBattleResult( byte pd_id, bool fp )
    {
      this.pd_id = pd_id;
      this.fp = (byte)( fp ? 1 : 0 );
    }

    public override E_PROTOCOL GetProtocol() { return E_PROTOCOL.E_PROTOCOL_GET_WRESTLE_BATTLE_RESULT; }
}
