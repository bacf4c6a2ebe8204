/// <summary> 村設定登録を送信 </summary>
public class NetworkSendData_SetVillageData : NetworkSendData
{
	public int bid;                                 // 背景ID
	public VillageCommandData.SendData[] cl;        // 村コマンド群
	public VillageBuildingData.SendData[] bd;       // 村施設群

	/// <summary> コンストラクタ </summary>
	/// <param name="command">村のコマンド情報</param>
	/// <param name="building">村の施設情報</param>
	public NetworkSendData_SetVillageData(int backgroundID, VillageCommandData.SendData[] command, VillageBuildingData.SendData[] building)
    {
		this.bid = backgroundID;
		this.cl = command;
		this.bd = building;
    }
	// プロトコル取得
	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_SETVILLAGEDATA;
	}
}
