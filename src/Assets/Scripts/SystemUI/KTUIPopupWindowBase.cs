/*
 * Base for popup windows. Awake finds the PartsRoot child, sets its layers and creates a fade that
 * uses absolute time. Start runs the fade and opens the parts. Clicking the fade exits, and exit
 * closes the parts and ends the fade.
 */
using UnityEngine;

public class KTUIPopupWindowBase : KTUIWindowBase
{
	protected override void OnAwake()
	{
		base.OnAwake();
		this.objPartsRoot = base.gameObject.FindFromNameInChild("PartsRoot", int.MaxValue);
		this.objPartsRoot.SetLayerChildAll(base.gameObject, 0);
		this.fade = this.CreateFade(-0.001f);
		this.fade.isAbsoluteTime = true;
	}

	protected override void OnStart()
	{
		base.OnStart();
		this.fade.FadeStart(false);
		this.objPartsRoot.Open(SE_ID.Default);
	}

	public virtual void OnClickFade()
	{
		this.Exit();
	}

	protected override void OnExit()
	{
		base.OnExit();
		base.gameObject.CloseDirect(this.objPartsRoot);
		this.fade.FadeEnd(false);
	}

	protected GameObject objPartsRoot;

	protected KTUIFade fade;
}
