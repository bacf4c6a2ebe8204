// 演出の基本時間（スキル移転・スキル強化の演出。SkillUpMain では 0.6666667f と直書き）
public static partial class GameDefine
{
	public const float HALF_TIME = 2.0f / 3.0f;
}
