/*
 * Cut-in slide in three phases after timeDelay. First, a fast ease-in from distFadeIn away while
 * scale and alpha grow. Second, a slow drift of distStop over timeStop at full size and color.
 * Third, an accelerating exit of distFadeOut while scale grows and alpha falls, after which the
 * object is destroyed. isRight2Left mirrors all distances. Every frame is computed from the start
 * values captured in OnStart, so nothing accumulates.
 */
using UnityEngine;

/// <summary>
/// Animation cutin.
/// </summary>
public class AnimationCutin : AnimationBase
{
    private Vector3 posOrg;
    private Vector3 scaleOrg;
    private Color colorOrg;
    public bool isRight2Left;
    public float timeDelay;
    public float timeFadeIn = 0.3f;
    public float timeStop = 2.0f;
    public float timeFadeOut = 0.5f;
    public float distFadeIn = 2.0f;
    public float distStop = 0.1f;
    public float distFadeOut = 1.0f;

    public AnimationCutin()
    {
    }

    protected override void OnStart()
    {
        base.OnStart();

        posOrg = transform.localPosition;
        scaleOrg = transform.localScale;
        colorOrg = gameObject.GetObjectColor();
        // Kept hidden until the delay has elapsed.
        GetComponent<Renderer>().enabled = false;
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        float time = UpdateBase();

        if (time < timeDelay)
        {
            GetComponent<Renderer>().enabled = false;
            return;
        }
        GetComponent<Renderer>().enabled = true;

        time -= timeDelay;

        float distFadeIn_ = distFadeIn;
        float distStop_ = distStop;
        float distFadeOut_ = distFadeOut;
        if (isRight2Left)
        {
            distFadeIn_ = -distFadeIn_;
            distStop_ = -distStop_;
            distFadeOut_ = -distFadeOut_;
        }

        if (time < timeFadeIn)
        {
            float timeRate = time / timeFadeIn;
            // Ease-out curve 1-(1-t)^2; for example t 0.5 gives 0.75, so the slide slows as it
            // arrives.
            float cutinRate = 1 - timeRate;
            cutinRate = cutinRate * cutinRate;
            cutinRate = 1.0f - cutinRate;
            // The last term extends the stop-phase drift speed backwards in time. At the end of
            // fade-in the x offset is therefore exactly 0 with the same speed, and the stop phase
            // continues without a jump.
            transform.localPosition = new Vector3(posOrg.x + distFadeIn_ * (cutinRate - 1) + (distStop_ / timeStop) * timeFadeIn * (timeRate - 1), posOrg.y, posOrg.z);
            // Scale grows from half size to full size during fade-in.
            float sizeRate = 0.5f + 0.5f * cutinRate;
            transform.localScale = new Vector3(scaleOrg.x * sizeRate, scaleOrg.y * sizeRate, scaleOrg.z);
            float fadeRate = timeRate;
            gameObject.SetObjectColor( colorOrg * new Color( 1, 1, 1, fadeRate ) );
        }
        else if (time - timeFadeIn < timeStop)
        {
            time -= timeFadeIn;
            float timeRate = time / timeStop;
            transform.localPosition = new Vector3(posOrg.x + distStop_ * timeRate, posOrg.y, posOrg.z);
            transform.localScale = scaleOrg;
            gameObject.SetObjectColor( colorOrg );
        }
        else if (time - timeFadeIn - timeStop < timeFadeOut)
        {
            time -= timeFadeIn + timeStop;
            float timeRate = time / timeFadeOut;
            float cutOutRate = timeRate * timeRate;
            // At the start of fade-out this equals posOrg.x+distStop, where the stop phase ended.
            // The drift term keeps the same speed until the quadratic exit takes over.
            transform.localPosition = new Vector3(posOrg.x + distStop_ + distFadeOut_ * cutOutRate + (distStop_ / timeStop) * timeFadeOut * timeRate, posOrg.y, posOrg.z);
            // Scale reaches double size at the end of fade-out while alpha falls to zero.
            float sizeRate = 1.0f + 1.0f * cutOutRate;
            transform.localScale = new Vector3(scaleOrg.x * sizeRate, scaleOrg.y * sizeRate, scaleOrg.z);
            float fadeRate = 1.0f - timeRate;
            gameObject.SetObjectColor( colorOrg * new Color( 1, 1, 1, fadeRate ) );
        }
        else
        {
            // Once all phases are over, the animation removes its GameObject, or destroyGameObject
            // when that is set.
            DestroyThis(false);
        }
    }
}
