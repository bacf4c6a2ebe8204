using UnityEngine;

public class ConstTalkRequestData : ConstBaseData
{
	public int request_id;		// RW_MSU
	public int set_id;		// RW_MSU
	public int sentence_id;		// RW_MSU
	public byte flag;		// RW_MS
	public byte pos_speaker;		// RW_MS
	public int left_card_id;		// RW_MSU
	public byte left_name_flag;		// RW_MS
	public int mid_card_id;		// RW_MSU
	public byte mid_name_flag;		// RW_MS
	public int right_card_id;		// RW_MSU
	public byte right_name_flag;		// RW_MS
	public int background;		// RW_MSU

	/* ----------------------------------------*/
	/// <summary>
	/// Constructor
	/// Initialize value
	/// </summary>
	/* ----------------------------------------*/
	public ConstTalkRequestData()
	{
		id = 0;
		request_id = 0;
		set_id = 0;
		sentence_id = 0;
		flag = 0;
		pos_speaker = 0;
		left_card_id = 0;
		left_name_flag = 0;
		mid_card_id = 0;
		mid_name_flag = 0;
		right_card_id = 0;
		right_name_flag = 0;
		background = 0;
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
		request_id = data.RW_MSU( request_id );		// RW_MSU
		set_id = data.RW_MSU( set_id );		// RW_MSU
		sentence_id = data.RW_MSU( sentence_id );		// RW_MSU
		flag = data.RW_MS( flag );		// RW_MS
		pos_speaker = data.RW_MS( pos_speaker );		// RW_MS
		left_card_id = data.RW_MSU( left_card_id );		// RW_MSU
		left_name_flag = data.RW_MS( left_name_flag );		// RW_MS
		mid_card_id = data.RW_MSU( mid_card_id );		// RW_MSU
		mid_name_flag = data.RW_MS( mid_name_flag );		// RW_MS
		right_card_id = data.RW_MSU( right_card_id );		// RW_MSU
		right_name_flag = data.RW_MS( right_name_flag );		// RW_MS
		background = data.RW_MSU( background );		// RW_MSU

		return true;
	}

	/* ----------------------------------------*/
	/// <summary>
	/// Gets the talk request data by request detail identifier set identifier.
	/// </summary>
	/// <returns>The talk request data by request detail identifier set identifier.</returns>
	/// <param name="request_id">Request identifier.</param>
	/// <param name="set_id">Set identifier.</param>
	/* ----------------------------------------*/
	public static ConstTalkRequestData[] getTalkRequestDataByRequestDetailIdSetId(int request_id, int set_id)
	{
		System.Collections.Generic.List<ConstTalkRequestData> result = new System.Collections.Generic.List<ConstTalkRequestData>();
		for (int i = 0; i < ConstData.Instance.talkRequestData.Length; ++i)
		{
			if (ConstData.Instance.talkRequestData[i] != null && ConstData.Instance.talkRequestData[i].set_id == set_id && ConstData.Instance.talkRequestData[i].request_id == request_id)
			{
				result.Add(ConstData.Instance.talkRequestData[i]);
			}
		}
		return result.ToArray();
	}

	/* ----------------------------------------*/
	/// <summary>
	/// Gets the appear mode.
	/// This is here because of shared Talk Prefab/Class
	/// </summary>
	/// <returns>The appear mode.</returns>
	/* ----------------------------------------*/
	public ConstTalkTutorialData.AppearMode getAppearMode()
	{
		return ConstTalkTutorialData.AppearMode.NONE;
	}

	/* ----------------------------------------*/
	/// <summary>
	/// Gets the message label
	/// </summary>
	/// <returns>string localization key</returns>
	/* ----------------------------------------*/
	public string getMessageLabel()
	{
		string label = "MSG_TALK_REQUEST_";
		label += this.request_id.ToString() + "_" + this.set_id.ToString("D2") + "_" + this.sentence_id.ToString("D3");
		return label;
	}
}



public class ConstTalkStoryData : ConstBaseData
{
	public int request_id;		// RW_MSU
	public int set_id;		// RW_MSU
	public int sentence_id;		// RW_MSU
	public byte flag;		// RW_MS
	public byte pos_speaker;		// RW_MS
	public int left_card_id;		// RW_MSU
	public byte left_name_flag;		// RW_MS
	public int mid_card_id;		// RW_MSU
	public byte mid_name_flag;		// RW_MS
	public int right_card_id;		// RW_MSU
	public byte right_name_flag;		// RW_MS
	public int background;		// RW_MSU

