/*
 * Keeps two lists of 64-bit ids on the device under the "NewInfo" key as an encoded string. The
 * single instance loads itself on first access. Assigning either list through its property sets
 * isNeedSave, SaveRequest writes only when that flag is set, and Save and a completed load both
 * clear it. GetSaveData and SetSaveData both run RWInside, one through a writer and one through a
 * reader, so saving and loading share one field order.
 */
using System;
using System.Collections.Generic;

public class LocalNewInfoData : SavedBaseData
{
	private static LocalNewInfoData __Instance = null;
	public static LocalNewInfoData Instance
	{
		get
		{
			CreateInstance();
			return __Instance;
		}
	}

	private LocalNewInfoData()
	{
		isNeedSave = false;
	}

	private List<UInt64> __arGiftIDList = new List<UInt64>();
	public List<UInt64> arGiftIDList
	{
		get
		{
			return __arGiftIDList;
		}
		set
		{
			SetValue<List<UInt64>>(ref __arGiftIDList, value);
		}
	}

	private List<UInt64> __arFriendIDList = new List<UInt64>();
	public List<UInt64> arFriendIDList
	{
		get
		{
			return __arFriendIDList;
		}
		set
		{
			SetValue<List<UInt64>>(ref __arFriendIDList, value);
		}
	}

	public static void CreateInstance()
	{
		if (__Instance == null)
		{
			__Instance = new LocalNewInfoData();
			__Instance.Load();
		}
	}

	/// <summary>
	/// Marks the data dirty on every assignment, even of an equal value. Only replacing a list
	/// counts: adding to or removing from the current list leaves isNeedSave unchanged, so such
	/// edits are written only by an explicit Save.
	/// </summary>
	private void SetValue<Type>(ref Type now, Type v)
	{
		now = v;
		isNeedSave = true;
	}

	protected override SavedBaseData RWInside(DataRW data, object param)
	{

		try {
			// Assigning through the property marks isNeedSave even while loading; SetSaveData
			// clears the flag afterwards. If reading throws, the gift list becomes empty and the
			// friend list is still attempted.
			arGiftIDList = new List<UInt64>(data.RWArray_MSU2(arGiftIDList.ToArray()));
		} catch(Exception) {
			arGiftIDList = new List<UInt64>();
		}

		try {
			arFriendIDList = new List<UInt64>(data.RWArray_MSU2(arFriendIDList.ToArray()));
		} catch(Exception) {
			arFriendIDList = new List<UInt64>();
		}

		return this;
	}

	
	//=============================================
	// セーブ.
	//=============================================
	public void Load()
	{
		// If the stored string is null or decodes to null, nothing is read and both lists stay
		// empty.
		string saveString = LocalSave.GetString("NewInfo");
		if(saveString != null)
		{
			var decordBin = StringExtension.DecordToBinary(saveString);
			if (decordBin != null)
			{
				SetSaveData(decordBin);
			}
		}
	}

	public void SaveRequest()
	{
		if (isNeedSave)
			Save();
	}

	public void Save()
	{
		byte[] binary = GetSaveData();
		LocalSave.SetString("NewInfo", StringExtension.EncodeToString(binary, false));
		LocalSave.Save();
		// Cleared only after the write and the flush, so a SaveRequest made before this point
		// still saves.
		isNeedSave = false;
	}

	private bool isNeedSave;

	private byte[] GetSaveData()
	{
		var data = DataRW.CreateWriter();
		RW(data, null);
		return data.GetBinary();
	}

	private bool SetSaveData(byte[] buffer)
	{
		var data = DataRW.CreateReader(buffer);
		RW(data, null);
		isNeedSave = false;
		return true;
	}
}
