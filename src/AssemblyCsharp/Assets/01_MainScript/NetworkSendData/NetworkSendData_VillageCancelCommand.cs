/// <summary> 村コマンドをキャンセルさせる 送信データ </summary>
public class NetworkSendData_VillageCancelCommand : NetworkSendData
{
	public int id;		// ユニークID

    public NetworkSendData_VillageCancelCommand( int commandUniqueID )
    {
		// The command's unique id is sent under the field name id.
		id = commandUniqueID;
    }

	// プロトコル取得
	public override E_PROTOCOL GetProtocol()
	{
		// Uses the village cancel-command protocol.
		return E_PROTOCOL.E_PROTOCOL_VILLAGE_CANCEL_COMMAND;
	}
}
