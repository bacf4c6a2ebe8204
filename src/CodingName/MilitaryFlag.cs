// 兵科のビット（ConstSkillBaseData.nReinforceMilitary、1 << MilitaryType）
public enum MilitaryFlag
{
    /// <summary>
    /// Each flag shifts 1 by the MilitaryType number, so SPEAR is 1, HORSE 2, GUN 4 and
    /// MASK_MILITARY 7.
    /// </summary>
    SPEAR = 1 << (int)MilitaryType.SPEAR,
    HORSE = 1 << (int)MilitaryType.HORSE,
    GUN = 1 << (int)MilitaryType.GUN,

    MASK_MILITARY = SPEAR | HORSE | GUN,    // 全兵科（これ以上なら兵科の制約なし）
}
