/*
 * Shows a single friend entry in a window and lets the player follow or unfollow that friend
 * through a confirm-then-request flow. Init builds the entry and hooks its follow callback to the
 * toggleFollowStatus coroutine. That coroutine asks for confirmation, sends the toggle request,
 * applies the returned game data and then reports the outcome. After a confirmed toggle the window
 * closes itself; after a refusal or an unchanged status it stays open.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class DaimyoFriendController : KTUIWindowBase
{
    public FriendListEntry masterFriendEntry;
    private FriendListEntry friendEntry;
    private FriendData friendData;
    public Transform friendEntryPos;
    public GameObject objWindowParent;

    protected override void OnStart()
    {
        base.OnStart();
        objWindowParent.Open();
    }

    protected override void OnExit()
    {
        gameObject.CloseDirect(objWindowParent);
    }

    /// <summary>
    /// Must be called after instantiation. The entry is created under friendEntryPos and reset to
    /// zero offset, so it sits exactly on that anchor.
    /// </summary>
    public void Init(FriendData fd)
    {
        friendData = fd;

        friendEntry = Instantiate(masterFriendEntry, friendEntryPos);
        (friendEntry.transform as RectTransform).anchoredPosition3D = Vector3.zero;
        friendEntry.Init(friendData);
        friendEntry.SetFollowCallback(f =>
        {
            StartCoroutine(toggleFollowStatus(f));
        });
    }

    public void OnPushButton(string name)
    {
        if (name == "Close")
        {
            Exit();
        }
    }

    /// <summary>
    /// The friend's current isFollowing value picks which question is asked, so the same coroutine
    /// handles both follow and unfollow.
    /// </summary>
    IEnumerator toggleFollowStatus(FriendData friend)
    {
        KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
        if (friend.isFollowing)
        {
            yield return yesNo.YesNo(string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_PLAYER_DIALOGBODY_UNFOLLOW_YN"), friend.name));
        }
        else
        {
            yield return yesNo.YesNo(string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_PLAYER_DIALOGBODY_FOLLOW_YN"), friend.name));
        }
        if (yesNo.isYes)
        {
            NetworkSendData_ToggleFollowStatus sendData = new NetworkSendData_ToggleFollowStatus();
            sendData.t_uid = friend.uid;

            AsyncProcess toggleReq = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_ToggleFollowStatus, NetworkReceiveData_ToggleFollowStatus>(sendData));
            // A fade and a progress indicator are shown while the request runs.
            toggleReq.m_isFade = toggleReq.m_isShowProgress = true;

            yield return toggleReq.WaitEnd();
            if(toggleReq.isSuccess)
            {
                NetworkReceiveData_ToggleFollowStatus resData = ((AsyncProcess_ResultData_Network<NetworkReceiveData_ToggleFollowStatus>)toggleReq.GetResult(0)).recieveData;
                // The returned game data is applied before istg is checked, so it is stored even
                // when the follow status did not change.
                GameData.Instance.RecieveData(resData.gd);

                // A non-zero istg confirms the toggle. Only then is the local flag flipped, and
                // the sound plays only for a new follow.
                if (resData.istg != 0)
                {
                    friend.isFollowing = !friend.isFollowing;

                    if (friend.isFollowing)
                        SoundManager.Instance.PlaySE(SE_ID.C_083);

                    KTUIConfirm.Blocked cfm = new KTUIConfirm.Blocked();

                    yield return cfm.Confirm(string.Format(
                      LocalizationManager.instance.GetLocalizedValue(
                        friend.isFollowing
                        ? "MSG_PLAYER_DIALOGBODY_FOLLOW_YN_YES"
                        : "MSG_PLAYER_DIALOGBODY_UNFOLLOW_YN_YES")
                      , friend.name));

                    Exit();
                }
            }
            else
            {
                KTUIConfirm.Blocked cfm = new KTUIConfirm.Blocked();
                // The two follow-limit errors are shown as messages and leave the window open. Any
                // other error code goes to the error handler that returns to the title scene.
                switch((E_ERROR)toggleReq.m_nErrorCode)
                {
                    case E_ERROR.TARGETFOLLOWERMAXED:
                        {
                            yield return cfm.Confirm(string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_PLAYER_DIALOGBODY_FOLLOWER_MAXED"), friend.name));
                            break;
                        }
                    case E_ERROR.OWNFOLLOWMAXED:
                        {
                            yield return cfm.Confirm(LocalizationManager.instance.GetLocalizedValue("MSG_PLAYER_DIALOGBODY_FOLLOW_MAXED"));
                            break;
                        }
                    default:
                        {
                            CationGameController.Instance.SceneReply_Error_GotoTitle((E_ERROR)toggleReq.m_nErrorCode);
                            break;
                        }
                }
            }
        }
    }
}
