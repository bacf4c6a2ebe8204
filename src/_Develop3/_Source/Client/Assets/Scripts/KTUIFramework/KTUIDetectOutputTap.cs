/*
 * On Start, builds a tap-catching child named buttonName at local z 0.1, with a MouseCollider and
 * a KTUISimpleButton that sends to messageReciever. When isFade is set, it also adds a fade using
 * fadeAlpha5 and isBokashi. The component then destroys itself, so this setup runs once.
 */
using UnityEngine;

public class KTUIDetectOutputTap : MonoBehaviour {
	public string buttonName = "Back";
	public bool	isFade = true;
	public bool	isBokashi = true;
	public bool	isBokashiVitaReverse = false;
	public float fadeAlpha5  = 0.0f;
	public GameObject messageReciever = null;

    void Start()
    {
        GameObject obj = gameObject.CreateChildObject( buttonName );
		obj.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.1f );
		 
		MouseCollider collider = obj.AddComponent<MouseCollider>();		
		collider.hitPlane = MouseCollider.HitPlane.DisablePlane;
		 
		KTUISimpleButton button = obj.AddComponent<KTUISimpleButton>();
		button.messageReciever = messageReciever;
        if (isFade == true)
        {
            KTUIDetectOutputTap_Fade fade = obj.AddComponent<KTUIDetectOutputTap_Fade>();
			fade.fadeAlpha = fadeAlpha5;
			fade.isBGEffect = isBokashi;
        }
        Destroy(this);
    }
}
