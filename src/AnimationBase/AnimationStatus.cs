using System.Collections;
using UnityEngine;

/// <summary>
/// アニメーションの進行情報
/// </summary>
public class AnimationStatus : ProgressInterface
{
    /// <summary>
    /// アニメーションの終了を管理
    /// </summary>
    protected AnimationBase anm = null;

    public AnimationStatus()
    {
        isFinish = false;
        anm = null;
    }

    public AnimationStatus(AnimationBase animationBase)
    {
        isFinish = false;
        anm = animationBase;
    }

    /// <summary>
    /// 終了しているかどうか
    /// </summary>
    public bool isFinish
    {
        get;
        set;
    }

    /// <summary>
    /// 進行情報の取得(ProgressInterfaceの実装)
    /// </summary>
    /// <returns></returns>
    public float GetProgress()
    {
        return IsFinish() ? 1.0f : 0.0f;
    }


    /// <summary>
    /// アニメーションが終わったどうか
    /// </summary>
    /// <returns></returns>
    public bool IsFinish()
    {
        //終了処理があるかもしれないので、専用の関数にしておく
        return isFinish;
    }

    /// <summary>
    /// アニメーションが終了するまで待つ
    /// </summary>
    /// <returns></returns>
    public IEnumerator WaitEnd()
    {
        while (isFinish == false)
        {
            yield return null;
        }
    }

    /// <summary>
    /// 強制終了
    /// </summary>
    public void Destroy()
    {
        if (anm != null)
        {
            anm.DestroyThis(false);
        }
    }
}
