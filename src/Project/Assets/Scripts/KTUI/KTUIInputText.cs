/*
 * Shows a text-entry dialog made of a prompt, an edit box limited to nMaxLength characters and an
 * optional paste button. The entered text goes either by SendMessage to recieveObject or into a
 * waiting Blocked object. Blocked.InputText opens the dialog, registers itself as resultReciever
 * and yields each frame until Decide or Cancel sets isSelect. OnUpdate re-evaluates the Decide and
 * Paste buttons every frame from the edit box and the clipboard.
 */
using UnityEngine;
using System.Collections;
using System;

public class KTUIInputText : KTUIWindowBase
{
    public class Result
    {
        public string text;
        public bool isDecide;

        public Result(string _text,bool _isDecide)
        {
            text = _text;
            isDecide = _isDecide;
        }
    }

    public class Blocked
    {
        public string text = string.Empty;
        public bool isDecide = false;
        public volatile bool isSelect = false;

        /// <summary>
        /// Nothing is validated here. A cancel leaves text at its earlier value, so callers should
        /// check isDecide.
        /// </summary>
        public IEnumerator InputText(string message,int nMaxLength,string szDefault = "",GameObject parent = null)
        {
            isSelect = false;

            KTUIInputText inputText = KTUIRoot.InputText(message,null,nMaxLength,szDefault);
            if (parent != null)
                inputText.gameObject.ToChildObjectNCTrans(parent);
            
            inputText.resultReciever = this;

            while (isSelect == false)
                yield return null;
        }
    }

    [HideInInspector]
    public string szDefault = string.Empty;
    [HideInInspector]
    public int nMaxLength = 8;
    public string text { get; set;}
    public GameObject recieveObject { get; set; }
    public string decideMethod { get; set; }
    public string cancelMethod { get; set; }
    public SE_ID se_Open { get; set; }
    public Blocked resultReciever { get; set; }

    [SerializeField]
    GameObject textObject = null;
    [SerializeField]
    GameObject objPartsRoot = null;
    [SerializeField]
    KTUIButton buttonDecide = null;
    [SerializeField]
    KTUIButton buttonPaste = null;

    [SerializeField]
    KTUIEditBox editBox = null;

    /// <summary>
    /// Stops decideMethod or cancelMethod from being sent twice, for example when a forced close
    /// follows a decision.
    /// </summary>
    bool isSendMessage = false;

    public KTUIInputText()
    {
        this.resultReciever = null;
        this.recieveObject = null;
        this.decideMethod = null;
        this.cancelMethod = null;
        this.text = "OK?";
        this.se_Open = SE_ID.Default;

        this.szDefault = string.Empty;
        this.nMaxLength = 8;
    }

    protected override void OnAwake()
    {
        base.OnAwake();
        Hook_BackButton();

        objPartsRoot.SetLayerChildAll(gameObject, 0);
    }

    protected override void OnStart()
    {
        base.OnStart();

        if (se_Open != SE_ID.None)
            objPartsRoot.Open(se_Open);
        // A prompt prefixed with "P:" turns on the paste button and is shown without the prefix,
        // so "P:Enter code" displays "Enter code".
        if (text.Length >= 2 && text.Substring(0,2) == "P:")
        {
            text = text.Substring(2);
            buttonPaste.gameObject.SetActive(true);
        }
        textObject.ChangeText(text);

        // The edit box starts with szDefault and is limited to nMaxLength.
        editBox.textObject.ChangeText(szDefault);
        editBox.lengthLimit = nMaxLength;
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
        // Decide needs a non-empty edit box. Paste needs more than one clipboard character, so a
        // one-character clipboard cannot be pasted.
        if (buttonDecide != null)
            buttonDecide.enable = editBox.text != string.Empty;
        buttonPaste.enable = UniClipboard.value != null && UniClipboard.value.Length > 1;
    }

    public virtual void OnPushButton(string name)
    {
        if (name == "Decide")
        {
            if (recieveObject != null && decideMethod != null && isSendMessage == false)
            {
                recieveObject.SendMessage(decideMethod, new Result(editBox.text,true), SendMessageOptions.DontRequireReceiver);
            }
            if (resultReciever != null)
            {
                resultReciever.text = editBox.text;
                resultReciever.isDecide = true;
                resultReciever.isSelect = true;
            }
            isSendMessage = true;
            Exit();
        }
        else if (name == "Cancel")
        {
            if (recieveObject != null && cancelMethod != null && isSendMessage == false)
            {
                recieveObject.SendMessage(cancelMethod, new Result(String.Empty,false), SendMessageOptions.DontRequireReceiver);
            }
            if (resultReciever != null)
            {
                resultReciever.isDecide = false;
                resultReciever.isSelect = true;
            }
            isSendMessage = true;
            Exit();
        }
        else if (name == "Paste")
        {
			if (UniClipboard.value != null && UniClipboard.value.Length > 1)
			{
				//強制切り

				string tmpPaste = UniClipboard.value.Substring(0,Mathf.Min(editBox.lengthLimit,UniClipboard.value.Length));
				// Paste replaces the whole edit box content rather than inserting at a point. With
				// a limit of 8, "ABCDEFGHIJ" becomes "ABCDEFGH".
				editBox.text = tmpPaste;
				editBox.UpdateText();
			}
        }
    }

    public override IEnumerator OnPushBackButton()
    {
        OnPushButton("Cancel");
		SoundManager.Instance.PlaySE(SE_ID.Global_Dialog,1f,false,0f);
		yield break;
    }
    
    protected override void OnExit()
    {
        gameObject.CloseDirect(objPartsRoot);
    }

    protected override void OnForceClose()
    {
        OnPushButton("Cancel");
    }
}
