/*
 * Dialog component for yes/no questions and for messages that close on any button. A choice is
 * reported in two ways: through SendMessage to recieveObject using yesMethod or noMethod, and
 * through a Blocked object that a coroutine polls. Blocked.Wait registers itself as resultReciever
 * and yields each frame until a choice is made or the dialog is destroyed. Select runs at most
 * once per dialog, input is ignored until the wait time has run out, and a forced close counts as
 * "no".
 */
using UnityEngine;
using System.Collections;

// はい/いいえ(メッセージ)ダイアログのコンポーネント
//  はい : "Yes"/"Decide"  いいえ : "No"/"Cancel"  メッセージ(isYesNo=false)はどのボタンでも閉じる
public class ZENNEDEXYesNo : KTUIWindowBase {

	public enum ButtonID {
		Yes,
		No,
	}

	// コルーチンで結果を待つ
	//  var b = new KTUIYesNo.Blocked(); yield return StartCoroutine(b.YesNo(...)); if (b.isYes) ...
	public class Blocked {

		/// <summary>
		/// Set by Select or OnForceClose and polled every frame by Wait.
		/// </summary>
		public volatile bool isSelect;
		public bool isYes {get;set;}
		public bool isErrorSE {get;set;}
		public bool isSystem {get;set;}

		public Blocked() {
			isSelect	= false;
			isYes		= false;
			isErrorSE	= false;
			isSystem	= false;
		}

		public IEnumerator YesNo(string message, GameObject parent = null, ButtonID active = ButtonID.Yes, bool isError = false) {
			// The title is empty; either isError or isErrorSE selects the error sound.
			ZENNEDEXYesNo yesNo = KTUIRoot.YesNo("", message, null, null, null, (isError || isErrorSE) ? SE_ID.Global_Dialog_Error : SE_ID.Default, active);
			return Wait(yesNo, parent);
		}

		public IEnumerator YesNo(string title, string message, GameObject parent = null, ButtonID active = ButtonID.Yes) {
			ZENNEDEXYesNo yesNo = KTUIRoot.YesNo(title, message, null, null, null, isErrorSE ? SE_ID.Global_Dialog_Error : SE_ID.Default, active);
			return Wait(yesNo, parent);
		}

		// 作成済みのダイアログの結果を待つ
		public IEnumerator YesNo(ZENNEDEXYesNo yesNo) {
			return Wait(yesNo, null);
		}

		// メッセージ(閉じるまで待つ) isSE:開くときのSE fWaitTime:ボタンを受け付けるまでの時間
		public IEnumerator Message(string message, ZENNEDEXYesNo msgWindow = null, GameObject parent = null, bool isSE = true, float fWaitTime = 0.0f) {
			SE_ID se = isSE ? (isErrorSE ? SE_ID.Global_Dialog_Error : SE_ID.Default) : SE_ID.None;
			// When an existing window is reused, an empty message keeps its current text.
			if (msgWindow == null) {
				msgWindow = KTUIRoot.Message(message, null, null, se);
			} else {
				if (!string.IsNullOrEmpty(message)) {
					msgWindow.text = message;
				}
				msgWindow.se_Open = se;
			}
			// With fWaitTime 0 the buttons are accepted at once.
			msgWindow.SetWaitTime(fWaitTime);
			return Wait(msgWindow, parent);
		}

		private IEnumerator Wait(ZENNEDEXYesNo yesNo, GameObject parent) {
			// Reset so that a reused Blocked does not return the previous answer.
			isSelect	= false;
			isYes		= false;

			// The wait loop also ends when the dialog object is destroyed, because Unity then
			// compares it equal to null; isYes stays false unless set by OnForceClose.
			yesNo.resultReciever = this;
			if (parent != null) {
				yesNo.gameObject.ToChildObjectNCTrans(parent);
			}
			if (isSystem) {
				yesNo.ToSystem();
			}

			// 選択されるか、ダイアログが消えるまで
			while (isSelect == false && yesNo != null) yield return null;
		}
	}

	public TMPro.TextMeshProUGUI	titleTMPText;
	public TMPro.TextMeshProUGUI	contentTMPText;

	[SerializeField]
	private GameObject objPartsRoot = null;

	// はい/いいえボタン(オブジェクト名が押されたボタン名になる)
	[SerializeField]
	private ZENNEDEXButton Yes = null;
	[SerializeField]
	private ZENNEDEXButton No = null;

	/// <summary>
	/// When false, Select is always called with true, so every button reports "yes".
	/// </summary>
	public	bool	isYesNo = true;			// falseならメッセージ(どのボタンでも閉じる)

