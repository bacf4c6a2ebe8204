/*
 * Shows a banner for each event request type and starts the event difficulty scene for the one
 * tapped. Start clears the static requestsInited flag and runs Init, which waits frame by frame
 * until the flag is true, then builds banners named Item_ plus the type id. OnPushButton turns
 * that name back into the id, and confirmStartEvent records it with the quest flag in PlayerPrefs
 * before switching scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class EventList : MonoBehaviour
{

    public static bool requestsInited = false;
    public bool isQuest = false;
    public EventBannerController masterBanner;
    public Transform content;

    public IEnumerator Init()
    {
        while (!requestsInited) yield return null;   // イベント一覧のリクエストされてない場合はwaitする、


        List<EventBannerController> listEventBanner = new List<EventBannerController>();
        for (int i = 0; i < GameData.Instance.requestTypeData.Length; i++)
        { 
            // A null entry ends the scan, so entries after it are never shown.
            if (GameData.Instance.requestTypeData[i] == null) break;

            // Type ids of 16 or below get no banner.
            if (GameData.Instance.requestTypeData[i].id <= 16)
            {
                continue;
            }

            var item = Instantiate<EventBannerController>(masterBanner, content);
            listEventBanner.Add(item);
            item.messageReciever = gameObject;
            item.name = "Item_" + GameData.Instance.requestTypeData[i].id;
            item.timeLeftInMinutes = GameData.Instance.requestTypeData[i].timeLeft;
            item.bannerData = new EventBannerData(GameData.Instance.requestTypeData[i].id,
                                                  (RequestCategoryType)GameData.Instance.requestTypeData[i].categoryId);
        }

        UnityEngine.UI.LayoutRebuilder.MarkLayoutForRebuild(content.GetComponent<RectTransform>());
    }

    public void OnPushButton(string name)
    {
        // Taps are ignored until both the EVENT_MAIN and DAIMYO_MAIN first views are finished.
        if (!GameData.Instance.playerData.hasFinishFirstView(TutorialFirstView.EVENT_MAIN)
            || !GameData.Instance.playerData.hasFinishFirstView(TutorialFirstView.DAIMYO_MAIN))
        {
            return;
        }

        if (name.StartsWith("Item"))
        {
            string id_str = name.Replace("Item_", string.Empty);
            startEvent(int.Parse(id_str));
        }
    }

    public void startEvent(int eventId)
    {
        StartCoroutine(confirmStartEvent(eventId));
    }

    private IEnumerator confirmStartEvent(int eventId)
    {
        PlayerPrefs.SetInt("crid", eventId);

        GameWorkData.Instance.chosenEventType = CationEventType.NONDAIMYO;
        
        // eiq records whether this list is the quest variant, as 1 or 0.
        if (isQuest) PlayerPrefs.SetInt("eiq", 1);
        else PlayerPrefs.SetInt("eiq", 0);
        CationGameController.Instance.SceneReply_EventDiff();
        yield return null;
    }

    // Use this for initialization
    void Start()
    {
        requestsInited = false;
        StartCoroutine(Init());
    }

    // Update is called once per frame
    void Update()
    {

    }

}
