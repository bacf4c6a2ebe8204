/*
 * Blurs the screen in two stages. SetupMaterial first draws the source five times into
 * m_cRenderTexture2, each quad with shifted texture coordinates and a falling vertex alpha, and
 * then binds that texture to a shader whose sample offsets grow with m_fAlpha. RenderInside then
 * draws the result, either over black or over a copy of the source when m_fAlpha is below 0.99.
 * Init has to run to create m_cRenderTexture2, and Release frees it before the base releases its
 * own textures and the material.
 */
using UnityEngine;

public class PostEffect_Bokashi : PostEffect_Base
{
    //===========================================================================
    // 変数

    public float m_fAlpha;
    /// <summary>
    /// Base UV offset, scaled by m_nDiv / 4 in Blit and by its square root in SetupMaterial.
    /// </summary>
    public Vector2 m_cUV = new Vector2(0.0075f, 0.005f);


    public RenderTexture m_cRenderTexture2;
    /// <summary>
    /// Passed to CationGameController.CreateRenderTexture when the intermediate texture is made;
    /// Init overrides the default of 4 with 6.
    /// </summary>
    public int m_nDiv = 4;


    Material m_cMaterial;

    //===========================================================================
    // 関数

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public PostEffect_Bokashi() : base(1)
    {
    }

    /// <summary>
    /// If no controller instance exists, nothing is created, and m_cRenderTexture2 stays null.
    /// </summary>
    public void Init()
    {
        if (CationGameController.Instance != null)
        {
            m_nDiv = 6;
            m_cRenderTexture2 = CationGameController.Instance.CreateRenderTexture(m_nDiv);
        }
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    protected override void InitMaterial()
    {
        // マテリアル生成
        m_cMaterial = CreateNormalMaterial("PS_Bokashi3");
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
    /// 終了処理
    /// </summary>
    public override void Release()
    {
        // レンダリングテクスチャ解放
        if (m_cRenderTexture2 != null)
        {
            // The texture is released and the field cleared, so a second Release call skips this
            // block.
            m_cRenderTexture2.Release();
            this.m_cRenderTexture2 = null;
        }

        //解放
        base.Release();
    }

    /// <summary>
    /// レンダリング
    /// </summary>
    protected override RenderTexture RenderInside(RenderTexture srcTexture, Material mat)
    {

        // レンダリング
        bool isClear = true;
        // With isClear false, RenderPostEffect draws over the copied source instead of over a
        // black clear.
        if (m_fAlpha < 0.99f)
        {
            // 部分的に透過すると黒が残ってしまうのでコピー
            this.BlitTexture(srcTexture, this.m_cRenderTexture);
            isClear = false;
        }
        this.RenderPostEffect(srcTexture, this.m_cRenderTexture, mat, isClear);
        return this.m_cRenderTexture;
    }

    /// <summary>
    /// Emits a single quad and must be called between GL.Begin(GL.QUADS) and GL.End; the offset
    /// moves only the texture coordinates, while the vertices stay on the rect.
    /// </summary>
    private void Blit2(Rect rect, Vector2 offset, float fAlpha)
    {
        Color color = new Color(1.0f, 1.0f, 1.0f, fAlpha);
        GL.TexCoord2(rect.xMin + offset.x, rect.yMin + offset.y);
        GL.Color(color);
        GL.Vertex3(rect.xMin, rect.yMin, 0.1f);
        GL.TexCoord2(rect.xMax + offset.x, rect.yMin + offset.y);
        GL.Color(color);
        GL.Vertex3(rect.xMax, rect.yMin, 0.1f);
        GL.TexCoord2(rect.xMax + offset.x, rect.yMax + offset.y);
        GL.Color(color);
        GL.Vertex3(rect.xMax, rect.yMax, 0.1f);
        GL.TexCoord2(rect.xMin + offset.x, rect.yMax + offset.y);
        GL.Color(color);
        GL.Vertex3(rect.xMin, rect.yMax, 0.1f);
    }

    /// <summary>
    /// テクスチャをブリット転送する。
    /// </summary>
    private void Blit(RenderTexture srcTexture)
    {
        //入力
        RenderTexture src = srcTexture;

        //ぼやけ
        Rect rectCam = new Rect(0.0f, 0.0f, 1.0f, 1.0f);
        // Maps the full 0..1 rect into the source's camera rect; the same rect is used for all
        // five passes.
        Rect rect = CameraMain.GetCameraRect(rectCam, src);

        RenderTexture.active = this.m_cRenderTexture2;
        // The intermediate target starts black on each call, so passes do not pile up across
        // frames.
        GL.Clear(true, true, Color.black);

        GL.PushMatrix();
        GL.LoadOrtho();


        // テクスチャをブリット転送
        CameraMain.Instance.matrialBitBlitC.mainTexture = src;
        CameraMain.Instance.matrialBitBlitC.SetPass(0);
        GL.Begin(GL.QUADS);

        // With m_nDiv 6 the factor is 1.5, so cUV is (0.01125, 0.0075) and each pass moves half of
        // that: ±0.005625 and ±0.00375.
        Vector2 cUV = m_cUV * (m_nDiv / 4.0f);

        // 中心
        this.Blit2(rect, Vector2.zero, 1.0f);

        // 上下左右
        this.Blit2(rect, new Vector2(cUV.x * 0.5f, cUV.y * 0.5f), 0.5f);

        // 上下左右逆
        this.Blit2(rect, new Vector2(-cUV.x * 0.5f, -cUV.y * 0.5f), 0.33333334f);

        // 斜め
        this.Blit2(rect, new Vector2(-cUV.x * 0.5f, cUV.y * 0.5f), 0.25f);
        // The five alphas (1, 0.5, 0.333, 0.25, 0.2) go in as vertex color; how they combine
        // depends on the blend state of matrialBitBlitC.
        this.Blit2(rect, new Vector2(cUV.x * 0.5f, -cUV.y * 0.5f), 0.2f);


        GL.End();

        GL.PopMatrix();

    }

    /// <summary>
    /// マテリアルのセットアップ
    /// </summary>
    public override Material SetupMaterial(RenderTexture srcTexture)
    {
        // The prepass runs on every render, because this method always returns a material, even
        // when m_fAlpha is 0.
        this.Blit(srcTexture);

        this.m_cMaterial.SetTexture("_MainTex", this.m_cRenderTexture2);

        // With alpha 1 and m_nDiv 6: fx = 0.0075 × 0.35 × √1.5 ≈ 0.00321 and fy ≈ 0.00214; at
        // alpha 0 both are 0.
        float fx = m_cUV.x * m_fAlpha * 0.35f * Mathf.Sqrt(m_nDiv / 4.0f);
        float fy = m_cUV.y * m_fAlpha * 0.35f * Mathf.Sqrt(m_nDiv / 4.0f);

        this.m_cMaterial.SetVector("_Param1", new Vector4(fx, fy, -fx, -fy));
        // The material's color alpha follows m_fAlpha, the same value that decides whether
        // RenderInside copies the source first.
        this.m_cMaterial.SetColor("_Color", new Color(0.25f, 0.25f, 0.25f, m_fAlpha));
        return this.m_cMaterial;
    }



}
