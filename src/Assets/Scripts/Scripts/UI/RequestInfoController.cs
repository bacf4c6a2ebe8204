/*
 * Request information window that can open the gacha tied to the request or a skill detail window.
 * Init looks up the request type and keeps its gacha banner id and name when one exists, and
 * button names pick the action.
 */
using UnityEngine;

public class RequestInfoController : KTUIWindowBase 
{
    public GameObject objWindowParent;
    public RequestSkillListDetailController masterRequestSkillListDetail;
    private RequestSkillListDetailController requestSkillListDetail;
    public BannerIcon banner;
    private int requestId;
    private int gachaId;

    protected override void OnStart()
    {
        base.OnStart();
        if (objWindowParent != null)
            objWindowParent.Open();
    }

    protected override void OnExit()
    {
        if (objWindowParent != null)
            this.gameObject.CloseDirect(objWindowParent);
    }

    public void Init(int requestId)
    {
        this.requestId = requestId;
        RequestTypeData requestTypeData = RequestTypeDataArrayExtension.GetRequestTypeDataFromRequestId(GameData.Instance.requestTypeData, requestId);
        // Without a gacha banner, gachaId and the banner icon keep whatever they already held.
        if (requestTypeData.gachaBanner != null)
        {
            gachaId = requestTypeData.gachaBanner.nID;
            banner.bannerName = requestTypeData.gachaBanner.bannerName;
        }
    }

    public void OnPushButton(string name)
    {
        if (name == "Close")
        {
            Exit();
        }
        else if (name == "Banner")
        {
            CationGameController.Instance.SceneReply_Lottery(gachaId);
        }
        else if (name == "SkillDetails")
        {
            // Only one skill detail window is made while the previous one exists; once it is
            // destroyed, Unity's null check lets a new one be created.
            if (requestSkillListDetail == null)
            {
                requestSkillListDetail = Instantiate<RequestSkillListDetailController>(masterRequestSkillListDetail);
                requestSkillListDetail.Init(requestId);
            }
        }
    }
}
