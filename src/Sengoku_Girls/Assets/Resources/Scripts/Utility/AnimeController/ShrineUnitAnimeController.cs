/*
 * Holds four direction move prefabs; moveForward only hides the SpriteRenderer on its own
 * GameObject.
 */
using UnityEngine;

/// <summary>
/// Shrine unit animation controller.
/// </summary>
public class ShrineUnitAnimeController : MonoBehaviour
{
	public GameObject PrefabMoveFrontAnime;
	public GameObject PrefabMoveLeftAnime;
	public GameObject PrefabMoveBackAnime;
	public GameObject PrefabMoveRightAnime;

	public void moveForward()
	{
		gameObject.GetComponent<SpriteRenderer>().enabled = false;
	}
}
