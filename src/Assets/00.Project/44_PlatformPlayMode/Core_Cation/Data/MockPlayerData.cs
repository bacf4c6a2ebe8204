/// <summary>
/// Holds a name and two integers, mmr and wnn, which RecieveData copies one for one from
/// NetworkData. NetworkData starts its name empty, while this class's name stays null until data
/// arrives.
/// </summary>
public class MockPlayerData : SavedBaseData
{
	public string name;
	public int mmr;
	public int wnn;

	public class NetworkData : NetworkData_Base
	{
		public string	name;
		public int		mmr;
		public int		wnn;

		public NetworkData()
		{
			name = string.Empty;
		}
	}

	/// <summary>
	/// 受信データをセットする.
	/// </summary>
	/// <param name="data">受信データ</param>
	/// <returns>o</returns>
	public override SavedBaseData RecieveData(NetworkData_Base _data )
	{
		var data = _data as NetworkData;
		name = data.name;
		mmr	= data.mmr;
		wnn = data.wnn;
		return this;
	}
}
