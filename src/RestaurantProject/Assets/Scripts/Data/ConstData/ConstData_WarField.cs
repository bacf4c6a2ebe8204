/*
 * Maps a war map point to battle field ids. Each row holds a map_point_id and 21 battle field
 * slots, three lanes of seven, which getBattleField reads with a 1-based index. The array
 * extension finds the row for a map point and counts how many of the lane's six territory bits are
 * clear. It uses that count to pick one of the lane's seven slots.
 */
using UnityEngine;

public class ConstWarFieldData : ConstBaseData
{
	/// <summary>
	/// In the extension below, slots 1-7 serve lane 1, slots 8-14 serve lane 2, and slots 15-21
	/// serve lane 3.
	/// </summary>
	public int map_point_id;		// RW_MSU
	public int battle_field_index_1;		// RW_MSU
	public int battle_field_index_2;		// RW_MSU
	public int battle_field_index_3;		// RW_MSU
	public int battle_field_index_4;		// RW_MSU
	public int battle_field_index_5;		// RW_MSU
	public int battle_field_index_6;		// RW_MSU
	public int battle_field_index_7;		// RW_MSU
	public int battle_field_index_8;		// RW_MSU
	public int battle_field_index_9;		// RW_MSU
	public int battle_field_index_10;		// RW_MSU
	public int battle_field_index_11;		// RW_MSU
	public int battle_field_index_12;		// RW_MSU
	public int battle_field_index_13;		// RW_MSU
	public int battle_field_index_14;		// RW_MSU
	public int battle_field_index_15;		// RW_MSU
	public int battle_field_index_16;		// RW_MSU
	public int battle_field_index_17;		// RW_MSU
	public int battle_field_index_18;		// RW_MSU
	public int battle_field_index_19;		// RW_MSU
	public int battle_field_index_20;		// RW_MSU
	public int battle_field_index_21;		// RW_MSU

	/* ----------------------------------------*/
	/// <summary>
	/// Constructor
	/// Initialize value
	/// </summary>
	/* ----------------------------------------*/
	public ConstWarFieldData()
	{
	}

	/* ----------------------------------------*/
	/// <summary>
	/// Set data to DataRW
	/// </summary>
	/// <param name="data">Set data</param>
	/* ----------------------------------------*/
	protected override bool RW(DataRW data)
	{
		// The calls follow the stored record layout: id, map_point_id, then slots 1 to 21 in
		// order. Reordering them would shift every later slot.
		id = data.RW_MSU( id );		// RW_MSU
		map_point_id = data.RW_MSU( map_point_id );		// RW_MSU
		battle_field_index_1 = data.RW_MSU( battle_field_index_1 );		// RW_MSU
		battle_field_index_2 = data.RW_MSU( battle_field_index_2 );		// RW_MSU
		battle_field_index_3 = data.RW_MSU( battle_field_index_3 );		// RW_MSU
		battle_field_index_4 = data.RW_MSU( battle_field_index_4 );		// RW_MSU
		battle_field_index_5 = data.RW_MSU( battle_field_index_5 );		// RW_MSU
		battle_field_index_6 = data.RW_MSU( battle_field_index_6 );		// RW_MSU
		battle_field_index_7 = data.RW_MSU( battle_field_index_7 );		// RW_MSU
		battle_field_index_8 = data.RW_MSU( battle_field_index_8 );		// RW_MSU
		battle_field_index_9 = data.RW_MSU( battle_field_index_9 );		// RW_MSU
		battle_field_index_10 = data.RW_MSU( battle_field_index_10 );		// RW_MSU
		battle_field_index_11 = data.RW_MSU( battle_field_index_11 );		// RW_MSU
		battle_field_index_12 = data.RW_MSU( battle_field_index_12 );		// RW_MSU
		battle_field_index_13 = data.RW_MSU( battle_field_index_13 );		// RW_MSU
		battle_field_index_14 = data.RW_MSU( battle_field_index_14 );		// RW_MSU
		battle_field_index_15 = data.RW_MSU( battle_field_index_15 );		// RW_MSU
		battle_field_index_16 = data.RW_MSU( battle_field_index_16 );		// RW_MSU
		battle_field_index_17 = data.RW_MSU( battle_field_index_17 );		// RW_MSU
		battle_field_index_18 = data.RW_MSU( battle_field_index_18 );		// RW_MSU
		battle_field_index_19 = data.RW_MSU( battle_field_index_19 );		// RW_MSU
		battle_field_index_20 = data.RW_MSU( battle_field_index_20 );		// RW_MSU
		battle_field_index_21 = data.RW_MSU( battle_field_index_21 );		// RW_MSU

		return true;
	}

