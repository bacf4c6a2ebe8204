/*
 * Fills one present row from a PresentData: the reward icon and its tip, the name, quantity,
 * source text, optional expiry date and the claim routing. renderPresents calls Init both on new
 * rows and again on reused ones. For that reason the icon and the components on it are created
 * only when missing, and their settings are assigned on every call. The claim button and the row
 * itself are both renamed after the present id and pointed at the receiver passed in, which
 * Present parses in its OnPushButton.
 */
using TMPro;
using UnityEngine;

public class PresentEntry : MonoBehaviour
{
    [SerializeField] private Transform _rewardImage;
    [SerializeField] private RewardItemRoundController _rewardImageTemplate;
    [SerializeField] private LocalizationResponder _pName;
    [SerializeField] private LocalizationResponder _pQty;
    [SerializeField] private LocalizationResponder _pDesc;
    [SerializeField] private TextMeshProUGUI _expDate;
    [SerializeField] private KTUIButton _claimButton;

    public void Init(PresentData present, GameObject claimButtonReceiver)
    {
        // The icon is created on first use only; later calls reuse child 0.
        if(_rewardImage.childCount == 0)
        {
            Instantiate(_rewardImageTemplate).transform.SetParent(_rewardImage, false);
        }
        var rewardItemButton = _rewardImage.GetChild(0).GetComponent<RewardItemRoundController>();

        rewardItemButton.rewardType = (RewardTypeEnum)present.rewardType;
        rewardItemButton.rewardId = present.rewardId;
        rewardItemButton.init();

        // Example: present id 5 gives "Claim_Present_005" and id 1234 gives "Claim_Present_1234";
        // Present strips the prefix and parses the number.
        _claimButton.name = base.name = "Claim_Present_" + present.presentId.ToString("000");
        // The claim button and the row's own KTUIButton both send to the same receiver.
        _claimButton.messageReciever = base.GetComponent<KTUIButton>().messageReciever = claimButtonReceiver;

        RewardItem myReward = new RewardItem((RewardTypeEnum)(int)present.rewardType, present.rewardId);
        KTUIButton uiButton;
        if ((uiButton = rewardItemButton.gameObject.GetComponent<KTUIButton>()) == null)
        {
            //報酬アイテムにKTUIButtonが無ければアタッチする
            uiButton = rewardItemButton.gameObject.AddComponent<KTUIButton>();
        }
        // The icon button reports to the icon object itself, not to the claim receiver.
        uiButton.messageReciever = rewardItemButton.gameObject;
        uiButton.pushDelayMin = 0; //押下時ディレイ設定

        TipButton tipButton;
        if((tipButton = rewardItemButton.gameObject.GetComponent<TipButton>()) == null)
        {
            tipButton = rewardItemButton.gameObject.AddComponent<TipButton>();
        }

        // Press feedback is switched on by default here; the switch below turns the button off
        // again for rewards without a tip.
        if ((uiButton = rewardItemButton.gameObject.GetComponent<KTUIButton>()) != null)
        {
            uiButton.isDepressedOnPush = true;
            uiButton.isFlashOnPush = false;
            uiButton.disable = false;
        }
        switch (myReward.rewardType)
        {
            case RewardTypeEnum.KOBAN:
                tipButton.tipLabel = "MSG_GENERAL_TIPS_14";
                break;
            case RewardTypeEnum.ITEM:
                // Only item ids 1, 2 and 3 have tips; every other item gets a disabled icon with
                // no press effects.
                switch (myReward.rewardId)
                {
                    case 1:
                        tipButton.tipLabel = "MSG_GENERAL_TIPS_26";
                        break;
                    case 2:
                        tipButton.tipLabel = "MSG_GENERAL_TIPS_27";
                        break;
                    case 3:
                        tipButton.tipLabel = "MSG_GENERAL_TIPS_15";
                        break;
                    default:
                        if ((uiButton = rewardItemButton.gameObject.GetComponent<KTUIButton>()) != null)
                        {
                            uiButton.isDepressedOnPush = false;
                            uiButton.isFlashOnPush = false;
                            uiButton.isUseDisablePlate = false;
                            uiButton.disable = true;
                        }
                        break;
                }
                break;
            case RewardTypeEnum.TRAINER:
            case RewardTypeEnum.TRAINER_RANDOM:
            case RewardTypeEnum.TRAINER_RANDOM_UNUSED:
                tipButton.tipLabel = "MSG_GENERAL_TIPS_16";
                break;
            case RewardTypeEnum.REFINE_TRAINER:
                tipButton.tipLabel = "MSG_GENERAL_TIPS_17";
                break;
            case RewardTypeEnum.JOINT_SKILL:
                var d = ConstData.Instance.skillData[myReward.rewardId];
                // For a joint skill the tip is built from the skill's localized name and level
                // instead of a fixed label.
                tipButton.tipText = string.Format(LocalizationManager.GetValue("MSG_GENERAL_TIPS_18"), $"{LocalizationManager.GetValue($"MSG_SKILL_NAME_{d.nSkillBaseId}")}Lv{d.nLevel}");
                break;
            case RewardTypeEnum.PROP:
                tipButton.tipLabel = "MSG_GENERAL_TIPS_19";
                break;
            case RewardTypeEnum.NYAPO:
                tipButton.tipLabel = "MSG_GENERAL_TIPS_24";
                break;
            case RewardTypeEnum.ZENI:
                tipButton.tipLabel = "MSG_GENERAL_TIPS_23";
                break;
            // Any type not listed above gets a disabled icon and no tip.
            default:
                if ((uiButton = rewardItemButton.gameObject.GetComponent<KTUIButton>()) != null)
                {
                    uiButton.isDepressedOnPush = false;
                    uiButton.isFlashOnPush = false;
                    uiButton.isUseDisablePlate = false;
                    uiButton.disable = true;
                }
                break;
        }

        // Cards, joint skills and the two avatar types write the text directly; every other type
        // sets a localization key on the responder instead.
        if (myReward.rewardType == RewardTypeEnum.CARD)
        {
            _pName.GetComponent<TextMeshProUGUI>().text = myReward.getCardNameWithRarity();
        }
        else if(myReward.rewardType == RewardTypeEnum.JOINT_SKILL)
        {
            var d = ConstData.Instance.skillData[myReward.rewardId];
            // Example: a level 3 skill shows the item name followed by 「skill name Lv3」.
            _pName.GetComponent<TextMeshProUGUI>().text = LocalizationManager.GetValue(myReward.getRewardItemNameLabel()) + $"「{LocalizationManager.GetValue($"MSG_SKILL_NAME_{d.nSkillBaseId}")}Lv{d.nLevel}」";
        }
        else if (myReward.rewardType == RewardTypeEnum.VILLAGE_AVATAR)
        {
            _pName.GetComponent<TextMeshProUGUI>().text = LocalizationManager.GetValue($"MSG_VILLAGE_AVATAR_{ConstData.Instance.villageAvatarData[myReward.rewardId].nSetID.ToString("00")}");
            _pName.GetComponent<TextMeshProUGUI>().text += LocalizationManager.GetValue(myReward.getRewardItemNameLabel());
        }
        else if (myReward.rewardType == RewardTypeEnum.BACKGROUND_AVATAR)
        {
            _pName.GetComponent<TextMeshProUGUI>().text = LocalizationManager.GetValue($"MSG_VILLAGE_BG_{myReward.rewardId.ToString("000")}");
            _pName.GetComponent<TextMeshProUGUI>().text += LocalizationManager.GetValue(myReward.getRewardItemNameLabel());
        }
        else
        {
            _pName.key = myReward.getRewardItemNameLabel();
        }
        // The source number is appended to the key, e.g. source 2 gives
        // MSG_GENERAL_PRESENT_SOURCE_DESCRIPTION_2.
        _pDesc.key = "MSG_GENERAL_PRESENT_SOURCE_DESCRIPTION_" + present.rewardSource;
        _pQty.setKey("MSG_GENERAL_QUANTITY", present.rewardQty);

        // A null or empty expiry hides the date; otherwise the string is shown as given.
        if (string.IsNullOrEmpty(present.expiryTime))
        {
            _expDate.gameObject.SetActive(false);
        }
        else
        {
            _expDate.gameObject.SetActive(true);
            _expDate.text = present.expiryTime;
        }
    }
}
