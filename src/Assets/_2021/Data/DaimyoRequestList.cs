/*
 * Builds the list of request banners for the chosen request and turns a banner press into the next
 * scene. Start picks the request id from saved preferences and starts Init. Init waits for the
 * static availableRequests table to be marked ready, then shows one banner per available detail,
 * adds a locked banner for the next detail still to unlock and sets the unavailable message.
 * Banner objects are pooled in listDaimyoBanner and named by pool index, and OnPushButton parses
 * that index back to find the pressed banner's detail id.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DaimyoRequestList : MonoBehaviour
{
    public ShopFoodRecoverDialogController masterShopFoodRecoverDialog;
    public DaimyoBannerController daimyoBannerMaster;
    public Transform content;
    public EventBannerController nonDaimyoBanner;
    private List<DaimyoBannerController> listDaimyoBanner;
    private int chosenRequestId;
    public TMPro.TMP_Text noAvailableText;

    /// <summary>
    /// Shared by all instances: availableRequests lists the detail ids that may be shown, and
    /// requestsInited tells Init that this list is ready.
    /// </summary>
    public static int[] availableRequests = null;
    public static bool requestsInited = false;
    void Start()
    {
        requestsInited = false;
        listDaimyoBanner = new List<DaimyoBannerController>();
        // The saved key depends on the daimyo flag. A stored 0, which is also what
        // PlayerPrefs.GetInt returns for a missing key, falls back to request 7.
        chosenRequestId = GameWorkData.Instance.isDaimyo ? PlayerPrefs.GetInt("cdid") : PlayerPrefs.GetInt("crid");
        StartCoroutine(Init(chosenRequestId==0? 7 : chosenRequestId));
    }

    public IEnumerator Init(int activeRequestId)
    {
        // Polls once per frame. Start clears the flag just before this, so the list is built only
        // once the flag is set true again after this object starts.
        while(!DaimyoRequestList.requestsInited){
            yield return null;
        }
        List<ConstRequestDetailData> requestDetailList = ConstData.Instance.requestDetailData.getDetailsOfRequest(activeRequestId);

        // With an event banner assigned, ids above 16 take the event path. Missing detail data or
        // missing type data sends the player back to the event main scene before anything is
        // built.
        if (nonDaimyoBanner != null && activeRequestId > 16)
        {
            if (requestDetailList == null || requestDetailList.Count <= 0)
            {
                CationGameController.Instance.SceneReply_EventMain();
                yield break;
            }
            RequestTypeData rtd = GameData.Instance.requestTypeData.GetRequestTypeDataFromRequestId(activeRequestId);
            if (rtd == null)
            {
                CationGameController.Instance.SceneReply_EventMain();
                yield break;
            }
            nonDaimyoBanner.timeLeftInMinutes = rtd.timeLeft;
            nonDaimyoBanner.bannerData = new EventBannerData(activeRequestId, RequestCategoryType.NONE);
        }

        int count = 0;
        // count is both the number of banners shown so far and the pool index to fill next. A new
        // banner is instantiated only when the pool is used up, so repeat calls reuse earlier
        // objects.
        for (int i = 0; i < requestDetailList.Count; i++)
        {
            if (DaimyoRequestList.availableRequests.IsContains(requestDetailList[i].id))
            {
                if (count == listDaimyoBanner.Count)
                {
                    listDaimyoBanner.Add(Instantiate(daimyoBannerMaster, content));
                    if (activeRequestId != 28)
                    {
                        // Moving each new banner to the front makes later details appear above
                        // earlier ones, except for request 28, which keeps table order.
                        listDaimyoBanner[count].transform.SetAsFirstSibling();
                    }
                    listDaimyoBanner[count].transform.localScale = Vector3.one;
                    // Routes this banner's button messages to OnPushButton on this object.
                    listDaimyoBanner[count].messageReciever = gameObject;
                }
                listDaimyoBanner[count].gameObject.SetActive(true);
                listDaimyoBanner[count].Init(requestDetailList[i].id);
                // The name carries the pool index that OnPushButton parses; for example, the third
                // banner shown is Item_2 and maps back to listDaimyoBanner[2].
                listDaimyoBanner[count].name = "Item_" + count.ToString();
                count++;
            }
        }
        for (int i = count; i < listDaimyoBanner.Count; i++)
        {
            // Leftover pooled banners are hidden and renamed without the Item_ prefix, so their
            // names no longer parse to an index.
            listDaimyoBanner[i].name = "Item";
            listDaimyoBanner[i].gameObject.SetActive(false);
        }

        // The next locked detail gets its own banner with no message receiver and disable set, so
        // it shows its unlock condition instead of being selectable.
        ConstRequestDetailData nextUnlock = ConstData.Instance.requestDetailData.getNextLockedDetailOfRequest(activeRequestId);
        if(nextUnlock!=null){
            listDaimyoBanner.Add(Instantiate(daimyoBannerMaster, content));
            if(activeRequestId != 28)
            {
                listDaimyoBanner[listDaimyoBanner.Count-1].transform.SetAsFirstSibling();
            }
            listDaimyoBanner[listDaimyoBanner.Count-1].transform.localScale = Vector3.one;
            listDaimyoBanner[listDaimyoBanner.Count-1].messageReciever = null;
            listDaimyoBanner[listDaimyoBanner.Count-1].disable = true;
            listDaimyoBanner[listDaimyoBanner.Count-1].Init(nextUnlock.id);
            listDaimyoBanner[listDaimyoBanner.Count-1].InitUnlockDetails();
        }

        if (nonDaimyoBanner != null && activeRequestId > 16)
        {
            // An event request with no available detail returns to the event main scene.
            if (count == 0)
            {
                CationGameController.Instance.SceneReply_EventMain();
            }
        }
        else if (ConstData.Instance.requestData[activeRequestId].release_id > 0
            && !GameData.Instance.playerRequestData.isRequestCleared(ConstData.Instance.requestData[activeRequestId].release_id))
        {
            // The request stays locked until its release request is cleared. The message names the
            // daimyo and gives the title of that release request, whose id is padded to three
            // digits as in the banner titles.
            if (noAvailableText != null)
            {
                noAvailableText.text = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_DAIMYO_REQUEST_UNAVAILABLE"), 
                    LocalizationManager.instance.GetLocalizedValue("MSG_DAIMYO_DAIMYO_" + activeRequestId.ToString()));
                noAvailableText.text += "\n\n";
                noAvailableText.text += string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_DAIMYO_REQUEST_CONDITION"),
                    LocalizationManager.instance.GetLocalizedValue("MSG_DAIMYO_REQUEST_"+ ConstData.Instance.requestData[activeRequestId].release_id.ToString("D3")));
            }
        }
        else
        {
            if (noAvailableText != null)
            {
                noAvailableText.text = string.Empty;
            }
        }
    }

    // EventSystem Action
    IEnumerator OnPushButton(string name)
    {
        if (name.Contains("Item_"))
        {
            // Recovers the pool index from the banner name, so Item_2 reads listDaimyoBanner[2].
            int requestId = int.Parse(name.Replace("Item_", string.Empty));
            // This check uses current food only. When food falls short, a yes answer opens the
            // food recovery dialog and the scene does not change.
            if (GameData.Instance.playerData.nFood < ConstData.Instance.requestDetailData[listDaimyoBanner[requestId].detailID].rice_start)
            {
                KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
                string messageTitle = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_DIALOGHEADER_RICE_LACKING");
                string messageBody = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_DIALOGBODY_RICE_LACKING");

                yield return StartCoroutine(yesNo.YesNo(messageTitle, messageBody));
                if (yesNo.isYes)
                {
                    ShopFoodRecoverDialogController sfr = Instantiate(masterShopFoodRecoverDialog) as ShopFoodRecoverDialogController;
                }
            }
            else
            {
                // The chosen detail id is stored before the scene change. Type 2 details go to
                // friend selection, and all others go to preparation.
                GameWorkData.Instance.chosenRequestDetailId = listDaimyoBanner[requestId].detailID;
                if (ConstData.Instance.requestDetailData[listDaimyoBanner[requestId].detailID].type == 2)
                {
                    CationGameController.Instance.SceneReply_ShrineFriendSelect();
                }
                else
                {
                    CationGameController.Instance.SceneReply_DaimyoPrep();
                }
            }
        }
    }
}
