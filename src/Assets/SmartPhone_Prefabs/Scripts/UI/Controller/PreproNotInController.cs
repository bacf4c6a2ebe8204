/*
 * A button that pops up a not-implemented message when pressed; if no message receiver is
 * assigned, Start makes the button's own GameObject the receiver.
 */
using UnityEngine;

using DG.Tweening;
using TMPro;

public class PreproNotInController : KTUIButton
{
	void Start() {
		if (messageReciever == null) {
			messageReciever = gameObject;
		}
	}

	//--------------------------------------------------------------------------
	/**
	 * ボタン押下、未実装メッセージを表示
	 */
	public void OnPushButton(string name)
	{
		StartCoroutine(popup());
	}

	private System.Collections.IEnumerator popup()
	{
		var yesno = new KTUIYesNo.Blocked();
		yield return StartCoroutine(yesno.Message("※pre-final版では未実装です"));
	}
}
