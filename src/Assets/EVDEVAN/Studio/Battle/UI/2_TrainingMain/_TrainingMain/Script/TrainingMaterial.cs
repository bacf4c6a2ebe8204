/// <summary>
/// Represents one item used up in training, either a card or a trainer given by id and reward type.
/// getExpGain picks a row of trainingExpAddData by source and then a column by rank from 1 to 7.
/// The rows are 1 for a card, 3 for a trainer whose prop matches the target's nProperty, and 2 for
/// any other trainer.
/// </summary>
public class TrainingMaterial
{
    public CardData        cardData;
    public RewardTypeEnum  trainerType;
    public int             trainerDataId;

    public TrainingMaterial( CardData cd )
    {
        cardData      = cd;
        trainerDataId = 0;
        trainerType   = RewardTypeEnum.NONE;
    }

    /// <summary>
    /// cardData stays null here, so getExpGain uses the trainer branch only when tid is nonzero.
    /// </summary>
    public TrainingMaterial(int tid, RewardTypeEnum tType)
    {
        trainerDataId = tid;
        trainerType   = tType;
    }

    public int getExpGain(CardData target)
    {
        int expType = 0;
        int rank    = 0;
        if (cardData != null)
        {
            expType = 1;
            rank    = cardData.nRank;
        }
        else if (trainerDataId != 0)
        {
            ConstTrainerData        data = ConstData.Instance.trainerData[trainerDataId];

            // For example, a trainer whose prop equals target.nProperty reads row 3, and otherwise
            // row 2.
            if (data.prop == target.nProperty)
            {
                expType = 3;
            }
            else
            {
                expType = 2;
            }

            rank = data.rank;
        }

        switch(rank)
        {
            case 1:
            {
                return ConstData.Instance.trainingExpAddData [expType].rank_1_exp_add;
            }
            case 2:
            {
                return ConstData.Instance.trainingExpAddData [expType].rank_2_exp_add;
            }
            case 3:
            {
                return ConstData.Instance.trainingExpAddData [expType].rank_3_exp_add;
            }
            case 4:
            {
                return ConstData.Instance.trainingExpAddData [expType].rank_4_exp_add;
            }
            case 5:
            {
                return ConstData.Instance.trainingExpAddData [expType].rank_5_exp_add;
            }
            case 6:
            {
                return ConstData.Instance.trainingExpAddData [expType].rank_6_exp_add;
            }
            case 7:
            {
                return ConstData.Instance.trainingExpAddData [expType].rank_7_exp_add;
            }
        }

        // This is reached when the rank is outside 1 to 7, including rank 0 when there is neither
        // a card nor a trainer id.
        return 0;
    }
}
