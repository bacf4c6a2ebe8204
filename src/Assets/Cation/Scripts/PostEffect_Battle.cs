/*
 * Drives the battle-screen post effect: a random screen shake that dies away over time, plus a
 * gray or dark-out amount that ramps between 0 and 1. Process moves that state forward using
 * elapsed time. SetupMaterial reads the same fields on each render and returns one of two
 * materials, or null when neither effect is active, in which case the base Render passes the
 * source through untouched. The base constructor calls InitMaterial, so both materials, each
 * loaded with the color conversion matrices, exist as soon as the object is constructed.
 */
using UnityEngine;

public class PostEffect_Battle : PostEffect_Base
{
    //===========================================================================
    // 変数

    public bool m_isGray, m_isDarkOut;
    /// <summary>
    /// m_fShakePower is the current shake strength, decayed by Process; m_fGrayRate is kept in 0..1
    /// by Process and drives the gray and dark-out shader parameters.
    /// </summary>
    public float m_fShakePower, m_fGrayRate;
    public float m_fShakeWidth = 100.0f;
    /// <summary>
    /// Share of the shake power kept after one unit of GameMath.DeltaTime; Process multiplies the
    /// power by this raised to the elapsed time.
    /// </summary>
    public float m_fShakeDumpber = 0.003f;
    public Texture2D fadeTexture;
    /// <summary>
    /// When true, the z component of _VectOffset becomes 1 minus the shake power, so it drops as
    /// the shake grows; when false it stays at 1.
    /// </summary>
    public bool m_isRed = true;

    private Material m_cMaterial;
    private Material m_cMaterial2;

    //===========================================================================
    // 関数

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public PostEffect_Battle()
        : base(1)
    {

    }

