/*
 * Shows the memories window for one request: a daimyo view with portrait buttons, friendship
 * sprites and a points total, or an event view with a banner. Init sets the active request and
 * picks the view; portrait buttons then switch the request through OnPushButton. Both paths end in
 * SelectRequest, which rebuilds the memory list under content. Conversation rows come first, then
 * up to two talk rows per request detail. Existing children are reused in order before new copies
 * of masterMemoriesItem are made.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MemoriesController : KTUIWindowBase
{
    public MemoriesItemController masterMemoriesItem;
    private List<MemoriesItemController> listMemoriesItem;
    public GameObject objWindowParent;
    public GameObject Daimyo;
    public GameObject Event;
    public GameObject noMemoriesText;
    public EventBannerController eventBanner;
    public Transform content;
    public Image daimyoName;
    public Image[] nyamons;
    public Image friendshipLevel;
    public TMP_Text friendshipValue;
    /// <summary>
    /// 1-based request id; ids 1 to 16 are daimyo requests and also index nyamons as id - 1, while
    /// larger ids use the event view.
    /// </summary>
    private int activeRequestId;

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

    public void Init(int requestId)
    {
        activeRequestId = requestId;
        if (activeRequestId <= 16)
        {
            Daimyo.SetActive(true);
            Event.SetActive(false);
        }
        else
        {
            Daimyo.SetActive(false);
            Event.SetActive(true);
            // The banner is built from the request's own category type in the constant request
            // table.
            eventBanner.bannerData = new EventBannerData(requestId, (RequestCategoryType)ConstData.Instance.requestData[requestId].type);
        }
        SelectRequest();
    }

    // EventSystem Action
    public void OnPushButton(string name)
    {
        // A portrait button named like "N3" selects request 3; the parsed number is also the
        // 1-based portrait index.
        if (name.Contains("N"))
        {
            int nugget = int.Parse(name.Replace("N", string.Empty));
            // Pressing the portrait that is already active does nothing, so the list is not
            // rebuilt.
            if (nugget == activeRequestId)
            {
                return;
            }
            daimyoName.sprite = SpriteCorrecter.GetDaimyoNames(nugget - 1);
            friendshipLevel.sprite = SpriteCorrecter.GetFriendShipLevel(GameData.Instance.daimyoRelationData.getFriendRank(nugget) - 1);
            nyamons[nugget-1].sprite = SpriteCorrecter.GetNyamonOn(nugget - 1);
            // The guard skips turning off the old portrait when no request was active yet (id 0).
            if (activeRequestId > 0)
            {
                nyamons[activeRequestId - 1].sprite = SpriteCorrecter.GetNyamonOff(activeRequestId - 1);
            }
            activeRequestId = nugget;
            SelectRequest();
        }
        else if (name == "Close")
        {
            Exit();
        }
    }

    void SelectRequest()
    {
        if (activeRequestId <= 16)
        {
            nyamons[activeRequestId - 1].sprite = SpriteCorrecter.GetNyamonOn(activeRequestId - 1);
            daimyoName.sprite = SpriteCorrecter.GetDaimyoNames(activeRequestId - 1);
            friendshipLevel.sprite = SpriteCorrecter.GetFriendShipLevel(GameData.Instance.daimyoRelationData.getFriendRank(activeRequestId) - 1);
            // Shows cumulative friendship against the shared maximum, e.g. "40/100".
            friendshipValue.text = GameData.Instance.daimyoRelationData.getFriendDisplayLevelCumulative(activeRequestId).ToString()
                + "/" + GameData.Instance.daimyoRelationData.getMaxDaimyoAffection().ToString();
            // Every one of the 16 portraits whose request has no request type data is made
            // unpressable; none are re-enabled here.
            for (int i = 0; i < 16; i++)
            {
                RequestTypeData rtd = GameData.Instance.requestTypeData.GetRequestTypeDataFromRequestId(i+1);
                if(rtd == null)
                {
                    nyamons[i].GetComponent<KTUIButton>().disable = true;
                }
            }
        }
        else
        {
            // Event requests show only the relation points of their request type.
            friendshipValue.text = GameData.Instance.requestTypeData.GetRequestTypeDataFromRequestId(activeRequestId).relationPoint.ToString();
        }

        // Counts handled entries: one per conversation and one per request detail, not one per
        // row. It stays 0 when the request is locked, which shows noMemoriesText.
        int hit = 0;
        // A request is unlocked when it has no release request (release_id 0) or when that release
        // request has been cleared.
        if (ConstData.Instance.requestData[activeRequestId].release_id == 0
          || GameData.Instance.playerRequestData.isRequestCleared(ConstData.Instance.requestData[activeRequestId].release_id))
        {
            bool isBeforeTalk = false;
            List<ConstRequestConversationData> queryConvData = ConstData.Instance.requestConversationData.getAvailableRequestConversationDataFromRequestId(activeRequestId);
            List<ConstRequestDetailData> queryRequestData = ConstData.Instance.requestDetailData.getDetailsOfRequestWithUnlockedStory(activeRequestId);

            if (listMemoriesItem == null || listMemoriesItem.Count == 0)
            {
                listMemoriesItem = new List<MemoriesItemController>();
            }
            // Existing children are reused in order. Example: 2 conversations, 1 detail and 5
            // children give children 0-1 conversations, child 2 the before-talk row, child 3 the
            // after-talk row, and hide child 4.
            foreach (Transform child in content)
            {
                if (hit < queryConvData.Count)
                {
                    child.gameObject.SetActive(true);
                    child.GetComponent<MemoriesItemController>().Init(queryConvData[hit]);
                    hit++;
                }
                else if (hit < queryConvData.Count + queryRequestData.Count)
                {
                    // Each detail takes two children in a row: the first for its before talk, the
                    // second for its after talk. A child whose talk value is 0 is still used up
                    // but hidden.
                    child.gameObject.SetActive(isBeforeTalk ? queryRequestData[hit - queryConvData.Count].after_talk > 0 : queryRequestData[hit - queryConvData.Count].before_talk > 0);
                    if (!isBeforeTalk)
                    {
                        isBeforeTalk = true;
                        if (queryRequestData[hit - queryConvData.Count].before_talk > 0)
                        {
                            child.GetComponent<MemoriesItemController>().Init(queryRequestData[hit - queryConvData.Count], true);
                        }
                    }
                    else
                    {
                        if (queryRequestData[hit - queryConvData.Count].after_talk > 0)
                        {
                            child.GetComponent<MemoriesItemController>().Init(queryRequestData[hit - queryConvData.Count], false);
                        }
                        isBeforeTalk = false;
                        hit++;
                    }
                }
                else
                {
                    child.gameObject.SetActive(false);
                }
            }
            // Entries the existing children could not hold are added as new copies of the master
            // item.
            for (; hit < queryConvData.Count; hit++)
            {
                MemoriesItemController mic = Instantiate(masterMemoriesItem, content);

                mic.Init(queryConvData[hit]);
            }
            // New rows are made only for talks greater than 0, so a detail may add zero, one or
            // two rows.
            for (; hit < (queryConvData.Count + queryRequestData.Count); hit++)
            {
                if (queryRequestData[hit - queryConvData.Count].before_talk > 0)
                {
                    MemoriesItemController mic = Instantiate(masterMemoriesItem, content);

                    mic.Init(queryRequestData[hit - queryConvData.Count], true);
                }
                if (queryRequestData[hit - queryConvData.Count].after_talk > 0)
                {
                    MemoriesItemController mic = Instantiate(masterMemoriesItem, content);

                    mic.Init(queryRequestData[hit - queryConvData.Count], false);
                }
            }
        }else
        {
            // A locked request hides every row.
            foreach (Transform child in content)
            {
                child.gameObject.SetActive(false);
            }
        }

        noMemoriesText.SetActive(hit == 0);
    }
}
