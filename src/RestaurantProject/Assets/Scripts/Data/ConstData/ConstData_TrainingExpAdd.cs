using UnityEngine;
using System.Collections.Generic;

public class ConstTrainingExpAddData : ConstBaseData
{
	public int rank_1_exp_add;		// RW_MSU
	public int rank_2_exp_add;		// RW_MSU
	public int rank_3_exp_add;		// RW_MSU
	public int rank_4_exp_add;		// RW_MSU
	public int rank_5_exp_add;		// RW_MSU
	public int rank_6_exp_add;		// RW_MSU
	public int rank_7_exp_add;		// RW_MSU

	/* ----------------------------------------*/
	/// <summary>
	/// Constructor
	/// Initialize value
	/// </summary>
	/* ----------------------------------------*/
	public ConstTrainingExpAddData()
	{
		id = 0;
		rank_1_exp_add = 0;
		rank_2_exp_add = 0;
		rank_3_exp_add = 0;
		rank_4_exp_add = 0;
		rank_5_exp_add = 0;
		rank_6_exp_add = 0;
		rank_7_exp_add = 0;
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
		rank_1_exp_add = data.RW_MSU( rank_1_exp_add );		// RW_MSU
		rank_2_exp_add = data.RW_MSU( rank_2_exp_add );		// RW_MSU
		rank_3_exp_add = data.RW_MSU( rank_3_exp_add );		// RW_MSU
		rank_4_exp_add = data.RW_MSU( rank_4_exp_add );		// RW_MSU
		rank_5_exp_add = data.RW_MSU( rank_5_exp_add );		// RW_MSU
		rank_6_exp_add = data.RW_MSU( rank_6_exp_add );		// RW_MSU
		rank_7_exp_add = data.RW_MSU( rank_7_exp_add );		// RW_MSU

		return true;
	}

	// 経験値加算値の計算
	/* ----------------------------------------*/
	/// <summary>
	/// Gets the total exp add.
	/// </summary>
	/// <returns>The total exp add.</returns>
	/// <param name="targetCard">Target card.</param>
	/// <param name="materialCards">Material cards.</param>
	/* ----------------------------------------*/
	public static int GetTotalExpAdd(CardData targetCard, List<TrainingMaterial> materialCards)
	{
		int totalExp = 0;

		// 経験値
		if( materialCards == null )
		{
			return 0;
		}

		foreach( TrainingMaterial material in materialCards )
		{
			totalExp += material.getExpGain(targetCard);
		}
		return totalExp;	
	}
}
