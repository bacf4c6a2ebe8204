/*
 * Scales X and Y equally by curveScale, sampled at the base time converted by
 * OtherExtension.SubRate with startTime and endTime, then multiplied by scaleMul and offset by
 * scaleAdd; Z stays 1.
 */
using UnityEngine;

/// <summary>
/// Animation curve_ scale.
/// </summary>
public class AnimationCurve_Scale : AnimationBase
{
    public float startTime;
    public float endTime = 1.0f;
    public float scaleMul = 1.0f;
    public float scaleAdd = 0.0f;
    public AnimationCurve curveScale;

    public AnimationCurve_Scale()
    {
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        float time = OtherExtension.SubRate(UpdateBase(), startTime, endTime);

        float x = curveScale.Evaluate(time) * scaleMul + scaleAdd;

        transform.localScale = new Vector3( x, x, 1.0f );
    }
}
