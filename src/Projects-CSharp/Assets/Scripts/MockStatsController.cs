/*
 * Writes a mock player's mmr and wnn values as plain integers into the rating and win-count
 * labels.
 */
using UnityEngine;

public class MockStatsController : MonoBehaviour {
	public TMPro.TMP_Text ratingValue;
	public TMPro.TMP_Text winCountValue;

	public void Init(MockPlayerData mockPlayer)
	{
		ratingValue.text = mockPlayer.mmr.ToString();
		winCountValue.text = mockPlayer.wnn.ToString();
	}
}
