// ダンジョン再開 データ
public class NetworkSendData_DungeonResume : NetworkSendData
{
	// コンストラクタ
	public NetworkSendData_DungeonResume()
	{
	}

	// プロトコル取得
	public override E_PROTOCOL GetProtocol()
	{
		// The request carries no fields, so only this protocol value identifies it.
		return E_PROTOCOL.E_PROTOCOL_DUNGEON_RESUME;
	}
}
