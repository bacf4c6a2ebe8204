/*
 * Holds one row of a fixed conversation table. A static query collects the rows of one set from
 * ConstData.Instance.talkLotteryData, and instance methods build the row's message key and give
 * fixed display answers.
 */
using System.Collections.Generic;

// 固定会話テーブルデータ
[System.Serializable]
public class ConstTalkLotteryData : ConstBaseData
{
	public int		set_id;	// セットID
	public int		sentence_id;	// 文章ID
	public byte		flag;	// フラグ（矢印フラグ 0：矢印無し 1：矢印下 2：矢印右）
	public byte		pos_speaker;	// 0:なし 1:左 2:真ん中 3:右
	public int		left_card_id;	// 未決定：なし。トレーナー：0。obscured立ち絵：ポジション立ち絵ID（立ち絵ID）
	public byte		left_name_flag;	// 未決定：なし。トレーナー：0。obscured立ち絵：0固定
	public int		mid_card_id;	// 未決定：なし。トレーナー：立ち絵ID。obscured立ち絵：ポジション立ち絵ID（立ち絵ID）
	public byte		mid_name_flag;	// 未決定：なし。トレーナー：0。obscured立ち絵：0固定
	public int		right_card_id;	// 未決定：なし。トレーナー：0。obscured立ち絵：ポジション立ち絵ID（立ち絵ID）
	public byte		right_name_flag;	// 未決定：なし。トレーナー：0。obscured立ち絵：0固定
	public int		background;	// バックの表示（背景ID）

	public ConstTalkLotteryData()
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

	protected override bool RW(DataRW data)
	{
		id = data.RW_MSU(id);
		set_id = data.RW_MSU(set_id);
		sentence_id = data.RW_MSU(sentence_id);
		flag = data.RW_MS(flag);
		pos_speaker = data.RW_MS(pos_speaker);
		left_card_id = data.RW_MSU(left_card_id);
		left_name_flag = data.RW_MS(left_name_flag);
		mid_card_id = data.RW_MSU(mid_card_id);
		mid_name_flag = data.RW_MS(mid_name_flag);
		right_card_id = data.RW_MSU(right_card_id);
		right_name_flag = data.RW_MS(right_name_flag);
		background = data.RW_MSU(background);

		return true;
	}

	/// <summary>
	/// Filters on set_id, whatever the name says: returns the non-null rows whose set_id matches,
	/// in table order, as a new array that is empty when none match.
	/// </summary>
	public static ConstTalkLotteryData[] getTalkLotteryDataByFeatureCardId( int set_id ) {
		List<ConstTalkLotteryData> dataList = new List<ConstTalkLotteryData>();

		for( int i = 0; i < ConstData.Instance.talkLotteryData.Length; ++i ) {

			if( ConstData.Instance.talkLotteryData[i] != null && ConstData.Instance.talkLotteryData[i].set_id == set_id ) {
				dataList.Add( ConstData.Instance.talkLotteryData[i] );
			}
		}

		return dataList.ToArray();
	}

	/// <summary>
	/// Always NONE for this table, whatever the row holds.
	/// </summary>
	public ConstTalkTutorialData.AppearMode getAppearMode() {
		
		return ConstTalkTutorialData.AppearMode.NONE;
	}

	/// <summary>
	/// True only for a FEATURE_CARD set with sentence_id 2 to 5 inclusive and pos 1. For example,
	/// sentence 3 at pos 1 gives true, while sentence 6, or pos 2, gives false.
	/// </summary>
	public bool isSpecialLightUp( byte pos ) {
		if( set_id == ( int )TalkEngine.Definitions.CONVERSATION_TYPE.FEATURE_CARD ) {
			if( sentence_id >= 2 && sentence_id <= 5 && pos == 1 ) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Always 0.0f; no field of this row affects it.
	/// </summary>
	public float disappearAfter() {
		return 0.0f;
	}

	public string getMessageLabel() {
		string prefix = "MSG_TALK_LOTTERY_";
		// D2 and D3 pad with zeros to at least two and three digits without truncating: set_id 4
		// with sentence_id 12 gives MSG_TALK_LOTTERY_04_012, and a set_id of 123 keeps all three
		// digits.
		return prefix + set_id.ToString( "D2" ) + "_" + sentence_id.ToString( "D3" );
	}
}
