/// <summary> 村コマンドをキャンセルさせる 受信データ </summary>
public class NetworkReceiveData_VillageCancelCommand : NetworkRecieveData
{
	// ステータスコード
	public int sc;

	// コンストラクタ
	public NetworkReceiveData_VillageCancelCommand()
	{
		sc = 0;
	}
	// コンストラク
	public NetworkReceiveData_VillageCancelCommand( NetworkRecieveData recieveBase ) : base( recieveBase )
	{
		sc = 0;
	}
}
