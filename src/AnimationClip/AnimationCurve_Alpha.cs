/*
 * Fades the object's alpha with curveAlpha, sampled at the base animation time converted by
 * OtherExtension.SubRate with startTime and endTime. A curve value of 0 gives alphaMin and 1 gives
 * color.a.
 */
using UnityEngine;

/// <summary>
/// Animation curve_ alpha.
/// </summary>
public class AnimationCurve_Alpha : AnimationBase
{
    public float startTime;
    public float endTime = 1.0f;
    public AnimationCurve curveAlpha;
    public float alphaMin;
	
	public Color color = Color.white;

    public AnimationCurve_Alpha()
    {
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        float time = OtherExtension.SubRate(UpdateBase(), startTime, endTime);

        float a = curveAlpha.Evaluate(time) * (color.a - alphaMin) + alphaMin;

        if (GetComponent<Renderer>() != null)
        {
            // The renderer is switched off whenever alpha is at or below 0.001.
            GetComponent<Renderer>().enabled = a > 0.001f;
        }

        gameObject.SetObjectColor(new Color(color.r, color.g, color.b, a));
    }
}
