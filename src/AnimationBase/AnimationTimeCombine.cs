/*
 * Animations read one shared time from a single AnimationTime through GetRate; LateUpdate then
 * calls UpdateTimeValid after those reads.
 */
using UnityEngine;

// 複数のアニメーションで時間を共有する(AnimationBase.animationCombineに設定)
public class AnimationTimeCombine : MonoBehaviour
{
    private AnimationTime animationTime = new AnimationTime();

    // 共有時間(1フレームに1回だけ進む)
    public float GetRate()
    {
        animationTime.UpdateTime();
        return animationTime.fNowTime;
    }

    void LateUpdate()
    {
        animationTime.UpdateTimeValid();
    }
}
