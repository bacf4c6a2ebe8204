/// <summary>
/// Sends one byte, reg, set to 1 when register is true and 0 otherwise, under the wrestle
/// register-phase protocol.
/// </summary>
public class NetworkSendData_WrestleRegisterPhase : NetworkSendData
{
    public byte reg;

    public NetworkSendData_WrestleRegisterPhase(bool register)
    {
        if (register)
        {
            reg = 1;
        }
        else
        {
            reg = 0;
        }
    }

	// プロトコル取得
	public override E_PROTOCOL GetProtocol()
	{
        return E_PROTOCOL.E_PROTOCOL_WRESTLE_REGISTER_PHASE;
	}
}
