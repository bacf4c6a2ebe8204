/// <summary>
/// Request for a war battle result. The three-argument constructor stores pd_id and dif as given
/// and turns the bool fp into byte 1 or 0.
/// </summary>
public class NetworkSendData_GetWarBattleResult : NetworkSendData
{
    public byte pd_id;
    public byte fp;
    public int dif;

    public NetworkSendData_GetWarBattleResult()
    {
    }

    public NetworkSendData_GetWarBattleResult( byte pd_id, bool fp, int dif )
    {
      this.pd_id = pd_id;
      this.fp = (byte)(fp ? 1 : 0);
      this.dif = dif;
    }

    public override E_PROTOCOL GetProtocol() { return E_PROTOCOL.E_PROTOCOL_GET_WAR_BATTLE_RESULT; }
}
