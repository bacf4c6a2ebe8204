/*
 * A pointer-driven button: the pointer down, up, enter and exit callbacks set press and hover
 * flags, and OnUpdate turns those flags and the disable rules into a ButtonState each frame. That
 * state drives the disabled sprite, the dimming plates and the press easing. A completed release
 * plays a sound and a flash, then sends OnPushButton with the object's name to messageReciever,
 * either at once or after pushDelayMin seconds. While that wait runs,
 * GameWorkData.Instance.bAllButtonDisable blocks presses on every button, and the timer, OnEnable,
 * OnDisable and OnDestroyCalled all clear it again if this button set it. Buttons whose lowercased
 * name is matched against backCancelCloseNames join a static list, and Escape fakes a tap on the
 * newest entry if a raycast at its position hits it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using System.Collections;
using GTEvents;
using DG.Tweening;

/// <summary>
/// GT版ボタンコントロールスクリプト
/// </summary>
public class ZENNEDEXButton : ExMonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// GetState returns only Disable, Push, Over or Normal; None is the starting value of state, so
    /// the first frame always counts as a state change.
    /// </summary>
    public enum ButtonState
    {
        None,
        Normal,
        Over,
        Push,
        Disable,
        Highlighted,
        Max,
    }

    /// <summary>
    /// Normal sends its message on release, Toggle also flips on at release and shows Push while
    /// on, and Repeat sends on press and again while held.
    /// </summary>
    public enum Type
    {
        Normal,
        Toggle,
        Repeat,
    }

    /// <summary>
    /// Static and shared by every instance: while it holds a name, each non-system button with a
    /// different name reads as disabled through isArrowedButton.
    /// </summary>
    static public string szOnlyArrowedButton = null;
    //枠外として確定
    private string onlyArrowedButton
    {
        set { szOnlyArrowedButton = value; }
        // System buttons always read null here, so the single-button restriction never disables
        // them.
        get { return isSystemButton ? null : szOnlyArrowedButton; }
    }

    /// <summary>
    /// Seconds for fPushRate to travel between 0 and 1; at 60 fps each frame moves it by about
    /// 0.0167 / 0.1 ≈ 0.17, so roughly six frames.
    /// </summary>
    const float fPushTime = 0.1f;//押し込む時間

    /// <summary>
    /// Read by GetState only for Type.Toggle, where true shows the Push state; OnPointerUp flips
    /// it.
    /// </summary>
    public bool on { set; get; }//ON・OFFスイッチ

    public GameObject messageReciever = null;//メッセージレシーバーGameObject
    private Sprite button_main = null;// 通常のスプライト(エディター上で設定したもの)
    public bool isFlashOnPush = true;// スイッチを押したら光るかどうか
    public bool isDepressedOnPush = true;//押された時に凹むか
    public float animePower = 1f;
    public bool isPushOnce = false;//ボタンを一回のみの押す
    public GameObject objFlashOnPush = null;//スイッチを押したら光るオブジェクト
    public GameObject[] objFlashOnPushMulti = null;
    /// <summary>
    /// Values above 0.01 make OnUpdate fire a FlashOver animation each time the shared timer turns,
    /// but only while the button is enabled.
    /// </summary>
    public float lightAnimeCycle = 0f;//ライト点滅・発光のアニメーション周期(0だと無効)
    public float lightAnimePower = 1f;

    /// <summary>
    /// Copied into pushWait on release; zero or less sends OnPushButton immediately instead of
    /// deferring it.
    /// </summary>
    public float pushDelayMin = 0.3f;// 押された後の待機時間

    public Color color_disable = new Color(0.35f, 0.35f, 0.35f, 1f);//ボタンのdisable時の表示カラー
    public float disableAlpha = 0.65f;
    public bool isUseDisablePlate = true;
    public Sprite button_disable = null; //押せない状態のスプライト
    public Vector2 button_disable_move = Vector2.zero;

    /// <summary>
    /// x is the seconds held before repeating starts, and each repeat subtracts y * 0.5 from the
    /// held time; with (0.5, 0.1) repeats begin after 0.5 s and then come every 0.05 s.
    /// </summary>
    public Vector2 repeatSpeed = new Vector2(0.5f, 0.1f);//リピートタイプの場合の動作インターバル

    /// <summary>
    /// Passed to GetTopZ when choosing the Z position for the dimming plates.
    /// </summary>
    public GameObject[] ignoreDisable = null;//サーチしたが無視する対象
    public GameObject textObject = null;
    /// <summary>
    /// SE_ID.Default maps to SE_ID.ID_Start in PlayPushSE and SE_ID.None plays nothing;
    /// se_ButtonDownClip takes precedence over both.
    /// </summary>
    public SE_ID se_ButtonDown = SE_ID.Default;//押した時再生するDSE
    public SE_ID se_ButtonEnabled = SE_ID.None;//選択可能になったとき再生するSE
    public SE_ID se_ButtonDisable = SE_ID.Default;//押せない時に再生するSE
    public AudioClip se_ButtonDownClip = null;//押した時再生するオーディオクリップ

    public Type type = Type.Normal;
    public ProgressManager.Condition progressCondition;
    public bool isSystemButton = false;//非矢印ボタンかどうか
    public bool escapeShortcut = false;//エスケープが押された時に有効

    protected bool isMousePush = false;
    protected bool isMouseEnter = false;
    /// <summary>
    /// Last frame's state; OnUpdate compares it with GetState to detect changes before overwriting
    /// it.
    /// </summary>
    protected ButtonState state = ButtonState.None;
    public float fPushRate = 0f;
    Vector3 positionOrg = new Vector3();

    private MouseCollider boxCollider = null;

    /// <summary>
    /// Raw flag; the disable property combines it with the single-button restriction.
    /// </summary>
    public bool isDisable = false;
    /// <summary>
    /// Counts down while a deferred OnPushButton is pending; OnPointerDown ignores new presses
    /// while it is above zero.
    /// </summary>
    private float pushDelay = -1f;

    public bool process_children = false;
    private bool isProceessText = false;
    public bool process_text
    {
        set { isProceessText = value; }
        get { return isProceessText; }
    }
    /// <summary>
    /// Eases from 0 to 1 toward the disabled look; OnStart seeds it so a button that starts
    /// disabled does not fade in.
    /// </summary>
    float fDisableRate = 0f;
    /// <summary>
    /// Seconds the Repeat button has been held, minus what each repeat subtracted.
    /// </summary>
    float m_fPushTime = 0f;
    /// <summary>
    /// Post-release countdown; together with pushDelay it keeps the global lock held until both run
    /// out.
    /// </summary>
    float pushWait = 0;
    public float pushLongWaitMin = 0.5f;
    /// <summary>
    /// Cooldown after a long-press message; OnMouseEvent_LongTouch returns early while it is above
    /// zero.
    /// </summary>
    float pushLongWait = 0;
    public bool autoToggle = true;

    /// <summary>
    /// Set when this button took, or is about to take, the global bAllButtonDisable lock, so every
    /// exit path knows to release it.
    /// </summary>
    bool isPushButton = false;

    /// <summary>
    /// Handle passed back into the shared timer each frame so this button keeps its place in the
    /// cycle.
    /// </summary>
    ZENNEDEXSynchroTime lightAnimeTime;
    GameObject[] objHighlighter;
    /// <summary>
    /// Dimming plates, created on the first disabled frame and then only shown or hidden.
    /// </summary>
    GameObject[] objDisabler = null;

    /// <summary>
    /// Holds the SpriteRenderer or UI Image found in OnAwake; the sprite swaps check its runtime
    /// type.
    /// </summary>
    private Component objRenderer = null;
    private UnityEngine.UI.Image imgCanvas = null;
    private ZENNEDEXToggle toggle = null;
    private UnityEngine.UI.Button button = null;

    public Sprite[] button_highlight = null;
    [HideInInspector]
    public bool isHighlighted = false;
    public bool isHighlightParamAutoset = true;
    public Color color_highlight = new Color(1f, 1f, 1f, 0.6f);

    /// <summary>
    /// 矢印ボタンを一つだけ表示している
    /// </summary>

    public bool disable
    {
        set { isDisable = value; }
        // Reads false only when isDisable is false and no other button holds the single-button
        // name; setting false can therefore still read true.
        get { return isArrowedButton() && !isDisable ? false : true; }
    }

    public bool enable
    {
        // Inverse of disable; its setter writes isDisable through disable.
        set { disable = value ? false : true; }
        get { return disable ? false : true; }
    }

    void KeepCompilerQuiet()
	{
		if( objHighlighter != null ){}
	}

	protected void OnEnable()
	{
        //ロック解除されてないなら解除
        if (isPushButton)
        {
            // Releases a lock left over if the object was deactivated during a deferred press.
            GameWorkData.Instance.bAllButtonDisable = false;
            isPushButton = false;
        }
        //Backかどうか判定する物なら追加
        if (ValueExtension.IsContains(backCancelCloseNames, name.ToLower()))
        {
            // Appending makes this the Escape target; RemoveAll then drops entries whose objects
            // were destroyed.
            backCancelCloseList.Add(this);
            backCancelCloseList.RemoveAll(b => b == null);
        }
		return;
	}

	protected void OnDisable()
	{
        //ロック解除されてないなら解除
        if (isPushButton)
        {
            GameWorkData.Instance.bAllButtonDisable = false;
            isPushButton = false;
        }
        // Removing it makes the previously added button the Escape target again.
        backCancelCloseList.Remove(this);
    }

    protected override void OnAwake()
    {
        base.OnAwake();

        // Buttons named Back or Cancel, or flagged escapeShortcut, are also registered through
        // Hook_BackButton.
        if (name == "Back" || name == "Cancel" || escapeShortcut)
        {
            Hook_BackButton();
        }

        // A SpriteRenderer is tried first and otherwise a UI Image; in both cases a missing
        // disabled sprite falls back to the main sprite.
        objRenderer = gameObject.GetComponent<Renderer>();
        if (objRenderer != null && objRenderer is SpriteRenderer)
        {
            button_main = ((SpriteRenderer)objRenderer).sprite;
            if (button_disable == null)
                button_disable = button_main;//暗転スプライトがなければ通常テクスチャを使う
        }
        else
        {
            objRenderer = gameObject.GetComponent<UnityEngine.UI.Image>();
            if (objRenderer != null)
            {
                button_main = ((UnityEngine.UI.Image)objRenderer).sprite;
                if (button_disable == null)
                    button_disable = button_main;
            }
        }
    }

    public void SetButtonSprite(Sprite sprite, bool isForceChangeDisable = false)
    {
        // When the disabled sprite was only a copy of the main one it follows the new sprite; a
        // dedicated disabled sprite is kept unless isForceChangeDisable is set.
        if (button_main == button_disable || isForceChangeDisable)//同一ボタン使い回し時対応
            button_disable = sprite;
        button_main = sprite;
        if (objRenderer is SpriteRenderer)
            ((SpriteRenderer)objRenderer).sprite = sprite;
        else if (objRenderer is UnityEngine.UI.Image)
            ((UnityEngine.UI.Image)objRenderer).sprite = sprite;
    }


    protected override void OnDestroyCalled()
    {
        base.OnDestroyCalled();
        //ロック解除されてないなら解除
        if (isPushButton)
        {
            // Releases the global lock so other buttons are not left blocked after this one is
            // destroyed.
            GameWorkData.Instance.bAllButtonDisable = false;
        }
        backCancelCloseList.Remove(this);
    }

    protected override void OnStart()
    {
        base.OnStart();

        // Starting at the final value stops the first frames from animating toward the disabled
        // look.
        if (disable)
            fDisableRate = 1f;
        else
            fDisableRate = 0f;

        toggle = gameObject.GetComponent<ZENNEDEXToggle>();
        button = gameObject.GetComponent<UnityEngine.UI.Button>();

        // Comvert generic RaycastTarget include ignored object.
        if (this.GetComponent<UnityEngine.UI.MaskableGraphic>() == null && this.GetComponent<Collider2D>() == null)
        {
            // Use Collider2D for Block raycast.
            // (Prevent over lay bottom)
            BoxCollider2D col = gameObject.AddComponent<BoxCollider2D>();

            // Use same button enabled
            // Exception "GraphicObject" && "Full Sctreen Transparent"
            MouseCollider mc = GetComponent<MouseCollider>();
            // The BoxCollider2D was added only because there was no graphic or 2D collider to
            // catch raycasts; with an Object-plane MouseCollider it copies that size and center,
            // otherwise it covers 1334 x 750 centered, and with no MouseCollider it keeps its
            // default size.
            if (mc != null)
            {
                if (mc.hitPlane == AreaType.Object)
                {
                    col.size = mc.size;
                    col.offset = mc.center;
                }
                else
                {
                    col.size = new Vector2(1334, 750);
                    col.offset = Vector2.zero;
				}
            }
		}
    }

    #region 内部処理

    private void SendPushMessage()
    {
        // Sends nothing while disabled; with isPushOnce it disables itself first, so later presses
        // are refused.
        if(messageReciever != null && enable){
            if (isPushOnce)
                disable = true;
            messageReciever.SendMessage("OnPushButton", name, SendMessageOptions.DontRequireReceiver);
            //if it has toggle just set this shit (auto-toggle)
            if( toggle != null && autoToggle )
                toggle.isOn = !toggle.isOn;
            // A UI Button's onClick is invoked here only when that Button is not interactable.
            if (button != null && button.interactable == false) button.onClick.Invoke();
        }
    }
    /// <summary>
    /// Static stack of Escape targets; only the last element is ever tapped.
    /// </summary>
    static public List<ZENNEDEXButton> backCancelCloseList = new List<ZENNEDEXButton>();

    /// <summary>
    /// Matched against the lowercased object name in OnEnable.
    /// </summary>
    readonly string[] backCancelCloseNames =
        {"back","cancel","close","no","cardsortno","cardfilterno","jointskillsortno","redrawyes","redrawconfirmno"
                ,"confirmno","minimise","cardsplash"};//それぞれの文字列
    static public bool isBackCancelCloseAvailable(PointerEventData pointer)
    {
        // Requires a non-empty list, which OnUpdate checks; it overwrites the caller's pointer
        // with the newest button's screen position from the main camera.
        pointer.position = CameraMain.Instance.GetComponent<Camera>().WorldToScreenPoint(backCancelCloseList[backCancelCloseList.Count - 1].transform.position);
        var b = backCancelCloseList[backCancelCloseList.Count - 1].transform as RectTransform;
        //pivot情報を使ってスクリーン座標を補正
        if (b != null)
            pointer.position = new Vector2(pointer.position.x + (0.5f - b.pivot.x) * 2, pointer.position.y + (0.5f - b.pivot.y) * 2);

        ExecuteEvents.Execute(backCancelCloseList[backCancelCloseList.Count - 1].gameObject, pointer, ExecuteEvents.pointerEnterHandler);
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(pointer, results);
        if (results.Count > 0)
        {
            //現在のボタンまたはその子
            if (results[0].gameObject == backCancelCloseList[backCancelCloseList.Count - 1].gameObject
                || results[0].gameObject.transform.IsChildOf(backCancelCloseList[backCancelCloseList.Count - 1].transform))
            {
                return true;
            }
        }
        return false;
	}

    protected override void OnUpdate()
    {
        base.OnUpdate();

        //Back
        if (Input.GetKeyDown(KeyCode.Escape) && backCancelCloseList.Count > 0)
        {
            // Each press of Escape fakes pointer down then up on the newest registered button, so
            // it passes through the same lock and delay logic as a real tap.
            var pointer = new PointerEventData(EventSystem.current);

            if (isBackCancelCloseAvailable(pointer))
            {
                ExecuteEvents.Execute(backCancelCloseList[backCancelCloseList.Count - 1].gameObject, pointer,
                    ExecuteEvents.pointerDownHandler);//ダウン
                ExecuteEvents.Execute(backCancelCloseList[backCancelCloseList.Count - 1].gameObject, pointer,
                    ExecuteEvents.pointerUpHandler);//アップ
            }
        }

        // When the deferred wait ends it clears the single-button name if this button held it,
        // releases the lock and sends OnPushButton; this needs a receiver and IsDisableKey
        // returning false.
        if (pushDelay > 0f)
        {
            pushDelay -= Time.deltaTime;
            if (pushDelay <= 0f && messageReciever != null && !IsDisableKey())
            {
                //ActiveとなっているボタンがOnlyArrowなら解除
                if (onlyArrowedButton != null && name == onlyArrowedButton)
                {
                    onlyArrowedButton = null;
                }
                GameWorkData.Instance.bAllButtonDisable = false;
                isPushButton = false;
                SendPushMessage();
            }
        }

        if (pushWait >= 0)
        {
            pushWait -= Time.deltaTime;
        }

        if (pushLongWait >= 0)
        {
            pushLongWait -= Time.deltaTime;
        }

        //押すディレイが消えたならここで排除
        if (isPushButton && pushDelay <= 0 && pushWait <= 0)
        {
            // Frees the lock once both countdowns have run out; this also covers a lock taken in
            // OnPointerDown with no release, or a deferred send that was skipped.
            GameWorkData.Instance.bAllButtonDisable = false;
            isPushButton = false;
        }
        // A set progress condition overwrites enable every frame, so manual enable or disable
        // changes do not last.
        if (progressCondition != ProgressManager.Condition.None)
            enable = ProgressManager.IsEnabled(progressCondition);

        var pos = Vector3.zero;

        var curstate = GetState();
        // The enabled sound plays on the frame the button leaves Disable; None and Default both
        // keep it silent.
        if (this.state == ButtonState.Disable && curstate != ButtonState.Disable
            && se_ButtonEnabled != SE_ID.None && se_ButtonEnabled != SE_ID.Default)
        {
            SoundManager.Instance.PlaySE(se_ButtonEnabled);
        }

        // Moves fDisableRate toward 1 while disabled and toward 0 otherwise, with a step of
        // Time.deltaTime / 0.35, about 0.35 s for the full range.
        fDisableRate = GameMath.MoveValue(fDisableRate, curstate == ButtonState.Disable ? 1.0f : 0.0f, Time.deltaTime / 0.35f);

        {
            float val = fDisableRate * fDisableRate;
            pos += new Vector3(button_disable_move.x * val, button_disable_move.y * val, 0);
        }

        // Repeat buttons already sent once in OnPointerDown; this sends again whenever the held
        // time reaches repeatSpeed.x.
        if (type == Type.Repeat && isMousePush && enable)    //押下中
        {
            m_fPushTime += Time.deltaTime;
            if (m_fPushTime >= repeatSpeed.x) {
                SendPushMessage();
                m_fPushTime -= repeatSpeed.y * 0.5f;
            }
        }

        // Sprite Setting
        if (objRenderer is SpriteRenderer)
        {
            // テクスチャの切替
            if (curstate != state)
            {
                // Only entering Disable swaps the sprite; the other states leave it unchanged.
                switch ( curstate )
                {
                    case ButtonState.Normal:
                    case ButtonState.Over:
                    case ButtonState.Push:
                        break;

                    case ButtonState.Disable:
                        ((SpriteRenderer)objRenderer).sprite = button_disable;
                        break;
                }
            }
        }
        else if (objRenderer is UnityEngine.UI.Image)
        {
            // テクスチャの切替
            if (curstate != state)
            {
                switch (curstate)
                {
                    case ButtonState.Normal:
                    case ButtonState.Over:
                    case ButtonState.Push:
                        break;
                    case ButtonState.Disable:
                        ((UnityEngine.UI.Image)objRenderer).sprite = button_disable;
                        break;
                }
            }
        }

        //Check
        if (curstate == ButtonState.Disable && objDisabler == null)
        {
            // Plates are built under every object from GetOverlayPlateBase at 0.01 below GetTopZ;
            // if none were created the array is reset to null so the next disabled frame tries
            // again.
            if (isUseDisablePlate)
            {
                var disablerZ = gameObject.GetTopZ(ignoreDisable) - 0.01f;

                var images = GetOverlayPlateBase();
                if (images != null)
                {
                    objDisabler = new GameObject[images.Length];
                    bool isGenerated = false;
                    for (int i = 0; i < images.Length; i++)
                    {
                        objDisabler[i] = images[i].CreateDisablePlate(disablerZ);
                        if (objDisabler[i] != null)
                        {
                            isGenerated = true;
                            objDisabler[i].SetObjectAlpha(disableAlpha);
                        }
                    }
                    if (!isGenerated)
                        objDisabler = null;
                }
            }
        }

        //Stateが変更した
        if (state != curstate)
        {
            // Plates are shown on entering Disable and hidden when leaving it.
            if (curstate == ButtonState.Disable)
            {
                if (objDisabler != null && isUseDisablePlate)
                {
                    foreach (GameObject question in objDisabler)
                    {
                        if (question != null)
                            question.SetActive(true);
                    }
                }
            }
            else
            {
                if (objDisabler != null)
                {
                    foreach (GameObject question in objDisabler)
                    {
                        if (question != null)
                            question.SetActive(false);
                    }
                }
            }
        }

        state = curstate;

        if (state == ButtonState.Push)
        {
            // fPushRate climbs toward 1 while pushed and falls toward 0 otherwise, clamped to that
            // range.
            fPushRate += Time.deltaTime / fPushTime;
            if (fPushRate > 1f)
                fPushRate = 1f;
        }
        else
        {
            fPushRate -= Time.deltaTime / fPushTime;
            if (fPushRate < 0f)
                fPushRate = 0f;
        }

        float deph;
        // Cubic easing: at fPushRate 0.5, pushing gives 1 − 0.5³ = 0.875 and releasing gives 0.5³
        // = 0.125.
        if (state == ButtonState.Push)
        {
            deph = 1f - fPushRate;
            deph *= deph * deph;
            deph = 1f - deph;
        }
        else
        {
            deph = fPushRate * fPushRate * fPushRate;
        }

        if (lightAnimeCycle > 0.01f && enable)
        {
            // The shared timer hands back the handle for this cycle; when IsTurn is true, a
            // FlashOver plays with layer −1 at 75% of lightAnimePower.
            lightAnimeTime = ZENNEDEXGlobalSynchroTime.Instance.buttonAnime.Get(lightAnimeCycle, lightAnimeTime);
            if (lightAnimeTime.IsTurn())
            {
                PushAnime(-1, lightAnimePower * 0.75f, ZENNEDEXButtonAnime.Type.FlashOver);
            }
        }
    }

    void Enable(bool isEnable)
    {

    }
    #endregion
    private bool isArrowedButton()
    {
        //OnlyArrowdButtonがかかった
        if (onlyArrowedButton != null && name != onlyArrowedButton)
        {
            // Another button holds the single-button name, so this one counts as disabled.
            return false;
        }

        return true;
    }

    protected ButtonState GetState()
    {
        // Priority: disabled, then a Toggle that is on, then pressed inside (Push), pressed
        // outside (Over), hovered (Over), and otherwise Normal.
        if (disable)
            return ButtonState.Disable;

        if (type == Type.Toggle && on)
            return ButtonState.Push;

        if (isMousePush)
        {
            if (isMouseEnter)
                return ButtonState.Push;
            else
                return ButtonState.Over;
        }
        else
        {
            if (isMouseEnter)
                return ButtonState.Over;
            else
                return ButtonState.Normal;
        }
    }

    /// <summary>
    /// ボタンにテキストを表示(objectNameItemText参照)
    /// </summary>
    public void SetButtonText(string text)
    {
        if (textObject != null)
        {
            // Does nothing when no textObject is assigned.
            textObject.ChangeText(text);
        }
    }

    /// <summary>
    /// ボタンのテキストの色を変更
    /// </summary>
    public void SetButtonTextColor(Color color)
    {
        if (textObject != null)
        {
            textObject.SetObjectColor(color);
        }
    }


    /// <summary>
    /// ボタンの当たり判定を消すのではなく見た目だけの機動を止める
    /// </summary>
    public void SetButtonDisableOnly()
    {
        // Writes isDisable directly and drops the button from the Escape list; a set
        // progressCondition can re-enable it on the next frame.
        isDisable = true;
        backCancelCloseList.Remove(this);
    }

    void PlayPushSE()
    {
        // An assigned clip wins; otherwise Default plays SE_ID.ID_Start and None plays nothing.
        if (se_ButtonDownClip != null)
        {
            //サウンドマネージャー介さず即音出す
            SoundManager.Instance.PlaySE(se_ButtonDownClip);
        }
        else if (se_ButtonDown != SE_ID.None)
        {
            SE_ID play_se = SE_ID.ID_Start;
            if (se_ButtonDown != SE_ID.Default)
                play_se = se_ButtonDown;

            SoundManager.Instance.PlaySE(play_se);
        }
    }

    void PlayDisableSE()
    {
        if (se_ButtonDisable != SE_ID.None)
        {
            // Default maps to SE_ID.ButtonError; None keeps the refused press silent.
            SE_ID play_se = SE_ID.ButtonError;
            if (se_ButtonDisable != SE_ID.Default)
                play_se = se_ButtonDisable;

            SoundManager.Instance.PlaySE(play_se);
        }
    }

    #region //かぶったトウチイベンtを収めるもの
    /// <summary>
    /// Keeps a second press from sinking the button twice or overwriting positionOrg with the sunk
    /// position.
    /// </summary>
    protected bool isPosDown = false;//凹み状態

    public void OnPointerDown(PointerEventData eventData)
    {
        // While any button holds the global lock, or this one has a pending press, the press is
        // refused and pointerPress is cleared.
        if (IsCancelObjcectCheck())
        {
            //なし
            eventData.pointerPress = null;
            return;
        }

        // A press that arrives during a deferred send still schedules the long-press check below
        // but changes no state.
        if (pushDelay <= 0)
        {
            isMousePush = true;
            isMouseEnter = true;
            m_fPushTime = 0f;
            // Sinks 0.05 units for world objects and 5 for RectTransform ones, after saving the
            // rest position for OnPointerUp.
            if (isDepressedOnPush && !isDisable && !isPosDown)
            {
                Vector3 sink = Vector3.zero;
                if (GetComponent<RectTransform>() == null)
                {
                    sink = Vector3.down * 0.05f;
                }
                else
                {
                    sink = Vector3.down * 5f;
                }
                positionOrg = transform.localPosition.Duplicate();
                transform.localPosition = positionOrg + sink;
                isPosDown = true;
            }

            if (messageReciever != null)
            {
                // OnPushButtonImmediate fires on every accepted down; Repeat buttons also animate,
                // sound and send OnPushButton right away.
                messageReciever.SendMessage("OnPushButtonImmediate", name, SendMessageOptions.DontRequireReceiver);
                if (type == Type.Repeat) //すぐ反応
                {
                    PushAnime(1, 1f, ZENNEDEXButtonAnime.Type.Both);
                    PlayPushSE();
                    SendPushMessage();
                }
                else
                {
                    // Other types only mark the pending press, which refuses further presses until
                    // OnUpdate or the release clears it.
                    if (gameObject.activeSelf)
                        isPushButton = true;
                }
            }
        }
        //リピートでない場合は、長押しを検知する。
        if (type != Type.Repeat)
        {
            // Long press fires after 0.5 s unless OnPointerUp cancels it first.
            Invoke("OnMouseEvent_LongTouch", 0.5f);
        }
    }


    public virtual void OnPointerUp(PointerEventData eventData)
    {
        // A drag cancels the press, so the release below does not count as a tap.
        if (eventData.dragging) isMousePush = false;
        if (isDepressedOnPush && isPosDown)
        {
            transform.localPosition = positionOrg;
            isPosDown = false;
        }
        // Only a release while still pressed and inside the button counts; a disabled button plays
        // its error sound instead.
        if (isMouseEnter && isMousePush)
        {
            if (disable)
            {
                PlayDisableSE();
            }
            else
            {
                if (type == Type.Toggle)
                {
                    on = on ? false : true;
                }

                //repeat時は、DOWN時に処理しているのでスルー
                if (messageReciever != null
                     && type != Type.Repeat)
                {
                    //ボタンを押すアニメーションを付ける
                    PushAnime(1, 1f, ZENNEDEXButtonAnime.Type.Both);

                    PlayPushSE();

                    // With a positive wait, the message is deferred to OnUpdate and the global
                    // lock is taken, but only while the object is active, because Update does not
                    // run on an inactive object.
                    pushWait = pushDelayMin;
                    if (pushWait <= 0f)
                    {
                        //ボタンメッセージを送信
                        if (onlyArrowedButton != null && name == onlyArrowedButton)
                        {
                            // Pressing the button that holds the single-button name releases that
                            // restriction for every button.
                            onlyArrowedButton = null;
                        }
                        SendPushMessage();
                        GameWorkData.Instance.bAllButtonDisable = false;
                        isPushButton = false;
                    }
                    else
                    {
                        if (gameObject.activeSelf)
                        {
                            pushDelay = pushWait;
                            GameWorkData.Instance.bAllButtonDisable = true;
                            isPushButton = true;
                        }
                    }
                }
            }
        }
        // Every release ends the press and cancels any pending long-press call.
        isMousePush = false;
        CancelInvoke("OnMouseEvent_LongTouch");
    }

    protected virtual void OnMouseEvent_LongTouch()
    {
        // During the cooldown a second long press is ignored and isMousePush stays set.
        if (pushLongWait > 0)
            return;

        if (messageReciever != null)
        {
            messageReciever.SendMessage("OnPushButtonLong", name, SendMessageOptions.DontRequireReceiver);
            pushLongWait = pushLongWaitMin;
        }
        // Clearing the press flag makes the following release skip the tap logic, so a long press
        // does not also send OnPushButton.
        isMousePush = false;
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        // Hover messages go out only while enabled, but the hover flag is updated in both cases.
        if (enable)
        {
            if (messageReciever != null)
            {
                messageReciever.SendMessage("OnOverButton", name, SendMessageOptions.DontRequireReceiver);
            }
        }
        isMouseEnter = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (enable)
        {
            if (messageReciever != null)
            {
                messageReciever.SendMessage("OnExitButton", name, SendMessageOptions.DontRequireReceiver);
            }
        }

        isMouseEnter = false;
    }

    #endregion
    //タッチ入力関連
    private void OnSlideStart(MouseManager_EventParam p) { }		//スライド開始時反応
    private void OnSlideEnd(MouseManager_EventParam p) { }			//スライド終了時反応
    private void OnSliding(MouseManager_EventParam p) { }			//スライド中反応
    private void OnLongTouch(MouseManager_EventParam p) { }			//長押し反応
    public override IEnumerator OnPushBackButton()
    {
        // Coroutine for the back hook: it waits one fixed update before sending, then releases the
        // global lock.
        if (enable)
        {
            //ActiveとなっているボタンがOnlyArrowなら解除
            if (onlyArrowedButton != null && name == onlyArrowedButton)
            {
                onlyArrowedButton = null;
            }

            if (messageReciever != null)
            {
                yield return new WaitForFixedUpdate();
                SendPushMessage();
                GameWorkData.Instance.bAllButtonDisable = false;
                isPushButton = false;
            }
        }
    }

    //各ボタンアニメーション
    #region//各ボタンアニメ部分

    GameObject[] GetOverlayPlateBase()
    {
        // Flash and plate targets: objFlashOnPush if set, else a non-empty objFlashOnPushMulti,
        // else the button's own object.
        if (objFlashOnPush != null)
        {
            return new GameObject[] { objFlashOnPush };
        }
        else if (objFlashOnPushMulti != null && objFlashOnPushMulti.Length > 0)
        {
            return objFlashOnPushMulti;
        }
        else
        {
            return new GameObject[] { gameObject };
        }
    }
    void PushAnime(int layerOffset = 1, float power = 1f, ZENNEDEXButtonAnime.Type type = ZENNEDEXButtonAnime.Type.Both)
    {
        // With isFlashOnPush off, nothing animates; the power is scaled by animePower.
        if (isFlashOnPush)
        {
            var images = GetOverlayPlateBase();
            if (images != null)
            {
                foreach (var obj in images)
                {
                    obj.AddPushAnime(layerOffset, animePower * power, type);
                }
            }
        }
    }
    #endregion

    public bool IsCancelObjcectCheck()
    {
        // True when any button holds the global lock or this one has its own press pending.
        return GameWorkData.Instance.bAllButtonDisable
                    || isPushButton;
    }

    /// <summary>
    /// Calls are removed at compile time unless DEBUG_NAVIGATION is defined; it releases a button
    /// already showing Push and otherwise presses it, unless presses are locked.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG_NAVIGATION")]
    public void DebugAutoTap()
    {
        //何かの都合でdisableになっている事もある
        if (GetState() == ButtonState.Disable)
            return;

        if (GetState() == ButtonState.Push)
        {
            OnMouseEvent_MouseUp(true, null);
        }
        else
        {
            if (IsCancelObjcectCheck())
            {
                return;
            }
            OnMouseEvent_MouseDown(null);
        }
    }

    public void ResetPositionOrg()
    {
        // Re-captures the rest position; call this after moving the button so the next release
        // does not snap it back to the old spot.
        this.positionOrg = this.transform.localPosition.Duplicate();
    }

    public Vector3 GetPositionOrg()
    {
        return positionOrg;
    }

    /// <summary>
    /// フリック関連
    /// </summary>
    public void OnFlick(MouseManager_EventParam param)
    {
        // Only angle IDs 1 and 3 are forwarded, as OnSideSwipe with true for 1 and false for 3;
        // other IDs and disabled buttons send nothing.
        if (messageReciever == null || !enable) return;

        int angleID = param.device.GetAngleID(4);
        if (angleID == 1 || angleID == 3)
        {
            messageReciever.SendMessage("OnSideSwipe", angleID == 1, SendMessageOptions.DontRequireReceiver);
        }
    }
}
