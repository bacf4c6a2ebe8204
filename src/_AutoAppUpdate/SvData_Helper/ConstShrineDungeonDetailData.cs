/*
 * Row that holds only an id, which RW reads and writes as its single field.
 */
using UnityEngine;
//
// 神社ダンジョン詳細（クライアントでは id 以外を参照しない）
[System.Serializable]
public class ConstShrineDungeonDetailData : ConstBaseData
{
	public ConstShrineDungeonDetailData()
	{
	}

	protected override bool RW(DataRW data)
	{
		id = (int)data.RW_MS((uint)id);

		return true;
	}
}
