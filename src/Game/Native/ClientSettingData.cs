/*
 * Holds the client's local settings (sound volumes, message and replay options, notification
 * flags, and sort, filter and display settings for the card, collection, employ and joint-skill
 * lists) as a lazily created singleton. CreateInstance builds the object, applies defaults through
 * Init, then loads the stored "ClientSetting" bytes through SetSaveData. GetSaveData and
 * SetSaveData both run the same RWInside sequence, through a DataRW writer or a reader. The field
 * order in RWInside is therefore the stored layout, and it must match between saving and loading.
 * The setters mark isSettingChanged, and Save serializes the object and writes the bytes back to
 * local storage.
 */
using UnityEngine;
using System;

/////////////////////////////////////////////////////
/// クライアントデータ
/// 設定関連、クライアント固定データなど

public class ClientSettingData : SavedBaseData
{
	/// <summary>
	/// Number of per-mode card list slots; the GetCard and SetCard methods accept CardList.Mode
	/// values 0 to 11, and for anything else they return null or do nothing.
	/// </summary>
	const int CARD_SETTING_NUM = 12;
	/// <summary>
	/// Number of collection slots; the collection getters and setters index with it unchecked, so
	/// only 0 and 1 are valid.
	/// </summary>
	const int COLLECTION_SETTING_NUM = 2;

	private SortSetting[] cardSortSetting;
	private FilterSetting[] cardFilterSetting;
	private DisplaySetting[] cardDisplaySetting;
	private SortSetting[] collectionSortSetting;
	private CollectionFilterSetting[] collectionFilterSetting;
	private SortSetting employSortSetting;
	private FilterSetting employFilterSetting;
	private SortSetting jointSkillSortSetting;

	/// <summary>
	/// Init fills the defaults; language is set only here, so Init, including the reset after a
	/// failed load, leaves it unchanged, and it stays -1 until a loaded value replaces it.
	/// </summary>
	public ClientSettingData()
	{
		Init();

		this.language = -1;
	}

	//ソート種別に該当する設定かどうか
	public static bool isPlayerSort(E_SORT_KIND kind) { return PlayerSortKind.IsContains(kind); }
	/// <summary>
	/// Kinds for which isPlayerSort returns true; only eCard is listed.
	/// </summary>
	static readonly E_SORT_KIND[] PlayerSortKind = new E_SORT_KIND[]
	{
		E_SORT_KIND.eCard,
	};

	public enum E_SORT_KIND
	{
		eINVALID = -1,

		eCard = 0,
		eSkill = 1,

		NUM_SORT_KIND,
	}

	/// <summary>
	/// One saved sort choice; an nSortType of -1 is the cleared value.
	/// </summary>
	public class SortSetting : SavedBaseStructInterface
	{
		public int nSortType
		{
			get; set;
		}

		public SortSetting()
		{
			Clear();
		}

		public void Clear()
		{
			nSortType = -1;
		}

		/// <summary>
		/// Reads or writes nSortType depending on whether data was created as a reader or a writer;
		/// any exception is logged and resets the value to -1, and the method still returns true.
		/// </summary>
		public bool RWInside(DataRW data)
		{
			try
			{
				nSortType = data.RW_MS(nSortType);
			}
			catch (Exception e)
			{
				Debug.Log("Exception: " + e.Message);

				Clear();
			}

			return true;
		}
	}

	/// <summary>
	/// Filter state held as six unsigned values, each cleared to 0.
	/// </summary>
	public class FilterSetting : SavedBaseStructInterface
	{
		public uint property
		{
			get; set;
		}

		public uint military
		{
			get; set;
		}

		public uint cost
		{
			get; set;
		}

		public uint rank
		{
			get; set;
		}

		public uint job
		{
			get; set;
		}

		public uint misc
		{
			get; set;
		}

		public FilterSetting()
		{
			Clear();
		}

		public void Clear()
		{
			property = 0;
			military = 0;
			cost = 0;
			rank = 0;
			job = 0;
			misc = 0;
		}

