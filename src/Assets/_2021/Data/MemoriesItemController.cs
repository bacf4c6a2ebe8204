/*
 * Lets the player replay a past conversation from a list entry: either a story conversation with
 * affection points, or the intro or outro talk of a request detail. Each Init sets which mode
 * applies, with conversationData left null to mark the request-detail mode. OnPushButton loads the
 * matching talk lines, shows them in a new talk window and destroys that window when the talk
 * ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MemoriesItemController : KTUIListButton
{
    public TalkController masterTalk;
    private TalkController talk;
    public TMP_Text typeText;
    public GameObject friendIcon;
    public TMP_Text friendPtValue;
    public TMP_Text titleValue;
    private ConstRequestConversationData conversationData;
    private int requestId;
    private int setId;

    public void Init(ConstRequestConversationData convData)
    {
        conversationData = convData;

        friendPtValue.text = convData.affection_pt.ToString();

        typeText.text = string.Empty;
        friendIcon.SetActive(true);
        // The title key pads the request id to two digits and the set id to three, so request 3,
        // set 12 gives MSG_DAIMYO_MEMORIES_03_012.
        titleValue.text = LocalizationManager.instance.GetLocalizedValue("MSG_DAIMYO_MEMORIES_" + convData.request_id.ToString("D2") + "_" + convData.talk_set_id.ToString("D3"));
        messageReciever = gameObject;
    }

    public void Init(ConstRequestDetailData requestDetailData, bool bf)
    {
        requestId = requestDetailData.request_id;
        // bf selects the before-talk set and the intro label; otherwise the after-talk set and the
        // outro label are used.
        setId = bf ? requestDetailData.before_talk : requestDetailData.after_talk;
        conversationData = null;

        friendPtValue.text = string.Empty;

        friendIcon.SetActive(false);
        typeText.text = bf ? LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_INTRO_SPEECH") : LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_OUTRO_SPEECH");
        titleValue.text = LocalizationManager.instance.GetLocalizedValue("MSG_DAIMYO_REQUEST_" + requestDetailData.id.ToString("D3"));
        messageReciever = gameObject;
    }

    // EventSystem Action
    IEnumerator OnPushButton(string name)
    {
        // Does nothing while a talk window already exists, and also does nothing when the talk
        // data is missing or empty.
        if (TalkController.Instance == null)
        {
            if(conversationData == null)
            {
                ConstTalkRequestData[] talkRequestData = ConstTalkRequestData.getTalkRequestDataByRequestDetailIdSetId(requestId, setId);
                if (talkRequestData!=null && talkRequestData.Length>0)
                {
                    talk = Instantiate(masterTalk) as TalkController;
                    StartCoroutine(talk.showDialog(talkRequestData));
                    // Waits until the talk reports its end before destroying the window.
                    yield return new WaitWhile(() => !talk.isEnd);
                    Destroy(talk.gameObject);
                }

            }
            else
            {
                ConstTalkStoryData[] talkStoryData = ConstTalkStoryData.getTalkStoryDataByRequestIdSetId(
                    conversationData.request_id, conversationData.talk_set_id);
                if (talkStoryData != null && talkStoryData.Length > 0)
                {
                    talk = Instantiate(masterTalk) as TalkController;
                    StartCoroutine(talk.showDialog(talkStoryData));
                    yield return new WaitWhile(() => !talk.isEnd);
                    Destroy(talk.gameObject);
                }
            }
        }
    }
}
