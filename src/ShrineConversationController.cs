/*
 * Conversation window that opens its panel on start, closes it on exit, and exits when the button
 * named "Cancel" is pressed; other button names do nothing.
 */
using UnityEngine;
using System.Collections;

public class ShrineConversationController : KTUIWindowBase
{
    public	GameObject objWindowParent;

	public	TalkController	convo;

	protected override void OnAwake()
	{
		base.OnAwake ();

	}

	protected override void OnStart()
	{
		base.OnStart();

        objWindowParent.Open();
	}

	protected override void OnExit()
	{
        base.gameObject.CloseDirect(objWindowParent);
    }

	public IEnumerator OnPushButton(string name)
	{
		switch(name)
		{
			case "Cancel":
			Exit();
			break;
		}
		return null;
	}
}
