/*
 * Tracks one affection value per daimyo and turns it into ranks and progress figures using the
 * shared threshold table ConstData.Instance.affectionLevelData. In that table, entry 0 is the base
 * and the entries from index 1 up to the first null are ascending thresholds. The values are
 * loaded through RWInside, received from the server through RecieveData and sent back through
 * CreateSendData. Every query takes a 1-based daimyoId. The examples below use thresholds 0, 100
 * and 300 at indexes 0 to 2, with index 3 null and each id equal to its index.
 */
using System;
using UnityEngine;
using Network;

//=========================================================
// 友好度情報リスト
//=========================================================
public class DaimyoRelationData : SavedBaseData {

	/// <summary>
	/// Wire form of the affection list; fl holds the same 16 values as friendLevel.
	/// </summary>
	public class NetworkData : NetworkData_Base {
		public int[] fl;

		public NetworkData() {
			fl = new int[4*4];
		}
	}

	public DaimyoRelationData () {
		friendLevel = new int[ 4 * 4 ];
	}
	/// <summary>
	/// Indexed by daimyoId-1, so with 16 slots only ids 1 to 16 are valid.
	/// </summary>
	public int[] friendLevel {
		get;
		set;
	}

	// 読み込み処理
	protected override SavedBaseData RWInside ( DataRW data, System.Object param ) {
		// 基本データ
		data.RWArray ( friendLevel );

		return this;
	}

	/// <summary>
	/// Fills the existing friendLevel array from the received fl array; the array itself is not
	/// replaced.
	/// </summary>
	public override SavedBaseData RecieveData ( NetworkData_Base _data ) {
		var data = _data as NetworkData;
		friendLevel.CopyArray ( data.fl );
		return this;
	}

	public override NetworkData_Base CreateSendData () {
		var data = new NetworkData ();
		data.fl.CopyArray ( friendLevel );
		return data;
	}

	/// <summary>
	/// 大名友好度ランク取得
	/// </summary>
	/// <returns>The friend rank.</returns>
	/// <param name="daimyoId">Daimyo identifier.</param>
	public int getFriendRank( int daimyoId )
	{
		// Starts at rank 1 and takes the id of each threshold the level reaches, stopping at the
		// first one it misses, so the table must be ascending. Null entries are skipped, not
		// treated as the end. For example, a level of 150 reaches 100 but not 300, giving rank 1.
		int rank = 1;
		for(int i = 1; i < ConstData.Instance.affectionLevelData.Length; i++ )
		{
			if( ConstData.Instance.affectionLevelData[i] != null )
			{
				if( friendLevel[daimyoId-1] >= ConstData.Instance.affectionLevelData[i].point )
				{
					rank = ConstData.Instance.affectionLevelData[i].id;
				}
				else
				{
					break;
				}
			}
		}
        return rank;
    }

	// 表示用（ランクをまたいだ表示）
	public int getFriendDisplayLevel( int daimyoId )
	{
		// At or past the top threshold, returns the full width of the last band so the bar shows
		// as full.
		if( friendLevel[daimyoId-1] >= getMaxDaimyoAffection() )
		{
			return getNextRankTotalExp(daimyoId);
		}
		else {
			// Looks the threshold up by the rank id, so it relies on ids matching table indexes.
			// For example, level 150 gives 150-100 = 50, and min(50, 200) = 50.
			return	Mathf.Min(friendLevel[daimyoId-1] - ConstData.Instance.affectionLevelData[getFriendRank(daimyoId)].point, getNextRankTotalExp(daimyoId));
		}
	}

	// 表示用（ランクをまたいだ表示・累積）
	public int getFriendDisplayLevelCumulative( int daimyoId )
	{
		// Raw level capped at the top threshold; a level of 350 shows 300.
		return	Mathf.Min(friendLevel[daimyoId-1], getMaxDaimyoAffection());
	}

	/// <summary>
	/// 次のランク未到達時の必要な友好度値を取得
	/// </summary>
	/// <returns>The next rank required exp.</returns>
	/// <param name="daimyoId">Daimyo identifier.</param>
	public int getNextRankRequiredExp( int daimyoId )
	{
		// Distance to the first threshold above the level: 300-150 = 150 for a level of 150.
		// Returns 0 once no threshold is above.
		for(int i = 1; i < ConstData.Instance.affectionLevelData.Length; i++ )
		{
			if( ConstData.Instance.affectionLevelData[i] != null && 
				friendLevel[daimyoId-1] < ConstData.Instance.affectionLevelData[i].point )
			{
				return ConstData.Instance.affectionLevelData[i].point - friendLevel[daimyoId-1];
			}
		}
		return 0;
	}

