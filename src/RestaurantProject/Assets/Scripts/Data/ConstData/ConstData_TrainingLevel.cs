using UnityEngine;

public class ConstTrainingLevelData : ConstBaseData
{
	public byte parameter;		// RW_MS
	public short level;		// RW_MS
	public int expansion;		// RW_MSU

	/* ----------------------------------------*/
	/// <summary>
	/// Constructor
	/// Initialize value
	/// </summary>
	/* ----------------------------------------*/
	public ConstTrainingLevelData()
	{
		id = 0;
		parameter = 0;
		level = 0;
		expansion = 0;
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
		parameter = data.RW_MS( parameter );		// RW_MS
		level = data.RW_MS( level );		// RW_MS
		expansion = data.RW_MSU( expansion );		// RW_MSU

		return true;
	}
	
	/* ----------------------------------------*/
	/// <summary>
	/// Gets the training data.
	/// </summary>
	/// <returns>The training data.</returns>
	/// <param name="parameter">Parameter.</param>
	/// <param name="level">Level.</param>
	/* ----------------------------------------*/
	public static ConstTrainingLevelData GetTrainingData(byte parameter, short level)
	{
		// 中身を確保する
		ConstBaseDataArray<ConstTrainingLevelData> listData = ConstData.Instance.trainingLevelData;

		if( listData == null )
		{
			return null;
		}

		for(int i = 0; i < listData.Length; ++i )
		{
			if( listData[i] != null && listData[i].parameter == parameter && listData[i].level == level )
			{
				return listData[i];
			}
		}

		return null;
	}
	
}