		/// <summary>
		/// Fields pass through data in this fixed order, which is their stored layout; on an
		/// exception all six are reset to 0, so a partial read is discarded, and true is still
		/// returned.
		/// </summary>
		public bool RWInside(DataRW data)
		{
			try
			{
				property = data.RW_MS(property);
				military = data.RW_MS(military);
				cost = data.RW_MS(cost);
				rank = data.RW_MS(rank);
				job = data.RW_MS(job);
				misc = data.RW_MS(misc);
			}
			catch (Exception e)
			{
				Debug.Log("Exception: " + e.Message);

				Clear();
			}

			return true;
		}
	}

	public class DisplaySetting : SavedBaseStructInterface
	{
		public int showSkill
		{ 
			get; set;
		}

		public int showCost
		{
			get; set;
		}

		public DisplaySetting()
		{
			Clear();
		}

		public void Clear()
		{
			showSkill = -1;
			showCost = -1;
		}

		/// <summary>
		/// On failure both values go back to -1, the same state a new DisplaySetting starts in.
		/// </summary>
		public bool RWInside(DataRW data)
		{
			try
			{
				showSkill = data.RW_MS(showSkill);
				showCost = data.RW_MS(showCost);
			}
			catch (Exception e)
			{
				Debug.Log("Exception: " + e.Message);

				Clear();
			}

			return true;
		}
	}

	public class CollectionFilterSetting : SavedBaseStructInterface
	{
		public uint complete
		{
			get; set;
		}
		
		public CollectionFilterSetting()
		{
			Clear();
		}

		public void Clear()
		{
			complete = 0;
		}

		/// <summary>
		/// A failed read logs the error and leaves complete at 0.
		/// </summary>
		public bool RWInside(DataRW data)
		{
			try
			{
				complete = data.RW_MS(complete);
			}
			catch (Exception e)
			{
				Debug.Log("Exception: " + e.Message);

				Clear();
			}

			return true;
		}
	}


	// ここから設定初期化関数
	private static ClientSettingData __Instance = null;
	/// <summary>
	/// Each access retries CreateInstance, so this returns null until CationGameController.Instance
	/// exists and then keeps returning the same object.
	/// </summary>
	public static ClientSettingData Instance
	{
		get
		{
			CreateInstance();
			return __Instance;
		}
	}
	
	/// <summary>
	/// Does nothing if an instance already exists or the controller is missing; when ReadLocalData
	/// returns null, the defaults from Init are kept.
	/// </summary>
	public static void CreateInstance()
	{
		if (__Instance == null && CationGameController.Instance != null)
		{
			__Instance = new ClientSettingData();
			__Instance.Init();

			byte[] bytes = CationGameController.Instance.ReadLocalData("ClientSetting");
			if (bytes != null)
			{
				__Instance.SetSaveData(bytes);
			}
		}
	}

	/// <summary>
	/// Resets options to defaults and replaces every list setting with a new default object;
	/// language, nLicenseAgreeID and isSettingChanged are not touched.
	/// </summary>
	public void Init()
	{
		// BGMの音量[0,100]
		unBGMVolume = 50;

		// SSEの音量[0,100]
		unSEVolume = 50;

		isMessageAuto = false;
		messageSpeed = 1;

		announcementPush = true;
		helperRewardLoginShow = true;
		isRiceNotify = true;

		// リプレイ:有効
		isBattleReplayShow = true;
		// リプレイ:倍速(種類は何でもいい 再生時に必要なので設定しただけ)
		battleReplaySpeed = 1.5f;

		// カードリストソート設定
		cardSortSetting = new SortSetting[CARD_SETTING_NUM];
		cardFilterSetting = new FilterSetting[CARD_SETTING_NUM];
		cardDisplaySetting = new DisplaySetting[CARD_SETTING_NUM];
		collectionSortSetting = new SortSetting[COLLECTION_SETTING_NUM];
		collectionFilterSetting = new CollectionFilterSetting[COLLECTION_SETTING_NUM];
		// The arrays above start with null entries, and this fills each slot so the getters return
		// objects for valid indexes after Init.
		InitSortSetting();
		employSortSetting = new SortSetting();
		employFilterSetting = new FilterSetting();
		jointSkillSortSetting = new SortSetting();

		// 大成功
		isTrainingBigSuccess = false;

		isNetworkDebug = false;

		// お任せ
		nTrainingAutoSelectFlag = 0;

		// 大奥義演出
		isBattleOugiShow = true;

		// スキル説明
		isBattleSkillDescriptionShow = true;
	}

