// 属性（ConstSkillBaseData.nProperty の値そのまま、PropType + 1）
public enum CardElement
{
    /// <summary>
    /// FIRE starts at 1, so the values run from 1 up to 5 for SKY.
    /// </summary>
    FIRE = 1,
    EARTH,
    WIND,
    WATER,
    SKY,
}
