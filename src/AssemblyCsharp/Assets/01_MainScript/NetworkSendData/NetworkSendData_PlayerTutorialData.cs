// チュートリアルデータ 読み込みデータ
public class NetworkSendData_PlayerTutorialData : NetworkSendData
{
	// コンストラクタ
	public NetworkSendData_PlayerTutorialData()
	{
	}

	// プロトコル取得
	public override E_PROTOCOL GetProtocol()
	{
        // Selects the tutorial-progress protocol; this request carries no fields of its own.
        return E_PROTOCOL.E_PROTOCOL_GET_TUTORIAL_PROGRESS;
	}
}
