/*
 * Sets only the Z rotation, from curveRot sampled at the base time converted by
 * OtherExtension.SubRate with startTime and endTime. With the default scale, a curve value of 1
 * gives 360 degrees.
 */
using UnityEngine;

/// <summary>
/// Animation curve_ rot.
/// </summary>
public class AnimationCurve_Rot : AnimationBase
{
    public float startTime;
    public float endTime = 1.0f;
    public float scale = 360.0f;
    public AnimationCurve curveRot;

    public AnimationCurve_Rot()
    {
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        float time = OtherExtension.SubRate(UpdateBase(), startTime, endTime);

        float rot = curveRot.Evaluate(time);

        transform.localEulerAngles = new Vector3(0.0f, 0.0f, rot * scale);
    }
}
