/*
 * Fills one reward row from RewardData: a reward icon made once and reused, a source label keyed
 * by rewardSource, a name built per reward type, and a quantity.
 */
using UnityEngine;

public class RewardEntry : MonoBehaviour {
	[SerializeField] private Transform _rewardImageContainer;
	[SerializeField] private RewardItemRoundController _rewardImageTemplate;
	[SerializeField] private LocalizationResponder _rewardSource;
	[SerializeField] private LocalizationResponder _rewardName;
	[SerializeField] private LocalizationResponder _rewardCount;

	public void Init(RewardData reward) {
		// rewardType is cast through int to the shared enum so the switch below can pick a label.
		var item = new RewardItem((RewardTypeEnum)((int)reward.rewardType), reward.rewardId);
		if (_rewardImageContainer.childCount == 0) {
			var rewardIcon = Instantiate(_rewardImageTemplate);
			rewardIcon.transform.SetParent(_rewardImageContainer, false);
		}

		var rewardImage = _rewardImageContainer.GetChild(0).GetComponent<RewardItemRoundController>();
		rewardImage.rewardType = item.getRewardType();
		rewardImage.rewardId = reward.rewardId;
		rewardImage.init();

		// The source number is appended to the key, e.g. source 3 reads
		// MSG_GENERAL_PRESENT_SOURCE_3.
		_rewardSource.key = "MSG_GENERAL_PRESENT_SOURCE_" + reward.rewardSource;

		// Village avatars look up their set id padded to two digits, e.g. set 5 gives
		// MSG_VILLAGE_AVATAR_05, while backgrounds pad the reward id to three.
		switch (item.rewardType) {
			case RewardTypeEnum.CARD:
				_rewardName.GetComponent<TMPro.TextMeshProUGUI>().text = item.getCardNameWithRarity();
				break;
			case RewardTypeEnum.JOINT_SKILL:
				_rewardName.key = item.getRewardItemNameLabel();
				var tmpro_text = _rewardName.GetComponent<TMPro.TextMeshProUGUI>();
				tmpro_text.text += string.Format("「{0}Lv{1}」", LocalizationManager.GetValue(item.getRewardItemDescriptionLabel()), ConstData.Instance.skillData[item.rewardId].nLevel);
				break;
			case RewardTypeEnum.VILLAGE_AVATAR:
				_rewardName.GetComponent<TMPro.TextMeshProUGUI>().text = LocalizationManager.GetValue(string.Format("MSG_VILLAGE_AVATAR_{0}", ConstData.Instance.villageAvatarData[item.rewardId].nSetID.ToString("00"))) + LocalizationManager.GetValue(item.getRewardItemNameLabel());
				break;
			case RewardTypeEnum.BACKGROUND_AVATAR:
				_rewardName.GetComponent<TMPro.TextMeshProUGUI>().text = LocalizationManager.GetValue(string.Format("MSG_VILLAGE_BG_{0}", item.rewardId.ToString("000"))) + LocalizationManager.GetValue(item.getRewardItemNameLabel());
				break;
			default:
				_rewardName.key = item.getRewardItemNameLabel();
				break;
		}


		_rewardCount.setKey("MSG_GENERAL_QUANTITY", new object[] { reward.rewardQty });
	}
}
