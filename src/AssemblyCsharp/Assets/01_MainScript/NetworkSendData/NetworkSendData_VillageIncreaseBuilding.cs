/// <summary> 村に建造物を０個から増築させる 送信データ </summary>
public class NetworkSendData_VillageIncreaseBuilding : NetworkSendData
{
	public int bt;		// 施設のタイプのID

	// コンストラクタ
	public NetworkSendData_VillageIncreaseBuilding( int buildingType )
	{
		// The building type is stored as given, with no range check here.
		bt = buildingType;
	}

	// プロトコル取得
	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_VILLAGE_INCREASE_BUILDING;
	}
}
