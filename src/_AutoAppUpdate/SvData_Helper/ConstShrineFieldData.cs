/*
 * Master-data row for one shrine map terrain: its tile type, movement costs for spear, horse and
 * gun units, and up to three job-specific cost offsets. RW reads and writes the fields in
 * declaration order. Plain getters expose the costs, and getJobOffset and getJobOffsetValue pick
 * slot 1 to 3 by number, so the same number gives a matching job and value.
 */
using UnityEngine;
//
// 神社マップの地形情報（地形別の移動コスト）
[System.Serializable]
public class ConstShrineFieldData : ConstBaseData
{
	public byte			nFieldType;			// ShrineMapTile.FiledType
	public int			nSpearCost;
	public int			nHorseCost;
	public int			nGunCost;
	public int			nJobOffset1;		// 補正を受ける職種
	public int			nJobOffsetValue1;	// 補正値（マイナスで軽減）
	public int			nJobOffset2;
	public int			nJobOffsetValue2;
	public int			nJobOffset3;
	public int			nJobOffsetValue3;

	public ConstShrineFieldData()
	{
		nFieldType = 0;
		nSpearCost = 0;
		nHorseCost = 0;
		nGunCost = 0;
		nJobOffset1 = 0;
		nJobOffsetValue1 = 0;
		nJobOffset2 = 0;
		nJobOffsetValue2 = 0;
		nJobOffset3 = 0;
		nJobOffsetValue3 = 0;
	}

	protected override bool RW(DataRW data)
	{
		id = (int)data.RW_MS((uint)id);
		// nFieldType is a byte and the offset values use RW_MS, while the other ints use RW_MSU;
		// the order must match the record layout.
		nFieldType = data.RW_MS(nFieldType);
		nSpearCost = data.RW_MSU(nSpearCost);
		nHorseCost = data.RW_MSU(nHorseCost);
		nGunCost = data.RW_MSU(nGunCost);
		nJobOffset1 = data.RW_MSU(nJobOffset1);
		nJobOffsetValue1 = data.RW_MS(nJobOffsetValue1);
		nJobOffset2 = data.RW_MSU(nJobOffset2);
		nJobOffsetValue2 = data.RW_MS(nJobOffsetValue2);
		nJobOffset3 = data.RW_MSU(nJobOffset3);
		nJobOffsetValue3 = data.RW_MS(nJobOffsetValue3);

		return true;
	}

	public ShrineMapTile.FiledType getFieldType()
	{
		return (ShrineMapTile.FiledType)nFieldType;
	}

	public int getSpearCost()
	{
		return nSpearCost;
	}

	public int getHorseCost()
	{
		return nHorseCost;
	}

	public int getGunCost()
	{
		return nGunCost;
	}

	// id: 1～3
	public int getJobOffset(int id)
	{
		// Any id outside 1 to 3, such as 0 or 4, returns 0.
		switch (id)
		{
			case 1:
			{
				return nJobOffset1;
			}
			case 2:
			{
				return nJobOffset2;
			}
			case 3:
			{
				return nJobOffset3;
			}
			default:
			{
				return 0;
			}
		}
	}

	// id: 1～3
	public int getJobOffsetValue(int id)
	{
		// Pairs with getJobOffset: getJobOffsetValue(2) is the adjustment for the job that
		// getJobOffset(2) returns, and an id outside 1 to 3 returns 0.
		switch (id)
		{
			case 1:
			{
				return nJobOffsetValue1;
			}
			case 2:
			{
				return nJobOffsetValue2;
			}
			case 3:
			{
				return nJobOffsetValue3;
			}
			default:
			{
				return 0;
			}
		}
	}
}
