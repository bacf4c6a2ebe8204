// 初回だけ表示する説明 (ClientData.uFirstViewFlag の bit (値-1))
public enum TutorialFirstView
{
	/// <summary>
	/// NONE has no bit; HOME uses bit 0 and MOCK_BATTLE bit 10.
	/// </summary>
	NONE = 0,
	HOME = 1,
	DAIMYO_MAIN = 2,
	EVENT_MAIN = 3,
	TRAINING_MAIN = 4,
	EMPLOYMENT = 5,
	LOTTERY = 6,
	MANAGE_DECK = 7,
	MANAGE_SKILL = 8,
	VILLAGE = 9,
	VILLAGE_OTHERS = 10,
	MOCK_BATTLE = 11,
}
