/*
 * Start confirmation. Yes sends "StartEventConfirmed" to recieveObject's OnPushButton and leaves
 * this window open; Cancel closes it.
 */
using UnityEngine;

public class ShrineStartConfirmController : KTUIWindowBase
{
    /// <summary>
    /// Hidden in the Inspector, so the caller assigns it in code. DontRequireReceiver means a
    /// target without the handler is ignored.
    /// </summary>
    [HideInInspector]
    public GameObject recieveObject;
    public GameObject objWindowParent;

    protected override void OnAwake()
    {
        base.OnAwake();
    }

    protected override void OnStart()
    {
		base.OnStart();

		objWindowParent.Open(SE_ID.Default);
	}


    protected override void OnExit()
    {
        gameObject.CloseDirect(objWindowParent);
    }

    public void OnPushButton(string name)
    {
		if (name == "Yes")
		{
			recieveObject.SendMessage("OnPushButton", "StartEventConfirmed", SendMessageOptions.DontRequireReceiver);
		}
		else if (name == "Cancel")
		{
			Exit();
		}

	}
}
