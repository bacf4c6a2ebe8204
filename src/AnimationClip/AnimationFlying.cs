/*
 * Moves the object along a straight line from posFrom to posTo over fTotalTime, with an arc added
 * on top. The object is enlarged near the top of the arc and destroyed on arrival. OnStart
 * instantiates trailObj as a child carrying a TrailRenderer, and the trail time shrinks to zero as
 * the flight ends. trailObj, posFrom, posTo and fTotalTime must be set before Start runs.
 */
using UnityEngine;

/// <summary>
/// Animation flying.
/// </summary>
public class AnimationFlying : AnimationBase
{
    public GameObject trailObj { get; set; }
    public float fTotalTime { get; set; }
    public float fFlyingHeight { get; set; }
    public Vector3 posFrom { get; set; }
    public Vector3 posTo { get; set; }

    private Vector3 scaleOrg;
    private GameObject objTrail;

    public AnimationFlying()
    {
        fFlyingHeight = 2.0f;
    }

    protected override void OnStart()
    {
        base.OnStart();

        scaleOrg = new Vector3(transform.localScale.x, transform.localScale.y, transform.localScale.z);

        //残像
        objTrail = (GameObject)Instantiate(trailObj);
        objTrail.transform.parent = transform;
        objTrail.transform.localPosition = Vector3.zero;
        objTrail.layer = gameObject.layer;
        TrailRenderer comp = objTrail.GetComponent<TrailRenderer>();
        comp.time = 0.4f;
        comp.startWidth = 0.1f;
        comp.endWidth = 0.04f;
        comp.autodestruct = false;
        comp.receiveShadows = false;
        comp.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        float elapsed = UpdateBase();

        if (elapsed >= fTotalTime)
        {
            DestroyThis(false);
        }
        else
        {
            float rate = elapsed / fTotalTime;

            //残像更新
            TrailRenderer comp = objTrail.GetComponent<TrailRenderer>();
            comp.time = 0.4f * (1.0f - rate);

            Vector3 pos = Vector3.Lerp(posFrom, posTo, rate);

            //投擲弾更新
            float rate2 = (rate - 0.5f) * 2.0f;
            // Parabola in rate: 0 at both ends and fFlyingHeight at rate 0.5. For example, height
            // 2 lifts the object by 1.2 and doubles its scale at the midpoint.
            float height = fFlyingHeight * (1 - rate2 * rate2);
            pos += new Vector3(0, height * 0.6f, 0);
            transform.position = pos;
            float s = 1.0f + height * 0.5f;
            transform.localScale = new Vector3(scaleOrg.x * s, scaleOrg.y * s, scaleOrg.z * s);
        }
    }
}
