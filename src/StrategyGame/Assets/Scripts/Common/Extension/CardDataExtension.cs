/// <summary>
/// Derives card progress values from catalog tables. Experience helpers compare nExp with
/// ConstTrainingExpData's cumulative totals at the current level limit and the next, those looking
/// ahead returning 0 at limit 100; checkLevelUpCount spends added experience on successive level
/// costs, e.g. 250 against costs of 100 gives 2. getCardParamLevelSts clamps the level to 0–20,
/// sums growth×expansion×5 per level, divides by 100 and adds the base, dropping the bonus if a
/// training row is missing. getAppealSkillId returns the initial skill if its base has an appeal
/// id, else the first other such skill in slots 1–10, else 0.
/// </summary>
public static class CardDataExtension {

	public static int getLevelUpRequiredExp(this CardData card) {
		if (card.nTrainLevelLimit >= 100) {
			return 0;
		}
		int requireExp = ConstTrainingExpData.getCulmulativeRequiredExp((CardRank)card.nRank, card.nTrainLevelLimit + 1);
		int leftExp = requireExp - card.nExp;
		return leftExp;
	}

	public static int getTotalLevelUpRequiredExp(this CardData card) {
		if (card.nTrainLevelLimit >= 100) {
			return 0;
		}
		int requireExp = ConstTrainingExpData.getCulmulativeRequiredExp((CardRank)card.nRank, card.nTrainLevelLimit + 1);
		int requireExp2 = ConstTrainingExpData.getCulmulativeRequiredExp((CardRank)card.nRank, card.nTrainLevelLimit);
		int leftExp = requireExp - requireExp2;
		return leftExp;
	}

	public static int getCurrentLevelExp(this CardData card) {
		int requireTotalExp = ConstTrainingExpData.getCulmulativeRequiredExp((CardRank)card.nRank, card.nTrainLevelLimit);
		return card.nExp - requireTotalExp;
	}

	public static int checkLevelUpCount(this CardData card, int addExp) {
		if (card.nTrainLevelLimit >= 100) {
			return 0;
		}
		int num = 0;
		for (int i = card.nTrainLevelLimit; i < 100; i++) {
			int num2 = ConstTrainingExpData.getLevelUpRequiredExp((CardRank)card.nRank, i + 1);
			if (num2 > addExp) {
				break;
			}
			addExp -= num2;
			num++;
		}
		return num;
	}

	public static int getCardParamLevelSts(this CardData card, CardParameter param, int nLevel) {
		long num = 0L;
		if (nLevel < 0) {
			nLevel = 0;
		}
		if (nLevel > 0x14) {
			nLevel = 0x14;
		}
		for (int i = 0; i < nLevel; i++) {
			ConstTrainingLevelData trainingData = ConstTrainingLevelData.GetTrainingData((byte)(param + 1), (short)(i + 1));
			if (trainingData != null) {
				byte paramTrainExtValue = card.getParamTrainExtValue(param);
				int expansion = trainingData.expansion;
				num += (long)(paramTrainExtValue * expansion * 5);
			} else {
				num = 0L;
				break;
			}
		}
		return (int)((long)card.getParamValue(param) + num / 100);
	}

	public static int getLearnableSkillNum(this CardData card) {
		int num = 0;
		int[] nLearnSkillIndex = card.nLearnSkillIndex;
		if (nLearnSkillIndex == null || nLearnSkillIndex.Length <= 0) {
			return 0;
		}
		for (int i = 0; i < nLearnSkillIndex.Length; i++) {
			if (nLearnSkillIndex[i] > 0) {
				num++;
			}
		}
		return num;
	}

	public static string getCardNameWithRarity(this CardData card) {
		string str;
		switch ((CardRank)card.nRank) {
		case CardRank.COMMON:
			str = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_CARDRANK_COMMON");
			break;
		case CardRank.RARE:
			str = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_CARDRANK_RARE");
			break;
		case CardRank.HONOR:
			str = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_CARDRANK_HONOR");
			break;
		case CardRank.TREASURE:
			str = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_CARDRANK_TREASURE");
			break;
		case CardRank.SUPERRARE:
			str = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_CARDRANK_SUPERRARE");
			break;
		case CardRank.ULTRARARE:
			str = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_CARDRANK_ULTRARARE");
			break;
		case CardRank.UNCOMMON:
			str = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_CARDRANK_UNCOMMON");
			break;
		default:
			str = string.Empty;
			break;
		}
		return string.Format("{0}「{1}」", str, LocalizationManager.instance.GetLocalizedValue(string.Format("MSG_BUSHO_CATNAME_{0}", card.id.ToString())));
	}

	public static int getAppealSkillId(this CardData cardData) {
		if (cardData.nInitSkill > 0) {
			ConstSkillData skillData = ConstData.Instance.skillData[cardData.nInitSkill];
			ConstSkillBaseData skillBaseData = ConstData.Instance.skillBaseData[skillData.nSkillBaseId];
			if (skillBaseData.nAppealId > 0) {
				return skillData.id;
			}
		}
		for (int i = 1; i <= 10; i++) {
			if (cardData.cardData.getSkillIndex(i) > 0) {
				ConstSkillData skillData2 = ConstData.Instance.skillData[cardData.cardData.getSkillIndex(i)];
				ConstSkillBaseData skillBaseData2 = ConstData.Instance.skillBaseData[skillData2.nSkillBaseId];
				if (cardData.nInitSkill != cardData.cardData.getSkillIndex(i) && skillBaseData2.nAppealId > 0) {
					return skillData2.id;
				}
			}
		}
		return 0;
	}
}
