// 詳細画面のスキル枠数（SkillListController / SkillDetailListController が行数に使う）
public partial class CardDetail
{
    public const int MAX_SKILL = CommonDefine.MAX_SKILL;
}
