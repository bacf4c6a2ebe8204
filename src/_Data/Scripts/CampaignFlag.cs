// キャンペーン (GameData.campaignFlags の bit 番号)
public enum CampaignFlag
{
	MOCK_BATTLE = 0,
	TRAINING_BONUS_CAMPAIGN = 1,
}
