/*
 * Builds the helper list for an event and starts event preparation when one is chosen. Init
 * fetches helpers, creates one row per non-null slot of HelperFactory.helpers and names it Decide_
 * plus the slot index; OnPushButton parses that index back, and confirmStartEvent stores it and
 * the helper's card before switching scene.
 */
using System.Collections;
using UnityEngine;

public class EventFriendListPanelController : MonoBehaviour
{

    public EventFriendItemController masterFriendItem;
    public Transform content;

    public void OnPushButton(string name)
    {
        // Example: Decide_4 yields slot 4; a name without a number after the prefix makes
        // int.Parse throw.
        int id = int.Parse(name.Replace("Decide_", string.Empty));
        startEvent(id);
    }

    public void startEvent(int friendId)
    {
        StartCoroutine(confirmStartEvent(friendId));
    }

    private IEnumerator confirmStartEvent(int friendId)
    {
        PlayerPrefs.SetInt("fid", friendId);
        HelperFactory.activeHelperCard = HelperFactory.helpers[friendId].cardData;
        PlayerPrefs.SetInt("ps", 26);
        CationGameController.Instance.SceneReply_EventPrep();
        yield break;
    }

    private void Start()
    {
        StartCoroutine(Init());
    }

    private IEnumerator Init()
    {
        yield return StartCoroutine(HelperData.GetHelperList());
        // Nothing is listed when the fetch did not leave the factory ready.
        if (!HelperFactory.isReady) yield break;
        for (int i = 0; i < HelperFactory.helpers.Length; i++)
        {
            var data = HelperFactory.helpers[i];
            if (data != null)
            {
                var item = Instantiate<EventFriendItemController>(masterFriendItem);
                item.itemData = data;
                item.transform.SetParent(content, false);
                var button = item.btnChoose;
                item.name = button.name = "Decide_" + i;
                // The choose button and the row's own button both report to this panel, so either
                // click arrives with the same Decide_ name.
                item.btnChoose.messageReciever = item.GetComponent<KTUIButton>().messageReciever = gameObject;
                if (item.itemData.helperNpcDataId > 0)
                {
                    item.transform.Find("friendRelationship").gameObject.SetActive(false);
                }
                // Favourites move to the top as they are met, so the last favourite in the array
                // ends up first.
                if (data.isFavourite > 0) item.transform.SetAsFirstSibling();
            }
        }
        UnityEngine.UI.LayoutRebuilder.MarkLayoutForRebuild(content.GetComponent<RectTransform>());
    }
}
