using UnityEngine;
using System.Collections.Generic;
using System.Diagnostics;
#if UNITY_PSP2
using Sony.Vita.Dialog.Ime;
using Sony.Vita.Dialog;
using Sony.Vita.Dialog.Messages;
#endif
using UnityEngine.Events;

public class KTUIEditBox : ExMonoBehaviour {
	public	GameObject	textObject;
	public	GameObject	cursorObject;
	public string		explain = string.Empty;
	public string		inputLeft = "85px";
	public string		inputTop = "230px";
	public string		inputWidth = "245px";
	public string		inputHeight = "36px";
	public string		inputColor = "rgb(0, 0, 0)";
	public string		inputBackgroundColor = "rgb(255, 255, 255)";
	public string		inputFontSize = "28px";
	public int			inputNeedType;
	public Texture2D	cursorTexture = null;
	public Vector2		cursorHotspot = new Vector2(0.0f, 0.0f);
	public int			lengthLimit = 10;

	public string text { get; set; }
	public bool disable {
		get { return boxCollider == null || !boxCollider.enabled; }
		set {
			if (boxCollider != null) boxCollider.enabled = !value;
		}
	}
	public bool enable {
		get { return !disable; }
		set { disable = !value; }
	}


	private MouseCollider		boxCollider;
	protected	bool			isMousePush = false;
	protected	bool			isMouseEnter = false;
	public	bool				IsNumberOnly = false;
	public	bool				IsMask = false;
	private	bool				bActive = false;
	private	float				fBlinkInterval = 0.5f;
	private	float				fBlinkTimer = 0;
	private	bool				bCursor = true;
	private	Vector2				rCursorBasePosition = new Vector2(0.0f, 0.0f);
	private UnityEngine.TouchScreenKeyboard	keyboard;
	public	GameObject	objReceiver = null;	// null: send all object, not null( = message receiver objecr ) : recv only objReceiver

	private static List<KTUIEditBox> currentInputBox = new List<KTUIEditBox>();


	protected override void OnAwake()
	{
		base.OnAwake();

		// Mouse Box
		boxCollider = gameObject.GetCollider();
		if (null==boxCollider) {
			boxCollider = gameObject.AddComponent<MouseCollider>();
			Rect tBound = gameObject.GetBound();
			Vector2 tOffset = new Vector2(0.0f, 0.0f);
			KTUIBoundObject tBoundObject = gameObject.GetComponent<KTUIBoundObject>();
			if (null != tBoundObject) {
				tOffset.x = tBoundObject.boundObject.transform.localPosition.x;
				tOffset.y = tBoundObject.boundObject.transform.localPosition.y;
			}
			boxCollider.center = tOffset;
			boxCollider.size.x = tBound.width;
			boxCollider.size.y = tBound.height;
		}

		rCursorBasePosition.x = boxCollider.center.x;
		rCursorBasePosition.y = boxCollider.center.y;

		if (cursorObject != null) {
			cursorObject.transform.localScale = new Vector3(0.3f, cursorObject.transform.localScale.y, cursorObject.transform.localScale.z);
		}

		Input.imeCompositionMode = IMECompositionMode.On;
	}

	public void OnDestroy()
	{
		currentInputBox.Remove( this );
		base.OnDestroy();
	}


#if UNITY_PSP2
	[Conditional("UNITY_PSP2")]
	private void InitVitaIME()
	{
		// subscribe to all the events

		Main.OnLog += OnVitaLog;
		Main.OnLogWarning += OnVitaLogWarning;
		Main.OnLogError += OnVitaLogError;
		Ime.OnGotIMEDialogResult += OnVitaGotIMEDialogResult;
	}

	[Conditional("UNITY_PSP2")]
	private void TermVitaIME()
	{
		// unsubscribe from all the events

		Main.OnLog -= OnVitaLog;
		Main.OnLogWarning -= OnVitaLogWarning;
		Main.OnLogError -= OnVitaLogError;
		Ime.OnGotIMEDialogResult -= OnVitaGotIMEDialogResult;
	}

	// log callback
	private void OnVitaLog(PluginMessage msg)
	{
		UnityEngine.Debug.Log("IME_LOG: " + msg.Text);
	}

	// log warning callback
	private void OnVitaLogWarning(PluginMessage msg)
	{
		UnityEngine.Debug.LogWarning("IME_WARNING: " + msg.Text);
	}

	// log error callback
	private void OnVitaLogError(PluginMessage msg)
	{
		UnityEngine.Debug.LogError("IME_ERROR: " + msg.Text);
	}

	// IME dialog result callback
	private void OnVitaGotIMEDialogResult(PluginMessage msg)
	{
		var result = Ime.GetResult();	// get the IME result

		// processing
		if (result.result == Ime.EnumImeDialogResult.Finished)
		{
			text = result.text;
			_SetResultText( text );
		}
		
		Inactivate();
	}
#endif


