/// <summary> 村コマンドを二個目のキャットに対して適用する 送信データ </summary>
public class NetworkSendData_VillageIncreaseBuildCat : NetworkSendData
{
	/// <summary>
	/// No fields are sent, so the protocol value alone identifies this request.
	/// </summary>
	public NetworkSendData_VillageIncreaseBuildCat()
	{
	}

	// プロトコル取得
	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_VILLAGE_INCREASE_BUILD_CAT;
	}
}
