/*
 * Fills one row of the claimed-rewards list from a MissionData. It sets a localized mission title,
 * a reward label chosen by reward type and the quantity, plus a reward icon that is created on
 * first use and reused after.
 */
using UnityEngine;

public class ClearedMissionEntry : MonoBehaviour {
	[SerializeField] private Transform _rewardImage;
	[SerializeField] private RewardItemRoundController _rewardImageTemplate;
	[SerializeField] private LocalizationResponder missionDesc;
	[SerializeField] private LocalizationResponder rewardDesc;
	[SerializeField] private LocalizationResponder rewardQty;

	void Start () {
		
	}
	
	void Update () {
		
	}

	public void Init(MissionData mission) {
		// Element type 30 turns param2 into a localized category name and passes it first, ahead
		// of param1.
		if(mission.elementType == 30) {
			var catName = LocalizationManager.instance.GetLocalizedValue("MSG_BUSHO_CATNAME_" + mission.param2);
			missionDesc.setKey("MSG_MISSION_TITLE_" + mission.elementType.ToString("000"), new object[] { catName, mission.param1 });
		}
		else {
			missionDesc.setKey("MSG_MISSION_TITLE_" + mission.elementType.ToString("000"), new object[] { mission.param1, mission.param2 });
		}

		var reward = new RewardItem((RewardTypeEnum)((int)mission.rewardType), mission.rewardId);
		rewardDesc.key = reward.rewardType == RewardTypeEnum.CARD ? reward.getRewardItemDescriptionLabel() : reward.getRewardItemNameLabel();

		// Joint skill rewards get the skill name and level appended to the label text.
		if (reward.rewardType == RewardTypeEnum.JOINT_SKILL) {
			var skillData = ConstData.Instance.skillData[reward.rewardId];
			var tmpro_text = rewardDesc.GetComponent<TMPro.TextMeshProUGUI>();
			tmpro_text.text += string.Format("「{0}Lv{1}」", LocalizationManager.GetValue(string.Format("MSG_SKILL_NAME_{0}", skillData.nSkillBaseId)), skillData.nLevel);
		}

		rewardQty.setKey("MSG_GENERAL_QUANTITY", new object[] { mission.rewardCount });

		// The icon child is made once; later calls only reset its type and id.
		if (_rewardImage.childCount == 0) {
			var rewardIcon = Instantiate(_rewardImageTemplate);
			rewardIcon.transform.SetParent(_rewardImage, false);
		}

		var rewardIndicator = _rewardImage.GetChild(0).GetComponent<RewardItemRoundController>();
		rewardIndicator.rewardType = (RewardTypeEnum)mission.rewardType;
		rewardIndicator.rewardId = mission.rewardId;
		rewardIndicator.init();
	}
}
