using UnityEngine;

public class ConstTrainerData : ConstBaseData
{
	public int prop;		// RW_MSU
	public int rank;		// RW_MSU

	/* ----------------------------------------*/
	/// <summary>
	/// Constructor
	/// Initialize value
	/// </summary>
	/* ----------------------------------------*/
	public ConstTrainerData()
	{
		id = 0;
		prop = 0;
		rank = 0;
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
		prop = data.RW_MSU( prop );		// RW_MSU
		rank = data.RW_MSU( rank );		// RW_MSU

		return true;
	}
}
