// 依頼の戦闘種別（ConstRequestDetailData.type）
public enum RequestType
{
    BATTLE = 1,     // 大名戦
    DUNGEON = 2,    // ダンジョン（神社）
}
