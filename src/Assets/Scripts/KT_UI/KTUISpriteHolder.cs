/*
 * Holds a Texture2D reference on a GameObject, with no behaviour of its own.
 */
using UnityEngine;

public class KTUISpriteHolder : MonoBehaviour {
	public Texture2D texture;
}
