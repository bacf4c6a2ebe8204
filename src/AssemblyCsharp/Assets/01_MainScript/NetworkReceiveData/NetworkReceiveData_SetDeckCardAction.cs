/// <summary> デッキ カードアクション適用要求【受】 </summary>
public class NetworkRecieveData_SetDeckCardAction : NetworkRecieveData
{
	// ゲームデータ
    public GameData.NetworkData gd;

	/// <summary> コンストラクタ </summary>
    public NetworkRecieveData_SetDeckCardAction() { this.gd = null; }

	/// <summary> コンストラクタ </summary>
    public NetworkRecieveData_SetDeckCardAction(NetworkRecieveData recieveBase) : base(recieveBase) { this.gd = null; }
}
