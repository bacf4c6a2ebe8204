/// <summary>
/// Requests a shrine stage with a chosen helper and deck. The three-argument constructor always
/// sets npc to 0, while the four-argument one stores isNpc exactly as given.
/// </summary>
public class NetworkSendData_ProceedShrineStage : NetworkSendData
{
	public int rid;             // 挑戦する験のID
	public uint hid;            // ヘルプにしたい召喚石のID
	public byte npc;            // 召喚石がNPCかどうか
	public byte did;             // どの編成を使うか

	// コンストラクタ
	public NetworkSendData_ProceedShrineStage(int requestID, uint helperID, byte deckID)
	{
		this.rid = requestID;
		this.hid = helperID;
		this.did = deckID;
		this.npc = 0;
	}

	public NetworkSendData_ProceedShrineStage(int requestID, uint helperID, byte isNpc, byte deckID)
	{
		this.rid = requestID;
		this.hid = helperID;
		this.did = deckID;
		this.npc = isNpc;
	}

	// プロトコル取得
	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_PROCEED_SHRINE_STAGE;
	}
}
