/*
 * Base for self-timed animations. Subclasses call UpdateBase each update to advance a shared
 * AnimationTime and read the elapsed time; when an AnimationTimeCombine is attached, its rate is
 * read instead. LateUpdate re-arms the timer, so it advances at most once per frame however often
 * UpdateBase is called. GetStatus lazily creates a status object that callers can poll or wait on.
 * Both destroy paths run Finish first, which marks that status finished and drops its link back to
 * this animation.
 */
using UnityEngine;

public class AnimationBase : ExMonoBehaviour
{
    public AnimationTimeCombine animationCombine;

    public GameObject destroyGameObject { get; set; }
    public AnimationTime animationTime { get; set; }    // 時間はこのクラスにまとめる
    protected AnimationStatus status { get; private set; }


    public AnimationBase()
    {
        destroyGameObject = null;
        animationTime = new AnimationTime();
        status = null;
    }

    void LateUpdate()
    {
        LateUpdateBase();

    }

    protected float UpdateBase()
    {
        // When a combine is assigned, its rate replaces the local timer entirely, so animationTime
        // is not advanced at all.
        if( animationCombine != null ) {
            return animationCombine.GetRate();
        }
        
        animationTime.UpdateTime();

        return animationTime.fNowTime;
    }

    protected void ReverseTime()
    {
        if( animationCombine != null ) {

        }
        else {
            animationTime.ReverseTime();
        }
    }

    protected void LateUpdateBase()
    {
        animationTime.UpdateTimeValid();
    }

    /// <summary>
    /// アニメーションのステータスを取得するための関数
    /// </summary>
    /// <returns></returns>
    public AnimationStatus GetStatus()
    {
        // Created only on first request; if the status is never requested it stays null and Finish
        // does nothing.
        if (status == null)
        {
            status = new __AS(this);
        }

        return status;
    }


    /// <summary>
    /// アニメーションが終了した状態にする。
    /// </summary>	
    protected void Finish()
    {
        if (status != null)
        {
            (status as __AS).Finish();
        }
    }


    /// <summary>
    /// アニメーションを削除する。
    /// </summary>
    public void DestroyThis(bool isImmediate = false)
    {
        // Finish runs first so anyone waiting on the status sees it end, even though Unity's
        // Destroy only takes effect at the end of the frame.
        Finish();

        if (destroyGameObject != null)
        {
            if (isImmediate)
            {
                DestroyImmediate(destroyGameObject);

            }
            else
            {
                Destroy(destroyGameObject);
            }
        }
        else
        {
            if (isImmediate)
                DestroyImmediate(gameObject);
            else Destroy(gameObject);
        }
    }

    /// <summary>
    /// アニメーションを削除する。
    /// </summary>
    protected void DestroyThisScript()
    {
        Finish();

        Destroy(this);
    }

    protected class __AS : AnimationStatus
    {
        public __AS(AnimationBase animationBase)
            : base(animationBase)
        {

        }
        public void Finish()
        {
            isFinish = true;
            // Clearing the back-reference makes a later AnimationStatus.Destroy a no-op for an
            // animation that has already finished.
            anm = null;
        }
    }
}
