/*
 * Keeps a per-user singleton of action flags, stored locally under a key built from "ClientUser"
 * and NetConf.UserID, so each user id has its own record. CreateInstance builds it and loads any
 * stored bytes, and SetExecFlag sets a flag and saves.
 */
using UnityEngine;

//---------------------------------------------------------------
//  クライアント側ユーザーデータ
//---------------------------------------------------------------
public class ClientUserData : SavedBaseData
{
	public ClientUserData()
	{
		Init();
	}

	public static ClientUserData Instance { get; private set; }

	/// <summary>
	/// イベント側の院の背景
	/// </summary>
	/// <value>The n map index.</value>
	public int nMapIndex
	{
		get
		{
			return 1;
		}
		set
		{
			
		}
	}

	public static void CreateInstance()
	{
		if (Instance == null && CationGameController.Instance != null)
		{
			Instance = new ClientUserData();
			Instance.Init();

			byte[] bytes = CationGameController.Instance.ReadLocalData("ClientUser" + NetConf.UserID);
			if (bytes != null)
			{
				Instance.SetSaveData(bytes);
			}
		}
	}

	public enum ExecFlag
	{
		None = 0,

		SaveReplay,
		OpenGenearlList,
		OpenHistory,
		OpenScrapBook,
		OpenStoryFlashback,
	}

	public GameFlags execFlag = null;


	// ここから設定初期化関数

	public void Init()
	{
		// ExecFlag values are used as indexes into this flag set.
		execFlag = new GameFlags(32);
	}

	
	public void SetExecFlag(ExecFlag flag)
	{
		// Saves only when the flag changes from unset to set, so repeated calls for the same flag
		// do not write to storage.
		if (!execFlag.isSet((int)flag))
		{
			execFlag.Set((int)flag, true);

			Save();
		}
	}
	
	
	protected override SavedBaseData RWInside(DataRW data, object param)
	{
		execFlag.RW(data, param);

		return this;
	}
	
	public bool Save()
	{
		byte[] data = Instance.GetSaveData();
		if (data != null)
		{
			return CationGameController.Instance.WriteLocalData("ClientUser"+ NetConf.UserID, data);
		}

		return false;
	}
	
	public byte[] GetSaveData()
	{
		var data = DataRW.CreateWriter();
		return data.GetBinary();
	}
	
	public bool SetSaveData(byte[] buffer)
	{
		DataRW.CreateReader(buffer);
		return true;
	}
}
