/*
 * Cosine pulse that drives position, scale and optional color on combine data. With isSynchroTime,
 * the phase comes from a static list shared per cycle length, so objects with equal m_fCycle move
 * in step; otherwise each instance keeps its own timer. When m_nSyncCount is above 1, each wrap of
 * the phase sends OnAnimationCosLoop with an index read from a second shared timer that spans
 * m_nSyncCount cycles. LateUpdate resets the shared list once per frame, guarded by a static flag
 * that OnUpdate clears.
 */
using UnityEngine;

/// <summary>
/// Animations the cos.
/// </summary>
public class AnimationCos : AnimationCombineChild
{
    public float m_fCycle = 1.0f;
    public Vector2 posAnime = new Vector2(0.0f, 0.0f);
    public Vector2 scaleAnime = Vector2.zero;
    public float m_pow;
    public bool isColorAnime;
    public Color colorAnime = Color.white;

    /// <summary>
    /// アニメーション時間同期
    /// 同じ周期のオブジェクト同士で時間を同期するかどうか
    /// </summary>
    public bool isSynchroTime = true;
    KTUISynchroTime synchroTime;
    public static KTUISynchroTimeList syncroTimeList = new KTUISynchroTimeList();
    private static bool isSyncroTimeResetProcess = false;

    /// <summary>
    /// アニメーション時間
    /// </summary>
    private float m_fTime;

    /// <summary>
    /// スワップするタイミング確認用の時間
    /// </summary>
    private float m_fPrevTime;

    /// <summary>
    /// スワップオブジェクト数. 
    /// 上限 保障しないと色や座標効果がおかしくなる
    /// </summary>
    public int m_nSyncCount;

    /// <summary>
    /// カウンターの時間　アニメーション時間×スワップ数
    /// </summary>
    public float m_fSyncCountTime;

    /// <summary>
    /// カウンター用同期管理クラス
    /// </summary>
    private KTUISynchroTime counterTime;

    /// <summary>
    /// 初回Update実行判定
    /// </summary>
    private bool m_bFirstUpdate = true;

    protected override void OnStart()
    {
        base.OnStart();
        m_bFirstUpdate = true;
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        if (isSynchroTime)
        {
            synchroTime = syncroTimeList.Get(m_fCycle, synchroTime);
            m_fTime = synchroTime.GetTime();

            //カウンター用時間取得
            if (m_nSyncCount > 1)
            {
                // The counter timer spans m_nSyncCount cycles, so its value divided by m_fCycle
                // counts which cycle of the series is running.
                counterTime = syncroTimeList.Get(m_fCycle * m_nSyncCount, counterTime);
                m_fSyncCountTime = counterTime.GetTime();
            }
        }
        else
        {
            synchroTime = null;

            m_fTime += Time.deltaTime;
            // Without synchronisation the phase is local, advanced by Time.deltaTime and wrapped
            // by the cycle length.
            m_fTime = m_fTime % m_fCycle;
        }

        //アニメーションオブジェクトスワップ処理
        if (m_nSyncCount > 1)
        {
            // A drop in phase means the cycle wrapped. The first update also fires, so the correct
            // object is shown from the start.
            if (m_fTime < m_fPrevTime || m_bFirstUpdate)
            {
                m_bFirstUpdate = false;

                int index = 0;

                if (m_fCycle > 0.0f)
                    index = Mathf.FloorToInt(m_fSyncCountTime / m_fCycle) % m_nSyncCount;

                gameObject.SendMessage("OnAnimationCosLoop", index, SendMessageOptions.DontRequireReceiver);
            }
        }

        m_fPrevTime = m_fTime;

        float sizeRate = GameMath.Cos01(m_fTime / m_fCycle);
        // A nonzero m_pow reshapes the pulse as 1-|x|^pow; zero leaves the raw Cos01 value.
        if (m_pow != 0.0f)
        {
            sizeRate = 1.0f - Mathf.Pow(Mathf.Abs(sizeRate), m_pow);
        }

        position = new Vector3(sizeRate * posAnime.x, sizeRate * posAnime.y, 0);
        scale = new Vector3(1.0f + sizeRate * scaleAnime.x, 1.0f + sizeRate * scaleAnime.y, 1.0f);

        if (isColorAnime)
        {
            color = Color.Lerp(Color.white, colorAnime, sizeRate);
        }

        // Any instance's update re-enables the shared reset, so the first LateUpdate that follows
        // runs it and the rest skip it.
        isSyncroTimeResetProcess = false;
    }

    void LateUpdate()
    {
        //時間リストのリセットは1フレームに1回だけ行う
        if (!isSyncroTimeResetProcess)
        {
            syncroTimeList.ResetProcess();
            isSyncroTimeResetProcess = true;
        }
    }
}
