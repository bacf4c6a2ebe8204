/// <summary>
/// Sends one integer count, num, stored as passed, under the wrestle koban stew protocol.
/// </summary>
public class NetworkSendData_WrestleExecKobanStew : NetworkSendData
{
    public int num;

    public NetworkSendData_WrestleExecKobanStew(int number)
    {
        this.num = number;
    }

	// プロトコル取得
	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_WRESTLE_EXEC_KOBAN_STEW;
	}
}
