/*
 * Holds device-local settings, a post-effect switch and three dungeon numbers, in one instance
 * that loads itself from the "LocalSetting" key on first access. Every setter goes through
 * SetValue, which sets isNeedSave only when the value actually changes, so SaveRequest writes only
 * after a real change. Save and Load share RWInside, which handles the four fields in one fixed
 * order.
 */
using SmartPhoneForExpansion;
using System;

public class LocalSettingData : SavedBaseData
{
	private static LocalSettingData __Instance = null;
	public static LocalSettingData Instance
	{
		get
		{
			CreateInstance();
			return __Instance;
		}
	}

	private LocalSettingData()
	{
		isNeedSave = false;
	}

	// postエフェクト.
	private bool __isUsePostEffect = true;
	public bool isUsePostEffect
	{
		get
		{
			return	__isUsePostEffect;
		}
		set
		{
			SetValue(ref __isUsePostEffect, value);
		}
	}

	private int __nLastSelectedDungeon;
	public int nLastSelectedDungeon
	{
		get
		{
			return __nLastSelectedDungeon;
		}
		set
		{
			SetValue<int>(ref __nLastSelectedDungeon, value);
		}
	}

	private int __nLastPlayedDungeon;
	public int nLastPlayedDungeon
	{
		get
		{
			return __nLastPlayedDungeon;
		}
		set
		{
			SetValue<int>(ref __nLastPlayedDungeon, value);
		}
	}

	private int __nLastPlayedAnotherDungeon;
	public int nLastPlayedAnotherDungeon
	{
		get
		{
			return __nLastPlayedAnotherDungeon;
		}
		set
		{
			SetValue<int>(ref __nLastPlayedAnotherDungeon, value);
		}
	}

	public static void CreateInstance()
	{
		if( __Instance == null )
		{
			__Instance = new LocalSettingData();
			__Instance.Load();
		}
	}

	/// <summary>
	/// Compares with CompareTo before storing. For example, setting nLastPlayedDungeon from 3 to 3
	/// leaves isNeedSave as it is, while 3 to 4 sets it.
	/// </summary>
	private void SetValue<Type>(ref Type now, Type v) where Type : System.IComparable
	{
		if(now.CompareTo(v) != 0)
		{
			now = v;
			isNeedSave = true;
		}
	}

	protected override SavedBaseData RWInside(DataRW data, object param)
	{
		// One bool followed by three ints through RW_MSU. Changing this order makes existing saves
		// read into the wrong fields. During a load the setters may mark the data dirty, and
		// SetSaveData clears the flag afterwards.
		isUsePostEffect = data.RW(isUsePostEffect);
		nLastSelectedDungeon = data.RW_MSU(nLastSelectedDungeon);
		nLastPlayedDungeon = data.RW_MSU(nLastPlayedDungeon);
		nLastPlayedAnotherDungeon = data.RW_MSU(nLastPlayedAnotherDungeon);
		return this;
	}

	
	//=============================================
	// セーブ.
	//=============================================
	public void Load()
	{
		string saveString = LocalSave.GetString("LocalSetting");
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

	/// <summary>
	/// Writes even when nothing has changed; SaveRequest is the variant that checks isNeedSave
	/// first.
	/// </summary>
	public void Save()
	{
		byte[] binary = GetSaveData();
		LocalSave.SetString("LocalSetting", StringExtension.EncodeToString(binary, false));
		LocalSave.Save();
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
