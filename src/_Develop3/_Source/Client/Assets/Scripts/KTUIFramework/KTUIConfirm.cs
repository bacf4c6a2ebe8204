/*
 * Drives a dialog with a single close action and reports the outcome to a KTUIConfirm.Blocked,
 * which a coroutine can wait on. Blocked.Confirm opens the dialog through KTUIRoot.Confirm,
 * registers itself as resultReciever and yields every frame until isSelect is true. The Close
 * button and a forced close report isConfirm true, the back button reports false, and each of them
 * sets isSelect. isDestroy chooses between destroying the dialog through Exit and only hiding it,
 * and SetWaitTime blocks button presses until OnUpdate has counted that time down.
 */
using UnityEngine;
using System.Collections;
using TMPro;

/// <summary>
/// 確認画面のコンポーネント
/// </summary>
public class KTUIConfirm : KTUIWindowBase {

	public enum Type {
		Confirm,				// 確認はい/いいえ
		Close,					// 閉じる
	}

	public Type type;

	public TMPro.TextMeshProUGUI	titleTMPText;
	public TMPro.TextMeshProUGUI	contentTMPText;
	public TMPro.TextMeshProUGUI	buttonTMPText;

	[SerializeField]
	private TMPro.TextMeshProUGUI	textObject;

	[SerializeField]
	private KTUIDrawWindow			windowObject;

	// 確認ボタンのスプライト
	public Sprite spriteConfirm;

	public	KTUIButton buttonConfirm;
	[SerializeField]
	private KTUIButton[] buttons;

	[SerializeField]
	private GameObject objPartsRoot = null;

	public	bool	isDestroy = true;
	[SerializeField]
	private float isAutoResize_Min = 0;

	private	float m_fWaitTime = 0.0f;

	/// <summary>
	/// Starts with no receiver, so closing reports nothing unless Blocked.Confirm or a caller
	/// assigns one.
	/// </summary>
	public KTUIConfirm() {
		resultReciever = null;
		se_Open = SE_ID.Default;
	}

	public class Blocked {
		
		/// <summary>
		/// Polled every frame by Confirm and set from the dialog's handlers; volatile makes each
		/// poll read the current value.
		/// </summary>
		public volatile bool isSelect;
		public bool isConfirm {get;set;}
		public bool isErrorSE {get;set;}
		public bool isSystem {get;set;}

		public Blocked() {
			isSelect    = false;
			isErrorSE	= false;
			isSystem    = false;
			isConfirm 	= false;
		}
		public IEnumerator Confirm(string message, string title = "", GameObject parent = null, KTUIYesNo.ButtonID active = KTUIYesNo.ButtonID.Yes) {

			// Reset first so that one Blocked can be reused for several dialogs in turn.
			isSelect	= false;

			KTUIConfirm confirm = KTUIRoot.Confirm(title, message, "MSG_GENERAL_CLOSE", TextAlignmentOptions.Center, isErrorSE?SE_ID.Global_Dialog_Error:SE_ID.None);
			confirm.resultReciever	= this;
			if(parent != null){
				confirm.gameObject.ToChildObjectNCTrans(parent);
			}
			if(isSystem){
				confirm.ToSystem();
			}

			while (isSelect == false) yield return null;
		}
	}

	public SE_ID se_Open {
		get;
		set;
	}
	// 回答受け取り先
	public KTUIConfirm.Blocked resultReciever {
		get;
		set;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	protected override void OnAwake() {
		base.OnAwake();

		// バックボタンフック
		Hook_BackButton();

		// 中身のObjがPartsRootという子供になっている前提
		if(objPartsRoot == null){
			// Falls back to a child named PartsRoot when none is assigned in the inspector.
			objPartsRoot = gameObject.FindFromNameInChild("PartsRoot");
		}
		if(objPartsRoot != null){
			objPartsRoot.SetLayerChildAll( gameObject, 0 );
		}
	}

	// Use this for initialization
	protected override void OnStart () {
		base.OnStart();
		if (buttonConfirm != null) {
			buttonConfirm.SetButtonSprite(spriteConfirm, true);
		}
		if (textObject != null) {
			textObject.text = contentTMPText.text;
		}
	}

	/// <summary>
	/// A destroyable dialog animates only its PartsRoot, with se_Open. A kept dialog opens as a
	/// whole with the default sound and sets _IsBokashi on a KTUIMostTopWindow if one is attached.
	/// </summary>
	void OnEnable() {
		if (isDestroy == true) {
			if (objPartsRoot != null) {
				objPartsRoot.Open(se_Open);
			}
		} else {
            gameObject.Open(SE_ID.Default);
            var window = GetComponent<KTUIMostTopWindow>();
            if (window != null)
                window._IsBokashi = true;
		}
	}

	/// <summary>
	/// 更新
	/// </summary>
	protected override void OnUpdate() {
		if (m_fWaitTime > 0.0f) {
			m_fWaitTime -= Time.deltaTime;
		}
		base.OnUpdate();
	}

	public virtual void OnPushButton(string name) {
		// Presses are ignored while wait time remains. Example: after SetWaitTime(0.5), OnUpdate
		// subtracts each frame's delta, and presses work again once the remainder is 0.001 or
		// less.
		if (m_fWaitTime > 0.001f) {
			return;
		}
		// Only the button named Close is handled here; subclasses can override this method for
		// other names.
		if (name == "Close") {
			if (resultReciever != null) {
				resultReciever.isConfirm = true;
				resultReciever.isSelect  = true;
			}

			// 動的なダイアログなので永続化せずデスイする設定の場合こういう処理
			if (isDestroy == true) {
				Exit();
			} else {
				gameObject.CloseNoDestroy();
			}
		}
	}

	public void ToSystem() {
		if (buttons != null) {
			foreach (var button in buttons) {
				button.isSystemButton = true;
			}
		}
	}

	public void SetWaitTime( float fWaitTime ) {
		m_fWaitTime = fWaitTime;
	}

	public override IEnumerator OnPushBackButton()
	{
		SoundManager.Instance.PlaySE(SE_ID.Global_Dialog);

		if (resultReciever != null) {
			resultReciever.isConfirm = false;
			resultReciever.isSelect  = true;
		}

		// 動的なダイアログなので永続化せずデスイする設定の場合こういう処理
		if (isDestroy == true) {
			Exit();
		} else {
			gameObject.CloseNoDestroy();
		}


		yield break;
	}
	/// <summary>
	/// ウィンドウを閉じる演出開始
	/// </summary>
	protected override void OnExit()
	{
		gameObject.CloseDirect(objPartsRoot);
	}
	/// <summary>
	/// A forced close counts as confirmed, so a waiting coroutine is released.
	/// </summary>
	protected override void OnForceClose() {
		if (resultReciever != null) {
			resultReciever.isConfirm = true;
			resultReciever.isSelect  = true;
		}
	}
}
