/*
 * Scrolls the texture's V offset from -0.5 up to 0.5, starting after a random delay of up to 0.5
 * seconds of particle time, then destroys the object.
 */
using UnityEngine;

public class QT_UVscroll_C : MonoBehaviour {

	private float scrollSpeed_V;
	private float offset_U;
	public float SPEED = 2f;
	private float delay;
	private float offset_V = -0.5f;
	void Start(){
		scrollSpeed_V = SPEED;
		delay = Random.Range(0f,0.5f);
	}
	void Update () {

		if (GetComponent<ParticleSystem>().time>delay)
		{
			// With SPEED 2 the offset covers that full 1.0 range in 0.5 seconds after the delay.
			offset_V = -0.5f + (GetComponent<ParticleSystem>().time-delay) * scrollSpeed_V;
			if(offset_V>0.5f){
				Destroy(gameObject,0);
			}
		}

		GetComponent<Renderer>().material.mainTextureOffset = new Vector2(offset_U, offset_V);
	}
}
