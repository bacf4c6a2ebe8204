/// <summary> スキル習得【受】 </summary>
public class NetworkReceiveData_LearnSkill : NetworkRecieveData
{
	/// <summary> 数値が更新された召喚石 </summary>
	public CardData.NetworkData cd;

	/// <summary> コンストラクタ </summary>
	public NetworkReceiveData_LearnSkill()
	{
		this.cd = null;
	}
	/// <summary> コンストラクタ </summary>
	public NetworkReceiveData_LearnSkill( NetworkRecieveData recieveBase )
		: base( recieveBase )
	{
		this.cd = null;
	}
}
