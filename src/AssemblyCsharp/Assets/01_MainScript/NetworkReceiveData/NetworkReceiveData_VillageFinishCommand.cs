/// <summary> 村コマンドを即時完了させる 受信データ </summary>
public class NetworkReceiveData_VillageFinishCommand : NetworkRecieveData
{
	public int sc;				//  エラーコード	
	public int[] bnu;			//  施設の開放ナンバー
	public VillageBuildingData.ReceiveData[] bd;		//  施設ステータス
	public VillageAvatar[] va;			//  模擬ちゃんの外見
	public int lv;				//  村レベル
	public int islv;				//  施設レベル
	public int[] bl;			//  帰ってきてない施設レベル
	public GameData.NetworkData gd;		//  ゲームステータス

	// コンストラクタ
	public NetworkReceiveData_VillageFinishCommand()
	{
		sc = 0;
		bnu = null;
		bd = null;
		gd = null;
	}
	// コンストラク
	public NetworkReceiveData_VillageFinishCommand( NetworkRecieveData recieveBase ) : base( recieveBase )
	{
		sc = 0;
		bnu = null;
		bd = null;
		gd = null;
	}
}
