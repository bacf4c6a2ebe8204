/// <summary> リクエストデータ </summary>
public class NetworkReceiveData_SaveShrineResult : NetworkRecieveData
{
	// 受信データ置き場
	// ゲームデータ
	public GameData.NetworkData gd;
	// ドロップしたアイテムリスト
    public DropListData[] dl;
	// 獲得したカードのID配列
	public int[] aid;
	// 初クリアした験のカテゴリ valをエンコードしてデータ短縮
	public byte fcl;
	// 獲得した称号の数
	public int apt;
	// フレンドの召喚石
	public FriendData.NetworkData fd;

	// コンストラクタ
	public NetworkReceiveData_SaveShrineResult()
	{
		gd = null;
		dl = null;
		aid = null;
		fcl = 0;
		fd = null;
		apt = 0;
	}

	// コンストラクタ
	public NetworkReceiveData_SaveShrineResult( NetworkRecieveData recieveBase ) : base( recieveBase )
	{
		gd = null;
		dl = null;
		aid = null;
		fcl = 0;
		apt = 0;
		fd = null;
	}
}
