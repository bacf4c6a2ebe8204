/*
 * Pairs two prefabs; the explicit GameObject cast always yields the smartphone one.
 */
using UnityEngine;

[System.Serializable]
public class Prefab {
    public GameObject prefabSmartPhone;
    public GameObject prefabWebplayer;

    public static explicit operator GameObject(Prefab p) {
        return p.prefabSmartPhone;
	}
}
