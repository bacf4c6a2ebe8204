/// <summary> リプレイデータ取得【送信】 </summary>
public class NetworkSendData_DownloadReplay : NetworkSendData
{
	public string rid;	// リプレイデータを再取得するときに使用するキー
	public string cd;	// レポートが記録された日時

    public NetworkSendData_DownloadReplay( uint report_id, string created_date )
    {
		// The numeric report id is sent as its decimal string, so 42u becomes "42".
		this.rid = report_id.ToString();
		this.cd = created_date;
    }
	// プロトコル取得
	public override E_PROTOCOL GetProtocol()
	{
		// Selects the replay download protocol for this request.
		return E_PROTOCOL.E_PROTOCOL_DOWNLOAD_REPLAY;
	}
}
