/*
 * Language picker popup with two toggles whose indexes match Language values. In first-set mode it
 * hides Cancel, centres Confirm and confirms with a dialog worded in the chosen language.
 * Otherwise Confirm stays disabled until a different language is picked, and a localized dialog
 * asks for confirmation. The dialog calls back OnFirstChangeLanguage or OnChangeLanguage on this
 * object, which apply the selection and close the popup.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Fenratro;
using TMPro;
using rson;

public class LanguageSelectPopup : ZENNEDEXYesNo {
	[HideInInspector]  public	bool		isFirstSet = false;
	[SerializeField]   private	ZENNEDEXButton	cancel;
	[SerializeField]   private	ZENNEDEXButton	confirm;
	[SerializeField]   private	ZENNEDEXToggle[]	language = new ZENNEDEXToggle[2];
	private		Language		selected;

	protected override void OnStart() {
		base.OnStart();
		// Assumes the current Language value is 0 or 1, matching a toggle index.
		language[(int)LocalizationManager.GetLanguage()].isOn = true;

		if (isFirstSet) {
			cancel.gameObject.SetActive(false);

			RectTransform rect = confirm.GetComponent<RectTransform>();
			rect.anchoredPosition = new Vector2(0, rect.anchoredPosition.y);
		} else {
			confirm.disable = true;
		}
	}

	public override void OnPushButton(string name) {
		base.OnPushButton(name);

		if (name == "Confirm") {
			// Takes the first toggle that is on; if none is on, selected keeps its earlier value.
			for (int i = 0; i < 2; i++) {
				if (language[i].isOn) {
					selected = (Language)i;
					break;
				}
			}

			if (isFirstSet) {
				if (selected == Language.ZH_TW) {
					// These texts are literals in the candidate language, not looked up through
					// LocalizationManager.
					ZENNEDEXYesNo curDlg = ZENNEDEXRoot.YesNo("語言選擇", "以中文（繁體字）繼續游戲。\n是否確定？\n\n※游戲内可更換。", gameObject, "OnFirstChangeLanguage");
					curDlg.gameObject.FindFromNameInChild("Cancel").GetComponentInChildren<TextMeshProUGUI>().text = "否";
					curDlg.gameObject.FindFromNameInChild("Decide").GetComponentInChildren<TextMeshProUGUI>().text = "確定";
				} else {
					ZENNEDEXYesNo curDlg = ZENNEDEXRoot.YesNo("言語選択", "日本語でプレイします。\nよろしいでしょうか？\n\n※ゲーム内で変更できます。", gameObject, "OnFirstChangeLanguage");
					curDlg.gameObject.FindFromNameInChild("Cancel").GetComponentInChildren<TextMeshProUGUI>().text = "いいえ";
					curDlg.gameObject.FindFromNameInChild("Decide").GetComponentInChildren<TextMeshProUGUI>().text = "はい";
				}
			} else {
				ZENNEDEXRoot.YesNo(
					LocalizationManager.GetValue("MSG_GENERAL_LANGUAGE_SELECT"),
					LocalizationManager.GetValue("MSG_GENERAL_DIALOGBODY_CHANGE_LANGUAGE_YN"),
					gameObject, "OnChangeLanguage"
				);
			}
		} else if (!isFirstSet) {
			// In normal mode, any other button re-checks whether Confirm should be enabled.
			StartCoroutine(CheckConfirm());
		}
	}

	public void OnFirstChangeLanguage() {
		LocalizationManager.instance.changeLanguage(selected, false);
		recieveObject.SendMessage("ShowNotice");

		Exit();
	}

	public void OnChangeLanguage() {
		// TitleMain reads this flag on its next start, shows the confirm popup once, and clears
		// the flag.
		GameWorkData.Instance.isLanguageChanged = true;
		LocalizationManager.instance.changeLanguage(selected);

		Exit();
	}

	private IEnumerator CheckConfirm() {
		// Waits one frame so that the toggle states read below include this frame's change.
		yield return null;

		for (int i = 0; i < 2; i++) {
			if (language[i].isOn) {
				selected = (Language)i;
				break;
			}
		}
		confirm.disable = (selected == LocalizationManager.GetLanguage());
	}
}
