/*
 * Darkens the screen with a black overlay that fades in as the object grows. Each update
 * multiplies the lossy scale's x and y, ramps that product linearly from 0 at 0.3 to 1 at 0.8, and
 * sets the color alpha to fadeAlpha times the ramp. With isBGEffect on, the unscaled ramp is also
 * sent to the nearest ancestor KTUIEffectedCamera found at start.
 */
using UnityEngine;

/// <summary>
/// ゲーム出力スクリーン用フェード
/// </summary>
public class KTUIDetectOutputTap_Fade : KTUIFadeMesh
{
    public bool isBGEffect;

    private KTUIEffectedCamera effect;
    public float fadeAlpha = 0.75f;


    protected override void OnStart()
    {
        base.OnStart();

        // The search starts at the parent and stops at the first ancestor with the component; if
        // none is found, effect stays null and the camera update is skipped.
        for (Transform t = this.transform.parent; t != null; t = t.parent)
        {
            if (t.GetComponent<KTUIEffectedCamera>() != null)
            {
                effect = t.GetComponent<KTUIEffectedCamera>();
                break;
            }
        }
    }

    protected override void OnUpdate()
    {
        float alpha = 1.0f;

        Vector3 s = this.transform.lossyScale;
        float i = s.x * s.y;

        //拡大率を各所調整
        float detectScaleMin = 0.3f;//最低表示倍率
        float detectScaleMax = 0.8f;//最高表示倍率

        if (i <= detectScaleMin)
        {
            alpha = 0.0f;
        }
        else if (i >= detectScaleMax)
        {
            alpha = 1.0f;
        }
        else
        {
            // Example: an x and y scale of 0.75 give 0.5625, a ramp of 0.525, and a color alpha of
            // about 0.39 with the default fadeAlpha.
            alpha = (i - detectScaleMin) / (detectScaleMax - detectScaleMin);
        }

        color = new Color(0,0,0,fadeAlpha * alpha);

        if (isBGEffect && effect != null)
        {
            effect.SetAlpha(alpha);
        }

        base.OnUpdate();
    }
}
