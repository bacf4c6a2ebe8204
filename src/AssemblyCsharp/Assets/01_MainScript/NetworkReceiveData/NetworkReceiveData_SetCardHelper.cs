// ヘルパー フォリア設定アサート
public class NetworkReceiveData_SetCardHelper : NetworkRecieveData
{
	// 受信データ置き場
	// ゲーム内数値
	public GameData.NetworkData gd;

	// コンストラクタ
	public NetworkReceiveData_SetCardHelper()
	{
		// gd stays null until a response fills it, so readers must check it first.
		gd = null;
	}
	// コンストラクタ
	public NetworkReceiveData_SetCardHelper( NetworkRecieveData recieveBase ) : base( recieveBase )
	{
		// Same null default, set after the base constructor takes recieveBase.
		gd = null;
	}
}
