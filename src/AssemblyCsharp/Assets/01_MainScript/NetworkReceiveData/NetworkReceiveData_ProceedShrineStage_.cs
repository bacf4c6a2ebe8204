/// <summary> リクエストデータ </summary>
public class NetworkRecieveData_ProceedShrineStage : NetworkRecieveData
{
	// 受信データ置き場
	// ゲームデータ
	public GameData.NetworkData gd;
	// リプレイを残せたか
	public byte sc;
	// 召喚石データ
	public CardData.NetworkData hc;
	// 験データ
	public ShrineBattleData.NetworkData ds;
	// 験ユニットデータ
	public ShrineUnitData.NetworkData[] du;

	// コンストラクタ
	public NetworkRecieveData_ProceedShrineStage()
	{
		// All fields start empty, with references null and sc zero, so a zero sc looks the same as
		// a response that sent no value.
		gd = null;
		sc = 0;
		hc = null;
		ds = null;
		du = null;
	}

	// コンストラクタ
	public NetworkRecieveData_ProceedShrineStage( NetworkRecieveData recieveBase ) : base( recieveBase )
	{
		// Same defaults as the parameterless constructor, set after the base constructor has run.
		gd = null;
		sc = 0;
		hc = null;
		ds = null;
		du = null;
	}
}
