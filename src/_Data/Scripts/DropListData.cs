/*
 * Describes one drop as a type, an id and a count. The comparer treats two drops as equal only
 * when all three match.
 */
using System.Collections;

// ドロップリスト
public class DropListData
{
	// NOTICE 他のスクリプトと兼ねているため各パラメータを変更してはいけない
	public int			di;	// drop id
	public int			dt;	// drop type
	public int			nm;	// num

	public DropListData() {
		di				= 0;
		dt				= 0;
		nm				= 0;
	}

	/// <summary>
	/// Arguments come in type, id, count order, which differs from the field order.
	/// </summary>
	public DropListData( int type, int id, int count ) {
		di				= id;
		dt				= type;
		nm				= count;
	}

	public DropListData( RewardData rw ) {
		di				= rw.rewardId;
		dt				= rw.rewardType;
		nm				= rw.rewardQty;
	}
}
internal class DropListDataEqualityComparer : System.Collections.Generic.IEqualityComparer<DropListData>
{
	public bool Equals(DropListData b1, DropListData b2) {
		// Two nulls count as equal; one null does not.
		if( b2 == null && b1 == null)
			return true;
		else if( b1 == null || b2 == null){
			return false;
		}else if( b1.dt == b2.dt && b1.di == b2.di && b1.nm == b2.nm )
			return true;
		else
			return false;
	}
	
	public int GetHashCode(DropListData bx) {
		// XOR of the three fields, so (1,2,3) and (2,1,3) share a hash and Equals tells them
		// apart.
		return (bx.dt ^ bx.di ^ bx.nm).GetHashCode();
	}
}
