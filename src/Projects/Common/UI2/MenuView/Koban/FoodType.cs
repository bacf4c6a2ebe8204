// 回復する行動力の種類
public enum FoodType
{
	FOOD,		// 兵糧
	STEW,		// ちゃんこ (決戦)
	RICEBALL,	// おにぎり (国盗り)
}
