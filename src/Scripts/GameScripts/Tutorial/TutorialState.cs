// チュートリアルの進行状態 (ClientData.nTutorial、99以上で完了)
public enum TutorialState
{
	INIT = 0,
	REGISTERED = 1,
	LOTTERY_CARDS = 2,
	CARDS_CONFIRMED = 3,
	REQUEST_BATTLE = 4,
	REQUEST_CLEARED = 5,
	IN_DUNGEON_1 = 6,
	IN_DUNGEON_2 = 7,
	/// <summary>
	/// The highest member is 8; no member marks the finished state.
	/// </summary>
	DUNGEON_CLEARED = 8,
}