	/// <summary>
	/// 次のランクまでの友好度の幅を取得
	/// </summary>
	/// <returns>The next rank total exp.</returns>
	/// <param name="daimyoId">Daimyo identifier.</param>
	public int getNextRankTotalExp( int daimyoId )
	{
		for(int i = 1; i < ConstData.Instance.affectionLevelData.Length; i++ )
		{
			if( ConstData.Instance.affectionLevelData[i] != null && 
				friendLevel[daimyoId-1] < ConstData.Instance.affectionLevelData[i].point )
			{
				// Width of the band the level is in: 300-100 = 200 for a level of 150.
				return ConstData.Instance.affectionLevelData[i].point - ConstData.Instance.affectionLevelData[i-1].point;
			}
		}

		// No threshold lies above the level, so the last band's width is reused.
		return getLastDaimyoAffection();
	}
	/// <summary>
	/// 大名友好度最高値
	/// </summary>
	/// <returns>The max daimyo affection.</returns>
	public int getMaxDaimyoAffection()
	{
		for(int i = 1; i < ConstData.Instance.affectionLevelData.Length; i++ )
		{
			if(ConstData.Instance.affectionLevelData[i] == null)
			{
				// The entry just before the first null is the top threshold (300 in the example).
				// If the table has no null, this returns 0.
				return ConstData.Instance.affectionLevelData[i-1].point;
			}
		}

		return 0;
	}
	/// <summary>
	/// 表示用大名友好度取得
	/// </summary>
	/// <returns>The display affection.</returns>
	/// <param name="pt">Point.</param>
	public string getDisplayAffection( int pt )
	{
		// Same rank walk as getFriendRank, but on an arbitrary point value instead of a stored
		// level.
		int rank = 1;
		for(int i = 1; i < ConstData.Instance.affectionLevelData.Length; i++ )
		{
			if( ConstData.Instance.affectionLevelData[i] != null )
			{
				if( pt >= ConstData.Instance.affectionLevelData[i].point )
				{
					rank = ConstData.Instance.affectionLevelData[i].id;
				}
				else
				{
					break;
				}
			}
		}

		// Band width, defaulting to the last band when pt is at or past the top.
		int eachRankExp = getLastDaimyoAffection();
		for(int i = 1; i < ConstData.Instance.affectionLevelData.Length; i++ )
		{
			if( ConstData.Instance.affectionLevelData[i] != null && 
				pt < ConstData.Instance.affectionLevelData[i].point )
			{
				eachRankExp = ConstData.Instance.affectionLevelData[i].point - ConstData.Instance.affectionLevelData[i-1].point;
				break;
			}
		}

		// Formats as progress within the band over the band width; pt 150 gives "50/200".
		return (pt - ConstData.Instance.affectionLevelData[ rank ].point).ToString() + "/" + eachRankExp.ToString();
	}
	/// <summary>
	/// 最後のエントリ
	/// </summary>
	/// <returns>The last daimyo affection.</returns>
	public int getLastDaimyoAffection()
	{
		for(int i = 2; i < ConstData.Instance.affectionLevelData.Length; i++ )
		{
			if(ConstData.Instance.affectionLevelData[i] == null)
			{
				// Width between the last two thresholds before the first null: 300-100 = 200.
				// Needs at least two entries before the null, and returns 0 if no null is found.
				return ConstData.Instance.affectionLevelData[i-1].point - ConstData.Instance.affectionLevelData[i-2].point;
			}
		}
		
		return 0;
	}

	/// <summary>
	/// 最大値であるかチェックする
	/// </summary>
	/// <returns><c>true</c>, if max was ised, <c>false</c> otherwise.</returns>
	/// <param name="daimyoId">Daimyo identifier.</param>
	public bool isMax( int daimyoId )
	{
		// True once the level reaches the top threshold.
		return friendLevel[ daimyoId-1 ] >= getMaxDaimyoAffection();
	}
}
