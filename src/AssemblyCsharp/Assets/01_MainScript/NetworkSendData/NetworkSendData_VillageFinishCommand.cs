/// <summary> 村コマンドを即時完了させる 送信データ </summary>
public class NetworkSendData_VillageFinishCommand : NetworkSendData
{
	/// <summary>
	/// Holds the command's unique id, sent under the field name pr.
	/// </summary>
	public int pr;		// ユニークID

    public NetworkSendData_VillageFinishCommand( int commandUniqueID )
    {
		pr = commandUniqueID;
    }

	// プロトコル取得
	public override E_PROTOCOL GetProtocol()
	{
		// Uses the village finish-command protocol.
		return E_PROTOCOL.E_PROTOCOL_VILLAGE_FINISH_COMMAND;
	}
}
