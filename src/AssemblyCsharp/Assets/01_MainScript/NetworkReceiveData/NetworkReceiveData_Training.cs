/// <summary> 訓練【受】 </summary>
public class NetworkReceiveData_Training : NetworkRecieveData
{
	// 受信データ置き場
	// ゲームデータ
	public GameData.NetworkData gd;
	public bool bSccess;

	/// <summary> コンストラクタ </summary>
    public NetworkReceiveData_Training()
	{
		gd = null;
		bSccess = false;
	}
	/// <summary> コンストラクタ </summary>
	public NetworkReceiveData_Training( NetworkRecieveData recieveBase )
		: base( recieveBase )
	{
		gd = null;
		bSccess = false;
	}

}
