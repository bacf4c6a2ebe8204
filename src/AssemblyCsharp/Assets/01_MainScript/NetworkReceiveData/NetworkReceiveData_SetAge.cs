// 年齢情報更新 結果
public class NetworkRecieveData_SetAge : NetworkRecieveData
{
	// 受信データ置き場
	public byte sc;
	// ブラック理由コード
	public int blt;
}