	/// <summary>
	/// Creates objects only for null slots and leaves existing entries as they are; it requires the
	/// five arrays to be allocated at their full sizes, as Init does.
	/// </summary>
	public void InitSortSetting()
	{
		for (int i = 0; i < CARD_SETTING_NUM; i++)
		{
			if (cardSortSetting[i] == null)
			{
				cardSortSetting[i] = new SortSetting();
			}
			
			if (cardFilterSetting[i] == null)
			{
				cardFilterSetting[i] = new FilterSetting();
			}

			if (cardDisplaySetting[i] == null)
			{
				cardDisplaySetting[i] = new DisplaySetting();
			}
		}

		for (int i = 0; i < COLLECTION_SETTING_NUM; i++)
		{
			if (collectionSortSetting[i] == null)
			{
				collectionSortSetting[i] = new SortSetting();
			}

			if (collectionFilterSetting[i] == null)
			{
				collectionFilterSetting[i] = new CollectionFilterSetting();
			}
		}
	}

	// カードリストのソート設定	
	public SortSetting GetCardSortSetting(CardList.Mode eSortKind)
	{
		// Example: a mode whose int value is 3 returns slot 3, while -1 or 12 returns null, which
		// callers must handle.
		if ((int)eSortKind >= 0 && (int)eSortKind < CARD_SETTING_NUM)
		{
			return cardSortSetting[(int)eSortKind];
		}
		return null;
	}

	public FilterSetting GetCardFilterSetting(CardList.Mode eSortKind)
	{
		if ((int)eSortKind >= 0 && (int)eSortKind < CARD_SETTING_NUM)
		{
			return cardFilterSetting[(int)eSortKind];
		}
		return null;
	}

	public DisplaySetting GetCardDisplaySetting(CardList.Mode eSortKind)
	{
		if ((int)eSortKind >= 0 && (int)eSortKind < CARD_SETTING_NUM)
		{
			return cardDisplaySetting[(int)eSortKind];
		}
		return null;
	}

	/// <summary>
	/// No range check: an i outside 0 to 1 throws IndexOutOfRangeException.
	/// </summary>
	public SortSetting GetCollectionSortSetting(int i)
	{
		return collectionSortSetting[i];
	}

	public CollectionFilterSetting GetCollectionFilterSetting(int i)
	{
		return collectionFilterSetting[i];
	}
	
	// 雇用カードのソート設定
	public SortSetting GetEmploySortSetting()
	{
		return employSortSetting;
	}

	public FilterSetting GetEmployFilterSetting()
	{
		return employFilterSetting;
	}
	
	// スキル一覧のソート設定
	public SortSetting GetJointSkillSortSetting()
	{
		return jointSkillSortSetting;
	}

	// カードリストのソート設定
	public void SetCardSortSetting(CardList.Mode eSortKind, SortSetting sortsetting)
	{
		if ((int)eSortKind >= 0 && (int)eSortKind < CARD_SETTING_NUM)
		{
			// Copies only nSortType into the existing object, so sortsetting itself is not kept
			// and must be non-null; an out-of-range mode leaves everything unchanged, including
			// isSettingChanged.
			cardSortSetting[(int)eSortKind].nSortType = sortsetting.nSortType;
			isSettingChanged = true;
		}
	}

