/// <summary> 一度だけ見た（表示した）シーンのフラグ立て  </summary>
public class NetworkReceiveData_ViewSceneClear : NetworkRecieveData
{
	// 受信データ置き場
	public GameData.NetworkData gd;

	/// <summary> コンストラクタ </summary>
	public NetworkReceiveData_ViewSceneClear()
	{
		gd = null;
	}
	/// <summary> コンストラクタ </summary>
	public NetworkReceiveData_ViewSceneClear( NetworkRecieveData recieveBase ) : base(recieveBase)
	{
		gd = null;
	}
}
