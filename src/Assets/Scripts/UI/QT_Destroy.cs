/*
 * Destroys its own game object destroyTime seconds after Start.
 */
using UnityEngine;

public class QT_Destroy : MonoBehaviour {
	public float destroyTime = 5;
	void Start(){
		Destroy(gameObject,destroyTime);
	}
}
