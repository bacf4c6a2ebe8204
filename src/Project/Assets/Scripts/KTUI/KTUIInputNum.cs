/*
 * Popup that lets the player step an integer between nMin and nMax and reports the result once by
 * SendMessage. The caller sets the range, text, receiver and method names before Start, which
 * opens the parts and clamps the starting value. Decide, Cancel, the back button and a forced
 * close all end in Finish, which sends at most one message and then exits.
 */
using UnityEngine;
using System.Collections;

// 数値を増減して決めるポップアップ(KTUIRoot.InputNumで作る)
//  決定 : recieveObject.SendMessage(decideMethod, 数値)  キャンセル : SendMessage(cancelMethod)
public class KTUIInputNum : KTUIWindowBase
{
    [HideInInspector]
    public int nNum = 0;
    [HideInInspector]
    public int nMin = 0;
    [HideInInspector]
    public int nMax = 100;

    public string text { get; set; }
    public GameObject recieveObject { get; set; }
    public string decideMethod { get; set; }
    public string cancelMethod { get; set; }
    public SE_ID se_Open { get; set; }

    [SerializeField]
    GameObject objPartsRoot = null;
    [SerializeField]
    GameObject objText = null;
    [SerializeField]
    GameObject objNumDisp = null;
    [SerializeField]
    KTUIButton buttonPlus = null;
    [SerializeField]
    KTUIButton buttonMinus = null;

    /// <summary>
    /// Set by the first Finish, so later presses or a forced close during exit send nothing more.
    /// </summary>
    bool isSendMessage = false;

    public KTUIInputNum()
    {
        this.text = string.Empty;
        this.se_Open = SE_ID.Default;
    }

    protected override void OnAwake()
    {
        base.OnAwake();
        Hook_BackButton();

        if (objPartsRoot != null)
            objPartsRoot.SetLayerChildAll(gameObject, 0);
    }

    protected override void OnStart()
    {
        base.OnStart();

        if (objPartsRoot != null)
            objPartsRoot.Open(se_Open);
        if (objText != null)
            objText.ChangeText(text);
        UpdateNum();
    }

    void UpdateNum()
    {
        // Also clamps values set from outside: nNum 105 with a range of 0..100 shows 100 and
        // disables plus.
        nNum = Mathf.Clamp(nNum, nMin, nMax);
        if (objNumDisp != null)
            objNumDisp.ChangeText(nNum.ToString());
        if (buttonMinus != null)
            buttonMinus.enable = nNum > nMin;
        if (buttonPlus != null)
            buttonPlus.enable = nNum < nMax;
    }

    public virtual void OnPushButton(string name)
    {
        // Buttons are matched by name; Minus and Plus also work through their literal names
        // without the serialized buttons.
        if (name == "Decide")
        {
            Finish(decideMethod, true);
        }
        else if (name == "Cancel")
        {
            Finish(cancelMethod, false);
        }
        else if ((buttonMinus != null && name == buttonMinus.name) || name == "Minus")
        {
            nNum--;
            UpdateNum();
        }
        else if ((buttonPlus != null && name == buttonPlus.name) || name == "Plus")
        {
            nNum++;
            UpdateNum();
        }
    }

    void Finish(string method, bool isDecide)
    {
        // A null receiver or method name still closes the popup, just without a message.
        if (recieveObject != null && method != null && isSendMessage == false)
        {
            if (isDecide)
                recieveObject.SendMessage(method, nNum, SendMessageOptions.DontRequireReceiver);
            else
                recieveObject.SendMessage(method, SendMessageOptions.DontRequireReceiver);
        }
        isSendMessage = true;
        Exit();
    }

    public override IEnumerator OnPushBackButton()
    {
        OnPushButton("Cancel");
        SoundManager.Instance.PlaySE(SE_ID.Global_Dialog);
        yield break;
    }

    protected override void OnExit()
    {
        gameObject.CloseDirect(objPartsRoot);
    }

    protected override void OnForceClose()
    {
        // A forced close counts as Cancel, so the receiver still gets cancelMethod unless a
        // message has already gone out.
        OnPushButton("Cancel");
    }
}
