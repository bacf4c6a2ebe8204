/*
 * Shows a popup for one reward and reveals its drop entries. rewardGrp and rewardId must be set
 * before OnStart runs, since it reads them to build a one-entry drop list. Affection rewards and
 * first-clear request rewards are supported; other groups leave the list data unset.
 * DisplayResults then writes the localized reward name and fills dropList.
 */
using UnityEngine;
using TMPro;

public class RewardPopupController : KTUIWindowBase
{
    public ShrineDropListController dropList;
    private DropListData[] dropListData;
    public RewardGroups rewardGrp;
    /// <summary>
    /// Key into the affection reward table or the request detail table, depending on rewardGrp.
    /// </summary>
    public int rewardId;
    public TMP_Text rewardName;
    public GameObject objWindowParent;
    public LocalizationResponder titleResponder;
    private DropListData dropData;
    
    protected override void OnStart()
    {
        base.OnStart();
        if (objWindowParent != null)
        {
            objWindowParent.Open(SE_ID.G_062);
        }

        switch (rewardGrp)
        {
            case RewardGroups.DaimyoAffectionReward:
                {
                    ConstAffectionRewardData affReward = ConstData.Instance.affectionRewardData[rewardId];

                    dropListData = new DropListData[1];
                    // The single entry keeps the reward's type, id and count.
                    dropData = new DropListData(affReward.reward_type, affReward.reward_id, affReward.reward_count);

                    dropListData[0] = dropData;
                    break;
                }
            case RewardGroups.DaimyoRequestFirstClearReward:
                {
                    ConstRequestDetailData crdd = ConstData.Instance.requestDetailData[rewardId];

                    dropListData = new DropListData[1];
                    dropData = new DropListData(crdd.reward_type, crdd.reward_id, crdd.reward_num);

                    dropListData[0] = dropData;
                    break;
                }
            // These groups build no drop data, so DisplayResults skips the name and passes unset
            // list data.
            case RewardGroups.WrestlePhaseReward:
            case RewardGroups.WarPhaseReward:
            default:
                {
                    break;
                }
        }
        DisplayResults();
    }

    protected override void OnExit()
    {
        if(objWindowParent != null)
        {
            gameObject.CloseDirect(objWindowParent);
        }
    }

    public void OnPushButton(string name)
    {
        if (name == "Close")
        {
            Exit();
        }
        else if (name == "GoPresent")
        {
            CationGameController.Instance.SceneReply_Present();
        }
    }

    private void DisplayResults()
    {
        // The name is written only when there is a label to write to and drop data was built.
        if (rewardName != null && dropData != null)
        {
            if (dropData.dt == 11)
            {
                string avatarName = string.Empty;
                ConstVillageAvatarData cvad = ConstData.Instance.villageAvatarData[dropData.di];
                if (cvad != null)
                {
                    // The avatar set id is padded to two digits, e.g. set 5 gives
                    // "MSG_VILLAGE_AVATAR_05". If no avatar entry is found, the prefix stays
                    // empty.
                    avatarName = LocalizationManager.instance.GetLocalizedValue($"MSG_VILLAGE_AVATAR_{ cvad.nSetID.ToString("00")}");
                }
                rewardName.text = avatarName + LocalizationManager.instance.GetLocalizedValue(GameDefine.GetRewardNameLabel((RewardTypeEnum)dropData.dt, dropData.di));
            }
            else if(dropData.dt == 12)
            {
                // The reward id is padded to three digits, e.g. 7 gives "MSG_VILLAGE_BG_007", and
                // the generic reward label follows it.
                rewardName.text = LocalizationManager.instance.GetLocalizedValue($"MSG_VILLAGE_BG_{dropData.di.ToString("D3")}") + LocalizationManager.instance.GetLocalizedValue(GameDefine.GetRewardNameLabel((RewardTypeEnum)dropData.dt, dropData.di));
            }
            else
            {
                rewardName.text = LocalizationManager.instance.GetLocalizedValue(GameDefine.GetRewardNameLabel((RewardTypeEnum)dropData.dt, dropData.di));
            }
        }
        dropList.Init(dropListData);
        // Each entry is revealed at once.
        for (int i = 0; i < dropList.dropList.Count; i++)
        {
            dropList.dropList[i].revealDropDetailQuick();
        }
    }

    public void ChangeTitleLabel(string label)
    {
        // Replaces the localization key of the title.
        titleResponder.key = label;
    }
}
