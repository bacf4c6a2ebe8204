/*
 * Holds one entry of a login reward list as received from the server: the day, gift type, gift id
 * and gift count.
 */
using UnityEngine;

public class NewUserLoginBonusData : SavedBaseData {

	public int nDay;	//day飾り用
	public int nGiftType;
	public int nGiftID;
	public int nGiftNum;

	/// <summary>ログイン報酬配列初期化</summary>
	public NewUserLoginBonusData()
	{
		nDay = 0;	//一応、初期化は0
		nGiftType = 0;
		nGiftID = 0;
		nGiftNum = 0;
	}

	/// <summary>
	/// An entry is valid only when nDay is positive, so the zero set by the constructor marks an
	/// unfilled entry.
	/// </summary>
	public override bool isValid()
	{
		if ((this != null)&&(this.nDay > 0))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Nothing is read or written for local saving, and the object is returned unchanged.
	/// </summary>
	protected override SavedBaseData RWInside(DataRW data, object param)
	{
		return this;
	}

	public override SavedBaseData RecieveData (SavedBaseData.NetworkData_Base _data)
	{
		NetworkData recieveData = ( _data as NetworkData );
		nDay = recieveData.da;
		nGiftType = recieveData.gft;
		nGiftID = recieveData.gfd;
		nGiftNum = recieveData.gfn;
			
		return this;
	}

	public class NetworkData : NetworkData_Base
	{
		public int da;
		public int gft;
		public int gfd;
		public int gfn;
	}
}
