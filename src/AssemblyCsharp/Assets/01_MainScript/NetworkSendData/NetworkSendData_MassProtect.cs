// 一括保護状態設定 データ
public class NetworkSendData_MassProtect : NetworkSendData
{
	// 送信データ置き場
	public uint[] uid;
	public bool[] protect;

	// コンストラクタ
	public NetworkSendData_MassProtect(System.Collections.Generic.Dictionary<uint, bool> protectDict)
	{
		// Two parallel arrays are sized to the dictionary count, so entry i of uid pairs with
		// entry i of protect.
		uid = new uint[protectDict.Count];
		protect = new bool[protectDict.Count];

		// The order follows the dictionary's enumeration, and an empty dictionary sends two empty
		// arrays.
		int i = 0;
		foreach( var info in protectDict )
		{
			uid[i] = info.Key;
			protect[i] = info.Value;
			++i;
		}
	}
	// プロトコル取得
	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_MASS_PROTECT;
	}
}
