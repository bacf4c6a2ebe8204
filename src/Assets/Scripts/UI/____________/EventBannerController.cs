/*
 * A list button that shows one event banner. Assigning itemData, or its alias bannerData, stores
 * the data and calls OnChangeItemData, which sets the icon's request ID, the category sprite
 * (hidden when there is none), whether the details object is shown (based on the constant request
 * data) and the remaining-time text. The Details button opens a request info popup from the
 * prefab, and a popup that is still alive is reused rather than opened again.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class EventBannerController : KTUIListButton
{
    EventBannerData __itemData;
    public ButtonRequestIcon eventBannerImage;
    public Image eventCategoryImage;
    public TextMeshProUGUI eventText;
    public GameObject details;
    /// <summary>
    /// Read only when data is assigned, so it should be set before itemData; changing it later does
    /// not update the text.
    /// </summary>
    public int timeLeftInMinutes;

    public RequestInfoController masterRequestInfo;
    RequestInfoController requestInfo;

    public EventBannerData itemData
    {
        get
        {
            return this.__itemData;
        }
        set
        {
            this.__itemData = value;
            this.OnChangeItemData();
        }
    }

    public EventBannerData bannerData
    {
        get
        {
            return this.itemData;
        }
        set
        {
            this.itemData = (value);
        }
    }

    protected void OnChangeItemData()
    {
        // The category image and the details object are updated only when eventBannerImage is also
        // set.
        if ((bannerData != null) && (eventBannerImage != null))
        {
            eventBannerImage.requestID = bannerData.eventId;
            if (eventCategoryImage != null)
            {
                eventCategoryImage.sprite = SpriteCorrecter.GetEventCategory((int)bannerData.type);
                if (eventCategoryImage.sprite == null)
                {
                    // This branch only deactivates the image; nothing in this method turns it back
                    // on.
                    eventCategoryImage.gameObject.SetActive(false);
                }
            }
            if (details != null)
            {
                ConstRequestData data = ConstData.Instance.requestData[bannerData.eventId];
                // The details object is shown only when the constant request data for this event
                // ID reports a killer skill.
                details.SetActive(data.hasKillerSkill());
            }
        }

        if ((eventText != null) && (bannerData != null))
        {
            // Lecture banners, and any banner with zero or fewer minutes left, show an empty
            // string.
            if (timeLeftInMinutes > 0 && bannerData.type != RequestCategoryType.LECTURE)
            {
                eventText.text = GameFuncs.getLeftTimeString((uint)timeLeftInMinutes);
            }
            else
            {
                eventText.text = string.Empty;
            }
        }
    }

    void OnPushButton(string name)
    {
        switch (name)
        {
            case "Details":
                // Unity's overloaded null check also treats a destroyed popup as null, so a closed
                // popup is created again on the next press.
                if (requestInfo == null)
                {
                    requestInfo = Instantiate(masterRequestInfo);
                    requestInfo.Init(bannerData.eventId);
                }
                break;
        }
    }

    void OnBecameVisible()
    {
    }
}
