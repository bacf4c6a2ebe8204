/// <summary>
/// Sends one integer count, num, stored as passed, under the war koban riceball protocol.
/// </summary>
public class NetworkSendData_WarExecKobanRiceball : NetworkSendData
{
    public int num;

    public NetworkSendData_WarExecKobanRiceball(int number)
    {
        this.num = number;
    }

	// プロトコル取得
	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_GET_WAR_EXEC_KOBAN_RICEBALL;
	}
}
