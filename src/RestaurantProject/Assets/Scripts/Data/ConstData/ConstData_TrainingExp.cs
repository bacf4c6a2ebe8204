using UnityEngine;

/* ===========================================================================*/
/// <summary>
/// 経験値量定義
/// </summary>
/* ===========================================================================*/
public class ConstTrainingExpData : ConstBaseData
{
	public int rank_1_exp;		// RW_MSU
	public int rank_2_exp;		// RW_MSU
	public int rank_3_exp;		// RW_MSU
	public int rank_4_exp;		// RW_MSU
	public int rank_5_exp;		// RW_MSU
	public int rank_6_exp;		// RW_MSU
	public int rank_7_exp;		// RW_MSU

	/* ----------------------------------------*/
	/// <summary>
	/// Constructor
	/// Initialize value
	/// </summary>
	/* ----------------------------------------*/
	public ConstTrainingExpData()
	{
		id = 0;
		rank_1_exp = 0;
		rank_2_exp = 0;
		rank_3_exp = 0;
		rank_4_exp = 0;
		rank_5_exp = 0;
		rank_6_exp = 0;
		rank_7_exp = 0;
	}

	/* ----------------------------------------*/
	/// <summary>
	/// Set data to DataRW
	/// </summary>
	/// <param name="data">Set data</param>
	/* ----------------------------------------*/
	protected override bool RW(DataRW data)
	{
		id = data.RW_MSU( id );		// RW_MSU
		rank_1_exp = data.RW_MSU( rank_1_exp );		// RW_MSU
		rank_2_exp = data.RW_MSU( rank_2_exp );		// RW_MSU
		rank_3_exp = data.RW_MSU( rank_3_exp );		// RW_MSU
		rank_4_exp = data.RW_MSU( rank_4_exp );		// RW_MSU
		rank_5_exp = data.RW_MSU( rank_5_exp );		// RW_MSU
		rank_6_exp = data.RW_MSU( rank_6_exp );		// RW_MSU
		rank_7_exp = data.RW_MSU( rank_7_exp );		// RW_MSU

		return true;
	}

	// ランク別経験値の取得
	/* ----------------------------------------*/
	/// <summary>
	/// Gets the exp by rank.
	/// </summary>
	/// <returns>The exp by rank.</returns>
	/// <param name="rank">Rank.</param>
	/* ----------------------------------------*/
	public int getExpByRank( CardRank rank )
	{
		switch( rank )
		{
		case CardRank.COMMON:	  return rank_1_exp;
		case CardRank.UNCOMMON:	  return rank_2_exp;
		case CardRank.RARE:		  return rank_3_exp;
		case CardRank.SUPERRARE:  return rank_4_exp;
		case CardRank.TREASURE:	  return rank_5_exp;
		case CardRank.HONOR:	  return rank_6_exp;
		case CardRank.ULTRARARE:  return rank_7_exp;
		}
		return rank_1_exp;
	}

	/* ----------------------------------------*/
	/// <summary>
	/// Gets the level up required exp.
	/// </summary>
	/// <returns>The level up required exp.</returns>
	/// <param name="rank">Rank.</param>
	/// <param name="level">Level.</param>
	/* ----------------------------------------*/
	public static int getLevelUpRequiredExp( CardRank rank, int level )
	{
		// 100以上レベルが上がらなかったはずだが・・・
		if( level > 100 )
		{
			return 0;
		}

		return ConstData.Instance.trainingExpData[ level ].getExpByRank( rank );
	}

	// 今から１レベル上げるのに必要な経験値量を調べる
	/* ----------------------------------------*/
	/// <summary>
	/// Gets the culmulative required exp.
	/// </summary>
	/// <returns>The culmulative required exp.</returns>
	/// <param name="rank">Rank.</param>
	/// <param name="level">Level.</param>
	/* ----------------------------------------*/
	public static int getCulmulativeRequiredExp( CardRank rank, int level)
	{
		// 100以上レベルが上がらなかったはずだが・・・
		if( level > 100 )
		{
			level = 100;
		}

		int retExp = 0;

		for( int i = 1; i <= level; ++i)
		{
			retExp += ConstTrainingExpData.getLevelUpRequiredExp( rank, i );
		}

		return retExp;
	}
}
