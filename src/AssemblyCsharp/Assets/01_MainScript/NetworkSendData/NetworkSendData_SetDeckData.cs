/// <summary> デッキデータ設定要求【送】 </summary>
public class NetworkSendData_SetDeckData : NetworkSendData
{
	// 編成ID
    public int did;
	// 編成内容
    public DeckData.NetworkData dd;

	/// <summary>
	/// deckID is sent as did alongside the converted deck.
	/// </summary>
	public NetworkSendData_SetDeckData(int deckID, DeckData deckData)
	{
		this.did = deckID;
		// The as cast yields null if CreateSendData returns another type, and a null deckData
		// throws here.
		this.dd = deckData.CreateSendData() as DeckData.NetworkData;
	}

	// プロトコル取得
	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_SETDECKDATA;
	}
}
