/*
 * Gives UI scripts a common base that forwards Unity's Awake, Start, Update and OnDestroy to
 * overridable On* methods, and lets instances register in static hook lists for scene changes and
 * the back button. ScriptExistList is a duplicate-free list that also exposes its members through
 * MouseCollider.ColliderListBase; the back-button variant reports an entry as enabled by asking
 * isEnableBackButton. Each instance tracks its own membership flags so hooking and unhooking are
 * idempotent, and OnClose or OnDestroy remove it from the lists it joined. ChangeSceneResult
 * values let a hooked script allow, block or defer a scene change, optionally after a yes/no
 * prompt.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScriptExistList<Type> : MouseCollider.ColliderListBase
                                     where Type : MonoBehaviour
{
	protected ArrayList	list = new ArrayList();

	public int			Length { get { return list.Count; } }
	public Type			this[int nIndex] { get { return list[nIndex] as Type; } }

	/// <summary>
	/// Adding a script already present does nothing, so repeated registration keeps a single entry.
	/// </summary>
	public void Add(Type script) { if (!list.Contains(script)) list.Add(script); }
	public void Remove(Type script) { list.Remove(script); }
	public bool Contains(Type script) { return list.Contains(script); }

	public override int GetLength() { return Length; }
	public override bool IsEnabled(int nIndex) { return (list[nIndex] as Type).enabled; }
	/// <summary>
	/// Every entry counts as inside for any camera and position and the viewport position is always
	/// zero, so hit testing through this list ignores the mouse.
	/// </summary>
	public override bool IsInside(int nIndex, Camera cam, Vector2 mouse_vpos, bool isSimple) { return true; }
	public override Vector2 GetMouseViewportPos() { return Vector2.zero; }
	public override GameObject GetGameObject(int nIndex) { return (list[nIndex] as Type).gameObject; }
};

public class ExMonoBehaviourList : ScriptExistList<ExMonoBehaviour>
{
};

public class ExMonoBehaviourList_BackButton : ExMonoBehaviourList
{
	/// <summary>
	/// Uses the script's isEnableBackButton instead of the component's enabled flag.
	/// </summary>
	public override bool IsEnabled(int nIndex) { return (list[nIndex] as ExMonoBehaviour).isEnableBackButton(); }
};

public class ExMonoBehaviour : MonoBehaviour {

    // フック / ChangeSceneResult.OK以外を返して遷移をキャンセルする
    protected static ExMonoBehaviourList m_cChangeSceneHook = new ExMonoBehaviourList();
	/// <summary>
	/// Mirrors whether this instance is in m_cChangeSceneHook, so Hook and Unhook skip redundant
	/// list calls and OnDestroy removes only when needed.
	/// </summary>
	private bool _isHook_changeScene = false;

	/// <summary>
	/// These static lists are shared by every ExMonoBehaviour, so an entry must be removed before
	/// its object goes away; OnDestroy and OnClose do this.
	/// </summary>
	protected static ExMonoBehaviourList_BackButton m_cBackButtonHook = new ExMonoBehaviourList_BackButton();
	private bool _isHook_backButton = false;

	protected static ExMonoBehaviourList m_cHelpMessageHook = new ExMonoBehaviourList();

	/// <summary>
	/// Virtual so subclasses can compute the flag; IsDisableKey asks it on this object and every
	/// ancestor.
	/// </summary>
	public virtual bool IsDisableChild() { return isDisableChild; }

    [HideInInspector]
	public bool isDisableChild = false;

	public MouseProcessType mouseProcessType = MouseProcessType.Process;

    public enum KeyDisableType
    {
        None,
        Ignore,
        DividePlane,
        DisablePlane,
    };

    /// <summary>
    /// Reads and writes the hit plane of this object's MouseCollider; without a collider the setter
    /// does nothing and the getter reports Normal.
    /// </summary>
    public MouseCollider.HitPlane keyDisableType {
        set {
            MouseCollider collider = this.gameObject.GetCollider();
            if (collider != null)
            {
                collider.hitPlane = value;
            }
        }

        get {
            MouseCollider collider = this.gameObject.GetCollider();
            if (collider != null)
            {
                return collider.hitPlane;
            }
            return MouseCollider.HitPlane.Normal;
        }
    }

    /// <summary>
    /// OnChangeSceneの結果
    /// public.values : ChangeSceneResult_OK, ChangeSceneResult_NG, ChangeSceneResult_Wait
    /// </summary>
    public abstract class ChangeSceneResult
    {
        protected ChangeSceneResult() { }

        /// <summary>
        /// Shared singletons, so results can be compared by reference or by type.
        /// </summary>
        public static ChangeSceneResult_OK OK = new ChangeSceneResult_OK();
        public static ChangeSceneResult_NG NG = new ChangeSceneResult_NG();
        public static ChangeSceneResult_Wait Wait = new ChangeSceneResult_Wait();
    }

    public class ChangeSceneResult_OK : ChangeSceneResult { }
    public class ChangeSceneResult_NG : ChangeSceneResult { }
    public class ChangeSceneResult_Wait : ChangeSceneResult { }

    /// <summary>
    /// Filled by ChangeSceneResult_YesNo: coroutine runs the prompt and result is set only when it
    /// ends.
    /// </summary>
    public class ChangeSceneResult_WaitCoroutine : ChangeSceneResult
    {
        public Coroutine coroutine { get; set; }
        public ChangeSceneResult result { get; set; }
    }

    /// <summary>
    /// OnChangeScene_CallFuncの結果
    /// public.values : なし
    /// </summary>
    public class ChangeSceneResult_CallScriptFunc : ChangeSceneResult
    {
        public ExMonoBehaviour script { get; set; }
        public object param { get; set; }
    }

	public static ExMonoBehaviourList GetChangeSceneHookList() { return m_cChangeSceneHook; }
	public static ExMonoBehaviourList GetBackButtonHookList() { return m_cBackButtonHook; }
	public static ExMonoBehaviourList GetHelpMessageHookList() { return m_cHelpMessageHook; }

	/// <summary>
	/// OnDestroyCalled runs before the hook lists are cleaned, so overrides still find this
	/// instance registered.
	/// </summary>
	protected void OnDestroy()
	{
		OnDestroyCalled();

		if (_isHook_changeScene) m_cChangeSceneHook.Remove(this);
		if (_isHook_backButton) m_cBackButtonHook.Remove(this);
	}

	/// <summary>
	/// Unlike OnDestroy this also clears the flags, so the object can hook again later.
	/// </summary>
	public void OnClose()
	{
		if (_isHook_changeScene)
		{
			m_cChangeSceneHook.Remove(this);
			_isHook_changeScene = false;
		}
		if (_isHook_backButton)
		{
			m_cBackButtonHook.Remove(this);
			_isHook_backButton = false;
		}
	}

    /// <summary>
    /// Unity calls these non-virtual message methods; subclasses override OnAwake, OnStart and
    /// OnUpdate instead of redeclaring them.
    /// </summary>
    protected void Awake()
    {
		OnAwake();
    }

    // Use this for initialization
    protected void Start () {
        OnStart();
	}
	
	// Update is called once per frame
	protected void Update () {
		OnUpdate();
	}

	/// <summary>
	/// OnDestroyが呼ばれた
	/// </summary>
	protected virtual void OnDestroyCalled()
	{
	}

	/// <summary>
	/// Awakeが呼ばれた
	/// </summary>
	protected virtual void OnAwake()
	{
	}

    /// <summary>
    /// Startが呼ばれた
    /// </summary>
    protected virtual void OnStart()
    {
    }

    /// <summary>
    /// Updateが呼ばれた
    /// </summary>
    protected virtual void OnUpdate()
    {
    }

	/// <summary>
	/// コライダーを作成する
	/// </summary>
	protected MouseCollider CreateCollider()
	{
		// An existing collider is returned as is; otherwise a new one is sized and centred on the
		// object's rect.
		MouseCollider collider = this.gameObject.GetCollider();
		if (collider == null)
		{
			Rect r = this.gameObject.GetObjectRect();
			collider = base.gameObject.AddComponent<MouseCollider>();
			collider.size = new Vector2(r.width, r.height);
			collider.center = new Vector2(r.center.x, r.center.y);
		}
		return collider;
	}

    // シーン遷移のときに呼ばれるようにフックする
    //  シーン遷移のとき OnChangeScene / OnChangeScene_CallFunc () が呼ばれる
    protected void Hook_ChangeScene()
	{
		// Calling this twice still registers only once.
		if (!_isHook_changeScene)
		{
			_isHook_changeScene = true;
			m_cChangeSceneHook.Add(this);
		}
	}
    protected void Unhook_ChangeScene()
	{
		if (_isHook_changeScene)
		{
			m_cChangeSceneHook.Remove(this);
			_isHook_changeScene = false;
		}
	}

	// バックボタンで呼ばれるようにフックする
    protected void Hook_BackButton()
	{
		if (!_isHook_backButton)
		{
			_isHook_backButton = true;
			m_cBackButtonHook.Add(this);
		}
	}
    protected void Unhook_BackButton()
	{
		if (_isHook_backButton)
		{
			m_cBackButtonHook.Remove(this);
			_isHook_backButton = false;
		}
	}

    /// <summary>
    /// コルーチン内でYesNoを出して戻り値をコールバックで返す
    /// 非同期を待たず使用することを禁ず
    /// 使用例)
    /// var waitCoroutine = ChangeSceneResult_YesNo("Yesならば遷移",
    ///                 OK, NG);
    /// yield return waitCoroutine.coroutine;
    /// return waitCoroutine.result;
    /// </summary>
    /// <param name="resultYes"></param>
    /// <param name="resultNo"></param>
    /// <returns></returns>
    public ChangeSceneResult_WaitCoroutine ChangeSceneResult_YesNo(
        string confirm,
        ChangeSceneResult resultYes = null,
        ChangeSceneResult resultNo = null)
    {
        ChangeSceneResult_WaitCoroutine waitCoroutine = new ChangeSceneResult_WaitCoroutine();
        // The prompt runs as a coroutine on this object and result stays null until it completes,
        // so callers must yield on coroutine before reading result.
        waitCoroutine.coroutine = StartCoroutine(ChangeSceneResult_YesNo_Inside(waitCoroutine, confirm, resultYes, resultNo));
        return waitCoroutine;
    }
    private IEnumerator ChangeSceneResult_YesNo_Inside(
        ChangeSceneResult_WaitCoroutine waitCoruotine,
        string confirm,
        ChangeSceneResult resultYes = null,
        ChangeSceneResult resultNo = null)
    {
        var yesNo = new KTUIYesNo.Blocked();
        yield return StartCoroutine(yesNo.YesNo(confirm, null, KTUIYesNo.ButtonID.Yes, false));
        if (yesNo.isYes)
        {
            // A null argument falls back to OK for yes and NG for no.
            if (resultYes != null)
            {
                waitCoruotine.result = resultYes;
            }
            else
            {
                waitCoruotine.result = ChangeSceneResult.OK;
            }
        }
        else
        {
            if (resultNo != null)
            {
                waitCoruotine.result = resultNo;
            }
            else
            {
                waitCoruotine.result = ChangeSceneResult.NG;
            }
        }
    }

    /// <summary>
    /// シーン遷移時の中断パラメータをもたせる
    /// 非同期を待たず使用することを禁ず
    /// 使用例)
    /// ChangeSceneResult result = OnChangeScene_CallFunc("おkならokと返す");
    /// yield return GetCoroutineMessage(result);
    /// return result.param;
    /// </summary>
    /// <param name="param"></param>
    /// <returns></returns>
    public ChangeSceneResult_CallScriptFunc ChangeSceneResult_CallFunc(object param)
    {
        // Only bundles this script with param; nothing is called here.
        var result = new ChangeSceneResult_CallScriptFunc();
        result.script = this;
        result.param = param;
        return result;
    }

    /// <summary>
    /// シーン遷移時の中断処理
    /// public.returns : ChangeSceneResult_OK, ChangeSceneResult_NG, ChangeSceneResult_Wait
    /// </summary>
    /// <returns></returns>
    public virtual ChangeSceneResult OnChangeScene()
    {
        // The default allows the change; hooked subclasses override it to return NG, Wait or a
        // deferred result.
        return ChangeSceneResult.OK;
    }

    /// <summary>
    /// シーン遷移時の中断処理(CallFunc系)
    /// public.returns : ChangeSceneResult_OK, ChangeSceneResult_NG, ChangeSceneResult_Wait
    /// ChangeSceneResult_CallScriptFunc result;
    /// object param = result.param;
    /// </summary>
    /// <returns></returns>
    public virtual ChangeSceneResult OnChangeScene_CallFunc(object param)
    {
        return ChangeSceneResult.OK;
    }

    /// <summary>
    /// 親(親の親)がActiveならtrueを返す
    /// </summary>
    public bool isParentActive()
    {
        // A disabled component counts as inactive whatever the state of its objects.
        if (!enabled) return false;

        return gameObject.isParentActive();
    }

	/// <summary>
	/// キー操作を無視する
	/// </summary>
	public bool IsDisableKey()
	{
        // すべての親の(親の.......親)のコンポーネントのすべての消しフラグをチェックして
        // ひとつでも無視されるべき命令があれば、ここで無視する
        for (Transform p = this.transform; p != null; p = p.parent)
        {
            // The walk starts at this object, so its own IsDisableChild counts too; example: a
            // grandparent with isDisableChild set makes every descendant report true.
            var scripts = p.GetComponents<ExMonoBehaviour>();
            if( scripts != null )
            {
                foreach (var script in scripts)
                {
                    if (script.IsDisableChild()) return true;
                }
            }
        }

		return false;
	}

	/// <summary>
	/// バックボタンが押されて良いかどうか
	/// </summary>
	public virtual bool isEnableBackButton()
	{
		return true;
	}

	/// <summary>
	/// バックボタンが押された
	/// </summary>
	public virtual IEnumerator OnPushBackButton()
	{
		yield break;
	}

	/// <summary>
	/// マウスダウン
	/// </summary>
	public virtual void OnMouseEvent_MouseDown(MouseManager_EventParam p)
	{
	}

	/// <summary>
	/// マウスアップ
	/// </summary>
	public virtual void OnMouseEvent_MouseUp(bool isThis, MouseManager_EventParam p)
	{
	}

	/// <summary>
	/// マウスエンター
	/// </summary>
	public virtual void OnMouseEvent_MouseEnter(MouseManager_EventParam p)
	{
	}

	/// <summary>
	/// マウスエグジット
	/// </summary>
	public virtual void OnMouseEvent_MouseExit(MouseManager_EventParam p)
	{
	}

	public virtual MouseProcessType GetMouseProcessType()
	{
		return mouseProcessType;
	}

	public virtual GameObject GetMouseProcessObject()
	{
		return this.gameObject;
	}
}
