// スキル系統（ConstSkillBaseData.nSystem）。名前は "MSG_SKILL_" + 系統 の文言キーにもなる
public enum SkillSystem
{
    NONE = 0,
    ATTACK = 1,     // 攻撃（nType で物理/術）
    DEFENSE = 2,    // 防御
    SUPPORT = 3,    // 支援（nDirectionId で強化/弱体/封印）
    MAGIC = 4,      // 術
}
