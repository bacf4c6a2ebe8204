// PlayerPrefs のキー (ToString()で使う)
public enum PPKey
{
	ps,		// 前のシーン (CationGameController.GameScene)
	mdid,	// 編成するデッキ
	mdt,	// 編成画面のタブ
	did,	// ダンジョン
	eid,	// イベント
	fid,	// 助っ人
	csn,	// 神社 : ステージ番号
	cds,	// 神社 : ダンジョンの状態
	cdd,	// 神社 : ダンジョン詳細
	csp,	// 神社 : 位置
}
