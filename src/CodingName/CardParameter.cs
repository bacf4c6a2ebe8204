// カードの能力値（CardData.nParameters の添字, 属性 PropType と同じ並び）
public enum CardParameter
{
    ATK = 0,    // 攻 (火)
    DEF,        // 防 (地)
    SPD,        // 速 (風)
    VIR,        // 徳 (水)
    STG,        // 略 (空)
}
