/*
 * Keeps this object and its prefabs array alive across scene loads.
 */
using UnityEngine;

public class PrefabCorrector : MonoBehaviour {

    public GameObject[] prefabs;

	void Awake()
	{
		DontDestroyOnLoad (gameObject);
	}
}
