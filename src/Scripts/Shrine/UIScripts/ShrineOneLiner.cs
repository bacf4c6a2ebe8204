/*
 * Popup showing a character portrait with one line of localized speech. Init hides the window,
 * sets the face, and picks the text key by OneLiner kind. Two kinds use fixed dungeon keys; the
 * others append the card id padded to three digits, so id 7 gives "007".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShrineOneLiner : KTUIWindowBase {
	public GameObject window;
	public LocalizationResponder speechText;
	public CardCharaIcon still;
	public Image stillImage;
	public GameObject objWindowParent;
	
	protected override void OnStart() {
		base.OnStart();

		GameObjectExtension.Open(objWindowParent);
	}
	protected override void OnExit() {
		GameObjectExtension.CloseDirect(gameObject,objWindowParent);
	}

	/// <summary>
	/// A coroutine, so its waiting step only runs when it is started through StartCoroutine.
	/// </summary>
	public IEnumerator Init(CardData cardData,OneLiner speechId){
		window.SetActive(false);
		still.faceID = cardData.nImageId;
		switch(speechId){
			case OneLiner.BEGINNING : speechText.key= "MSG_DUNGEON_ONELINER_1"; break;
			case OneLiner.OUTOFNOWHERE : speechText.key = "MSG_DUNGEON_ONELINER_2"; break;
			case OneLiner.VICTORY : speechText.key = "MSG_BATTLE_DEFEAT_LINES_" + cardData.id.ToString("D3"); break;
			case OneLiner.ESCAPE : speechText.key = "MSG_BATTLE_DRAW_LINES_" + cardData.id.ToString("D3"); break;
			case OneLiner.DEFEAT : speechText.key = "MSG_BATTLE_WIN_LINES_" + cardData.id.ToString("D3"); break;
		}
		// The window stays hidden until the portrait sprite is assigned, so the line never appears
		// without its image.
		yield return new WaitWhile(() => stillImage.sprite==null);
		window.SetActive(true);
	}
	
	private void OnPushButton(string name) { // Close button is disabled in this window, but just in case.
		Exit();
	}
}