	/* ----------------------------------------*/
	/// <summary>
	/// Constructor
	/// Initialize value
	/// </summary>
	/* ----------------------------------------*/
	public ConstTalkStoryData()
	{
		id = 0;
		request_id = 0;
		set_id = 0;
		sentence_id = 0;
		flag = 0;
		pos_speaker = 0;
		left_card_id = 0;
		left_name_flag = 0;
		mid_card_id = 0;
		mid_name_flag = 0;
		right_card_id = 0;
		right_name_flag = 0;
		background = 0;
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
		request_id = data.RW_MSU( request_id );		// RW_MSU
		set_id = data.RW_MSU( set_id );		// RW_MSU
		sentence_id = data.RW_MSU( sentence_id );		// RW_MSU
		flag = data.RW_MS( flag );		// RW_MS
		pos_speaker = data.RW_MS( pos_speaker );		// RW_MS
		left_card_id = data.RW_MSU( left_card_id );		// RW_MSU
		left_name_flag = data.RW_MS( left_name_flag );		// RW_MS
		mid_card_id = data.RW_MSU( mid_card_id );		// RW_MSU
		mid_name_flag = data.RW_MS( mid_name_flag );		// RW_MS
		right_card_id = data.RW_MSU( right_card_id );		// RW_MSU
		right_name_flag = data.RW_MS( right_name_flag );		// RW_MS
		background = data.RW_MSU( background );		// RW_MSU

		return true;
	}

	/* ----------------------------------------*/
	/// <summary>
	/// Gets the talk story data by request identifier set identifier.
	/// </summary>
	/// <returns>The talk story data by request identifier set identifier.</returns>
	/// <param name="request_id">Request identifier.</param>
	/// <param name="set_id">Set identifier.</param>
	/* ----------------------------------------*/
	public static ConstTalkStoryData[] getTalkStoryDataByRequestIdSetId(int request_id, int set_id)
	{
		System.Collections.Generic.List<ConstTalkStoryData> result = new System.Collections.Generic.List<ConstTalkStoryData>();
		for (int i = 0; i < ConstData.Instance.talkStoryData.Length; ++i)
		{
			if (ConstData.Instance.talkStoryData[i] != null && ConstData.Instance.talkStoryData[i].set_id == set_id && ConstData.Instance.talkStoryData[i].request_id == request_id)
			{
				result.Add(ConstData.Instance.talkStoryData[i]);
			}
		}
		return result.ToArray();
	}

	/* ----------------------------------------*/
	/// <summary>
	/// Gets the appear mode.
	/// This is here because of shared Talk Prefab/Class
	/// </summary>
	/// <returns>The appear mode.</returns>
	/* ----------------------------------------*/
	public ConstTalkTutorialData.AppearMode getAppearMode()
	{
		return ConstTalkTutorialData.AppearMode.NONE;
	}

	/* ----------------------------------------*/
	/// <summary>
	/// Gets the special name if necessary
	/// </summary>
	/* ----------------------------------------*/
	public string getSpecialName()
	{
		if (this.set_id == 1 && this.sentence_id == 14)
		{
			return string.Empty;
		}
		return string.Empty;
	}

	/* ----------------------------------------*/
	/// <summary>
	/// Gets the message label
	/// </summary>
	/// <returns>string localization key</returns>
	/* ----------------------------------------*/
	public string getMessageLabel()
	{
		string label = "MSG_TALK_STORY_";
		label += this.request_id.ToString() + "_" + this.set_id.ToString("D2") + "_" + this.sentence_id.ToString("D3");
		return label;
	}
}

public class ConstTalkTutorialData : ConstBaseData
{
	public int set_id;		// RW_MSU
	public int sentence_id;		// RW_MSU
	public byte flag;		// RW_MS
	public byte pos_speaker;		// RW_MS
	public int left_card_id;		// RW_MSU
	public byte left_name_flag;		// RW_MS
	public int mid_card_id;		// RW_MSU
	public byte mid_name_flag;		// RW_MS
	public int right_card_id;		// RW_MSU
	public byte right_name_flag;		// RW_MS
	public int background;		// RW_MSU

	//! Flow state of tutorial talk
	//! NONE - Nothing special
	//! FLOAT_DOWN - The talk bubble will float line up, hold for a few seconds, then revert back anim
	public enum AppearMode
	{
		NONE = 0,
		FLOAT_DOWN
	}

