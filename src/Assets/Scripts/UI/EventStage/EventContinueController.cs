/*
 * A continue window with three buttons. Next and Back hand control to the controller's
 * shrine-battle and home scene replies, and GiveUp creates a confirmation popup parented to this
 * window. The child window object opens on start and is closed on exit.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EventContinueController : KTUIWindowBase
{
    public ShrineGiveUpConfirmController masterGiveUpConfirm;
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
        base.gameObject.CloseDirect(objWindowParent);
    }

    public System.Collections.IEnumerator OnPushButton(string name)
    {
        if(name == "Next")
        {
            CationGameController.Instance.SceneReply_GoShrineBattle();
        }
        else if(name == "Back")
        {
            CationGameController.Instance.SceneReply_CationHome();
        }
        else if (name == "GiveUp")
        {
            // Each GiveUp press creates a new popup; there is no check for one that is already
            // open.
            ShrineGiveUpConfirmController instance = Instantiate(masterGiveUpConfirm);
            instance.parentPopUp = this;
        }
        // All the work happens before returning; the method returns null rather than an iterator
        // with steps.
        return null;
    }
}
