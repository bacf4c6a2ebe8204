/*
 * Builds five deck pages into a horizontal snap scroller on Awake, one per entry of GameData's
 * deck data, and keeps the name and cost labels in step with the page shown. Decks tied to an
 * active request or to the war deck are flagged to Deck.Init as excluded. ToggleDisplay forwards
 * the cost display switch to every built deck, so it relies on Awake having filled all five slots
 * first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class DeckList : MonoBehaviour {
	public Deck deckPrefab;
	public TextMeshProUGUI nameParam;
	public TextMeshProUGUI costParam;
	public TextMeshProUGUI costMax;
	public UnityEngine.UI.Extensions.HorizontalScrollSnap horizontalScrollSnap;
	[SerializeField] private Material textMaterial;
	[SerializeField] private Material textRedMaterial;

	[HideInInspector] public bool showCost = false;
	[HideInInspector] public Deck[] deckList = new Deck[5];

	public void ToggleDisplay(bool isCost) {
		showCost = isCost;

		for(int i=0; i<this.deckList.Length; i++) {
			this.deckList[i].ToggleDisplay(showCost);
		}
	}

	// Use this for initialization
	void Awake () {
		// Deck ids here are 1-based, so slot i is matched against 1 + i: a request deckId of 2
		// flags Deck_1.
		List<byte> exc = new List<byte>();
		if(GameData.Instance.playerRequestData.currRequestId > 0) exc.Add(GameData.Instance.playerRequestData.deckId);
		if(GameData.Instance.playerRequestData.warDeckId > 0) exc.Add(GameData.Instance.playerRequestData.warDeckId);
		for(int i = 0; i < 5; i++)
		{
			deckList[i] = Instantiate(deckPrefab);
			deckList[i].name = "Deck_" + i;
			deckList[i].Init(GameData.Instance.deckData[i], this, this.transform.parent, exc.Contains((byte)(1 + i)));
			this.horizontalScrollSnap.AddChild(deckList[i].gameObject);
		}
		horizontalScrollSnap.UpdateLayout();
	}

	public void OnPageChange(int page) {
		this.nameParam.text = LocalizationManager.instance.GetLocalizedValue("MSG_TEAM_SQUAD_" + (page + 1));
		SetCostParam(deckList[page].deckCost);
	}

	/// <summary>
	/// Only costs above 10 switch to the red material; a cost of exactly 10 keeps the normal one.
	/// </summary>
	public void SetCostParam(float cost) {
		if(cost > 10) this.costParam.fontSharedMaterial = textRedMaterial;
		else this.costParam.fontSharedMaterial = textMaterial;

		this.costParam.text = cost.ToString();
		this.costMax.text = "/10";
	}

	private System.Collections.IEnumerator RevertPage(int page) {
		yield return null;
		horizontalScrollSnap.ChangePage(page);
	}
}
