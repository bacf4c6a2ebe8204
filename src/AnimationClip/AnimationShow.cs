/*
 * Grows the object from zero back to the scale it had at start over fTimeLength, along a curve
 * that overshoots slightly, then sets the exact saved scale and removes itself.
 */
using UnityEngine;

// Animation show. (AnimationHideの逆:小さい所から弾んで元の大きさになる)
public class AnimationShow : AnimationBase
{
    public bool isEnabledRenderer = true;   // 開き始めに子供のレンダラーを全部表示するか
    Vector3 scaleOrg;
    public float fTimeLength = 0.4f;

    protected override void OnStart()
    {
        base.OnStart();

        scaleOrg = new Vector3(transform.localScale.x, transform.localScale.y, transform.localScale.z);
        if (isEnabledRenderer)
        {
            gameObject.EnableRendererChildAll(true);
        }
        transform.localScale = Vector3.zero;
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        if (GetStatus().isFinish)
        {
            return;
        }

        float time = UpdateBase();
        if (time >= fTimeLength)
        {
            transform.localScale = scaleOrg;
            DestroyThisScript();
        }
        else
        {
            float frame = time / fTimeLength;
            // Worked values: frame 0 gives 0, frame 2/3 gives 0.6+0.467≈1.07 (the bounce), frame 1
            // gives 1.0; z keeps its saved scale throughout.
            float size = 0.30f - 0.30f * Mathf.Cos(frame * 1.5f * 3.1415927f) + frame * 0.7f;
            transform.localScale = new Vector3(scaleOrg.x * size, scaleOrg.y * size, scaleOrg.z);
        }
    }
}
