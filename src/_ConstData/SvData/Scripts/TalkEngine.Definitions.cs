namespace TalkEngine
{
	// 会話データの定義
	public static class Definitions
	{
		// 会話の種類 (ConstTalkLotteryData.set_id)
		public enum CONVERSATION_TYPE
		{
			FEATURE_CARD = 1,	// 目玉武将の紹介
		}
	}
}
