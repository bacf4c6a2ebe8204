/// <summary> カードデータ設定要求【受】 </summary>
public class NetworkRecieveData_SetCardData : NetworkRecieveData
{
	// 受信データ置き場
	// ゲームデータ
	public GameData.NetworkData gd;

	/// <summary> コンストラクタ </summary>
	public NetworkRecieveData_SetCardData()
	{
		this.gd = null;
	}
	/// <summary> コンストラクタ </summary>
	public NetworkRecieveData_SetCardData(NetworkRecieveData recieveBase)
		: base(recieveBase)
	{
		this.gd = null;
	}
}
