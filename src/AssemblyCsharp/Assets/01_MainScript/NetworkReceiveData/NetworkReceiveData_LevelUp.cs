/// <summary> フォリアレベルアップ【受】 </summary>
public class NetworkReceiveData_LevelUp : NetworkRecieveData
{
	/// <summary> 数値が更新された召喚石 </summary>
	public CardData.NetworkData cd;
	/// <summary> 習得したスキル </summary>
	public int[] l_sk;

	/// <summary> コンストラクタ </summary>
	public NetworkReceiveData_LevelUp()
	{
		this.cd = null;
		this.l_sk = null;
	}
	/// <summary> コンストラクタ </summary>
	public NetworkReceiveData_LevelUp( NetworkRecieveData recieveBase )
		: base( recieveBase )
	{
		this.cd = null;
		this.l_sk = null;
	}
}
