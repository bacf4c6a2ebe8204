/*
 * Holds one stage row: a stage_id and twenty numbered slots, each pairing a position value with an
 * item id. GetItemIdAtPos finds the item placed at a position and consults GetItemAvailableAtPos
 * for each matching slot. The extension class finds a stage's row in the loaded array by stage_id.
 */
using UnityEngine;
//
// 戦闘ステージ情報
[System.Serializable]
public class ConstStageArrangementData : ConstBaseData
{
	/// <summary>
	/// The value GetStageMapItemFromStageID matches on; it is separate from the inherited id that
	/// RW handles first.
	/// </summary>
	public int		stage_id;
	public int		pos_1;
	public int		item_1;
	public int		pos_2;
	public int		item_2;
	public int		pos_3;
	public int		item_3;
	public int		pos_4;
	public int		item_4;
	public int		pos_5;
	public int		item_5;
	public int		pos_6;
	public int		item_6;
	public int		pos_7;
	public int		item_7;
	public int		pos_8;
	public int		item_8;
	public int		pos_9;
	public int		item_9;
	public int		pos_10;
	public int		item_10;
	public int		pos_11;
	public int		item_11;
	public int		pos_12;
	public int		item_12;
	public int		pos_13;
	public int		item_13;
	public int		pos_14;
	public int		item_14;
	public int		pos_15;
	public int		item_15;
	public int		pos_16;
	public int		item_16;
	public int		pos_17;
	public int		item_17;
	public int		pos_18;
	public int		item_18;
	public int		pos_19;
	public int		item_19;
	public int		pos_20;
	public int		item_20;

	public ConstStageArrangementData()
	{
		stage_id = 0;
		pos_1 = 0;
		item_1 = 0;
		pos_2 = 0;
		item_2 = 0;
		pos_3 = 0;
		item_3 = 0;
		pos_4 = 0;
		item_4 = 0;
		pos_5 = 0;
		item_5 = 0;
		pos_6 = 0;
		item_6 = 0;
		pos_7 = 0;
		item_7 = 0;
		pos_8 = 0;
		item_8 = 0;
		pos_9 = 0;
		item_9 = 0;
		pos_10 = 0;
		item_10 = 0;
		pos_11 = 0;
		item_11 = 0;
		pos_12 = 0;
		item_12 = 0;
		pos_13 = 0;
		item_13 = 0;
		pos_14 = 0;
		item_14 = 0;
		pos_15 = 0;
		item_15 = 0;
		pos_16 = 0;
		item_16 = 0;
		pos_17 = 0;
		item_17 = 0;
		pos_18 = 0;
		item_18 = 0;
		pos_19 = 0;
		item_19 = 0;
		pos_20 = 0;
		item_20 = 0;
	}

	protected override bool RW(DataRW data)
	{
		id = (int)data.RW_MS((uint)id);
		stage_id = data.RW_MSU(stage_id);
		pos_1 = data.RW_MSU(pos_1);
		item_1 = data.RW_MSU(item_1);
		pos_2 = data.RW_MSU(pos_2);
		item_2 = data.RW_MSU(item_2);
		pos_3 = data.RW_MSU(pos_3);
		item_3 = data.RW_MSU(item_3);
		pos_4 = data.RW_MSU(pos_4);
		item_4 = data.RW_MSU(item_4);
		pos_5 = data.RW_MSU(pos_5);
		item_5 = data.RW_MSU(item_5);
		pos_6 = data.RW_MSU(pos_6);
		item_6 = data.RW_MSU(item_6);
		pos_7 = data.RW_MSU(pos_7);
		item_7 = data.RW_MSU(item_7);
		pos_8 = data.RW_MSU(pos_8);
		item_8 = data.RW_MSU(item_8);
		pos_9 = data.RW_MSU(pos_9);
		item_9 = data.RW_MSU(item_9);
		pos_10 = data.RW_MSU(pos_10);
		item_10 = data.RW_MSU(item_10);
		pos_11 = data.RW_MSU(pos_11);
		item_11 = data.RW_MSU(item_11);
		pos_12 = data.RW_MSU(pos_12);
		item_12 = data.RW_MSU(item_12);
		pos_13 = data.RW_MSU(pos_13);
		item_13 = data.RW_MSU(item_13);
		pos_14 = data.RW_MSU(pos_14);
		item_14 = data.RW_MSU(item_14);
		pos_15 = data.RW_MSU(pos_15);
		item_15 = data.RW_MSU(item_15);
		pos_16 = data.RW_MSU(pos_16);
		item_16 = data.RW_MSU(item_16);
		pos_17 = data.RW_MSU(pos_17);
		item_17 = data.RW_MSU(item_17);
		pos_18 = data.RW_MSU(pos_18);
		item_18 = data.RW_MSU(item_18);
		pos_19 = data.RW_MSU(pos_19);
		item_19 = data.RW_MSU(item_19);
		pos_20 = data.RW_MSU(pos_20);
		item_20 = data.RW_MSU(item_20);

		return true;
	}

