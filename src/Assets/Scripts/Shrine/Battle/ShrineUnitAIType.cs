// 旧AI区分（ShrineMoveStrategy が nAlgo を読む時の名前, ShrineMoveAlgoPattern と同じ値）
public enum ShrineUnitAIType
{
	CAREFUL = ShrineMoveAlgoPattern.GUARDING_SOLO,		// nAlgoParam1 マス以内の敵だけを狙う
	GUARD = ShrineMoveAlgoPattern.GUARDING_GROUP,		// 大将を守る
}
