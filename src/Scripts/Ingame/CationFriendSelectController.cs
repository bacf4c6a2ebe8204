/*
 * Scene controller for friend selection, where Back is the only button handled. It returns to
 * daimyo main when isDaimyo is set, otherwise to event main when the saved eid is 1, otherwise to
 * the event difficulty screen.
 */
using UnityEngine;
using System;

//////////////////////////////////////////////////////////////////////////
public class CationFriendSelectController : SceneMainBase
{
    //----------------------------------------------------------
    public void OnPushButton(string name)
    {
            if (name.CompareTo("Back") == 0)
            {
                // isDaimyo is checked first, so the daimyo flow wins whatever eid is saved.
                if (GameWorkData.Instance.isDaimyo)
                {
                    CationGameController.Instance.SceneReply_DaimyoMain();
                }
                else if (PlayerPrefs.GetInt(PPKey.eid.ToString()) == 1)
                {
                    CationGameController.Instance.SceneReply_EventMain();
                }
                else
                {
                    CationGameController.Instance.SceneReply_EventDiff();
                }
            }
    }

    //----------------------------------------------------------
    protected override void OnAwake()
    {
        base.OnAwake();
    }

    //----------------------------------------------------------
    protected override void OnStart()
    {
        base.OnStart();
    }
}
//////////////////////////////////////////////////////////////////////////
