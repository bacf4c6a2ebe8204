/// <summary> 村に建造物を０個から増築させる 受信データ </summary>
public class NetworkReceiveData_VillageIncreaseBuilding : NetworkRecieveData
{
	/// <summary>
	/// sc holds the error code, and zero is its default before any response is read.
	/// </summary>
	public int sc;				//  エラーコード
	public int[] bnu;			//  施設ナンバー
	public GameData.NetworkData gd;			//  ゲームステータス数値

	// コンストラク
	public NetworkReceiveData_VillageIncreaseBuilding()
	{
		// Both constructors set the same defaults, and the second sets them after the base
		// constructor takes recieveBase.
		sc = 0;
		bnu = null;
		gd = null;
	}

	// コンストラク
	public NetworkReceiveData_VillageIncreaseBuilding( NetworkRecieveData recieveBase ) : base( recieveBase )
	{
		sc = 0;
		bnu = null;
		gd = null;
	}
}
