/// <summary> スキルレベル継承【受】 </summary>
public class NetworkReceiveData_SkillLevelTransfer : NetworkRecieveData
{
	// 受信データ置き場
	// ゲームデータ
	public GameData.NetworkData gd;
	// 成功アサート
	public byte sc;
	// テンション状況
	public short[] tlr;

	// コンストラクタ
	public NetworkReceiveData_SkillLevelTransfer()
	{
		gd = null;
		sc = 0;
		tlr = null;
	}
	// コンストラクタ
	public NetworkReceiveData_SkillLevelTransfer(NetworkRecieveData recieveBase) : base(recieveBase)
	{
		gd = null;
		sc = 0;
		tlr = null;
	}
}
