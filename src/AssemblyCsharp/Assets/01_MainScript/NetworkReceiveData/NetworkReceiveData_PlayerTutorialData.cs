// チュートリアルデータ 読込結果データ
public class NetworkReceiveData_PlayerTutorialData : NetworkRecieveData
{
	/// <summary> 配布したカードのリスト </summary>
	public System.Collections.Generic.List<int> cid;

	/// <summary> 再生するリプレイのデータ </summary>
	public ReportData.NetworkData rep;

	/// <summary> コンストラクタ </summary>
	public NetworkReceiveData_PlayerTutorialData()
	{
		this.cid	= new System.Collections.Generic.List<int>();
		this.rep	= null;
	}

	/// <summary> コンストラクタ </summary>
	public NetworkReceiveData_PlayerTutorialData( NetworkRecieveData recieveBase )
		: base( recieveBase )
	{
		this.cid	= new System.Collections.Generic.List<int>();
		this.rep	= null;
	}
}
