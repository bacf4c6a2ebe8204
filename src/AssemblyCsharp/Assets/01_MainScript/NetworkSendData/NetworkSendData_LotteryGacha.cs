/// <summary> リクエストデータ </summary>
public class NetworkSendData_LotteryGacha : NetworkSendData
{
	// 送信データ置き場
	// ガチャID
	public int id;
	// 回数
	public int num;
	// 割引起動フラグ
	public int bg;
	/// <summary>
	/// Set to 1 when kobanPaid is true and to 0 otherwise.
	/// </summary>
	public int kbp;

	public NetworkSendData_LotteryGacha( int nID, int nNum, bool nBargain = false, bool kobanPaid = false )
	{
		this.id = nID;
		this.num = nNum;
		// Flags are sent as integers, true as 1 and false as 0, so the default arguments send bg=0
		// and kbp=0.
		this.bg	= nBargain ? 1 : 0;
		this.kbp = kobanPaid ? 1 : 0;
	}

	// プロトコル
	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_LOTTERYGACHA;
	}

}
