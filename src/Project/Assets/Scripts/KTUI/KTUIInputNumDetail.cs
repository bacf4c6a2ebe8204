/*
 * Runs a number-entry dialog. The value nNum can be changed with step and limit buttons, a slider,
 * or a keypad of digit, clear, backspace and sign keys. UpdateNum keeps the display, the slider
 * and each button's enabled state in step with nNum. A caller either sets recieveObject with
 * decideMethod and cancelMethod to receive a Result by SendMessage, or runs Blocked.InputNum,
 * which registers itself as resultReciever and waits until Decide or Cancel fills it in.
 * Back-button presses and forced closes both go through the Cancel branch, which also sets
 * isSelect and so ends a waiting Blocked coroutine.
 */
using UnityEngine;
using System.Collections;

public class KTUIInputNumDetail : KTUIWindowBase
{
    /// <summary>
    /// Payload sent to decideMethod or cancelMethod; a cancel always carries 0 and false.
    /// </summary>
    public class Result
    {
        public int nNum = 0;
        public bool isDecide = false;

        public Result(int _nNum,bool _isDecide)
        {
            nNum = _nNum;
            isDecide = _isDecide;
        }
    }

    public class Blocked
    {
        public int nNum = 0;
        public bool isDecide = false;
        public volatile bool isSelect = false;

        /// <summary>
        /// Opens the dialog, hands itself over as resultReciever, and finishes once OnPushButton
        /// sets isSelect, after which nNum and isDecide hold the answer.
        /// </summary>
        public IEnumerator InputNum(int nMin,int nMax,int nDefault = int.MinValue,GameObject parent = null)
        {
            // A default of 15 with range 1 to 10 is clamped to 10, and the int.MinValue default
            // clamps to nMin.
            if (nDefault < nMin)
                nDefault = nMin;
            else if (nDefault > nMax)
                nDefault = nMax;

            isSelect = false;

            KTUIInputNumDetail inputNum = KTUIRoot.InputNumDetail(null,nMin,nMax,nDefault);
            if (parent != null)
                inputNum.gameObject.ToChildObjectNCTrans(parent);
            
            inputNum.resultReciever = this;

            // Polls once per frame; a cancel leaves nNum untouched, so check isDecide first.
            while (isSelect == false)
                yield return null;
        }
    }

    [HideInInspector]
    public int nNum = 0;
    [HideInInspector]
    public int nMin = 0;
    [HideInInspector]
    public int nMax = 100;

    public GameObject recieveObject { get; set; }
    public string decideMethod { get; set; }
    public string cancelMethod { get; set; }
    public SE_ID se_Open { get; set; }
    public Blocked resultReciever { get; set; }

    [SerializeField]
    GameObject objPartsRoot = null;
    [SerializeField]
    GameObject objNumDisp = null;
    [SerializeField]
    KTUISliderNew slider = null;
    [SerializeField]
    KTUIButton buttonPlus = null;
    [SerializeField]
    KTUIButton buttonMinus = null;
    [SerializeField]
    KTUIButton buttonMax = null;
    [SerializeField]
    KTUIButton buttonMin = null;
    [SerializeField]
    KTUIButton buttonDecide = null;

    /// <summary>
    /// Limits the SendMessage callback to one send, even if Cancel runs again later, for example
    /// from a forced close.
    /// </summary>
    bool isSendMessage = false;

    /// <summary>
    /// When true, the next digit or backspace starts from 0 instead of editing the shown value. It
    /// starts true, so typing replaces the default, and the step and limit buttons set it again.
    /// </summary>
    bool isNextReset = true;

    public KTUIInputNumDetail()
    {
        this.resultReciever = null;
        this.recieveObject = null;
        this.decideMethod = null;
        this.cancelMethod = null;
        this.se_Open = SE_ID.Default;

        nNum = 0;
        nMin = 0;
        nMax = 100;
        isNextReset = true;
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

        slider.minValue = nMin;
        slider.maxValue = nMax;
        UpdateNum();
    }

