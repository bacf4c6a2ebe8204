// 兵科（ConstCardBaseData.nMilType）
public enum MilitaryType
{
    SPEAR = 0,      // 槍（歩兵）
    HORSE,          // 騎馬
    GUN,            // 鉄砲

    END,

    INFANTRY = SPEAR,
}
