/*
 * Master-data row for one shrine map column of LINE_LENGTH cells, held in two parallel arrays:
 * terrain ids and battle-background ids. The constructor allocates both arrays so that RW can fill
 * them in place.
 */
using UnityEngine;
//
// 神社マップの1列（ConstShrineStageData.nFieldLine* から参照）
[System.Serializable]
public class ConstShrineMapLineData : ConstBaseData
{
	public const int LINE_LENGTH = 6;		// 1列のマス数 (ShrineBattle.maxMapY)

	public int[]		nFieldTypes;		// マスの地形 (ConstShrineFieldData id, 0:マス無し)
	public int[]		nBattleFieldTypes;	// マスの戦闘背景 (ShrineMapTile.nBattleFieldId)

	public ConstShrineMapLineData()
	{
		nFieldTypes = new int[LINE_LENGTH];
		nBattleFieldTypes = new int[LINE_LENGTH];
	}

	protected override bool RW(DataRW data)
	{
		id = (int)data.RW_MS((uint)id);
		// The six terrain ids come before the six background ids, so the record holds 12 values
		// after the id.
		for (int i = 0; i < LINE_LENGTH; i++)
		{
			nFieldTypes[i] = data.RW_MSU(nFieldTypes[i]);
		}
		for (int i = 0; i < LINE_LENGTH; i++)
		{
			nBattleFieldTypes[i] = data.RW_MSU(nBattleFieldTypes[i]);
		}

		return true;
	}

	/// <summary>
	/// Both getters return the row's own arrays, so a change made by the caller changes the row.
	/// </summary>
	public int[] getFieldTypes()
	{
		return nFieldTypes;
	}

	public int[] getBattleFieldTypes()
	{
		return nBattleFieldTypes;
	}
}
