/*
 * Speech-log window: OnStart opens the frame, OnExit closes it, and the "btnlog" button exits.
 */
using UnityEngine;

public class ShrineSpeechLogController : KTUIWindowBase
{
	[SerializeField] public GameObject objWindowParent;
	[SerializeField] public TMPro.TextMeshProUGUI logText;

	// Use this for initialization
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
		if (name == "btnlog")
		{
			Exit();
		}
	}
}