    /// <summary>
    /// Keypad entry can put nNum outside nMin..nMax, so nothing is clamped here; Decide is enabled
    /// only while nNum is in range.
    /// </summary>
    void UpdateNum()
    {
        objNumDisp.ChangeText(nNum.ToString());

        buttonMinus.enable = nNum > nMin;
        buttonMin.enable = nNum > nMin;

        buttonPlus.enable = nNum < nMax;
        buttonMax.enable = nNum < nMax;

        buttonDecide.enable = nNum >= nMin && nNum <= nMax;

        slider.value = (float)nNum;
    }

    public virtual void OnPushButton(string name)
    {
        // Out-of-range values are refused here as well as in the UI, through the
        // buttonDecide.enable check.
        if (name == "Decide" && buttonDecide.enable)
        {
            if (recieveObject != null && decideMethod != null && isSendMessage == false)
            {
                recieveObject.SendMessage(decideMethod, new Result(nNum,true), SendMessageOptions.DontRequireReceiver);
            }
            if (resultReciever != null)
            {
                resultReciever.nNum = nNum;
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
                recieveObject.SendMessage(cancelMethod, new Result(0,false), SendMessageOptions.DontRequireReceiver);
            }
            if (resultReciever != null)
            {
                resultReciever.isDecide = false;
                resultReciever.isSelect = true;
            }
            isSendMessage = true;
            Exit();
        }
        else if (name == buttonMinus.name)
        {
            // Step and limit buttons are matched by their object names.
            nNum--;
            isNextReset = true;
            UpdateNum();
        }
        else if (name == buttonMin.name)
        {
            nNum = nMin;
            isNextReset = true;
            UpdateNum();
        }
        else if (name == buttonPlus.name)
        {
            nNum++;
            isNextReset = true;
            UpdateNum();
        }
        else if (name == buttonMax.name)
        {
            nNum = nMax;
            isNextReset = true;
            UpdateNum();
        }
        else if (name == "Button_1")
        {
            AddDigit(1);
        }
        else if (name == "Button_2")
        {
            AddDigit(2);
        }
        else if (name == "Button_3")
        {
            AddDigit(3);
        }
        else if (name == "Button_4")
        {
            AddDigit(4);
        }
        else if (name == "Button_5")
        {
            AddDigit(5);
        }
        else if (name == "Button_6")
        {
            AddDigit(6);
        }
        else if (name == "Button_7")
        {
            AddDigit(7);
        }
        else if (name == "Button_8")
        {
            AddDigit(8);
        }
        else if (name == "Button_9")
        {
            AddDigit(9);
        }
        else if (name == "Button_0")
        {
            AddDigit(0);
        }
        else if (name == "Button_Clear")
        {
            nNum = 0;
            UpdateNum();
        }
        else if (name == "Button_BS")
        {
            // Right after a step or limit press, or on the untouched default, backspace clears to
            // 0. Otherwise integer division drops the last digit, toward zero: 123 becomes 12 and
            // -123 becomes -12.
            if (isNextReset)
            {
                nNum = 0;
                isNextReset = false;
            }
            nNum /= 10;
            UpdateNum();
        }
        else if (name == "Button_PM")
        {
            // Negating 0 leaves 0, so a sign only shows once a nonzero digit exists.
            nNum = -nNum;
            UpdateNum();
        }
    }

    /// <summary>
    /// Appends a digit on the side matching the sign: 12 then 3 gives 123, and -12 then 3 gives
    /// -123. When nNum is 0 the digit replaces it.
    /// </summary>
    void AddDigit(int nDigit)
    {
        if (isNextReset)
        {
            nNum = 0;
            isNextReset = false;
        }

        if (nNum == 0)
        {
            nNum = nDigit;
        }
        else if (nNum > 0)
        {
            // Appending stops once the magnitude reaches 99999999. So 99999998 then 9 gives
            // 999999989, which caps the value at nine digits, inside int range.
            if (nNum < 99999999)
            {
                nNum *= 10;
                nNum += nDigit;
            }
        }
        else
        {
            if (nNum > -99999999)
            {
                nNum *= 10;
                nNum -= nDigit;
            }
        }

        UpdateNum();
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

    public void OnChangeValue(string name)
    {
        // Rounds the slider's float to the nearest int and writes it back through UpdateNum.
        nNum = Mathf.RoundToInt(slider.value);
        UpdateNum();
    }
}
