/// <summary> デッキデータ設定要求【受】 </summary>
public class NetworkRecieveData_SetDeckData : NetworkRecieveData
{
	/// <summary> ゲームデータ </summary>
    public GameData.NetworkData gd;

	/// <summary> コンストラクタ </summary>
    public NetworkRecieveData_SetDeckData() { this.gd = null; }

	/// <summary> コンストラクタ </summary>
    public NetworkRecieveData_SetDeckData(NetworkRecieveData recieveBase) : base(recieveBase) { this.gd = null; }
}
