/*
 * Sets up a request banner toggle either by request id or by custom banner name, joining the given
 * toggle group with the given starting on state. When a group is given, its object becomes the
 * receiver of this button's messages.
 */
using TMPro;
using UnityEngine;

public class RequestBannerItemController : KTUIButton
{
    private int _requestId = 0;
    /// <summary>
    /// Assigning a value runs setRequestId, which reads ConstData's request entry for that id to
    /// set the icon's request type.
    /// </summary>
    public int requestId { get { return _requestId; } set { this.setRequestId(value); } }
    public RequestBannerIcon daimyoBannerIcon;
    public KTUIToggle tgg;

    public void Init (int rid, KTUIToggleGroup toggleGroup, bool active)
    {
        requestId = rid;
        tgg.Group = toggleGroup;
        tgg.isOn = active;
        if (toggleGroup != null)
            messageReciever = toggleGroup.gameObject;
    }

    public void Init(string bannerName, KTUIToggleGroup toggleGroup, bool active)
    {
        setCustomBanner(bannerName);
        tgg.Group = toggleGroup;
        tgg.isOn = active;
        if (toggleGroup != null)
            messageReciever = toggleGroup.gameObject;
    }


    private void setRequestId (int rid) {
        _requestId = rid;
        daimyoBannerIcon.requestType = (RequestCategoryType)ConstData.Instance.requestData[rid].type;
        daimyoBannerIcon.requestID = rid;
    }

    private void setCustomBanner(string bannerName)
    {
        // A custom banner resets the id to 0 but leaves the icon's request type and id fields
        // unchanged.
        _requestId = 0;
        daimyoBannerIcon.customBannerName = bannerName;
    }
}
