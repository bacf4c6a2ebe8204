/// <summary> カードデータ設定要求【送】 </summary>
public class NetworkSendData_SetCardData : NetworkSendData
{
    // 召喚石のステータス群を置いておく場所
    public CardData.NetworkData[] cd;

    public NetworkSendData_SetCardData()
    {
		// Builds the cd payload from GameData.Instance.cardData at construction, so that card data
		// must exist before this request is created.
		this.cd = GameData.Instance.cardData.CreateSendData<CardData, CardData.NetworkData>();
    }

	// プロトコル取得
	public override E_PROTOCOL GetProtocol()
	{
		// Identifies this request by the set-card-data protocol value.
		return E_PROTOCOL.E_PROTOCOL_SETCARDDATA;
	}
}
