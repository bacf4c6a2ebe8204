/// <summary> デッキ カードアクション適用要求【送】 </summary>
public class NetworkSendData_SetDeckCardAction : NetworkSendData
{
	// 対象ユニットID
	public uint[] cid;
	// 適用アクションフラグ(ビットフラグ)
	public int af;

    /// <summary>
    /// The caller's cardId array is stored as is, alongside the bit flags in actionFlag.
    /// </summary>
    public NetworkSendData_SetDeckCardAction(uint[] cardId, int actionFlag)
    {
        cid = cardId;
        af = actionFlag;
    }
    // プロトコル取得
	public override E_PROTOCOL GetProtocol()
	{
		// Same protocol value as NetworkSendData_SetCardData.
		return E_PROTOCOL.E_PROTOCOL_SETDECKCARDACTION;
	}
}
