// 特性の範囲（ConstSkillBaseData.nReinforceProperty のビット番号、PropType と同じ並び）
public enum Property
{
    METABOLISM = (int)PropType.FIRE,   // 最初の特性
    LUCK = (int)PropType.SKY,          // 最後の特性
}
