// ランキングの絞り込み (NetworkSendData_GetRankingData.srt、並び順の値と重ならない)
public enum RankingSubType
{
	WRESTLE_PARTICIPATING = 10,	// 決戦 : 今の日程の参加者
}
