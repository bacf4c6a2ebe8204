// 自動編成（ManageDeck）と志士の解雇（DeleteCard）で使う定数
public static class ConstParam
{
    // ConstCardDeleteData の行（特性ごとの獲得量は 特性 + 1 の行）
    public enum IDX
    {
        ZENI = 0,   // 銭
    }

    // スキル系統（ConstSkillBaseData.nSystem）。陣形の役割からも引く
    public enum SkillType
    {
        ATK = (int)SkillSystem.ATTACK,
        DEF = (int)SkillSystem.DEFENSE,
        SUP = (int)SkillSystem.SUPPORT,
        MAG = (int)SkillSystem.MAGIC,
    }

    // 武将の特性（CardData.nProperty、CardParameter と同じ並び）
    public enum PropertyType
    {
        FORCE = (int)CardParameter.ATK,     // 武力（攻）
        DISTANCE = (int)CardParameter.DEF,  // 遠距離（防）
        CLOSE = (int)CardParameter.SPD,     // 体術（速）
        MAGIC = (int)CardParameter.VIR,     // 術（徳）
        AD = (int)CardParameter.STG,        // 軍略（略）
    }

    // スキルの枠（ConstSkillBaseData.nSkillFlag のビット。1 は SkillFlag.HIDE_LEVEL）
    public enum SkillSlot : long
    {
        SYOKI = 1 << 1,     // 初期スキル
    }
}
