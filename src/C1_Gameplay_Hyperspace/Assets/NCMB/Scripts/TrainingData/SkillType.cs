// 攻撃スキルの種類（ConstSkillBaseData.nType）。3 は術攻撃、それ以外は物理攻撃として表示する
public enum SkillType
{
    MATK = 3,       // 術攻撃
}