    /// <summary>
    /// The fade texture is bound only to the dark-out material (m_cMaterial2).
    /// </summary>
    public void Init(Texture2D _fadeTexture)
    {
        fadeTexture = _fadeTexture;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    protected override void InitMaterial()
    {
        // マテリアル生成
        m_cMaterial = CreateNormalMaterial("PS_Battle");
        // Both shaders receive the RGB/YCbCr conversion matrices from the base class.
        this.SetColorConvMatrix(this.m_cMaterial);

        // マテリアル生成
        m_cMaterial2 = CreateNormalMaterial("PS_Battle2");
        this.SetColorConvMatrix(this.m_cMaterial2);
    }

    /// <summary>
    /// 終了処理
    /// </summary>
    protected override void ReleaseMaterial()
    {
        // 解放
        DestroyMaterial(this.m_cMaterial);
        this.m_cMaterial = null;
        DestroyMaterial(this.m_cMaterial2);
        this.m_cMaterial2 = null;
    }

    /// <summary>
    /// プロセス
    /// </summary>
    public void Process()
    {
        // シェイクの強度を減衰
        if (this.m_fShakePower > 0.0f)
        {
            // Frame-rate independent exponential decay: with a damping of 0.003 and a delta of
            // 0.016, the factor is 0.003^0.016 ≈ 0.911, so a power of 1 becomes about 0.911.
            this.m_fShakePower *= Mathf.Pow(this.m_fShakeDumpber, GameMath.DeltaTime());
            // Exponential decay never reaches zero, so small values snap to 0; SetupMaterial tests
            // for > 0 to decide whether to shake at all.
            if (this.m_fShakePower < 0.01f)
            {
                this.m_fShakePower = 0.0f;
            }
        }

        // グレイアウト・ブラックアウト制御
        if (m_isGray)
        {
            // 暗くなる場合
            if (m_isDarkOut)
            {
                // Rising: a dark-out takes 2 seconds to go from 0 to 1, a plain gray takes 1
                // second; this uses Time.deltaTime, not GameMath.DeltaTime.
                m_fGrayRate += Time.deltaTime / 2.0f;
            }
            else
            {
                m_fGrayRate += Time.deltaTime / 1.00f;
            }
            if (m_fGrayRate > 1.0f)
            {
                m_fGrayRate = 1.0f;
            }
        }
        else
        {
            // 暗くなる場合
            if (m_isDarkOut)
            {
                // Falling: a dark-out takes 1 second to clear, a plain gray fades in 0.35 seconds.
                m_fGrayRate -= Time.deltaTime / 1.0f;
            }
            else
            {
                // 消えていく場合
                m_fGrayRate -= Time.deltaTime / 0.35f;
            }
            if (m_fGrayRate < 0.0f)
            {
                m_fGrayRate = 0.0f;
            }
        }
    }

    /// <summary>
    /// マテリアルのセットアップ
    /// </summary>
    public override Material SetupMaterial(RenderTexture srcTexture)
    {
        // Set when either the shake or the gray rate is active; if both are idle, the method
        // returns null and no pass is drawn.
        bool isRender = false;

        // パラメータ
        Vector4 vOffset;

        // シェイク
        if (m_fShakePower > 0.0f)
        {
            // Dividing the shake width by the screen size turns it into a screen fraction; with a
            // width of 100, a 1000-wide screen and power 1, fx is 0.1.
            float fx = m_fShakeWidth / CameraMain.Instance.wxScreen * m_fShakePower;
            float fy = m_fShakeWidth / CameraMain.Instance.wyScreen * m_fShakePower;

            // If GameMath.randF returns values in 0..1, each offset is centered on zero, spanning
            // ±fx/2 and ±fy/2.
            vOffset = new Vector4(GameMath.randF() * fx - fx * 0.5f, GameMath.randF() * fy - fy * 0.5f, m_isRed ? 1.0f - m_fShakePower : 1.0f, 0.0f);
            isRender = true;

        }
        else
        {
            // Neutral offset: no displacement, and z at 1.
            vOffset = new Vector4(0.0f, 0.0f, 1.0f, 0.0f);
        }

        if (m_fGrayRate > 0.0f)
        {
            isRender = true;
        }

        if (isRender)
        {

            // In dark-out mode the shake computed above is discarded; the jitter amplitude comes
            // from the gray rate instead.
            if (m_isDarkOut)
            {
                #region グレイ処理２

                // Cosine ease from 0.2 at rate 0 to 0.6 at rate 1; at rate 0.5, (1 - cos(π/2)) = 1
                // gives 0.2 + 0.2 = 0.4.
                float fSinRate = 0.2f + (1.0f - Mathf.Cos(m_fGrayRate * Mathf.PI)) * 0.5f * 0.4f;

                float fx = m_fShakeWidth / CameraMain.Instance.wxScreen * fSinRate;
                float fy = m_fShakeWidth / CameraMain.Instance.wyScreen * fSinRate;

                vOffset = new Vector4(GameMath.randF() * fx - fx * 0.5f, GameMath.randF() * fy - fy * 0.5f, m_isRed ? 1.0f - m_fShakePower : 1.0f, 0.0f);
                m_cMaterial2.SetVector("_VectOffset", vOffset);
                m_cMaterial2.SetVector("_FadeUVMul", new Vector4(1.0f, 1.0f, 0.0f, 0.0f));
                // x runs from -1 to 1, y follows the rate, and z is the rate squared, so z stays
                // low early and catches up near 1.
                m_cMaterial2.SetVector("_CShift", new Vector4(m_fGrayRate * 2.0f - 1.0f, m_fGrayRate, m_fGrayRate * m_fGrayRate, 0.0f));
                m_cMaterial2.SetVector("_CMul", new Vector4(1.0f, 0.0f, 0.0f, 0.0f));
                m_cMaterial2.SetTexture("_FadeTex", fadeTexture);
                m_cMaterial2.SetTexture("_MainTex", srcTexture);

                return m_cMaterial2;
                #endregion
            }
            else
            {
                #region グレイ処理1
                m_cMaterial.SetVector("_VectOffset", vOffset);
                // The x term is multiplied by zero and so stays at 1; y falls from 1 to 0 as the
                // gray rate rises.
                m_cMaterial.SetVector("_CShift", new Vector4(1.0f - m_fGrayRate * 0.0f, 1.0f - m_fGrayRate * 1.0f, 0.0f, 1.0f));
                m_cMaterial.SetTexture("_MainTex", srcTexture);

                return m_cMaterial;
                #endregion
            }
        }

        // Null tells PostEffect_Base.Render to return the source texture unchanged.
        return null;
    }

}
