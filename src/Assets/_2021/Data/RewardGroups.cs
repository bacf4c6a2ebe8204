// RewardPopupController で表示する報酬の出どころ
public enum RewardGroups
{
    DaimyoAffectionReward,          // 好感度報酬 (ConstAffectionRewardData)
    DaimyoRequestFirstClearReward,  // 依頼の初回クリア報酬 (ConstRequestDetailData)
    WrestlePhaseReward,
    WarPhaseReward,
}
