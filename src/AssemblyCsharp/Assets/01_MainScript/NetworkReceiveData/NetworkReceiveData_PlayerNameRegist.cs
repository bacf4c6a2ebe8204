/// <summary> プレイヤーネーム登録【受】 </summary>
public class NetworkReceiveData_PlayerNameRegist : NetworkRecieveData
{
	// 受信データ置き場
	// エラーコード
	public int err;
	// ゲーム内数値
	public GameData.NetworkData gd;

	/// <summary> コンストラクタ </summary>
	public NetworkReceiveData_PlayerNameRegist()
	{
		err = 0;
		gd	= null;
	}
	/// <summary> コンストラクタ </summary>
	public NetworkReceiveData_PlayerNameRegist( NetworkRecieveData recieveBase ) : base( recieveBase )
	{
		err = 0;
		gd	= null;
	}
}
