/*
 * Cancels parent scaling. Each update sets the combine scale on X and Y to the inverse of the
 * combine's original scale times its parent's lossy scale. If no other child changes scale, the
 * world X and Y scale comes out as 1. Values at or below 0.001 leave that axis at 1.
 */
using UnityEngine;

/// <summary>
/// Animation NC scale.
/// </summary>
public class AnimationNCScale : AnimationCombineChild
{

    protected override void OnUpdate()
    {
        base.OnUpdate();

        Vector3 parentScale = animationCombine.GetScale();

        //スケール補正
        float x = 1.0f, y = 1.0f;

        if (parentScale.x > 0.001f)
        {
            x = 1.0f / parentScale.x;
        }

        if (parentScale.y > 0.001f)
        {
            y = 1.0f / parentScale.y;
        }

        scale = new Vector3(x, y, 1.0f);
    }
}