	/// <summary>
	/// Takes a 1-based slot number and reads flag index i - 1, so the flag array needs at least i
	/// entries. When either ShrineBattleData.Instance or ShrineBattle.Instance is null, every slot
	/// counts as available.
	/// </summary>
	private bool GetItemAvailableAtPos(int i)
	{
		if (ShrineBattleData.Instance != null && ShrineBattle.Instance != null)
		{
			// A flag of 0 or less marks the slot unavailable; slot 1 reads nItemAvailableFlag[0].
			return ShrineBattleData.Instance.nItemAvailableFlag[i - 1] > 0;
		}

		return true; // Field editor
	}
	
	/// <summary>
	/// Checks slots 1 to 20 in order and returns the item of the first available slot whose pos
	/// equals id; a matching but unavailable slot lets the search continue. With pos_3 and pos_9
	/// both 7 and slot 3 unavailable, id 7 returns item_9. The parameter id hides the inherited id
	/// field.
	/// </summary>
	public int GetItemIdAtPos(int id)
	{
		// Slots left at their default pos of 0 match an id of 0, so such a call returns the item
		// of the first available unset slot.
		if (pos_1 == id && GetItemAvailableAtPos(1))
		{
			return item_1;
		}
		else if (pos_2 == id && GetItemAvailableAtPos(2))
		{
			return item_2;
		}
		else if (pos_3 == id && GetItemAvailableAtPos(3))
		{
			return item_3;
		}
		else if (pos_4 == id && GetItemAvailableAtPos(4))
		{
			return item_4;
		}
		else if (pos_5 == id && GetItemAvailableAtPos(5))
		{
			return item_5;
		}
		else if (pos_6 == id && GetItemAvailableAtPos(6))
		{
			return item_6;
		}
		else if (pos_7 == id && GetItemAvailableAtPos(7))
		{
			return item_7;
		}
		else if (pos_8 == id && GetItemAvailableAtPos(8))
		{
			return item_8;
		}
		else if (pos_9 == id && GetItemAvailableAtPos(9))
		{
			return item_9;
		}
		else if (pos_10 == id && GetItemAvailableAtPos(10))
		{
			return item_10;
		}
		else if (pos_11 == id && GetItemAvailableAtPos(11))
		{
			return item_11;
		}
		else if (pos_12 == id && GetItemAvailableAtPos(12))
		{
			return item_12;
		}
		else if (pos_13 == id && GetItemAvailableAtPos(13))
		{
			return item_13;
		}
		else if (pos_14 == id && GetItemAvailableAtPos(14))
		{
			return item_14;
		}
		else if (pos_15 == id && GetItemAvailableAtPos(15))
		{
			return item_15;
		}
		else if (pos_16 == id && GetItemAvailableAtPos(16))
		{
			return item_16;
		}
		else if (pos_17 == id && GetItemAvailableAtPos(17))
		{
			return item_17;
		}
		else if (pos_18 == id && GetItemAvailableAtPos(18))
		{
			return item_18;
		}
		else if (pos_19 == id && GetItemAvailableAtPos(19))
		{
			return item_19;
		}
		else if (pos_20 == id && GetItemAvailableAtPos(20))
		{
			return item_20;
		}
		
		// A matching slot whose item is itself 0 also yields 0, so callers cannot tell that case
		// from no match.
		return 0;
	}
}

public static class ConstStageMapItemDataArrayExtension
{
	/// <summary>
	/// Returns the first non-null row whose stage_id equals stageID, or null for a null list or no
	/// match. Null slots are skipped rather than ending the scan, and later rows with the same
	/// stage_id are never returned.
	/// </summary>
	public static ConstStageArrangementData GetStageMapItemFromStageID(this ConstBaseDataArray<ConstStageArrangementData> stageMapItemList, int stageID)
	{
		if (stageMapItemList == null)
		{
			return null;
		}

		for (int i = 0; i < stageMapItemList.Length; ++i)
		{
			if (stageMapItemList[i] != null && stageMapItemList[i].stage_id == stageID)
			{
				return stageMapItemList[i];
			}
		}
		return null;
	}
}