	/* ----------------------------------------*/
	/// <summary>
	/// Gets the battle field.
	/// </summary>
	/// <returns>The battle field.</returns>
	/// <param name="index">Index.</param>
	/* ----------------------------------------*/
	public int getBattleField(int index)
	{
		// Index 0, negative indexes and anything above 21 return 0, the same value the extension
		// returns when no row matches.
		switch (index)
		{
		case 1: return this.battle_field_index_1;
		case 2: return this.battle_field_index_2;
		case 3: return this.battle_field_index_3;
		case 4: return this.battle_field_index_4;
		case 5: return this.battle_field_index_5;
		case 6: return this.battle_field_index_6;
		case 7: return this.battle_field_index_7;
		case 8: return this.battle_field_index_8;
		case 9: return this.battle_field_index_9;
		case 10: return this.battle_field_index_10;
		case 11: return this.battle_field_index_11;
		case 12: return this.battle_field_index_12;
		case 13: return this.battle_field_index_13;
		case 14: return this.battle_field_index_14;
		case 15: return this.battle_field_index_15;
		case 16: return this.battle_field_index_16;
		case 17: return this.battle_field_index_17;
		case 18: return this.battle_field_index_18;
		case 19: return this.battle_field_index_19;
		case 20: return this.battle_field_index_20;
		case 21: return this.battle_field_index_21;
		default:
			return 0;
		}
	}
}

/* ===========================================================================*/
/// <summary>
/// WarFieldDataを配列で扱う際の拡張メソッド
/// </summary>
/* ===========================================================================*/
public static class ConstWarFieldDataArrayExtension
{
	/// <summary>
	/// territory packs six bits per lane: bits 0-5 for lane 1, bits 6-11 for lane 2 and bits 12-17
	/// for lane 3. Only the number of clear bits matters, not which positions they are in.
	/// </summary>
	public static int getBattleFieldFromMapPointAndLaneAndTerritory(this ConstBaseDataArray<ConstWarFieldData> warFieldList, int mapPoint, WarLane lane, int territory)
	{
		// mapPointとlaneから戦闘フィールドとなるものをリストアップする
		for( int i=1; i<warFieldList.Length; i++ )
		{
			// Index 0 is skipped, and a null entry ends the search with 0 without checking later
			// rows.
			if( warFieldList[i] == null ) {
				return 0; // 何かおかしなことが起こっている
			}
			if( warFieldList[i].map_point_id != mapPoint ) {
				continue;	// 今参照している戦闘フィールドデータの地点IDは指定されているmapPointではなかったので処理しない
			}
			// Only the first row whose map_point_id matches is used for lanes 1-3. Any other lane
			// value leaves the switch without returning, and the loop moves on to the next row.
			int territory_one_lane = 0;
			int battle_index = 0;
			switch( lane ) { // WarLaneの値はレーン番号と同じ値
			case WarLane.LANE_1:
				territory_one_lane = territory & (0x3F << 0);
				// battle_index ends between 0 and 6, equal to 6 minus the number of set bits.
				// Example: lane bits 0b000011 leave four clear bits, so battle_index is 4 and slot
				// 5 is returned.
				for(int j = 0; j < 6; j++) {
					if((territory_one_lane & (1 << j)) != 0) continue;
					battle_index += 1;
				}
				return warFieldList[i].getBattleField(battle_index+1); //戦闘フィールドは何もないフィールド戦を1としているが、配列の上では0だったので+1しておく
			case WarLane.LANE_2:
				// Shifting right by 6 brings bits 6-11 down before the mask. Example: if none of
				// them are set, battle_index is 6 and slot 7+6+1 = 14 is returned, the last lane-2
				// slot.
				territory_one_lane = (territory >> 6) & 0x3F;
				for(int j = 0; j < 6; j++) {
					if((territory_one_lane & (1 << j)) != 0) continue;
					battle_index += 1;
				}
				return warFieldList[i].getBattleField(7+battle_index+1); //戦闘フィールドは何もないフィールド戦を1としているが、配列の上では0だったので+1しておく
			case WarLane.LANE_3:
				// These are bits 12-17. If all six are set, battle_index is 0 and slot 15 is
				// returned, the first lane-3 slot.
				territory_one_lane = (territory >> 12) & 0x3F;
				for(int j = 0; j < 6; j++) {
					if((territory_one_lane & (1 << j)) != 0) continue;
					battle_index += 1;
				}
				return warFieldList[i].getBattleField(14+battle_index+1); //戦闘フィールドは何もないフィールド戦を1としているが、配列の上では0だったので+1しておく
			}
		}
		//見つからなかった場合は0
		return 0;
	}
}
