/*
 * Packs friend-list filter switches into one int, with one bit per FriendFilterFlagPos value and
 * each bit's position equal to that value. Group checks shift the field down to a group's first
 * bit and mask the group's width. Per-item checks map a rank, job, military type or property type
 * to its single bit. Callers change bits through the set, unset and toggle methods, and filters
 * compare equal by bit pattern.
 */
using System;

public class FriendFilter {
	private int _filter = 0;

	/// <summary>
	/// The declaration order is the bit layout: rarity is bits 0-4, prop 5-9, mil 10-12, jobs
	/// 13-22, and FRIEND to FAVOURITE 23-26. The group masks below hard-code these widths, so
	/// inserting a value shifts every later bit.
	/// </summary>
	public enum FriendFilterFlagPos {
		RARITY_COMMON = 0,
		RARITY_UNCOMMON,
		RARITY_RARE,
		RARITY_SUPERRARE,
		RARITY_ULTRARARE,
		PROP_FIRE,
		PROP_EARTH,
		PROP_WIND,
		PROP_WATER,
		PROP_SKY,
		MIL_FOOT,
		MIL_HORSE,
		MIL_GUN,
		JOB_0,
		JOB_1,
		JOB_2,
		JOB_3,
		JOB_4,
		JOB_5,
		JOB_6,
		JOB_7,
		JOB_8,
		JOB_9,
		FRIEND,
		FOLLOW,
		FOLLOWER,
		FAVOURITE
	}

	public FriendFilter(int filter = 0) {
		_filter = filter;
	}

	public static FriendFilter ALL_ON_FILTER {
		// There are 27 enum values, so this is (1 << 27) - 1, which sets bits 0 through 26.
		get { return new FriendFilter((1 << Enum.GetValues(typeof(FriendFilterFlagPos)).Length) - 1); }
	}
	public static FriendFilter ALL_OFF_FILTER {
		get { return new FriendFilter(0); }
	}

	public bool hasRarityFilter() {
		return ((_filter >> (int)FriendFilterFlagPos.RARITY_COMMON) & 0x1F) != 0;
	}
	public bool hasPropFilter() {
		return ((_filter >> (int)FriendFilterFlagPos.PROP_FIRE) & 0x1F) != 0;
	}
	public bool hasMilFilter() {
		return ((_filter >> (int)FriendFilterFlagPos.MIL_FOOT) & 0x7) != 0;
	}
	public bool hasJobFilter() {
		return ((_filter >> (int)FriendFilterFlagPos.JOB_0) & 0x3FF) != 0;
	}
	public bool hasFriendCategoryFilter() {
		// The width is the count past FRIEND, 27 - 23 = 4, giving mask 0xF over FRIEND, FOLLOW,
		// FOLLOWER and FAVOURITE.
		return ((_filter >> (int)FriendFilterFlagPos.FRIEND) & ((1 << (Enum.GetValues(typeof(FriendFilterFlagPos)).Length - (int)FriendFilterFlagPos.FRIEND)) - 1)) != 0;
	}

	public bool isRaritySet(CardRank cardRank) {
		int rarityIdx;
		switch (cardRank) {
			case CardRank.COMMON:
				rarityIdx = (int)FriendFilterFlagPos.RARITY_COMMON;
				break;
			case CardRank.UNCOMMON:
				rarityIdx = (int)FriendFilterFlagPos.RARITY_UNCOMMON;
				break;
			case CardRank.RARE:
				rarityIdx = (int)FriendFilterFlagPos.RARITY_RARE;
				break;
			case CardRank.SUPERRARE:
				rarityIdx = (int)FriendFilterFlagPos.RARITY_SUPERRARE;
				break;
			case CardRank.ULTRARARE:
				rarityIdx = (int)FriendFilterFlagPos.RARITY_ULTRARARE;
				break;
			default:
				return false;
		}
		return (_filter & (1 << rarityIdx)) != 0;
	}
	public bool isJobSet(int job) {
		if (job < 0 || job > 9) {
			return false;
		}
		// For example, job 3 tests bit 13 + 3 = 16, which is JOB_3.
		return (_filter & (1 << ((int)FriendFilterFlagPos.JOB_0 + job))) != 0;
	}
	public bool isMilTypeSet(MilitaryType milType) {
		if (milType == MilitaryType.END) {
			return false;
		}
		// Here + binds tighter than <<, so this tests 1 << (10 + milType); a milType whose int
		// value is 2 tests bit 12, MIL_GUN.
		return (_filter & (1 << (int)FriendFilterFlagPos.MIL_FOOT + (int)milType)) != 0;
	}
	public bool isPropSet(PropType prop) {
		if (prop == PropType.END) {
			return false;
		}
		return (_filter & (1 << (int)FriendFilterFlagPos.PROP_FIRE + (int)prop)) != 0;
	}
	public bool showFavourites() {
		return (_filter & (1 << (int)FriendFilterFlagPos.FAVOURITE)) != 0;
	}
	public bool showFriends() {
		return (_filter & (1 << (int)FriendFilterFlagPos.FRIEND)) != 0;
	}
	public bool showFollows() {
		return (_filter & (1 << (int)FriendFilterFlagPos.FOLLOW)) != 0;
	}
	public bool showFollowers() {
		return (_filter & (1 << (int)FriendFilterFlagPos.FOLLOWER)) != 0;
	}

	public void setFilterFlag(FriendFilterFlagPos flag) {
		_filter |= (1 << (int)flag);
	}
	public void unsetFilterFlag(FriendFilterFlagPos flag) {
		_filter &= ~(1 << (int)flag);
	}
	public void toggleFilterFlag(FriendFilterFlagPos flag) {
		_filter ^= (1 << (int)flag);
	}
	public void setAllFlags() {
		_filter = (1 << Enum.GetValues(typeof(FriendFilterFlagPos)).Length) - 1;
	}
	public void unsetAllFlags() {
		_filter = 0;
	}

	/// <summary>
	/// Leading zeros are dropped, so a filter with only RARITY_RARE set prints "100".
	/// </summary>
	public string ToString() {
		return Convert.ToString(_filter, 2);
	}

	public static bool operator!= (FriendFilter f1, FriendFilter f2) {
		return !(f1 == f2);
	}
	/// <summary>
	/// Two null references are equal, while null against an instance is not.
	/// </summary>
	public static bool operator== (FriendFilter f1, FriendFilter f2) {
		if (ReferenceEquals(f1, f2)) {
			return true;
		}
		if (ReferenceEquals(f1, null) || ReferenceEquals(f2, null)) {
			return false;
		}
		return f1._filter == f2._filter;
	}
}
