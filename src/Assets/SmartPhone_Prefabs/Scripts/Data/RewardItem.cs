/*
 * Holds a reward type and id that cannot change after construction, and turns them into
 * localization keys and display text. getRewardItemDescriptionLabel builds a key from the pair,
 * and getCardNameWithRarity resolves that key and prefixes a localized rarity for card rewards.
 */
using UnityEngine;

using KTUtility;
using WelvaRen;
using WelvaRen.ResourceSystem;
using WelvaRen.CommandSystem;
using WelvaRen.SoundSystem;
using DG.Tweening;

public class RewardItem
{
	/// <summary>
	/// A reward built from its type alone gets id 0.
	/// </summary>
	public RewardItem( RewardTypeEnum rewardType )
	{
		this.rewardType = rewardType;
		this.rewardId   = 0;
	}

	public RewardItem( RewardTypeEnum rewardType, int rewardId )
	{
		this.rewardType = rewardType;
		this.rewardId   = rewardId;
	}

	// 報酬タイプ
	public RewardTypeEnum rewardType
	{
		get; private set;
	}

	// 報酬ID
	public int rewardId
	{
		get; private set;
	}

	public RewardTypeEnum getRewardType()
	{
		return this.rewardType;
	}

	//--------------------------------------------------------------------------
	/**
	 * 報酬名アイコンのラベルを返す
	 */
	public string getRewardItemNameLabel()
	{
		return GameDefine.GetRewardNameLabel( this.rewardType, this.rewardId );
	}

	//--------------------------------------------------------------------------
	/**
	 * 報酬名のラベルを返す
	 */
	public string getRewardItemDescriptionLabel()
	{
		// Returns a key, not text, and callers resolve it through LocalizationManager.
		// ToString("00") pads to at least two digits without truncating, so type 3 with id 7 gives
		// MSG_GENERAL_REWARD_DESCRIPTION_03_07.
		switch ( this.rewardType )
		{
		case RewardTypeEnum.KOBAN:
			// Koban keys ignore the id and end in a fixed ITEM_PAGE suffix.
			return string.Format( "MSG_GENERAL_REWARD_DESCRIPTION_{0}_ITEM_PAGE", ( ( int ) this.rewardType ).ToString("00") );
		case RewardTypeEnum.ITEM:
		case RewardTypeEnum.PROP:
		case RewardTypeEnum.TRAINER:
		case RewardTypeEnum.LIMIT_BREAK_TRAINER:
		case RewardTypeEnum.REFINE_TRAINER:
		case RewardTypeEnum.PROP_MULTIPLE:
			return string.Format ("MSG_GENERAL_REWARD_DESCRIPTION_{0}_{1}", ( ( int ) this.rewardType ).ToString("00"), this.rewardId.ToString("00") );
		case RewardTypeEnum.CARD:
			// Card ids go into the key without padding.
			return string.Format("MSG_BUSHO_CATNAME_{0}", this.rewardId );
		case RewardTypeEnum.JOINT_SKILL:
			// Joint skills are keyed by the skill's base id from the skill table, not by the
			// reward id itself.
			return string.Format("MSG_SKILL_NAME_{0}", ConstData.Instance.skillData[this.rewardId].nSkillBaseId);
		case RewardTypeEnum.TRAINER_RANDOM:
			return "MSG_GENERAL_REWARD_DESCRIPTION_13";
		case RewardTypeEnum.VILLAGE_AVATAR:
			// Uses the avatar's set id when the table has an entry, and otherwise falls back to
			// the reward id with the same two-digit padding.
			var constAvaData = ConstData.Instance.villageAvatarData[this.rewardId];
			if(constAvaData != null) {
				return string.Format("MSG_VILLAGE_AVATAR_{0}", constAvaData.nSetID.ToString("00"));
			}
			return string.Format("MSG_VILLAGE_AVATAR_{0}", this.rewardId.ToString("00"));
		case RewardTypeEnum.BACKGROUND_AVATAR:
			// Pads to three digits, so id 5 gives MSG_VILLAGE_BG_005.
			return string.Format("MSG_VILLAGE_BG_{0}", this.rewardId.ToString("000"));
		default:
			// Any other type is keyed by its type alone, so the id is not part of the key.
			return string.Format( "MSG_GENERAL_REWARD_DESCRIPTION_{0}", ( ( int ) this.rewardType ).ToString("00") );
		}
	}

	//--------------------------------------------------------------------------
	/**
	 * 報酬名のラベルに付加する文字列
	 */
	public string getCardNameWithRarity()
	{
		// A reward that is not a card yields an empty string rather than a name.
		if (this.rewardType != RewardTypeEnum.CARD) return string.Empty;

		string rarityLabel;
		switch ( ( CardRank ) ConstData.Instance.cardData[this.rewardId].nRank )
		{
		case CardRank.COMMON     : rarityLabel = LocalizationManager.instance.GetLocalizedValue( "MSG_GENERAL_CARDRANK_COMMON"     ); break;
		case CardRank.RARE       : rarityLabel = LocalizationManager.instance.GetLocalizedValue( "MSG_GENERAL_CARDRANK_RARE"       ); break;
		case CardRank.HONOR      : rarityLabel = LocalizationManager.instance.GetLocalizedValue( "MSG_GENERAL_CARDRANK_HONOR"      ); break;
		case CardRank.TREASURE   : rarityLabel = LocalizationManager.instance.GetLocalizedValue( "MSG_GENERAL_CARDRANK_TREASURE"   ); break;
		case CardRank.SUPERRARE  : rarityLabel = LocalizationManager.instance.GetLocalizedValue( "MSG_GENERAL_CARDRANK_SUPERRARE"  ); break;
		case CardRank.ULTRARARE  : rarityLabel = LocalizationManager.instance.GetLocalizedValue( "MSG_GENERAL_CARDRANK_ULTRARARE"  ); break;
		case CardRank.UNCOMMON   : rarityLabel = LocalizationManager.instance.GetLocalizedValue( "MSG_GENERAL_CARDRANK_UNCOMMON"   ); break;
		// An unmapped rank leaves the rarity label empty, but the bracketed name is still
		// produced.
		default                  : rarityLabel = string.Empty                                                                       ; break;
		}

		// Gives the rarity label followed by the localized card name in corner brackets; a rare
		// card, for example, gives the rare label and then 「name」.
		return string.Format
		( "{0}「{1}」"
		  , rarityLabel
		  , LocalizationManager.instance.GetLocalizedValue(getRewardItemDescriptionLabel())
		);
	}
}