	public void SetCardFilterSetting(CardList.Mode eSortKind, FilterSetting filter)
	{
		if ((int)eSortKind >= 0 && (int)eSortKind < CARD_SETTING_NUM)
		{
			// Stores the passed object itself, so later changes the caller makes to filter show up
			// in the saved settings.
			cardFilterSetting[(int)eSortKind] = filter;
			isSettingChanged = true;
		}
	}

	public void SetCardDisplaySetting(CardList.Mode eSortKind, DisplaySetting display)
	{
		if ((int)eSortKind >= 0 && (int)eSortKind < CARD_SETTING_NUM)
		{
			cardDisplaySetting[(int)eSortKind] = display;
			isSettingChanged = true;
		}
	}

	public void SetCollectionSortSetting(int i, SortSetting sort)
	{
		// Replaces the slot with the passed object and does not check the range of i.
		collectionSortSetting[i] = sort;
		isSettingChanged = true;
	}

	public void SetCollectionFilterSetting(int i, CollectionFilterSetting filter)
	{
		collectionFilterSetting[i] = filter;
		isSettingChanged = true;
	}

	// 雇用カードのソート設定
	public void SetEmploySortSetting(SortSetting sortsetting)
	{
		// Copies the value, unlike SetEmployFilterSetting, which keeps the caller's object.
		employSortSetting.nSortType = sortsetting.nSortType;
		isSettingChanged = true;
	}

	public void SetEmployFilterSetting(FilterSetting filter)
	{
		employFilterSetting = filter;
		isSettingChanged = true;
	}
	
	// スキル一覧のソート設定
	public void SetJointSkillSortSetting(SortSetting sortsetting)
	{
		jointSkillSortSetting.nSortType = sortsetting.nSortType;
		isSettingChanged = true;
	}
	#region Properties

	/// <summary>
	/// オプション値 BGMの音量値[0,100]
	/// </summary>
	public uint unBGMVolume { get; set; }

	/// <summary>
	/// オプション値 SEの音量値[0,100]
	/// </summary>
	public uint unSEVolume { get; set; }

	// リプレイが有効か
	public bool isBattleReplayShow { get; set; }

	// リプレイの速度
	public float battleReplaySpeed { get; set; }

	// メッセージをオートで送るか
	public bool isMessageAuto { get; set; }
	// [メッセージ送り速度IDX
	public int messageSpeed { get; set; }

	// オシラセ通知フラグ
	public bool announcementPush { get; set; }

	// ログイン助っ人報酬通知フラグ
	public bool helperRewardLoginShow { get; set; }

	// ご飯通知フラグ
	public bool isRiceNotify { get; set; }

	// 戦闘の奥義演出
	public bool isBattleOugiShow { get; set; }

	public bool isBattleSkillDescriptionShow { get; set; }

	public bool isTrainingBigSuccess { get; set; }

	public bool isNetworkDebug { get; set; }

	/// <summary>
	/// 表示していた同意書のID
	/// 初回時は-1が入る
	/// </summary>
	public int nLicenseAgreeID { get; set; }

	public int nTrainingAutoSelectFlag { get; set; }

	public int language { get; set; }

	public bool isSettingChanged { get; set; }

	#endregion Properties


