/*
 * Binds one mission row to a MissionData. It names itself and its claim button Claim_Mission_ plus
 * the id so presses reach the receiver's OnPushButton, sets the title, reward label and quantity,
 * and shows progress, claim state and time left. The whole card is tappable only while the reward
 * is cleared and unclaimed. Cards are reused, so Init resets each visible part on every call.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MissionCard : MonoBehaviour {
	[SerializeField] private Transform _rewardImage;
	[SerializeField] private LocalizationResponder _mDesc;
	[SerializeField] private LocalizationResponder _rDesc;
	[SerializeField] private TMPro.TextMeshProUGUI _mProgress;
	[SerializeField] private KTUIButton _claimButton;
	[SerializeField] private UnityEngine.UI.Image _claimedImage;
	[SerializeField] private TMPro.TextMeshProUGUI _clearedMessage;
	[SerializeField] private TMPro.TextMeshProUGUI _countdownMessage;
	[SerializeField] private LocalizationResponder _rQtyMessage;
	[SerializeField] private RewardItemRoundController _rewardImageTemplate;
	[SerializeField] private RectTransform _progressBar;
	[SerializeField] private RectTransform _progressBase;
	[SerializeField] private GameObject _greymask;

	private MissionData _data;


	public void Init(MissionData data, GameObject claimRequestReceiver) {
		// A null entry leaves the card showing its previous mission.
		if (data == null) return;

		_data = data;

		// Both names carry the id so a tap on either is parsed back into a claim request.
		name = _claimButton.name = "Claim_Mission_" + _data.id;
		_claimButton.messageReciever = claimRequestReceiver;

		var tapButton =  GetComponent<KTUIButton>();
		// A KTUIButton on the card itself is added while the reward is claimable and removed
		// otherwise, since a reused card may still carry one.
		if (_data.isCleared && !_data.isRewardCollected) {
			if (tapButton == null)	tapButton = gameObject.AddComponent<KTUIButton>();
			tapButton.messageReciever = claimRequestReceiver;
		} else if (tapButton != null) {
			Destroy(tapButton);
		}

		// The icon child is created once and afterwards only has its type and id reset.
		if (_rewardImage.childCount == 0) {
			var rewardIcon = Instantiate(_rewardImageTemplate);
			rewardIcon.transform.SetParent(_rewardImage, false);
		}

		var rewardIndicator = _rewardImage.GetChild(0).GetComponent<RewardItemRoundController>();
		rewardIndicator.rewardType = (RewardTypeEnum)_data.rewardType;
		rewardIndicator.rewardId = _data.rewardId;
		rewardIndicator.init();

		/// ミッションテキスト
		if (_data.elementType == 30) {
			var catName = LocalizationManager.instance.GetLocalizedValue("MSG_BUSHO_CATNAME_" + data.param2);
			_mDesc.setKey("MSG_MISSION_TITLE_" + _data.elementType.ToString("000"), new object[] { catName, _data.param1 });
		}
		else {
			_mDesc.setKey("MSG_MISSION_TITLE_" + _data.elementType.ToString("000"), new object[] { _data.param1, _data.param2 });
		}


		/// 報酬テキスト
		var reward = new RewardItem((RewardTypeEnum)((int)_data.rewardType), _data.rewardId);
		// Cards use the description label, joint skills add skill name and level, both avatar
		// kinds join description and name, and everything else uses the name label.
		switch (reward.rewardType) {
		case RewardTypeEnum.CARD:
			_rDesc.key = reward.getRewardItemDescriptionLabel();
			_rQtyMessage.setKey("MSG_GENERAL_QUANTITY", new object[] { _data.rewardCount });
			break;

		case RewardTypeEnum.JOINT_SKILL:
			var skillData = ConstData.Instance.skillData[reward.rewardId];
			_rDesc.GetComponent<TMPro.TextMeshProUGUI>().text = LocalizationManager.GetValue(reward.getRewardItemNameLabel()) + string.Format("「{0}Lv{1}」", LocalizationManager.GetValue(string.Format("MSG_SKILL_NAME_{0}", skillData.nSkillBaseId)), skillData.nLevel);
			_rQtyMessage.setKey("MSG_GENERAL_QUANTITY", new object[] { _data.rewardCount });
			break;

		case RewardTypeEnum.VILLAGE_AVATAR:
			_rDesc.GetComponent<TMPro.TextMeshProUGUI>().text = LocalizationManager.GetValue(reward.getRewardItemDescriptionLabel()) + LocalizationManager.GetValue(reward.getRewardItemNameLabel());
			_rQtyMessage.setKey("MSG_GENERAL_QUANTITY", new object[] { _data.rewardCount });
			break;
		case RewardTypeEnum.BACKGROUND_AVATAR:
			_rDesc.GetComponent<TMPro.TextMeshProUGUI>().text = LocalizationManager.GetValue(reward.getRewardItemDescriptionLabel()) + LocalizationManager.GetValue(reward.getRewardItemNameLabel());
			_rQtyMessage.setKey("MSG_GENERAL_QUANTITY", new object[] { _data.rewardCount });
			break;

		default:
			_rDesc.key = reward.getRewardItemNameLabel();
			_rQtyMessage.setKey("MSG_GENERAL_QUANTITY", new object[] { _data.rewardCount });
			break;
		}

		_mProgress.text = _data.currentProgress.ToString() + " / " + _data.maxProgress.ToString();
		_claimedImage.gameObject.SetActive(_data.isRewardCollected);
		_claimButton.gameObject.SetActive(_data.isCleared && !_data.isRewardCollected);
		_clearedMessage.gameObject.SetActive(_data.isCleared);
		// Time left shows only when minutes remain and the mission is not yet cleared.
		if (data.minsLeft > 0) {
			_countdownMessage.text = GameFuncs.getLeftTimeString(data.minsLeft);
			_countdownMessage.gameObject.SetActive(!_data.isCleared);
		}
		else {
			_countdownMessage.gameObject.SetActive(false);
		}

		// Bar width scales with progress, e.g. 3 of 4 on a 200-unit base gives 150.
		_progressBar.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _data.currentProgress * _progressBase.rect.width / _data.maxProgress); 

		_greymask.SetActive(_data.isRewardCollected);
	}
}
