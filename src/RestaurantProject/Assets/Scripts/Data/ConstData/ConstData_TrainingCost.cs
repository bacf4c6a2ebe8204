/*
 * Looks up the gold cost of training actions from per-rank cost rows in
 * ConstData.Instance.trainingCostData. Each row holds one cost for each of seven card ranks. Both
 * GetCardDataLevelUpCost overloads read row 1, GetCardDataSkillLevelUpCost reads row 2, and
 * GetCardDataSkillTransferCost reads row 3. Each helper maps a rank through the CardRank cases to
 * the matching rank_N_cost column and returns the sum, so the cost table must be loaded before any
 * of them is called.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ConstTrainingCostData : ConstBaseData
{
	/// <summary>
	/// rank_1_cost through rank_7_cost match COMMON, UNCOMMON, RARE, SUPERRARE, TREASURE, HONOR and
	/// ULTRARARE, in that order, in the switches below.
	/// </summary>
	public int rank_1_cost;		// RW_MSU
	public int rank_2_cost;		// RW_MSU
	public int rank_3_cost;		// RW_MSU
	public int rank_4_cost;		// RW_MSU
	public int rank_5_cost;		// RW_MSU
	public int rank_6_cost;		// RW_MSU
	public int rank_7_cost;		// RW_MSU

	/* ----------------------------------------*/
	/// <summary>
	/// Constructor
	/// Initialize value
	/// </summary>
	/* ----------------------------------------*/
	public ConstTrainingCostData()
	{
		id = 0;
		rank_1_cost = 0;
		rank_2_cost = 0;
		rank_3_cost = 0;
		rank_4_cost = 0;
		rank_5_cost = 0;
		rank_6_cost = 0;
		rank_7_cost = 0;
	}

	/* ----------------------------------------*/
	/// <summary>
	/// Set data to DataRW
	/// </summary>
	/// <param name="data">Set data</param>
	/* ----------------------------------------*/
	protected override bool RW(DataRW data)
	{
		// The calls run in a fixed order that must match the stored record: id first, then the
		// seven costs from rank 1 to rank 7. Swapping two lines would load values into the wrong
		// ranks.
		id = data.RW_MSU( id );		// RW_MSU
		rank_1_cost = data.RW_MSU( rank_1_cost );		// RW_MSU
		rank_2_cost = data.RW_MSU( rank_2_cost );		// RW_MSU
		rank_3_cost = data.RW_MSU( rank_3_cost );		// RW_MSU
		rank_4_cost = data.RW_MSU( rank_4_cost );		// RW_MSU
		rank_5_cost = data.RW_MSU( rank_5_cost );		// RW_MSU
		rank_6_cost = data.RW_MSU( rank_6_cost );		// RW_MSU
		rank_7_cost = data.RW_MSU( rank_7_cost );		// RW_MSU

		return true;
	}

	// 経験値加算時のparam計算
	/* ----------------------------------------*/
	/// <summary>
	/// Gets the card level up cost (単体カードの場合)
	/// </summary>
	/// <returns>The card level up cost.</returns>
	/// <param name="tmat">Material.</param>
	/* ----------------------------------------*/
	public static int GetCardDataLevelUpCost(TrainingMaterial tmat)
	{
		// 金計算
		int addedMoney = 0;

		// 経験値実績金額計算
		ConstTrainingCostData trainingCost = ConstData.Instance.trainingCostData[ 1 ] ;

		// nRank stays 0 when the material has neither card data nor a positive trainerDataId, and
		// the switch then adds a cost only if 0 is one of the listed CardRank values.
		int nRank = 0 ;
		// Card data takes precedence over trainerDataId when both are set.
		if( tmat.cardData != null )
		{
			nRank = tmat.cardData.nRank ;
		}
		else if( tmat.trainerDataId > 0 )
		{
			// A trainer material takes its rank from the trainerData row at index trainerDataId.
			nRank = ConstData.Instance.trainerData[tmat.trainerDataId].rank ;
		}

		// A rank outside the seven cases adds nothing, so that material costs 0.
		switch( (CardRank)nRank )
		{
		case CardRank.COMMON:		addedMoney += trainingCost.rank_1_cost;	break;
		case CardRank.UNCOMMON:		addedMoney += trainingCost.rank_2_cost;	break;
		case CardRank.RARE:			addedMoney += trainingCost.rank_3_cost;	break;
		case CardRank.SUPERRARE:	addedMoney += trainingCost.rank_4_cost;	break;
		case CardRank.TREASURE:		addedMoney += trainingCost.rank_5_cost;	break;
		case CardRank.HONOR:		addedMoney += trainingCost.rank_6_cost;	break;
		case CardRank.ULTRARARE:	addedMoney += trainingCost.rank_7_cost;	break;
		}
		return addedMoney;
	}

	// 経験値加算時のparam計算
	/* ----------------------------------------*/
	/// <summary>
	/// Gets the card level up cost.
	/// </summary>
	/// <returns>The card level up cost.</returns>
	/// <param name="listMaterial">List material.</param>
	/* ----------------------------------------*/
	public static int GetCardDataLevelUpCost(List<TrainingMaterial> listMaterial )
	{
		// A null or empty list returns 0 before the cost row is read.
		if( listMaterial == null || listMaterial.Count <= 0 )
		{
			return 0 ;
		}

		// 金計算
		int addedMoney = 0;

		// 経験値実績金額計算
		ConstTrainingCostData trainingCost = ConstData.Instance.trainingCostData[ 1 ] ;
		// Each material adds the row-1 cost of its rank, using the same rules as the
		// single-material overload. For example, two RARE materials and one COMMON cost 2 ×
		// rank_3_cost + rank_1_cost.
		foreach( TrainingMaterial tmat in listMaterial )
		{
			int nRank = 0 ;
			if( tmat.cardData != null )
			{
				nRank = tmat.cardData.nRank ;
			}
			else if( tmat.trainerDataId > 0 )
			{
				nRank = ConstData.Instance.trainerData[tmat.trainerDataId].rank ;
			}

			switch( (CardRank)nRank )
			{
			case CardRank.COMMON:		addedMoney += trainingCost.rank_1_cost;	break;
			case CardRank.UNCOMMON:		addedMoney += trainingCost.rank_2_cost;	break;
			case CardRank.RARE:			addedMoney += trainingCost.rank_3_cost;	break;
			case CardRank.SUPERRARE:	addedMoney += trainingCost.rank_4_cost;	break;
			case CardRank.TREASURE:		addedMoney += trainingCost.rank_5_cost;	break;
			case CardRank.HONOR:		addedMoney += trainingCost.rank_6_cost;	break;
			case CardRank.ULTRARARE:	addedMoney += trainingCost.rank_7_cost;	break;
			}
		}
		return addedMoney;
	}
	
	// 訓練値上昇時のコスト計算
	/* ----------------------------------------*/
	/// <summary>
	/// Gets the card date skill level up cost.
	/// </summary>
	/// <returns>The card date skill level up cost.</returns>
	/// <param name="card">Card.</param>
	/* ----------------------------------------*/
	public static int GetCardDataSkillLevelUpCost(CardData card )
	{
		// 垂れから渡されているcardが空だった時に例外落とさないように
		if( card == null )
		{
			// A null card costs 0 instead of throwing when its rank is read.
			return 0;
		}

		int addedMoney = 0;

		// 訓練コスト計算
		ConstTrainingCostData trainingCost = ConstData.Instance.trainingCostData[ 2 ];

		// There is no trainer fallback here; the rank comes from the card alone and is priced from
		// row 2.
		int	nRank = card.nRank;

		switch( (CardRank)nRank )
		{
		case CardRank.COMMON:		addedMoney += trainingCost.rank_1_cost;	break;
		case CardRank.UNCOMMON:		addedMoney += trainingCost.rank_2_cost;	break;
		case CardRank.RARE:			addedMoney += trainingCost.rank_3_cost;	break;
		case CardRank.SUPERRARE:	addedMoney += trainingCost.rank_4_cost;	break;
		case CardRank.TREASURE:		addedMoney += trainingCost.rank_5_cost;	break;
		case CardRank.HONOR:		addedMoney += trainingCost.rank_6_cost;	break;
		case CardRank.ULTRARARE:	addedMoney += trainingCost.rank_7_cost;	break;
		}
		
		return addedMoney;
	}
	
	/* ----------------------------------------*/
	/// <summary>
	/// Gets the card data skill transfer cost.
	/// </summary>
	/// <returns>The card data skill transfer cost.</returns>
	/// <param name="card">Card.</param>
	/* ----------------------------------------*/
	public static int GetCardDataSkillTransferCost(CardData card )
	{
		// 垂れから渡されているcardが空だった時に例外落とさないように
		if( card == null )
		{
			return 0;
		}

		int addedMoney = 0;

		// 転写コスト計算
		ConstTrainingCostData trainingCost = ConstData.Instance.trainingCostData[ 3 ];
		
		// This is the same lookup as the skill level-up cost, but it is priced from row 3.
		int	nRank = card.nRank;

		switch( (CardRank)nRank )
		{
		case CardRank.COMMON:		addedMoney += trainingCost.rank_1_cost;	break;
		case CardRank.UNCOMMON:		addedMoney += trainingCost.rank_2_cost;	break;
		case CardRank.RARE:			addedMoney += trainingCost.rank_3_cost;	break;
		case CardRank.SUPERRARE:	addedMoney += trainingCost.rank_4_cost;	break;
		case CardRank.TREASURE:		addedMoney += trainingCost.rank_5_cost;	break;
		case CardRank.HONOR:		addedMoney += trainingCost.rank_6_cost;	break;
		case CardRank.ULTRARARE:	addedMoney += trainingCost.rank_7_cost;	break;
		}
		
		return addedMoney;
	}
}
