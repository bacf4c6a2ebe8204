// 特別な依頼詳細ID（ConstRequestDetailData.id）
public enum RequestDetailType
{
    /// <summary>
    /// The value is taken from GameDefine.TUTORIAL_DUNGEON_ID, so it follows that constant.
    /// </summary>
    TutorialDungeon3 = GameDefine.TUTORIAL_DUNGEON_ID,// チュートリアルのダンジョン（CationEventPrepController と同じ31）
}
