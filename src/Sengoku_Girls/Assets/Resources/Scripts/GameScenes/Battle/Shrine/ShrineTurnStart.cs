/*
 * Turn-start banner: OnStart finds and opens the "WindowParent" child, "StartTurnTap" exits, and
 * OnExit closes the frame.
 */
using UnityEngine;

public class ShrineTurnStart : KTUIWindowBase
{
    public GameObject messageReciever;
    public GameObject objWindowParent;

    protected override void OnStart()
	{
		base.OnStart();

		GameObjectExtension.FindFromNameInChildWithCache(gameObject, "WindowParent", ref objWindowParent);

		objWindowParent.Open(SE_ID.Default);
	}
	
	public void OnPushButton(string name)
	{
        if (name == "StartTurnTap")
        {
            Exit();
        }
    }
	
	protected override void OnExit()
	{
        GameObjectExtension.FindFromNameInChildWithCache(gameObject, "WindowParent", ref objWindowParent);
        gameObject.CloseDirect( objWindowParent);

        // Tells the battle the banner has closed, so ShrineBattle.Instance must exist at this
        // point.
        ShrineBattle.Instance.closeTurnStart();
	}
	
}
