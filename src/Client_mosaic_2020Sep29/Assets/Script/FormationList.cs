/*
 * Shows the formation toggles, card and description for one deck, and locks the formation buttons
 * for decks committed elsewhere. Start caches one KTUIButton per toggle, then loads the request
 * deck when BattleSetup exists or the current managed deck otherwise. OnChangeDeck reads the deck
 * from the same two sources, selects its formation toggle and passes its fid to OnChangeFormation,
 * which refreshes the detail panel, card and text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class FormationList : MonoBehaviour {
	public KTUIToggle[] formation;
	public FormationDetailController formationDetail;
	public Image formationCard;
	public TextMeshProUGUI formationMessage;

	private KTUIButton[] formationButton = null;

	private void Start()
	{
 		this.formationButton = new KTUIButton[this.formation.Length];
		for(int i=0; i<this.formation.Length; i++)
		{
			this.formationButton[i] = this.formation[i].GetComponent<KTUIButton>();
		}

		if(BattleSetup.Instance != null)
		{
			OnChangeDeck(GameData.Instance.playerRequestData.deckId - 1);
		}else
		{
			OnChangeDeck(ManageDeck.CURRENT_DECK);
		}
	}

	public void OnChangeDeck(int deckID) {
		DeckData deck = BattleSetup.Instance == null ? ManageDeck.Instance().deckList.deckList[deckID].deckData : GameData.Instance.deckData[deckID];
		// When the panel is inactive it is switched on just long enough to set the toggle, then
		// off again, so its visibility does not change.
		if(!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
			// fid is 1-based: fid 3 selects formation[2].
			this.formation[deck.fid - 1].isOn = true;
			gameObject.SetActive(false);
		}else
		{
			this.formation[deck.fid - 1].isOn = true;
		}

		// formationButton stays null until Start runs, so earlier calls skip locking. The war deck
		// is always in the excluded list and the request deck only while a request is active;
		// buttons are disabled only outside BattleSetup.
		if(this.formationButton != null)
		{
			List<byte> exc = new List<byte>();
			exc.Add(GameData.Instance.playerRequestData.warDeckId);
			if(GameData.Instance.playerRequestData.currRequestId > 0) exc.Add(GameData.Instance.playerRequestData.deckId);
			if(exc.Contains((byte)(deckID+1)) && BattleSetup.Instance == null)
			{
				foreach (KTUIButton button in this.formationButton)
				{
					button.disable = true;
				}
			}else{
				foreach (KTUIButton button in this.formationButton)
				{
					button.disable = false;
				}
			}
		}

		OnChangeFormation(deck.fid);
	}

	public void OnChangeFormation(int formationID) {
		this.formationDetail.Init(formationID);
		this.formationCard.sprite = SpriteCorrecter.GetFormationCard(formationID);
		this.formationMessage.text = LocalizationManager.instance.GetLocalizedValue("MSG_TEAM_FORMATION_DESCRIPTION_"+formationID);
	}
}
