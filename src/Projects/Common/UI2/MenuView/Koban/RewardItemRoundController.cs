/*
 * Shows one reward icon: a card face for card and trainer rewards, or a sprite image for other
 * reward types. It can be reused by calling init again with a new rewardType and rewardId. The
 * card face is created from masterCardFace the first time it is needed and then kept. A village
 * avatar adds a VillageInstitution component to the image object, and a later init for another
 * type destroys that component.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardItemRoundController: MonoBehaviour {
	public RewardTypeEnum rewardType { set; get; }
	public int rewardId { set; get; }
	public CardFace cardFace;
	public Image item;
	public CardFace masterCardFace;
	public Transform cardFacePos;
	public Transform rewardItemPos;
	private VillageInstitution institution;
	
	/// <summary>
	/// Set rewardType and rewardId before calling. The container toggles come first, so the switch
	/// below only has to fill in content.
	/// </summary>
	public void init() {
		if (rewardType == RewardTypeEnum.CARD || rewardType == RewardTypeEnum.REWARD_CARD) {
			cardFacePos.gameObject.SetActive(true);
			rewardItemPos.gameObject.SetActive(false);
		} else {
			cardFacePos.gameObject.SetActive(false);
			rewardItemPos.gameObject.SetActive(true);
		}
		
		// Clean up objects added at a reused prefab.
		if (rewardType != RewardTypeEnum.VILLAGE_AVATAR && institution != null) {
			Destroy(institution);
			institution = null;
		}

		switch (rewardType) {
			case RewardTypeEnum.KOBAN:
			case RewardTypeEnum.ITEM:
			case RewardTypeEnum.ZENI:
			case RewardTypeEnum.NYAPO:
			case RewardTypeEnum.PROP:
			case RewardTypeEnum.JOINT_SKILL:
			case RewardTypeEnum.BACKGROUND_AVATAR:
			case RewardTypeEnum.TRAINER_RANDOM:
			case RewardTypeEnum.PROP_RANDOM:
			case RewardTypeEnum.PROP_MULTIPLE:
			case RewardTypeEnum.VILLAGE_BUILDING:
				item.gameObject.SetActive(true);
				item.sprite = SpriteCorrecter.GetReward((int)rewardType, rewardId);
				break;
			case RewardTypeEnum.TRAINER:
			case RewardTypeEnum.REFINE_TRAINER:
				// The toggle above does not count trainer types as card types, so the card
				// container is switched back on here.
				cardFacePos.gameObject.SetActive(true);
				rewardItemPos.gameObject.SetActive(false);
				if (cardFace == null) {
					cardFace = Instantiate(masterCardFace, cardFacePos, false);
				}
				cardFace.transform.localPosition = Vector3.zero;
				cardFace.ClearAll();
				cardFace.SetCardFace(new TrainingMaterial(rewardId, rewardType));
				cardFace.HideAllDetails();
				break;
			case RewardTypeEnum.CARD:
			case RewardTypeEnum.REWARD_CARD:
				if (cardFace == null) {
					cardFace = Instantiate(masterCardFace, cardFacePos, false);
				}
				cardFace.transform.localPosition = Vector3.zero;
				cardFace.ClearAll();
				cardFace.SetCardFace(ConstData.Instance.cardData[rewardId]);
				cardFace.HideAllDetails();
				break;
			case RewardTypeEnum.VILLAGE_AVATAR:
				item.gameObject.SetActive(true);
				if (institution == null)
				{
					institution = item.gameObject.AddComponent<VillageInstitution>();
				}
				// Looks up the avatar table by rewardId and passes its set and type IDs.
				var rewardInfo = ConstData.Instance.villageAvatarData[rewardId];
				institution.SetResource(rewardInfo.nSetID, rewardInfo.nTypeID);
				break;
		}
	}
}
