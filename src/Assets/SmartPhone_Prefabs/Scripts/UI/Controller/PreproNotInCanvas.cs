/*
 * On a button press, shows a blocking not-implemented message and keeps blockPanel active until
 * the dialog coroutine finishes.
 */
using UnityEngine;

public class PreproNotInCanvas : MonoBehaviour {
	public GameObject blockPanel;

	public void OnPushButton()
	{
		this.blockPanel.SetActive(true);
		StartCoroutine(popup());
	}

	private System.Collections.IEnumerator popup()
	{
		var yesno = new KTUIYesNo.Blocked();
		yield return StartCoroutine(yesno.Message("※pre-final版では未実装です"));
		this.blockPanel.SetActive(false);
	}
}
