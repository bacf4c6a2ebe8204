// 年齢情報更新 データ
public class NetworkSendData_SetAge : NetworkSendData
{
	//生年(西暦) ※4桁で
	public int yr;

	//誕生月
	public int mth;

	// コンストラクタ
	public NetworkSendData_SetAge( int year, int month )
	{
		yr = year;
		mth = month;
	}

	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_SET_PLAYER_DOB;
	}
}