	// Use this for initialization
	protected override void OnStart ()
	{
		base.OnStart();
		if (text != null) {
			ActiveInputText(text);
		} else {
		}

		currentInputBox.Add( this );
	}
	
	// Update is called once per frame
	protected override void OnUpdate ()
	{
		base.OnUpdate();
		if (keyboard != null) {
			if (keyboard.wasCanceled) {
				OtherFocus();
				keyboard = null;
			} else {
				string str = string.Empty;
				if (keyboard.text != null) {
					str = keyboard.text;
				}
				str = str.Substring(0, str.Length > lengthLimit ? lengthLimit : str.Length);
				if (keyboard.done) {
					text = str;
					keyboard = null;
				}
				_SetResultText(str);
			}
		}
	}
	public void UpdateText()
	{
		_SetResultText(text);
	}
	private void _SetResultText(string resultText)
	{
		ActiveInputText( resultText );
		if (objReceiver != null) {
			objReceiver.SendMessage("OnMsgUpdate", resultText, SendMessageOptions.DontRequireReceiver);
		}
	}


	public override void OnMouseEvent_MouseDown (MouseManager_EventParam p)
	{
		if (enable) {
			if (TouchScreenKeyboard.visible) {
				return;
			}
			isMousePush = true;
			isMouseEnter = true;
		}
	}
	public override void OnMouseEvent_MouseEnter (MouseManager_EventParam p)
	{
		isMouseEnter = true;
	}
	public override void OnMouseEvent_MouseExit (MouseManager_EventParam p)
	{
		isMouseEnter = false;
	}
	public override void OnMouseEvent_MouseUp (bool isThis, MouseManager_EventParam p)
	{
		if (isThis && isMouseEnter && isMousePush) {
			if (keyboard != null && keyboard.active) {
				return;
			}

			if (keyboard == null) {
				var type = TouchScreenKeyboardType.Default;
				if (IsNumberOnly) {
					type = TouchScreenKeyboardType.NumberPad;
				}
				keyboard = TouchScreenKeyboard.Open( text, type, true, false, IsMask ? true : false, false, explain );
			}

			CheckOtherEdit();
		}

		isMousePush = false;
	}


#if UNITY_PSP2
	[Conditional("UNITY_PSP2")]
	private void OpenVitaIME()
	{
		// set IME dialog params
		var param = new ImeDialogParams();
		param.canCancel = false;
		param.enterLabel = Ime.EnumImeDialogEnterLabel.Default;
		param.languagesForced = true;
		param.maxTextLength = lengthLimit;
		param.option = Ime.FlagsTextBoxOption.Default;
		param.supportedLanguages = Ime.FlagsSupportedLanguages.Japanese;
		param.textBoxMode = Ime.FlagsTextBoxMode.Password;
		param.type = Ime.EnumImeDialogType.Default;
		param.initialText = text;
		param.title = explain;

		// request open IME dialog
		if (Application.platform == RuntimePlatform.PSP2)
		{
			Ime.Open(param);
		}
	}
#endif

	private void Inactivate()
	{
		bActive = false;
		if (cursorObject != null) {
			cursorObject.SetActive(false);
		}
	}

	public void UpdateCursorPosition()
	{
	}

	public void CheckOtherEdit()
	{
		foreach(KTUIEditBox box in currentInputBox) {
			if (box != null && box != this) {
				box.OtherFocus();
			}
		}
	}

	public void OtherFocus()
	{
		var strInputText = text;
		if (!string.IsNullOrEmpty(text) && IsMask) {
			strInputText = string.Empty;
			for (int i = 0; i < text.Length; i++) {
				strInputText += "*";
			}
		}
		textObject.ChangeText(strInputText);
		Inactivate();

		if (objReceiver != null) {
			objReceiver.SendMessage("OnMsgExit", text, SendMessageOptions.DontRequireReceiver);
		}
	}


	// input text 갱신
	public void ActiveInputText(string strInputText)
	{
		var text = strInputText;
		if (strInputText.Length > 0 && IsMask) {
			text = string.Empty;
			for (int i = 0; i < strInputText.Length - 1; i++) {
				text += "*";
			}
			text += strInputText.Substring(strInputText.Length - 1, 1);
		}
		textObject.ChangeText(text);
	}

	public void SetCursor(bool bVisible)
	{
		if (bVisible) {
			Cursor.SetCursor(cursorTexture, cursorHotspot, CursorMode.Auto);
		} else {
			Cursor.SetCursor(null, new Vector2(0.0f, 0.0f), CursorMode.Auto);
		}
	}
}
