/*
 * Pops a number sprite in and out. It stays hidden until fStartTime, fades in over fDispTime while
 * it grows, overshoots, settles and makes two hops, fades out over the last fFadeTime before
 * fEndTime, and is destroyed at fEndTime. Position and scale are recomputed each frame from values
 * captured in OnStart. The renderer must be a SpriteRenderer, because its color and sprite height
 * are read.
 */
using UnityEngine;

/// <summary>
/// Animation number.
/// </summary>
public class AnimationNumber : AnimationBase
{
    public float fStartTime { get; set; }

    public float fEndTime { get; set; }

    const float fDispTime = 0.15f;
	const float fBoundTime = 0.4f;
	const float fBoundRate = 0.75f;
    const float fFadeTime = 0.3f;

    private Vector3 scaleOrg;
    private Vector3 posOrg;

    public AnimationNumber()
    {
    }

    protected override void OnStart()
    {
        base.OnStart();

        GetComponent<Renderer>().enabled = false;
        posOrg = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
        scaleOrg = new Vector3(transform.localScale.x, transform.localScale.y, transform.localScale.z);
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        float elapsed = UpdateBase();

        if (elapsed >= fEndTime)
        {
            DestroyThis(false);
        }
        else if (elapsed > fStartTime)
        {
            GetComponent<Renderer>().enabled = true;
            SpriteRenderer renderer = GetComponent<Renderer>() as SpriteRenderer;

            float localElapsed = elapsed - fStartTime;
            if (localElapsed < fDispTime)
            {
                float timeRate = localElapsed / fDispTime;
                renderer.color = new Color(renderer.color.r, renderer.color.g, renderer.color.b, timeRate);
            }
            else
            {
                renderer.color = new Color(renderer.color.r, renderer.color.g, renderer.color.b, 1.0f);
            }
            // Fade-out multiplies the alpha already set above, so fade-in and fade-out combine
            // where they overlap.
            if (elapsed > fEndTime - fFadeTime)
            {
                float timeRate = (fEndTime - elapsed) / fFadeTime;
                renderer.color = new Color(renderer.color.r, renderer.color.g, renderer.color.b, renderer.color.a * timeRate);
            }

            float sizeRate = 1;

            if (localElapsed < fBoundTime)
            {
                float posY = posOrg.y;

                float timeRate;
                float rate;
                if (localElapsed < fFadeTime)
                {
                    timeRate = localElapsed / fFadeTime;
                    if ( timeRate < 0.5f )
                    {
	                    sizeRate = timeRate * 2f;
                        // Scale rises as 2(2t)^2 and reaches 2 at halfway, then eases back from 2
                        // to 1 by t=1.
                        sizeRate *= sizeRate * 2f;
                    }
                    else
                    {
	                    sizeRate = (1f - timeRate) * 2f;
                        sizeRate *= sizeRate;
                        sizeRate = 1f + sizeRate * 1f;
                    }
                    rate = 1.0f;
                }
                else
                {
                    // Second hop, running from fFadeTime to fBoundTime, at a third of the first
                    // hop's height.
                    timeRate = (localElapsed - fFadeTime) / 0.1f;
                    rate = 1.0f / 3;
                }

                timeRate = (timeRate - 0.5f) * 2;
                // Turns 0..1 into a hump that peaks at 1 midway. The lift is that hump times rate
                // times the sprite's pixel height times 0.01.
                timeRate = 1 - (timeRate * timeRate);
                posY += timeRate * rate * (GetComponent<Renderer>() as SpriteRenderer).sprite.rect.height * 0.01f;
                transform.localPosition = new Vector3(posOrg.x, posY, posOrg.z);
            }
            else
            {
                transform.localPosition = posOrg;
            }

            transform.localScale = new Vector3(scaleOrg.x * sizeRate, scaleOrg.y * sizeRate, scaleOrg.z);
        }
    }
}
