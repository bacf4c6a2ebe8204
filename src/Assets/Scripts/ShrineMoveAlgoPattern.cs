// 敵NPCの行動パターン（ConstShrineNpcData.nAlgo）
public enum ShrineMoveAlgoPattern
{
	NEAREST_ENEMY = 1,		// 一番近い敵へ向かう
	ATTACK_IN_RANGE = 2,	// 大将を優先して射程内の敵を狙う（移動は2マスまで）
	DOORMAN = 3,			// 動かずに近づいた敵を攻撃する
	GUARDING_SOLO = 8,		// 大将の護衛（単独）
	GUARDING_GROUP = 9,		// 大将の護衛（集団: nAlgoParam1 がグループID, ShrineUnitNpcData.hasGroup）
}
