/// <summary> 村コマンドを二個目のキャットに対して適用する 受信データ </summary>
public class NetworkReceiveData_VillageIncreaseBuildCat : NetworkRecieveData
{
	/// <summary>
	/// sc holds the error code, and zero is its default before any response is read.
	/// </summary>
	public int sc;				//  エラーコード
	public GameData.NetworkData gd;			//  ゲームステータス
	public int cl;             // 模擬チャンの建築可能数

	// コンストラクタ
	public NetworkReceiveData_VillageIncreaseBuildCat()
	{
		// Both constructors set the same defaults, and the second sets them after the base
		// constructor takes recieveBase.
		sc = 0;
		gd = null;
		cl = 0;
	}
	// コンストラク
	public NetworkReceiveData_VillageIncreaseBuildCat( NetworkRecieveData recieveBase ) : base( recieveBase )
	{
		sc = 0;
		gd = null;
		cl = 0;
	}
}
