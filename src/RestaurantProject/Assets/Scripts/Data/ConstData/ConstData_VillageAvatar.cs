using UnityEngine;

/* ===========================================================================*/
/// <summary>
/// 村アバターデータ
/// </summary>
/* ===========================================================================*/
public class ConstVillageAvatarData : ConstBaseData
{
	public short nSetID;		//	15	<	nSetID	値	RW_MS	12	Avatar_IDのたて
	public short nTypeID;		//	16	<	nTypeID	値	RW_MS	3	2:ひとがら　3:きもち
	public short nReqLevel;		//	17	<	nReqLevel	値	RW_MS	3	Avatarをアンロックする店のレベル
	public byte nRewardFlag;	//	18	<	nRewardFlag	値	RW_MS	1	アンロック時にご褒美をユーザに与えるかどうかのフラグ
	
	/* ----------------------------------------*/
	/// <summary>
	/// Constructor
	/// Initialize value
	/// </summary>
	/* ----------------------------------------*/
	public ConstVillageAvatarData()
	{
		id = 0;
		nSetID = 0;
		nTypeID = 0;
		nReqLevel = 0;
		nRewardFlag = 0;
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
		nSetID = data.RW_MS( nSetID );
		nTypeID = data.RW_MS( nTypeID );
		nReqLevel = data.RW_MS( nReqLevel );
		nRewardFlag = data.RW_MS( nRewardFlag );
		
		return true;
	}
	
	/* ----------------------------------------*/
	/// <summary>
	/// Gets the name
	/// </summary>
	/* ----------------------------------------*/
	public string GetName()
	{
		return LocalizationManager.GetValue("MSG_VILLAGE_AVATAR_" + nSetID.ToString("00"));
	}
}
