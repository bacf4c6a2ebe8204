/// <summary> ゲーム内設定変更要求【受】 </summary>
public class NetworkReceiveData_SetClientSettings : NetworkRecieveData
{
	// 受信データ置き場
	// ゲームデータ
	public GameData.NetworkData gd;

	/// <summary> コンストラクタ </summary>
    public NetworkReceiveData_SetClientSettings() { this.gd = null; }

	/// <summary> コンストラクタ </summary>
    public NetworkReceiveData_SetClientSettings(NetworkRecieveData recieveBase) : base(recieveBase) { this.gd = null; }
}
