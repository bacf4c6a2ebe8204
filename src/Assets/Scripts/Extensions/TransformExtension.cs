/*
 * Casts a Transform to RectTransform, or gives null when it is not one.
 */
using UnityEngine;

// Transform の拡張
public static class TransformExtension
{
	public static RectTransform AsRT(this Transform t)
	{
		return t as RectTransform;
	}
}
