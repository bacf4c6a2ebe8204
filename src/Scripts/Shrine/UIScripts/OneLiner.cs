// ボスの一言セリフ（ShrineBattle.oneLinerState に値を入れて順番を比べるので並び順を変えないこと）
public enum OneLiner
{
	BEGINNING = 0,		// 登場 (storyBit 1)
	OUTOFNOWHERE,		// 乱入 (storyBit 2)
	VICTORY,			// 勝利 (storyBit 4)
	ESCAPE,				// 撤退 (storyBit 8)
	DEFEAT,
}
