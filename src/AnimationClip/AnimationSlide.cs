/*
 * Slides the object into its original local position. The first update records that position.
 * After animeDelay seconds, the offset posAnime shrinks to zero over animeLength on an ease-out
 * curve, and the script removes itself when it lands. The slide sound is tried once, at the moment
 * the delay has passed.
 */
using UnityEngine;

// Animation slide. (animeDelay待ってから、posAnimeずらした所から元の位置へ滑り込む)
public class AnimationSlide : AnimationBase
{
    public Vector2 posAnime;                // 開始位置のずれ
    public float animeDelay = 0.0f;
    public float animeLength = 0.35f;
    public SE_ID se_Slide = SE_ID.None;     // 滑り始めに鳴らすSE(objVisibleCheckが見えているとき)
    public GameObject objVisibleCheck;

    bool isInit = false;
    bool isPlaySE = false;
    Vector3 posOrg;

    protected override void OnUpdate()
    {
        base.OnUpdate();
        UpdateProcess();
    }

    // 位置を更新する(AddComponent直後に呼ぶと最初の位置になる)
    public void UpdateProcess()
    {
        if (!isInit)
        {
            isInit = true;
            posOrg = transform.localPosition;
        }
        if (GetStatus().isFinish)
        {
            return;
        }

        float time = UpdateBase() - animeDelay;
        if (time >= 0.0f && !isPlaySE)
        {
            isPlaySE = true;
            if (se_Slide != SE_ID.None && (objVisibleCheck == null || objVisibleCheck.activeInHierarchy))
            {
                SoundManager.Instance.PlaySE(se_Slide);
            }
        }

        // During the delay, time is negative, so the rate clamps to 0 and the object stays at the
        // full offset. If animeLength is 0 or less, the rate is 1 at once, so the object lands and
        // the script is removed on the first update.
        float rate = animeLength > 0.0f ? Mathf.Clamp01(time / animeLength) : 1.0f;
        // Ease-out, for example: a rate of 0.5 becomes 0.75, which leaves a quarter of posAnime
        // still to go.
        rate = 1.0f - (1.0f - rate) * (1.0f - rate);
        transform.localPosition = posOrg + new Vector3(posAnime.x * (1.0f - rate), posAnime.y * (1.0f - rate), 0.0f);

        if (rate >= 1.0f)
        {
            DestroyThisScript();
        }
    }
}
