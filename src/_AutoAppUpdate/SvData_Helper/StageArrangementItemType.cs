// マップに置かれるアイテム（ConstStageArrangementData.item_*, ShrineMapTile.mapItemId）
// 1: 目的地（MOVE_SPECIFIC）, 3,4,5,12: 通行不可, 10,11: 砦
public enum StageArrangementItemType
{
	TREASUREBOX = 2,		// 宝箱（上に止まると開く）
	NEKOGAMI = 3,			// 猫神（浄化対象, DESTROY_SPECIFIC）
	ROCK = 5,				// 岩（攻撃で壊せる）
	NYANKOWARROCK = 12,		// にゃんこ岩（攻撃で壊せる）
}
