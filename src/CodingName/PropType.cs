// 属性（ConstSkillBaseData.nProperty - 1）
public enum PropType
{
    FIRE = 0,
    EARTH,
    WIND,
    WATER,
    SKY,

    /// <summary>
    /// END is 5, the count of attributes listed above it.
    /// </summary>
    END,
}
