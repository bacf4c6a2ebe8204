// 一括保護状態設定 結果データ
public class NetworkReceiveData_MassProtect : NetworkRecieveData
{
	// 受信データ置き場
	// ゲーム内数値
	public GameData.NetworkData gd;

	// コンストラクタ
	public NetworkReceiveData_MassProtect()
	{
		// gd stays null until a response fills it, so readers must check it first.
		gd = null;
	}

	// コンストラクタ
	public NetworkReceiveData_MassProtect( NetworkRecieveData recieveBase ) : base( recieveBase )
	{
		// Same null default, set after the base constructor takes recieveBase.
		gd = null;
	}
}
