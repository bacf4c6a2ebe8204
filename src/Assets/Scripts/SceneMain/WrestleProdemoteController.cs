/*
 * Sets up a divider row in one of two ways. The first is a promote or demote marker that shows
 * only the matching base and its label. The second is a score label on the promote base, with
 * every direct child of that base hidden.
 */
using UnityEngine;
using TMPro;

public class WrestleProdemoteController : MonoBehaviour
{
	public GameObject promoteBase;
	public GameObject demoteBase;

	public TMP_Text text;

	public void Init(bool isUp) {
		promoteBase.SetActive(isUp);
		demoteBase.SetActive(!isUp);

		if (isUp) {
			text.text = LocalizationManager.instance.GetLocalizedValue("MSG_WRESTLE_RANK_UP_HERE");
		} else {
			text.text = LocalizationManager.instance.GetLocalizedValue("MSG_WRESTLE_RANK_DOWN_HERE");
		}
	}

	public void Init(int pt) {
		promoteBase.SetActive(true);
		foreach (Transform child in promoteBase.transform) {
			child.gameObject.SetActive(false);
		}

		text.text = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_WRESTLE_RANK_UP_SCORE"), pt);
	}
}