	/// <summary>
	/// The order here is the binary layout: volumes, the three card arrays, the employ and
	/// joint-skill settings, replay, license id, network debug plus three placeholder slots,
	/// message, notification and training flags, battle display, language, and then the collection
	/// arrays. Any exception is logged and falls back to Init, which discards the fields already
	/// read.
	/// </summary>
	protected override SavedBaseData RWInside(DataRW data, object param)
	{
		try
		{
			unBGMVolume = data.RW_MS(unBGMVolume);
			unSEVolume = data.RW_MS(unSEVolume);

			// RW_S on an array returns the resulting array; a null result keeps the current array,
			// so the defaults from Init survive a missing entry.
			var card_sort_setting = data.RW_S(cardSortSetting);
			var card_filter_setting = data.RW_S(cardFilterSetting);
			var card_display_setting = data.RW_S(cardDisplaySetting);

			if (card_sort_setting != null)
			{
				cardSortSetting = card_sort_setting;
			}

			if (card_filter_setting != null)
			{
				cardFilterSetting = card_filter_setting;
			}

			if (card_display_setting != null)
			{
				cardDisplaySetting = card_display_setting;
			}

			// These objects are read or written in place, so no reassignment is needed.
			data.RW_S(employSortSetting);
			data.RW_S(employFilterSetting);
			data.RW_S(jointSkillSortSetting);

			isBattleReplayShow = data.RW(isBattleReplayShow);
			battleReplaySpeed = data.RW(battleReplaySpeed);
			// Keeps the loaded speed within 1 to 3: a stored 5 becomes 3, 0.5 becomes 1, and the
			// default 1.5 is unchanged.
			battleReplaySpeed = Mathf.Clamp(battleReplaySpeed, 1f, 3f);

			isTrainingBigSuccess = data.RW(isTrainingBigSuccess);

			nLicenseAgreeID = data.RW_MS(nLicenseAgreeID);

			// The three work values are read into a local and thrown away; they occupy slots in
			// the stream, so removing them would shift every later field.
			bool work = false;
			isNetworkDebug = data.RW(isNetworkDebug);
			work = data.RW_MS(work);
			work = data.RW_MS(work);
			work = data.RW_MS(work);

			isMessageAuto = data.RW(isMessageAuto);
			messageSpeed = data.RW_MS(messageSpeed);

			announcementPush = data.RW(announcementPush);
			helperRewardLoginShow = data.RW(helperRewardLoginShow);

			nTrainingAutoSelectFlag = data.RW_MS(nTrainingAutoSelectFlag);

			isBattleOugiShow = data.RW(isBattleOugiShow);
			isBattleSkillDescriptionShow = data.RW(isBattleSkillDescriptionShow);

			isRiceNotify = data.RW(isRiceNotify);

			language = data.RW(language);

			// Collection settings come last in the layout and follow the same null rule as the
			// card arrays.
			var collection_sort_setting = data.RW_S(collectionSortSetting);
			var collection_filiter_setting = data.RW_S(collectionFilterSetting);

			if (collection_sort_setting != null)
			{
				collectionSortSetting = collection_sort_setting;
			}

			if (collection_filiter_setting != null)
			{
				collectionFilterSetting = collection_filiter_setting;
			}
		}
		catch (Exception e)
		{
			Debug.Log("Exception: " + e.Message);

			Init();
		}

		return this;
	}

	public bool Save()
	{
		if (isSaveToDB)
		{
			// DBに保存されるように設定
			isSettingChanged = true;
		}

		// Returns false when there are no bytes to write; otherwise it returns the result of
		// WriteLocalData, which requires CationGameController.Instance to exist.
		byte[] data = Instance.GetSaveData();
		if (data != null)
		{
			return CationGameController.Instance.WriteLocalData("ClientSetting", data);
		}

		return false;
	}

	public static bool isSaveToDB { get { return false; } }

	/// <summary>
	/// Creates a writer and runs RW in save-data mode, which drives RWInside in the write
	/// direction.
	/// </summary>
	public byte[] GetSaveData()
	{
		var data = DataRW.CreateWriter();
		this.RW(data, new ShrineSaveDataRWStatus(ShrineSaveDataRWStatus.Mode.SaveData, 0));
		return data.GetBinary();
	}

	/// <summary>
	/// Loads buffer into this object through the same RWInside sequence; read errors are caught
	/// inside RWInside, so this returns true whenever the call completes.
	/// </summary>
	public bool SetSaveData(byte[] buffer)
	{
		var data = DataRW.CreateReader(buffer);
		this.RW(data, new ShrineSaveDataRWStatus(ShrineSaveDataRWStatus.Mode.SaveData, 0));
		return true;
	}
}
