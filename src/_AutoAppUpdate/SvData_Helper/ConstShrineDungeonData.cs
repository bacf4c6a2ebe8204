/*
 * Master-data row for a shrine dungeon: its stage count and the provisions cost of continuing,
 * which RW reads and writes after the id in that order.
 */
using UnityEngine;
//
// 神社ダンジョン情報（PlayerPrefs "edid" で参照）
[System.Serializable]
public class ConstShrineDungeonData : ConstBaseData
{
	public int			nStageNum;			// ステージ数
	public int			nContinueFood;		// 続行時の兵糧（ShrineNextStageConfirmController が ProceedShrineStage の第1引数に送る）

	public ConstShrineDungeonData()
	{
		nStageNum = 0;
		nContinueFood = 0;
	}

	protected override bool RW(DataRW data)
	{
		// The call order must match the record layout.
		id = (int)data.RW_MS((uint)id);
		nStageNum = data.RW_MSU(nStageNum);
		nContinueFood = data.RW_MSU(nContinueFood);

		return true;
	}
}
