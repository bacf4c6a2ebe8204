/*
 * Debug viewer that applies a typed card ID to every CardCharaSpineBase in cardCharas. It does
 * this on each edit of the input field and again when Enter or Return is pressed, and shows the ID
 * zero-padded to five digits.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CardCharaSpineViewerController : SceneMainBase {
	public CardCharaSpineBase[]	cardCharas;
	public InputField inputField;
	public TMP_Text cardIdText;

	protected override void OnStart() {
		base.OnStart();

		inputField.onValueChanged.AddListener((string text) => {
			// int.Parse throws on empty or non-numeric text; 42 is shown as 00042.
			int id = int.Parse(text);
			cardIdText.text = id.ToString("D5");
			foreach(CardCharaSpineBase cardChara in cardCharas) {
				cardChara.faceID = id;
			}
		});
	}

	protected override void OnUpdate() {
		base.OnUpdate();

		if(Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return)) {
			int id = int.Parse(inputField.text);
			cardIdText.text = id.ToString("D5");
			foreach(CardCharaSpineBase cardChara in cardCharas) {
				cardChara.faceID = id;
			}
		}
	}

	private void OnPushButton(string name) {
		if(name == "Back") {
			CationGameController.Instance.SceneReply_CationHome();
			return;
		}
	}
}
