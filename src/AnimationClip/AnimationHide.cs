/*
 * Shrinks the object to nothing over fTimeLength after a brief swell. It then either destroys the
 * object or, with bDontDestroy, removes only this script, restores the original scale and
 * deactivates the object.
 */
using UnityEngine;

/// <summary>
/// Animation hide.
/// </summary>
public class AnimationHide : AnimationBase
{
    public bool bDontDestroy;
    Vector3 scaleOrg;
    public float fTimeLength = 0.4f;

    public AnimationHide()
    {
    }

    protected override void OnStart()
    {
        base.OnStart();

        scaleOrg = new Vector3(transform.localScale.x, transform.localScale.y, transform.localScale.z);
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        // GetStatus creates the status here, so Finish in either destroy path marks it. Frames
        // that run before the deferred destruction then return early.
        if (GetStatus().isFinish)
        {
            return;
        }

        float time = UpdateBase();
        if (time > fTimeLength)
        {
            if (bDontDestroy)
            {
                DestroyThisScript();
                transform.localScale = scaleOrg;
                gameObject.SetActive( false );
            }
            else
            {
                DestroyThis(false);
            }
        }
        else
        {
            float frame = 1.0f - (time / fTimeLength);
            // frame runs from 1 to 0. The curve gives 1 at frame 1 and 0 at frame 0, and rises to
            // about 1.1 near frame 0.8 before collapsing.
            float sizeY = 0.30f - 0.30f * Mathf.Cos(frame * 1.5f * 3.1415927f) + frame * 0.7f;
            float sizeX = 0.30f - 0.30f * Mathf.Cos(frame * 1.5f * 3.1415927f) + frame * 0.7f;
            transform.localScale = new Vector3(scaleOrg.x * sizeX, scaleOrg.y * sizeY, scaleOrg.z);
        }
    }
}
