/*
 * Controls a consent window. In view-only mode it swaps the agree and disagree buttons for a close
 * button; otherwise agree starts disabled. Button presses notify objReciever and destroy the
 * window.
 */
using System.Collections;
using UnityEngine;

public class Blacklist : MonoBehaviour {
	private WebViewObject	webViewObject;
	public static bool		bViewOnly;
	private KTUIButton		buttonAgree;

	public GameObject	objReciever { get; set; }
	public static string	szMessage = string.Empty;

	void Start() {
		// bViewOnly is reset after it is read, so the flag applies to one window only.
		if(bViewOnly) {
			GameObject obj;
			// 同意
			if((obj = gameObject.FindFromNameInChild("Button_Agree")) != null) {
				obj.SetActive(false);
			}
            // 不同意
            if ((obj = gameObject.FindFromNameInChild("Button_Disagree")) != null) {
                obj.SetActive(false);
            }
            // 閉じるボタン
            if ((obj = gameObject.FindFromNameInChild("Button_Close")) != null) {
                obj.SetActive(true);
            }

            bViewOnly = false;
        } else {
            // 同意ボタン
            GameObject objAgree = gameObject.FindFromNameInChild("Button_Agree");
            if (objAgree != null) {
                buttonAgree = objAgree.GetComponent<KTUIButton>();
                if (buttonAgree != null) {
                    // 最初は不可
                    buttonAgree.enable = false;
                }
            }
        }

		// 1枚もブラックリストメッセージが来なかった時、「閉じる」が表示できなくなるので少し経ってから表示する
		if(szMessage != string.Empty) {
			// 閉じるボタン
			StartCoroutine(EnableCloseButton(gameObject.FindFromNameInChild("Button_Close").GetComponent<KTUIButton>()));
		}
    }

	public IEnumerator EnableCloseButton(KTUIButton close) {
		// Waits three seconds before enabling the close button.
		yield return StartCoroutine(GameFuncs.WaitForSeconds(3f));
		close.enable = true;
	}
		
	/// <summary>
	/// Scales a size laid out for a 640-wide screen, e.g. 100 on a 1280-wide screen gives 200.
	/// </summary>
	private int Dot(int nSize) {
		// ウィンドウ幅に応じて比率を返す
		return nSize * Screen.width / 640;
	}

	public void OnPushButton(string name) {
		if(name == "Button_Agree") {
			// 同意した場合
			if(objReciever != null) {
				objReciever.SendMessage(string.Empty, SendMessageOptions.DontRequireReceiver);
				Destroy(this.gameObject);
			}
		} else if(name == "Button_Disagree") {
			// 同意しなかった場合
			if(objReciever != null) {
				objReciever.SendMessage(string.Empty, SendMessageOptions.DontRequireReceiver);
				Destroy(this.gameObject);
			}			
        } else if(name == "Button_Close") {
			// 閉じるボタン
			if(objReciever != null) {
				// Close asks the receiver to check for the next message before the window is
				// destroyed.
				objReciever.SendMessage("CheckNextBlackListMessage", SendMessageOptions.DontRequireReceiver);
				Destroy(this.gameObject);
			}
		}
	}
}
