/// <summary> リクエストデータ </summary>
public class NetworkReceiveData_LotteryGacha : NetworkRecieveData
{
	// 受信データ置き場
	// ゲーム内数値
	public GameData.NetworkData gd;
	//  抽選結果配列
	public System.Collections.Generic.List<int> cid;
	//  抽選結果召喚石がMAXにあるか
	public System.Collections.Generic.List<bool> nc;
	// サーバー時間をアサート
	public int ag;

	// コンストラクタ
	public NetworkReceiveData_LotteryGacha()
	{
		// gd starts null and stays null unless a response fills it, while cid and nc start as
		// empty lists so callers can count results without a null check.
		gd = null;
		cid = new System.Collections.Generic.List<int>();
		nc = new System.Collections.Generic.List<bool>();
		ag = 0;
	}

	// コンストラクタ
	public NetworkReceiveData_LotteryGacha(NetworkRecieveData recieveBase) : base(recieveBase)
	{
		// Same defaults as the parameterless constructor, set after the base constructor has run
		// with recieveBase.
		gd = null;
		cid = new System.Collections.Generic.List<int>();
		nc = new System.Collections.Generic.List<bool>();
		ag = 0;
	}
}