	/* ----------------------------------------*/
	/// <summary>
	/// Constructor
	/// Initialize value
	/// </summary>
	/* ----------------------------------------*/
	public ConstTalkTutorialData()
	{
		id = 0;
		set_id = 0;
		sentence_id = 0;
		flag = 0;
		pos_speaker = 0;
		left_card_id = 0;
		left_name_flag = 0;
		mid_card_id = 0;
		mid_name_flag = 0;
		right_card_id = 0;
		right_name_flag = 0;
		background = 0;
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
		set_id = data.RW_MSU( set_id );		// RW_MSU
		sentence_id = data.RW_MSU( sentence_id );		// RW_MSU
		flag = data.RW_MS( flag );		// RW_MS
		pos_speaker = data.RW_MS( pos_speaker );		// RW_MS
		left_card_id = data.RW_MSU( left_card_id );		// RW_MSU
		left_name_flag = data.RW_MS( left_name_flag );		// RW_MS
		mid_card_id = data.RW_MSU( mid_card_id );		// RW_MSU
		mid_name_flag = data.RW_MS( mid_name_flag );		// RW_MS
		right_card_id = data.RW_MSU( right_card_id );		// RW_MSU
		right_name_flag = data.RW_MS( right_name_flag );		// RW_MS
		background = data.RW_MSU( background );		// RW_MSU

		return true;
	}

	/* ----------------------------------------*/
	/// <summary>
	/// Gets the talk tutorial data by set identifier.
	/// </summary>
	/// <returns>The talk tutorial data by set identifier.</returns>
	/// <param name="set_id">ID for set.</param>
	/* ----------------------------------------*/
	public static ConstTalkTutorialData[] getTalkTutorialDataBySetId(int set_id)
	{
		System.Collections.Generic.List<ConstTalkTutorialData> result = new System.Collections.Generic.List<ConstTalkTutorialData>();
		for (int i = 0; i < ConstData.Instance.talkTutorialData.Length; ++i)
		{
			if (ConstData.Instance.talkTutorialData[i] != null && ConstData.Instance.talkTutorialData[i].set_id == set_id)
			{
				result.Add(ConstData.Instance.talkTutorialData[i]);
			}
		}
		return result.ToArray();
	}

	/* ----------------------------------------*/
	/// <summary>
	/// Gets the appear mode.
	/// </summary>
	/// <returns>The appear mode.</returns>
	/* ----------------------------------------*/
	public ConstTalkTutorialData.AppearMode getAppearMode()
	{
		if (this.set_id == 1 && this.sentence_id == 14)
		{
			return AppearMode.FLOAT_DOWN;
		}
		return AppearMode.NONE;
	}

	/* ----------------------------------------*/
	/// <summary>
	/// Gets the special name brighter?
	/// </summary>
	/* ----------------------------------------*/
	public bool isSpecialLightUp(byte pos)
	{
		if (this.set_id == 2 && this.sentence_id >= 2 && this.sentence_id <= 5 && pos == 1)
		{
			return true;
		}
		return false;
	}

	/* ----------------------------------------*/
	/// <summary>
	/// Disappears after.
	/// </summary>
	/// <returns>The after.</returns>
	/* ----------------------------------------*/
	public float disappearAfter()
	{	
		return 0;
	}


	/* ----------------------------------------*/
	/// <summary>
	/// Returns the list of assisting messages by set ID
	/// </summary>
	/// <returns>The talk tutorial data.</returns>
	/// <param name="tutorialProgress">Current progress enum.</param>
	/* ----------------------------------------*/
	public static ConstTalkTutorialData[] getTalkTutorialDataByTutorialProgress(TutorialProgress tutorialProgress)
	{
		return ConstTalkTutorialData.getTalkTutorialDataBySetId((int)tutorialProgress);	
	}

