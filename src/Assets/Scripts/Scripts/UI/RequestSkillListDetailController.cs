/*
 * Window listing a request's killer skills and its gacha banner. Init builds one SkillDetail per
 * killer skill slot that has base data, showing the level-0 skill of that base, then keeps the
 * gacha id and banner name when the request type has a banner, which the Banner button uses.
 */
using System.Collections.Generic;
using UnityEngine;

public class RequestSkillListDetailController : KTUIWindowBase 
{
    public GameObject objWindowParent;
    public SkillDetail masterSkillDetail;
    public Transform content;
    private List<SkillDetail> listSkillDetail;
    public BannerIcon banner;
    private int gachaId;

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
        this.gameObject.CloseDirect(objWindowParent);
    }

    public void Init(int requestId)
    {
        var requestData = ConstData.Instance.requestData[requestId];
        ConstSkillBaseData skillBaseData = null;
        
        // Three killer slots are checked; a slot whose base id has no data is skipped, and
        // SetSiblingIndex keeps the rest in slot order.
        for (int i = 0; i < 3; i++)
        {
            skillBaseData = ConstData.Instance.skillBaseData[requestData.getKillerSkillId(i)];
            if (skillBaseData == null) continue;
            var obj = Instantiate<SkillDetail>(masterSkillDetail, content);
            obj.transform.SetSiblingIndex(i);
            // The skill shown is the level-0 row for that base skill.
            obj.Init(ConstData.Instance.skillData.getSkillDataFromBaseAndLevel(requestData.getKillerSkillId(i), 0).id, false);
        }

        var requestTypeData = RequestTypeDataArrayExtension.GetRequestTypeDataFromRequestId(GameData.Instance.requestTypeData, requestId);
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

    }
}
