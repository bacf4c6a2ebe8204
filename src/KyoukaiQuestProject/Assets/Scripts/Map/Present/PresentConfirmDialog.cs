/*
 * Shows the rewards from a claim. A single reward with a known source gets a RewardEntry card.
 * Anything else becomes one text block, with one line per distinct reward type and id and the
 * quantities summed. Present instantiates this window after a claim and polls isClosed, which any
 * button here sets before the window exits.
 */
using System.Linq;
using TMPro;
using UnityEngine;

public class PresentConfirmDialog : KTUIWindowBase
{
    [SerializeField] private GameObject objWindowBase;

    [SerializeField] private Transform content;

    [SerializeField] private RewardEntry _rewardEntryTemplate;
    [SerializeField] private TextMeshProUGUI _rewardListTextTemplate;

    public bool isClosed { get; private set; }

    protected override void OnStart()
    {
        base.OnStart();
        objWindowBase.Open();
    }

    protected override void OnExit()
    {
        base.gameObject.CloseDirect(objWindowBase);
    }

    public void Init(RewardData[] rewards)
    {
        // Null or empty input adds nothing to the content.
        if(rewards == null || rewards.Length == 0)
        {
            return;
        }

        // The card layout needs exactly one reward with a rewardSource above 0, which Present sets
        // when a single claim yields one reward.
        if(rewards.Length == 1 && rewards[0].rewardSource > 0)
        {
            var rewardEntry = Instantiate(_rewardEntryTemplate).GetComponent<RewardEntry>();
            rewardEntry.Init(rewards[0]);
            rewardEntry.transform.SetParent(content, false);
        }
        else
        {
            //種類の異なる報酬をひとまとめに表示する。
            var rewardText = Instantiate(_rewardListTextTemplate, content, false).GetComponent<TextMeshProUGUI>();
            // Negative spacing packs the lines; the height set below assumes 35 units per line.
            rewardText.lineSpacing = -28;
            //rewardQtyの加算をしたリストを作る。
            var synthReward = rewards.GroupBy(r => new { rType = r.rewardType, rId = r.rewardId })
            .Select(g => g.Aggregate((r1, r2) => {
                var aggregated = new RewardData.NetworkData();
                aggregated.rt = r1.rewardType;
                aggregated.rid = r1.rewardId;
                aggregated.num = r1.rewardQty + r2.rewardQty;

                var rd = new RewardData();
                rd.RecieveData(aggregated);
                return rd;
            })).ToArray();

            var displayText = string.Empty;
            var linecount = 0;
            foreach (var reward in synthReward)
            {
                // The numeric reward type is reinterpreted as RewardTypeEnum to choose how the
                // name is built.
                var pri = new RewardItem((RewardTypeEnum)(int)reward.rewardType, reward.rewardId);
                //カードの場合はレアリティ付きの名前を使用する。
                if (pri.rewardType == RewardTypeEnum.CARD)
                {
                    displayText += pri.getCardNameWithRarity();
                }
                else if (pri.rewardType == RewardTypeEnum.JOINT_SKILL)
                {
                    displayText += $"{LocalizationManager.instance.GetLocalizedValue(pri.getRewardItemDescriptionLabel())}Lv{ConstData.Instance.skillData[pri.rewardId].nLevel}";
                }
                else if (pri.rewardType == RewardTypeEnum.VILLAGE_AVATAR)
                {
                    // The avatar set number is padded to two digits, e.g. 3 gives
                    // MSG_VILLAGE_AVATAR_03, and the item name follows it.
                    displayText += LocalizationManager.GetValue($"MSG_VILLAGE_AVATAR_{ConstData.Instance.villageAvatarData[pri.rewardId].nSetID.ToString("00")}");
                    displayText += LocalizationManager.GetValue(pri.getRewardItemNameLabel());
                }
                else if (pri.rewardType == RewardTypeEnum.BACKGROUND_AVATAR)
                {
                    // Background ids are padded to three digits, e.g. 7 gives MSG_VILLAGE_BG_007.
                    displayText += LocalizationManager.GetValue($"MSG_VILLAGE_BG_{pri.rewardId.ToString("000")}");
                    displayText += LocalizationManager.GetValue(pri.getRewardItemNameLabel());
                }
                else
                {
                    displayText += LocalizationManager.instance.GetLocalizedValue(pri.getRewardItemNameLabel());
                }

                // The localized quantity text is used as the format string, with the summed
                // quantity as argument 0, and each reward ends its own line.
                displayText += string.Format($" {LocalizationManager.GetValue("MSG_GENERAL_QUANTITY")}\n", reward.rewardQty);
                linecount++;
            }

            rewardText.text = displayText;
            // Height is 35 per line, e.g. 4 distinct rewards give 140.
            rewardText.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, linecount * 35);
        }

        isClosed = false;
    }



    public void OnPushButton(string name)
    {
        // Any button closes the window; isClosed is set first so that the wait in Present ends.
        isClosed = true;
        Exit();
    }
}
