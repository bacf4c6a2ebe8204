/*
 * Confirmation dialog that writes a mock player's mmr and wnn values into its two labels before
 * the yes/no choice.
 */
using UnityEngine;

public class MockBattleYesNoController : KTUIYesNo {
	public TMPro.TMP_Text currRatingValue;
	public TMPro.TMP_Text currWinCountValue;

	public void Init(MockPlayerData mockPlayer)
	{
		currRatingValue.text = mockPlayer.mmr.ToString();
		currWinCountValue.text = mockPlayer.wnn.ToString();
	}
}
