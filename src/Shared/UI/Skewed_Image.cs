/*
 * Draws the image as one quad whose edges are sheared by the skew angles, in degrees, and rebuilds
 * that mesh whenever skew is set.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 傾いたイメージUI
/// </summary>
public class SkewedImage : Image {

	/// <summary>
	/// 傾き具合
	/// </summary>
	[SerializeField]
	private Vector2 _skew;

	/// <summary>
	/// 傾き具合
	/// </summary>
	public Vector2 skew {
		get { return _skew; }
		set {
			_skew = value;
			// Marks the vertices dirty so OnPopulateMesh runs again with the new angles.
			SetVerticesDirty();
		}
	}

	protected override void OnPopulateMesh(VertexHelper vh)
	{
		base.OnPopulateMesh(vh);

		Rect rect   = GetPixelAdjustedRect();
		Vector4 position = new Vector4 (rect.x, rect.y, rect.x+rect.width, rect.y+rect.height);

		Color32 color32 = color;
		// Discards the base mesh so that only the four vertices below are drawn.
		vh.Clear();

		// The x offset is tan(skew.x)·height/2 and the y offset is tan(skew.y)·width/2. For
		// example, skew.x of 45° on a rect 100 high moves the bottom edge 50 left and the top edge
		// 50 right.
		vh.AddVert(new Vector3 (position.x - Mathf.Tan(skew.x * Mathf.Deg2Rad) * rect.height * 0.5f, position.y - Mathf.Tan(skew.y * Mathf.Deg2Rad) * rect.width * 0.5f), color32, new Vector2(0f, 0f));
		vh.AddVert(new Vector3 (position.x + Mathf.Tan(skew.x * Mathf.Deg2Rad) * rect.height * 0.5f, position.w - Mathf.Tan(skew.y * Mathf.Deg2Rad) * rect.width * 0.5f), color32, new Vector2(0f, 1f));
		vh.AddVert(new Vector3 (position.z + Mathf.Tan(skew.x * Mathf.Deg2Rad) * rect.height * 0.5f, position.w + Mathf.Tan(skew.y * Mathf.Deg2Rad) * rect.width  * 0.5f), color32, new Vector2(1f, 1f));
		vh.AddVert(new Vector3 (position.z - Mathf.Tan(skew.x * Mathf.Deg2Rad) * rect.height * 0.5f, position.y + Mathf.Tan(skew.y * Mathf.Deg2Rad) * rect.width  * 0.5f), color32, new Vector2(1f, 0f));

		vh.AddTriangle(0, 1, 2);
		vh.AddTriangle(2, 3, 0);
	}

}
