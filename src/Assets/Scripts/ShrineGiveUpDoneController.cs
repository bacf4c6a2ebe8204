/*
 * Final give-up window: opens its parent window on start and closes it on exit. Pressing "GiveUp"
 * records a non-clear result with the current deck, requests the daimyo result scene and exits.
 */
using UnityEngine;
using System.Collections;

public class ShrineGiveUpDoneController : KTUIWindowBase {

    public GameObject objWindowParent;
    protected override void OnAwake()
	{
		base.OnAwake();
	}

	protected override void OnStart()
	{
		base.OnStart();
        objWindowParent.Open();
    }

    protected override void OnExit()
    {
        gameObject.CloseDirect(objWindowParent);
    }

    public IEnumerator OnPushButton(string name)
    {
        if (name == "GiveUp")
        {
            CationDaimyoResultController.isClear = 0;
            CationDaimyoResultController.deckId = ShrineBattleData.Instance.nDeckId;

            // Send to result
            CationGameController.Instance.SceneReply_DaimyoResult();
            Exit();
        }
        return null;
    }
}
