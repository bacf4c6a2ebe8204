/*
 * Overlays noise whose strength follows m_fAlpha. Init supplies the noise texture, and
 * SetupMaterial binds the source and noise textures, derives strength parameters from m_fAlpha and
 * draws fresh random noise parameters on every call. It always returns its material, so the base
 * class runs the pass on every render.
 */
using UnityEngine;

/// <summary>
/// ノイズ関連。
/// </summary>
public class PostEffect_Noise : PostEffect_Base
{
    //===========================================================================
    // 変数

    protected Texture2D m_cNoiseTexture;

    /// <summary>
    /// Effect strength; the _Param components scale with it linearly, except for fBai.
    /// </summary>
    public float m_fAlpha;
    public Color m_cColorMono = Color.white;

    Material m_cMaterial;

    //===========================================================================
    // 関数

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public PostEffect_Noise() : base(1)
    {
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init(Texture2D noiseTexture)
    {
        this.m_cNoiseTexture = noiseTexture;
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    protected override void InitMaterial()
    {
        // マテリアル生成
        m_cMaterial = CreateNormalMaterial("PS_Noise");

    }

    /// <summary>
    /// 終了処理
    /// </summary>
    protected override void ReleaseMaterial()
    {
        // 解放
        DestroyMaterial(this.m_cMaterial);
        this.m_cMaterial = null;
    }

    /// <summary>
    /// マテリアルのセットアップ
    /// </summary>
    public override Material SetupMaterial(RenderTexture srcTexture)
    {
        // fBai stays at 1 until m_fAlpha passes 2/3, then falls to 0 at alpha 1; for example,
        // alpha 0.8 gives 3 - 2.4 = 0.6.
        float fBai = 3.0f - m_fAlpha * 3.0f;
        if (fBai > 1.0f)
        {
            fBai = 1.0f;
        }

        this.m_cMaterial.SetTexture("_MainTex", srcTexture);
        this.m_cMaterial.SetTexture("_NoiseTex", this.m_cNoiseTexture);

        this.m_cMaterial.SetVector("_Param", new Vector4(m_fAlpha * 0.05f, fBai, m_fAlpha * 0.35f, 0.0f));
        // Re-rolled on each setup, so the noise pattern changes from one render to the next.
        this.m_cMaterial.SetVector("_NoiseParam", new Vector4(GameMath.randF() * 2.0f + 4.0f, GameMath.randF() * 2.0f + 5.0f, GameMath.randF(), GameMath.randF()));
        this.m_cMaterial.SetColor("_ColorNoise", this.m_cColorMono);

        return this.m_cMaterial;
    }

}
