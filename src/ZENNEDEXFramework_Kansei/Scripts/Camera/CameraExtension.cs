/*
 * Extension methods on Camera that convert between screen pixel coordinates and positions relative
 * to the camera, plus a test of whether a pixel lies inside the camera's viewport. Camera-relative
 * positions are world positions minus the camera position, with z forced to 0.
 */
using UnityEngine;

// カメラ座標変換
//  GlobalPixel : 画面のピクセル座標
//  Pos : カメラからの相対位置(ワールド座標 - カメラの位置)
public static class CameraExtension
{
	public static bool IsInsideGlobalPixel(this Camera camera, Vector3 globalPixel)
	{
		Vector3 v = Vector3.zero;
		Rect r = new Rect();
		return camera.IsInsideGlobalPixelWithRef(globalPixel, ref v, ref r);
	}

	// rectCamera : カメラの表示範囲(ピクセル)を入れて返す
	public static bool IsInsideGlobalPixelWithRef(this Camera camera, Vector3 globalPixel, ref Vector3 tmp, ref Rect rectCamera)
	{
		Rect r = camera.rect;
		// camera.rect is normalized, so rect (0, 0, 0.5, 1) on a 1920x1080 screen gives the pixel
		// rect (0, 0, 960, 1080).
		rectCamera = new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height);
		return rectCamera.Contains(new Vector2(globalPixel.x, globalPixel.y));
	}

	public static Vector3 GlobalPixel2Pos(this Camera camera, Vector3 globalPixel)
	{
		Vector3 v = Vector3.zero;
		Rect r = new Rect();
		camera.GlobalPixel2PosWithRef(globalPixel, ref v, ref r);
		return v;
	}

	// 結果は pos に入れる
	public static void GlobalPixel2PosWithRef(this Camera camera, Vector3 globalPixel, ref Vector3 pos, ref Rect rectCamera)
	{
		// The screen point is unprojected at depth 0, and the camera position is then subtracted.
		pos = camera.ScreenToWorldPoint(new Vector3(globalPixel.x, globalPixel.y, 0.0f)) - camera.transform.position;
		pos.z = 0.0f;
	}

	public static Vector3 Pos2GlobalPixel(this Camera camera, Vector3 pos)
	{
		// The camera position is added back before projecting, and the depth in z is dropped from
		// the result.
		Vector3 v = camera.WorldToScreenPoint(pos + camera.transform.position);
		return new Vector3(v.x, v.y, 0.0f);
	}
}
