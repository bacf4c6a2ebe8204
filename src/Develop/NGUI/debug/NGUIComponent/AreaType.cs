// 当たり判定の範囲の種類(MouseCollider.HitPlaneの値)
public static class AreaType
{
	/// <summary>
	/// Object is just another name for HitPlane.Normal, so the two compare equal.
	/// </summary>
	public const MouseCollider.HitPlane Object = MouseCollider.HitPlane.Normal;	// オブジェクトの大きさ(それ以外は画面全体)
}
