/*
 * Pulses a SpriteRenderer's outline by swinging the material's _Distance float between 2 and a
 * target, reversing every pulseRate seconds while pulsing is on.
 */
using DG.Tweening;
using UnityEngine;

public class OutlineSR : MonoBehaviour {

	[HideInInspector] public  SpriteCorrecter.MaterialID matID;
    bool pulse; float pulseRate; float pulseToDistance; float fTime; bool pulseDir;
    SpriteRenderer sr;

    /// <summary>
    /// Ignored until Awake has cached the renderer.
    /// </summary>
    public void SetOutline(SpriteCorrecter.MaterialID matId){
        if (sr != null){
            sr.sharedMaterial = SpriteCorrecter.GetMaterial (matId);
            matID = matId;
        }
	}
    void Outline(float distance){
		if (sr != null){
            // Writes to sharedMaterial, so every renderer using that material changes.
            sr.sharedMaterial.SetFloat ("_Distance", distance);
        }
	}
    public void SetPulse(float toDistance, float rate){
        pulseRate = rate;
        pulseToDistance = toDistance;
        fTime = 0;
    }
    public void StartPulse(){
        pulse = true;
    }
    public void StopPulse(){
        pulse = false;
    }
    private void Awake() {
        if (sr == null){
            sr = GetComponent<SpriteRenderer> ();
        }
    }
    void Update(){
        if (pulse){
            // With target 6, the first half-cycle goes from 6 toward 2 and the next back toward 6.
            float t = fTime / pulseRate;
            fTime += Time.deltaTime;
            if (pulseDir){
                Outline (t * pulseToDistance + ((1 - t) * 2));
            }else{
                Outline ((1 - t) * pulseToDistance + ((t) * 2));
            }
            if (fTime >= pulseRate){
                pulseDir = !pulseDir;
                fTime = 0;
            }
        }
    }
}
