/*
 * Holds one system message row whose id comes from a static counter, not from the DataRW.
 */
using UnityEngine;
//
// システムメッセージデータ
[System.Serializable]
public class ConstSysMesData : ConstBaseData
{

	// ユニーク番号で使用
	static int autoID = 1;

	public string label;
	public string text_JP;
    public string text_TW;

	public ConstSysMesData()
	{
		// 連番でIDを使用するので、一時的なオブジェクト生成等でインクリメントするので初期値は特別扱い。
		id = 0;
		label = string.Empty;
		text_JP = string.Empty;
        text_TW = string.Empty;
	}

	protected override void StartReadCsv()
	{
		autoID = 1;
	}

	protected override bool RW(DataRW data)
	{
		// After StartReadCsv the first row gets id 1 and the second gets 2; all instances share
		// the static counter.
		id = autoID++;
		label = data.RW(label);
		text_JP = data.RW(text_JP);
        text_TW = data.RW(text_TW);

		return true;
	}
}
