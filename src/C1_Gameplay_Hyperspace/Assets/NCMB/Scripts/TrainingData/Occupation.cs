// 職種（ConstCardBaseData.nJob、ConstSkillBaseData.nReinforceJob - 1）。文言は MSG_BUSHO_OCCUPATION_n
public enum Occupation
{
    BUSHI = 0,      // 武士
    GUNSHI,         // 軍師
    MONK,           // 僧侶
    NINJA,          // 忍者
    KENGOU,         // 剣豪
    KABUKI,         // 傾奇
    HIME,           // 姫
    CHAJIN,         // 茶人
    MERCHANT,       // 商人
    NAVY,           // 水軍

    MAX_OCCUPATION, // = CommonDefine.JOB_COUNT
}
