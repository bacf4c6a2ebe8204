// 支援スキルの効果の向き（ConstSkillBaseData.nDirectionId）
public enum StrategyDirection
{
    NONE = 0,
    POWER_ALL,      // 強化：全体
    POWER_ATTACK,   // 強化：攻撃役
    POWER_ASSIST,   // 強化：支援役
    POWER_LEADER,   // 強化：大将
    WEAK_ALL,       // 弱体：全体
    WEAK_ATTACK,    // 弱体：攻撃役
    WEAK_ASSIST,    // 弱体：支援役
    LIMIT_ALL,      // 封印（解除）：全体
    LIMIT_ATTACK,   // 封印（解除）：攻撃役
    LIMIT_ASSIST,   // 封印（解除）：支援役
}
