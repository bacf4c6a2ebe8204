// フォリア 保護状態設定開始  アサートデータ
public class NetworkReceiveData_SetCardProtect : NetworkRecieveData
{
	// 受信データ置き場
	// カードステータス
	public CardData.NetworkData cd;

	// コンストラクタ
	public NetworkReceiveData_SetCardProtect()
	{
		cd = null;
	}

	// コンストラクタ
	public NetworkReceiveData_SetCardProtect( NetworkRecieveData recieveBase ) : base(recieveBase)
	{
		cd = null;
	}
}
