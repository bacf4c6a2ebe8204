/*
 * Fills one war opponent entry. Init makes five card faces from masterCardFace on its first call,
 * reuses them later, lays the opponent's five deck slots out as one leader face and four side
 * faces, and shows the rank marker for its difficulty. OnPushButton opens a detail view of the
 * same deck.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class WarOpponentButtonController : MonoBehaviour
{
	public  CardFace                masterCardFace;
	public  Transform               leaderCardFacePos;
	private CardFace                leaderCardFace;
	public  Transform[]             cardFacePos;
	private List<CardFace>          listCardFaces = new List<CardFace>();
	
	public  TMP_Text                multiplierValue;

	public  DeckDetailController    masterDeckDetail;
	private DeckDetailController    deckDetail;

	public  GameObject[]            opponentRank;

	public  KTUIButton              button;
	public  KTUIToggle              toggle;
	
	private WarOpponentData         warOpponent;
	
	public void Init(WarOpponentData warOpponent)
	{
		this.warOpponent = warOpponent;

		// Faces are created only on the first Init, so later calls with another opponent reuse the
		// same five instances.
		if (leaderCardFace == null) {
			leaderCardFace = Instantiate(masterCardFace, leaderCardFacePos);
			leaderCardFace.transform.localPosition = Vector3.zero;
			for (int i = 0; i < 4; i++) {
				var cardFace = Instantiate(masterCardFace, cardFacePos[i]);
				cardFace.transform.localPosition = Vector3.zero;
				listCardFaces.Add(cardFace);
			}
		}

		// Only non-leader slots use up a side face. Example: with ldr = 2 and all slots filled,
		// slots 1, 3, 4 and 5 go to side faces 0 to 3.
		int index = 0;
		for (int i = 0; i < 5; i++) {
			var card = warOpponent.deck.cards[i];
			if (card != null && card.id > 0) {
				// ldr is a 1-based slot number.
				if (warOpponent.deck.ldr - 1 != i) {
					listCardFaces[index].gameObject.SetActive(true);
					listCardFaces[index].SetCardFace(card, false);
					// Opponents are shown at full health, with current and max both set to nMaxHp.
					listCardFaces[index].UpdateHealth((int) card.nMaxHp, (int) card.nMaxHp);
					index++;
				} else {
					leaderCardFace.SetCardFace(card, false);
					leaderCardFace.UpdateHealth((int) card.nMaxHp, (int) card.nMaxHp);
					leaderCardFace.SetLeader(true);
				}
			} else {
				// An empty slot hides its side face, so a face left from an earlier opponent does
				// not stay visible.
				listCardFaces[index].gameObject.SetActive(false);
				index++;
			}
		}

		// difficulty is 1-based, so difficulty 1 shows opponentRank[0].
		opponentRank[warOpponent.difficulty - 1].SetActive(true);
	}

	private void OnPushButton(string name)
	{
		// A new view is made only when none is held, so repeated presses do not stack windows.
		if (name == "Detail" && deckDetail == null) {
			deckDetail = Instantiate(masterDeckDetail);
			deckDetail.Init(warOpponent.deck);
		}
	}
}
