/*
 * Window that finds WindowParent and opens it with the default sound on start, then closes it
 * directly on exit.
 */
using UnityEngine;

public class PremiumServiceStatus : KTUIWindowBase
{
	private GameObject	objPartsRoot;
	public	GameObject yesNoWindow;

	protected override void OnStart()
	{
		base.OnStart();

		this.objPartsRoot = base.gameObject.FindFromNameInChild("WindowParent", int.MaxValue);
		this.objPartsRoot.Open(SE_ID.Default);
	}

    protected override void OnExit()
    {
        base.gameObject.CloseDirect(this.objPartsRoot);
    }
}
