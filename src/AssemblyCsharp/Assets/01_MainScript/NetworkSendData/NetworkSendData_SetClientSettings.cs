/// <summary> ゲーム内設定変更要求【送】 </summary>
public class NetworkSendData_SetClientSettings : NetworkSendData
{
	// ソートルール
	public int p_sr;

	// ユニットリストのビュー方式
	public int p_ur;

	/// <summary> コンストラクタ </summary>
	/// <param name="sr">ソートルール</param>
	/// <param name="ur">ユニットリストのビュー方式</param>
	public NetworkSendData_SetClientSettings(int sr, int ur)
    {
		this.p_sr = sr;
		this.p_ur = ur;
    }

	// プロトコル取得
	public override E_PROTOCOL GetProtocol()
	{
    	return E_PROTOCOL.E_PROTOCOL_SET_CLIENT_SETTINGS;
	}
}