	/* ----------------------------------------*/
	/// <summary>
	/// Gets the message label
	/// </summary>
	/// <returns>string localization key</returns>
	/* ----------------------------------------*/
	public string getMessageLabel()
	{
		string label = "MSG_TALK_TUTORIAL_";
		switch ((TutorialProgress)this.set_id)
		{
		case TutorialProgress.STARTUP:
			label += "STARTUP";
			break;
		case TutorialProgress.STARTUP_2:
			label += "STARTUP2";
			break;
		case TutorialProgress.LOTTERY_2:
			label += "LOTTERY2";
			break;
		case TutorialProgress.BANDIT:
			label += "BANDIT";
			break;
		case TutorialProgress.REQUEST:
			label += "REQUEST";
			break;
		case TutorialProgress.DUNGEON_1:
			label += "DUNGEON1";
			break;
		case TutorialProgress.DUNGEON_2:
			label += "DUNGEON2";
			break;
		case TutorialProgress.DUNGEON_3:
			label += "DUNGEON3";
			break;
		case TutorialProgress.DUNGEON_4:
			label += "DUNGEON4";
			break;
		case TutorialProgress.DUNGEON_5:
			label += "DUNGEON5";
			break;
		case TutorialProgress.DUNGEON_6:
			label += "DUNGEON6";
			break;
		case TutorialProgress.DUNGEON_7:
			label += "DUNGEON7";
			break;
		case TutorialProgress.DUNGEON_8:
			label += "DUNGEON8";
			break;
		case TutorialProgress.DUNGEON_9:
			label += "DUNGEON9";
			break;
		case TutorialProgress.RESULTS:
			label += "RESULTS";
			break;
		case TutorialProgress.ENDING:
			label += "ENDING";
			break;
		case TutorialProgress.FIRST_HOME:
			label += "FIRST_TIME_HOME";
			break;
		case TutorialProgress.FIRST_DAIMYO:
			label += "FIRST_TIME_DAIMYO";
			break;
		case TutorialProgress.FIRST_REQUEST:
			label += "FIRST_TIME_REQUEST";
			break;
		case TutorialProgress.FIRST_TRAINING_1:
			label += "FIRST_TIME_TRAINING_01";
			break;
		case TutorialProgress.FIRST_TRAINING_2:
			label += "FIRST_TIME_TRAINING_02";
			break;
		case TutorialProgress.FIRST_SKILL:
			label += "FIRST_TIME_SKILL";
			break;
		case TutorialProgress.FIRST_VILLAGE_01:
			label += "FIRST_TIME_VILLAGE";
			break;		
		case TutorialProgress.FIRST_VILLAGE_02:
			label += "FIRST_TIME_VILLAGE_02";
			break;
		case TutorialProgress.FIRST_VILLAGE_03:
			label += "FIRST_TIME_VILLAGE_03";
			break;
		case TutorialProgress.FIRST_EMPLOY:
			label += "FIRST_TIME_EMPLOY";
			break;
		case TutorialProgress.FIRST_LOTTERY:
			label += "FIRST_TIME_LOTTERY";
			break;
		case TutorialProgress.FIRST_MANAGE_DECK:
			label += "FIRST_TIME_TEAM";
			break;
		case TutorialProgress.FIRST_MOCK_BATTLE_1:
			label += "FIRST_TIME_MOCK_BATTLE";
			break;
		case TutorialProgress.FIRST_MOCK_BATTLE_2:
			label += "FIRST_TIME_MOCK_BATTLE_02";
			break;
		case TutorialProgress.LECTURE_REQUEST_1:
			label += "28_01";
			break;
		case TutorialProgress.LECTURE_REQUEST_2:
			label += "28_02";
			break;
		case TutorialProgress.LECTURE_REQUEST_3:
			label += "28_03";
			break;
		case TutorialProgress.LECTURE_REQUEST_4:
			label += "28_04";
			break;
		case TutorialProgress.LECTURE_REQUEST_5:
			label += "28_05";
			break;
		case TutorialProgress.LECTURE_REQUEST_6:
			label += "28_06";
			break;
		case TutorialProgress.LECTURE_REQUEST_7:
			label += "28_07";
			break;
		case TutorialProgress.LECTURE_REQUEST_8:
			label += "28_08";
			break;
		case TutorialProgress.LECTURE_REQUEST_9:
			label += "28_09";
			break;
		case TutorialProgress.LECTURE_REQUEST_10:
			label += "28_10";
			break;
		case TutorialProgress.LECTURE_REQUEST_11:
			label += "28_11";
			break;
		case TutorialProgress.LECTURE_REQUEST_12:
			label += "28_12";
			break;
		case TutorialProgress.LECTURE_REQUEST_13:
			label += "28_13";
			break;
		case TutorialProgress.LECTURE_REQUEST_14:
			label += "28_14";
			break;
		case TutorialProgress.LECTURE_REQUEST_15:
			label += "28_15";
			break;
		}
		return label + "_" + this.sentence_id.ToString("00");
	}

	/* ----------------------------------------*/
	/// <summary>
	/// Gets the list of assisting messages for a Lecture mode based on index.
	/// </summary>
	/// <returns>The talk tutorial data.</returns>
	/// <param name="detailId">Lecture_request_detail_id.</param>
	/* ----------------------------------------*/
	public static ConstTalkTutorialData[] getTalkTutorialDataByLectureRequestDetailId(int detailId)
	{
		return ConstTalkTutorialData.getTalkTutorialDataBySetId(31 + detailId - 1);
	}
}
