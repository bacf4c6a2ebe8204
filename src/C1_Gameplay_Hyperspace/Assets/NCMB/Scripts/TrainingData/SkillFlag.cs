// スキルのフラグ（ConstSkillBaseData.nSkillFlag のビット）
public enum SkillFlag
{
    HIDE_LEVEL = 1 << 0,    // レベルを表示しない（"Lv" を付けない）
}
