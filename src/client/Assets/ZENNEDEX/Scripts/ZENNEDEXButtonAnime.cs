/*
 * Plays a one-shot fade on the renderer, draw window or UI image on this object, then destroys the
 * object. Awake makes it fully transparent, and each Update advances a timer that stays hidden
 * until the delay passes and destroys the object when the timer ends.
 */
using UnityEngine;

public class ZENNEDEXButtonAnime : MonoBehaviour {

	public enum Type {
		Light,
		FlashOver,
		Both
	};

	public Type type = Type.Light;
	public float timeDelay = 0.0f;
	public float timeLength = 0.5f;
	public float scaleX = 1f;
	public float scaleY = 1f;
	public float power = 1.0f;
	float fTime = 0.0f;
	Renderer r;
	SpriteRenderer sr;
	ZENNEDEXDrawWindow w;
    UnityEngine.UI.Image im;
	void Awake() {
		r = GetComponent<Renderer>();
		sr = GetComponent<Renderer>() as SpriteRenderer;
		w = GetComponent<ZENNEDEXDrawWindow>();
        im = GetComponent<UnityEngine.UI.Image>();

		SetColor(new Color(0f,0f,0f,0f));
	}

	void Update() {
		fTime += Time.deltaTime;
		switch (type) {
			case Type.Light:
				UpdateLight();
				break;

			case Type.FlashOver:
				UpdateFlashOver();
				break;
		}
	}

	void UpdateLight () {
		// Normalised progress: with delay 0.2, length 0.5 and fTime 0.45 this is 0.5, so alpha is
		// 0.5*power.
		var r = (fTime - timeDelay) / timeLength;
		if ( r <= 0.0f )
		{
			EnableRenderer(false);
		}
		else if ( r >= 1.0f )
		{
			EnableRenderer(false);
			Object.Destroy(gameObject);
		}
		else
		{
			EnableRenderer(true);
			SetColor(new Color(1f,1f,1f,(1f-r)*power));
		}
	}

	void UpdateFlashOver () {
		var r = (fTime - timeDelay) / timeLength;
		if ( r <= 0.0f )
		{
			EnableRenderer(false);
		}
		else if ( r >= 1.0f )
		{
			EnableRenderer(false);
			Object.Destroy(gameObject);
		}
		else
		{
			EnableRenderer(true);
			var val = r;
			// Fades in black while the scale grows linearly, reaching 1+scaleX by 1+scaleY at the
			// end.
			SetColor(new Color(0f, 0f, 0f, (1f-r)*power));
			transform.localScale = new Vector3(1f + val * scaleX, 1f + val * scaleY, 1f);
		}
	}

	/// <summary>
	/// A SpriteRenderer takes precedence, and only without one are the draw window and the UI image
	/// tinted.
	/// </summary>
	void SetColor(Color color) {
		if(sr != null) {
			sr.color = color;
		} else {
			if(w != null) {
				w.color = color;
			}
            if (im != null)
            {
                im.color = color;
            }
		}
	}

	void EnableRenderer(bool isEnable) {
		if(r != null) {
			r.enabled = isEnable;
		}
        if (im != null)
        {
            im.enabled = isEnable;
        }
	}
}
