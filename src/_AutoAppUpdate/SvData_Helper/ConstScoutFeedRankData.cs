/*
 * Master-data row holding, for each of seven card ranks, how much one scout feed adds to the
 * success rate, in units of 1/10000. RW reads and writes the id followed by the seven values in a
 * fixed order, and GetProbability maps a CardRank value to its field.
 */
using UnityEngine;
//
// スカウト餌1個あたりの成功率加算（カードランク別, 1/10000）
[System.Serializable]
public class ConstScoutFeedRankData : ConstBaseData
{
	public int			rank_1_prob;
	public int			rank_2_prob;
	public int			rank_3_prob;
	public int			rank_4_prob;
	public int			rank_5_prob;
	public int			rank_6_prob;
	public int			rank_7_prob;

	public ConstScoutFeedRankData()
	{
		rank_1_prob = 0;
		rank_2_prob = 0;
		rank_3_prob = 0;
		rank_4_prob = 0;
		rank_5_prob = 0;
		rank_6_prob = 0;
		rank_7_prob = 0;
	}

	protected override bool RW(DataRW data)
	{
		// The order of these calls must match the record layout; id goes through RW_MS as a uint.
		id = (int)data.RW_MS((uint)id);
		rank_1_prob = data.RW_MSU(rank_1_prob);
		rank_2_prob = data.RW_MSU(rank_2_prob);
		rank_3_prob = data.RW_MSU(rank_3_prob);
		rank_4_prob = data.RW_MSU(rank_4_prob);
		rank_5_prob = data.RW_MSU(rank_5_prob);
		rank_6_prob = data.RW_MSU(rank_6_prob);
		rank_7_prob = data.RW_MSU(rank_7_prob);

		return true;
	}

	public int GetProbability(int rank)
	{
		// A value of 500 adds 5%; any rank that is not one of the seven listed CardRank values
		// returns 0.
		switch ((CardRank)rank)
		{
			case CardRank.COMMON:		return rank_1_prob;
			case CardRank.UNCOMMON:		return rank_2_prob;
			case CardRank.RARE:			return rank_3_prob;
			case CardRank.SUPERRARE:	return rank_4_prob;
			case CardRank.TREASURE:		return rank_5_prob;
			case CardRank.HONOR:		return rank_6_prob;
			case CardRank.ULTRARARE:	return rank_7_prob;
		}
		return 0;
	}
}