	private	float	m_fWaitTime = 0.0f;
	/// <summary>
	/// Blocks a second button press or back press once a choice is made.
	/// </summary>
	private	bool	isSelected = false;

	public ZENNEDEXYesNo() {
		resultReciever	= null;
		recieveObject	= null;
		yesMethod		= null;
		noMethod		= null;
		se_Open			= SE_ID.Default;
		activeButton	= ButtonID.Yes;
	}

	// 本文
	public string text {
		get { return contentTMPText != null ? contentTMPText.text : string.Empty; }
		set { if (contentTMPText != null) contentTMPText.text = value; }
	}

	public GameObject recieveObject { get; set; }		// 結果を受け取るオブジェクト
	public string yesMethod { get; set; }				// はいで呼ぶメソッド
	public string noMethod { get; set; }				// いいえで呼ぶメソッド
	public SE_ID se_Open { get; set; }
	public ButtonID activeButton { get; set; }			// 既定のボタン
	public Blocked resultReciever { get; set; }

	protected override void OnAwake() {
		base.OnAwake();

		// バックボタンフック
		Hook_BackButton();

		// 中身のObjがPartsRootという子供になっている前提
		if (objPartsRoot == null) {
			// If the field is unset, the child named PartsRoot is used.
			objPartsRoot = gameObject.FindFromNameInChild("PartsRoot");
		}
		if (objPartsRoot != null) {
			objPartsRoot.SetLayerChildAll(gameObject, 0);
		}
		// はい/いいえはこのダイアログが受け取る
		foreach (var button in new ZENNEDEXButton[] { Yes, No }) {
			if (button != null) {
				// Button presses go to this object, so OnPushButton receives the button's object
				// name.
				button.messageReciever = gameObject;
			}
		}
	}

	protected override void OnStart() {
		base.OnStart();

		// メッセージなら「いいえ」は使わない
		if (!isYesNo && No != null && Yes != null) {
			// The No button is hidden only when both buttons exist.
			No.gameObject.SetActive(false);
		}
		(objPartsRoot != null ? objPartsRoot : gameObject).Open(se_Open);
	}

	protected override void OnUpdate() {
		// Counts down each frame; SetWaitTime(0.5f) ignores input for about half a second.
		if (m_fWaitTime > 0.0f) {
			m_fWaitTime -= Time.deltaTime;
		}
		base.OnUpdate();
	}

	public void SetWaitTime(float fWaitTime) {
		m_fWaitTime = fWaitTime;
	}

	// システムダイアログ:チュートリアル中(矢印ボタン限定中)でも押せる
	public void ToSystem() {
		foreach (var button in GetComponentsInChildren<ZENNEDEXButton>(true)) {
			button.isSystemButton = true;
		}
	}

	public virtual void OnPushButton(string name) {
		// The 0.001 margin treats a nearly expired wait as expired.
		if (m_fWaitTime > 0.001f || isSelected) {
			return;
		}
		// "Yes" or "Decide" means yes; "No" or "Cancel" means no in yes/no mode and yes in message
		// mode, and "Close" is accepted only in message mode.
		if (name == "Yes" || name == "Decide") {
			Select(true);
		} else if (name == "No" || name == "Cancel" || (!isYesNo && name == "Close")) {
			Select(!isYesNo);
		}
	}

	// 結果を通知して閉じる
	void Select(bool isYes) {
		isSelected = true;

		// The SendMessage callback runs first, then the Blocked result is set, then the window
		// closes.
		string method = isYes ? yesMethod : noMethod;
		if (recieveObject != null && !string.IsNullOrEmpty(method)) {
			recieveObject.SendMessage(method, SendMessageOptions.DontRequireReceiver);
		}
		if (resultReciever != null) {
			resultReciever.isYes	= isYes;
			resultReciever.isSelect	= true;
		}
		Exit();
	}

	public override IEnumerator OnPushBackButton() {
		// Uses the same guards as the buttons: the back button answers "no" to a question and
		// closes a message as "yes".
		if (m_fWaitTime <= 0.001f && !isSelected) {
			SoundManager.Instance.PlaySE(SE_ID.Global_Dialog);
			Select(!isYesNo);
		}
		yield break;
	}

	// ウィンドウを閉じる演出開始
	protected override void OnExit() {
		gameObject.CloseDirect(objPartsRoot);
	}

	// 閉じずに消された:いいえ扱い
	protected override void OnForceClose() {
		// A dialog closed without a choice reports "no", so a waiting coroutine does not hang.
		if (resultReciever != null && !isSelected) {
			resultReciever.isYes	= false;
			resultReciever.isSelect	= true;
		}
	}
}
