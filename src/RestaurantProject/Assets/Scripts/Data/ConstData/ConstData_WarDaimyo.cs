using UnityEngine;

public class ConstWarDaimyoData : ConstBaseData
{
	public int image_id;		// RW_MSU

	/* ----------------------------------------*/
	/// <summary>
	/// Constructor
	/// Initialize value
	/// </summary>
	/* ----------------------------------------*/
	public ConstWarDaimyoData()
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
		image_id = data.RW_MSU( image_id );		// RW_MSU

		return true;
	}
}
