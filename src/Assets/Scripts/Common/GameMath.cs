/*
 * Random helpers that share one System.Random, plus small clamping, stepping, cosine and
 * coordinate helpers built on Unity types.
 */
using UnityEngine;

// ゲーム用の計算
public static class GameMath
{
	private static System.Random random = new System.Random();

	// [0, max)
	public static int rand(int max)
	{
		// A max of 0 or less returns 0 instead of throwing. For example, rand(3) gives 0, 1 or 2.
		return max <= 0 ? 0 : random.Next(max);
	}

	// [min, max]
	public static int rand(int min, int max)
	{
		// The upper bound is made inclusive by passing max + 1. When max <= min the result is min,
		// so rand(5, 2) gives 5.
		return max <= min ? min : random.Next(min, max + 1);
	}

	public static int rand(uint min, uint max)
	{
		return rand((int)min, (int)max);
	}

	// [0, 1)
	public static float randF()
	{
		return (float)random.NextDouble();
	}

	// [min, max)
	public static float randF(float min, float max)
	{
		return min + (max - min) * randF();
	}

	public static T MinMax<T>(T value, T min, T max) where T : System.IComparable<T>
	{
		if (value.CompareTo(min) < 0) return min;
		// min is checked first, so when min > max, a value below min still returns min.
		return value.CompareTo(max) > 0 ? max : value;
	}

	// value を target へ step だけ近づける
	public static float MoveValue(float value, float target, float step)
	{
		// The result never passes the target: MoveValue(0.9, 1, 0.2) gives 1, and MoveValue(1,
		// 0.5, 0.2) gives 0.8.
		if (value < target) return Mathf.Min(value + step, target);
		return Mathf.Max(value - step, target);
	}

	public static float DeltaTime()
	{
		return Time.deltaTime;
	}

	// 0..1 の周期 → cos の 1..0..1 を 0..1 に
	public static float Cos01(float rate)
	{
		// A rate of 0 gives 1, 0.25 gives 0.5, 0.5 gives 0, and 1 gives 1 again.
		return Mathf.Cos(rate * Mathf.PI * 2.0f) * 0.5f + 0.5f;
	}

	// 画面ピクセル座標 → ビューポート座標
	public static Vector2 GlobalPixel2ViewportPos(Vector2 pixel)
	{
		return new Vector2(pixel.x / Screen.width, pixel.y / Screen.height);
	}

	// ワールド座標 → メインカメラのビューポート座標
	public static Vector2 Point2Screen(Vector2 point, Camera cam)
	{
		// The CameraMain camera is preferred. cam is only used when that instance or its Camera
		// component is missing, and the point is projected at z = 0.
		Camera main = CameraMain.Instance != null ? CameraMain.Instance.GetComponent<Camera>() : null;
		if (main == null) main = cam;
		Vector3 v = main.WorldToViewportPoint(new Vector3(point.x, point.y, 0.0f));
		return new Vector2(v.x, v.y);
	}
}
