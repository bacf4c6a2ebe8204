/*
 * Fades and scales the object in. On start it records the local scale, optionally shows all child
 * renderers and sets alpha to zero. Each update then eases the scale from fScaleStart up to the
 * recorded scale and raises alpha linearly over fTimeLength seconds, and finally removes this
 * script.
 */
using UnityEngine;

// Animation show2. (少し小さい所から広がりながらフェードイン)
public class AnimationShow2 : AnimationBase
{
    public bool isEnabledRenderer = true;   // 開き始めに子供のレンダラーを全部表示するか
    Vector3 scaleOrg;
    public float fTimeLength = 0.25f;
    public float fScaleStart = 0.8f;

    protected override void OnStart()
    {
        base.OnStart();

        scaleOrg = new Vector3(transform.localScale.x, transform.localScale.y, transform.localScale.z);
        if (isEnabledRenderer)
        {
            gameObject.EnableRendererChildAll(true);
        }
        gameObject.SetObjectAlpha(0.0f);
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        if (GetStatus().isFinish)
        {
            return;
        }

        float time = UpdateBase();
        float frame = Mathf.Clamp01(time / fTimeLength);
        // The curve is an ease-out: at frame 0.5 it gives 1 - 0.25 = 0.75, so with fScaleStart 0.8
        // the size is 0.8 + 0.2 * 0.75 = 0.95.
        float size = Mathf.Lerp(fScaleStart, 1.0f, 1.0f - (1.0f - frame) * (1.0f - frame));
        // Only x and y are scaled; z keeps the recorded value.
        transform.localScale = new Vector3(scaleOrg.x * size, scaleOrg.y * size, scaleOrg.z);
        gameObject.SetObjectAlpha(frame);

        if (time >= fTimeLength)
        {
            DestroyThisScript();
        }
    }
}
