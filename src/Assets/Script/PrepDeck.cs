/*
 * Fills five CardFace slots with one team for display, from a saved player deck, an NPC deck,
 * shrine units, a plain card array or war units. Each Init overload shows a face for each filled
 * slot, hides the empty ones and marks a leader. The overloads differ in how they read the leader
 * index and in whether health shows max HP or current HP.
 */
using System.Collections.Generic;
using UnityEngine;

public class PrepDeck : MonoBehaviour {
	/// <summary>
	/// Slot order matches deck position, and every overload indexes this array from 0 to 4, so it
	/// needs five wired faces.
	/// </summary>
	[SerializeField] private CardFace[] cardFaces = new CardFace[5];

	/// <summary>
	/// Here deckData.ldr is 1-based, so a leader value of 1 marks face 0.
	/// </summary>
	public void Init(DeckData deckData) {
		var cardData = GameData.Instance.cardData;
		for (var i = 0; i < 5; i++) {
			var card = cardData.GetCardFromUniqueID(deckData.GetCardUniqueID(i));
			if (card != null) {
				cardFaces[i].SetCardFace(card);
				cardFaces[i].UpdateHealth(card.nMaxHp, card.nMaxHp);

				// 虎穴の合成スキルをチェック
				var requestData	= ConstData.Instance.requestData[ConstData.Instance.requestDetailData[GameWorkData.Instance.chosenRequestDetailId].request_id];
				// Reads the request chosen in GameWorkData. The bonus adds up every match between
				// the card's three skill slots and the request's three killer skills, comparing
				// base skill ids and adding the killer rate as a fraction. A slot index of 0 is
				// empty and is skipped. For example, matches at rates 50 and 20 give 0.7.
				if(requestData.hasKillerSkill())
				{
					var skillRate	= 0f;
					for(var j = 0; j < 3; j++)
					{
						for(var k = 0; k < 3; k++)
						{
							if(card.nSkillIndex[j] > 0 && ConstData.Instance.skillData[card.nSkillIndex[j]].nSkillBaseId == requestData.getKillerSkillId(k))
							{
								skillRate	+= requestData.getKillerSkillRate(k) / 100f;
							}
						}
					}
					cardFaces[i].UpdateKoukenBonus(skillRate);
				}
			} else {
				cardFaces[i].gameObject.SetActive(false);
			}
		}

		// リーダー設定
		cardFaces[deckData.ldr-1].SetLeader(true);
	}

	public void Init(ConstNpcDeckData npcDeckData) {
		for (var i = 0; i < 5; i++) {
			var data = ConstData.Instance.npcCardData[npcDeckData.GetNpcId(i)];
			if (data != null) {
				cardFaces[i].SetCardFace(data.getCardData());
				cardFaces[i].UpdateHealth(data.nMaxHp, data.nMaxHp);
			} else {
				cardFaces[i].gameObject.SetActive(false);
			}
		}
		// The NPC leader value is used directly as a 0-based index, unlike the ldr-1 used by the
		// other overloads.
		cardFaces[npcDeckData.leader].SetLeader(true);
	}

	public void Init(List<ShrineUnitInterface> listUnits, int[] u_id) {
		var cardData = GameData.Instance.cardData;
		for (var i = 0; i < 5; i++) {
			CardData card = null;
			foreach (var sui in listUnits) {
				// The first unit whose id matches the slot wins, and its health shows current HP
				// over max HP.
				if (sui.shrineUnitData.id == u_id[i]) {
					card = sui.shrineUnitData.getCardData();
					cardFaces[i].gameObject.SetActive(true);
					cardFaces[i].SetCardFace(card);
					cardFaces[i].UpdateHealth(sui.shrineUnitData.nHp, sui.shrineUnitData.nMaxHp);
					cardFaces[i].SetLeader(sui.shrineUnitData.isLeader);
					break;
				}
			}
			if (card == null) {
				cardFaces[i].gameObject.SetActive(false);
			}
		}
	}

	public void Init(CardData[] cards, int ldr) {
		for (var i = 0; i < 5; i++) {
			if (cards[i] != null && cards[i].id > 0) {
				cardFaces[i].gameObject.SetActive(true);
				cardFaces[i].SetCardFace(cards[i]);
				cardFaces[i].UpdateHealth(cards[i].nMaxHp, cards[i].nMaxHp);
				// Only the face at ldr-1 is flagged as leader; every other shown face has the flag
				// cleared.
				cardFaces[i].SetLeader(i == ldr-1);
			} else {
				cardFaces[i].gameObject.SetActive(false);
			}
		}
	}

	public void Init(WarUnitData[] cards, int ldr) {
		for (var i = 0; i < 5; i++) {
			if (cards[i] != null && cards[i].uniqueId > 0) {
				cardFaces[i].gameObject.SetActive(true);
				cardFaces[i].SetCardFace(GameData.Instance.cardData.GetCardFromUniqueID(cards[i].uniqueId));
				cardFaces[i].UpdateHealth(cards[i].hp, cards[i].maxHp);
				cardFaces[i].SetLeader(i == ldr-1);
			} else {
				cardFaces[i].gameObject.SetActive(false);
			}
		}
	}
}
