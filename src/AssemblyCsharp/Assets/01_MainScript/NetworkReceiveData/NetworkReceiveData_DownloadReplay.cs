/// <summary> リプレイデータ取得【受信】 </summary>
public class NetworkRecieveData_DownloadReplay : NetworkRecieveData
{
	/// <summary> リプレイデータのヘッダ部分 </summary>
    public CationBattleReplayFactory.Header.NetworkData hd;
    /// <summary> リプレイデータ本体 </summary>
    public string rp;

	public NetworkRecieveData_DownloadReplay() { }
	public NetworkRecieveData_DownloadReplay( NetworkRecieveData recieveBase ) : base( recieveBase ) { }
}
