using UnityEngine;

public class ConstTitleLevelData : ConstBaseData
{
	public int title_type;		// RW_MSU
	public int level;		// RW_MSU
	public int req;		// RW_MSU
	public int reward_type_1;		// RW_MSU
	public int reward_id_1;		// RW_MSU
	public int reward_num_1;		// RW_MSU
	public int reward_type_2;		// RW_MSU
	public int reward_id_2;		// RW_MSU
	public int reward_num_2;		// RW_MSU
	public int reward_type_3;		// RW_MSU
	public int reward_id_3;		// RW_MSU
	public int reward_num_3;		// RW_MSU

	/* ----------------------------------------*/
	/// <summary>
	/// Constructor
	/// Initialize value
	/// </summary>
	/* ----------------------------------------*/
	public ConstTitleLevelData()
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
		id = data.RW_MSU( id );		// RW_MSU
		title_type = data.RW_MSU( title_type );		// RW_MSU
		level = data.RW_MSU( level );		// RW_MSU
		req = data.RW_MSU( req );		// RW_MSU
		reward_type_1 = data.RW_MSU( reward_type_1 );		// RW_MSU
		reward_id_1 = data.RW_MSU( reward_id_1 );		// RW_MSU
		reward_num_1 = data.RW_MSU( reward_num_1 );		// RW_MSU
		reward_type_2 = data.RW_MSU( reward_type_2 );		// RW_MSU
		reward_id_2 = data.RW_MSU( reward_id_2 );		// RW_MSU
		reward_num_2 = data.RW_MSU( reward_num_2 );		// RW_MSU
		reward_type_3 = data.RW_MSU( reward_type_3 );		// RW_MSU
		reward_id_3 = data.RW_MSU( reward_id_3 );		// RW_MSU
		reward_num_3 = data.RW_MSU( reward_num_3 );		// RW_MSU

		return true;
	}
}
