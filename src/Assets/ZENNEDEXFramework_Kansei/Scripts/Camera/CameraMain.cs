/*
 * Maps a fixed 1334×750 design resolution onto any screen aspect and supplies the viewport rects
 * other cameras use. UpdateScreenSize runs in Awake and every Update to derive the virtual screen
 * size and the margin beyond 16:9. The static rect helpers then letterbox or pillarbox against
 * that size, caching the full-screen result once per Time.time value. With post effects on,
 * OnPostRender draws CameraBase's combined texture back as one pixel-aligned quad. The static
 * members read __instance, so an instance must exist first.
 */
using System.Diagnostics;
using UnityEngine;

public class CameraMain : MonoBehaviour
{
    static CameraMain __instance;

    public UnityEngine.GameObject objDummy;

    public static GameObject GetDummyObj()
    {
        return __instance.objDummy;
    }


    /// <summary>
    /// Margin beyond the 16:9 base in world units (pixels × 0.01). The Add values are half the
    /// extra size and the Rate values the whole; UpdateScreenSize always leaves one axis at zero.
    /// </summary>
    public float wxScreenAddRate;
    public float wyScreenAddRate;
    /// <summary>
    /// Virtual screen size in design pixels. UpdateScreenSize rewrites both every frame, so the
    /// defaults and the values Start reads hold only until its next call.
    /// </summary>
    public float wxScreen = 1334.0f;
    public float wyScreen = 750.0f;
    public float wxScreenAdd;
    public float wyScreenAdd;

    public bool bSizeChanged { get; set; }

    /// <summary>
    /// 細長くなる限界値
    /// </summary>
    public const float aspectMaxWide = 2.1653333f;
    /// <summary>
    /// 画面比率が 4:3 （太くなる限界値）
    /// </summary>
    public const float aspectMinWide = 4.0f / 3.0f;
    /// <summary>
    /// 細くなる限界値 
    /// </summary>
    public const float aspectMinHigh = 0.461822662f;
    /// <summary>
    /// 太くなる限界値 
    /// </summary>
    public const float aspectMaxHigh = 0.75f;

    /// <summary>
    /// 基準 
    /// </summary>
    public const float baseAspectWide = 1.7786666f;
    /// <summary>
    /// 基準 
    /// </summary>
    public const float baseAspectHigh = 0.56221890547263681592039800995025f;
    /// <summary>
    /// 基準 
    /// </summary>
    public const float baseWxScreen = 1334;
    /// <summary>
    /// 基準 
    /// </summary>
    public const float baseWyScreen = 750;

    /// <summary>
    /// Applied to the noise effect only when above 0.000001, so 0 keeps whatever SetNoiseAlpha last
    /// set.
    /// </summary>
    public float noiseAdd;
    public Material matrialBitBlit;
    public Material matrialBitBlitC; // bitblit for 2d cameras
    public Material materialBackWall;
    public float backWallScrollSpeedX = 0;
    public float backWallScrollSpeedY = 0;
    float backWallScrollX = 0;
    float backWallScrollY = 0;

    protected PostEffect_Noise m_cPS_Noise;

    public Texture2D postEffectNoiseTexture;

    /// <summary>
    /// Zero before the first UpdateScreenSize, which keeps that first call from reporting a size
    /// change.
    /// </summary>
    int iPrevScreenWidth;
    int iPrevScreenHeight;

    /// <summary>
    /// Each construction overwrites __instance, so the static accessors use the most recently
    /// constructed CameraMain.
    /// </summary>
    CameraMain()
    {
        __instance = this;
    }

    public static CameraMain Instance
    {
        get
        {
            return __instance;
        }
    }

    public Color colorPostEffectMono = Color.white;

    void Awake()
    {
        this.UpdateScreenSize();
        this.InitNoise();
    }
    void InitNoise()
    {
        // Awake and OnPostRender both call this; the guard keeps a single noise effect.
        if (this.m_cPS_Noise != null) return;

        this.m_cPS_Noise = new PostEffect_Noise();
        this.m_cPS_Noise.m_isCreateRenderTexture = false;
        this.m_cPS_Noise.Init(this.postEffectNoiseTexture);
    }
    void Start()
    {
        DontDestroyOnLoad(this.gameObject);

        GameObject screen = null;

        // Only direct children are searched; the first one named exactly Screen wins.
        foreach (Transform child in this.transform)
        {
            GameObject childObj = child.gameObject;
            if (childObj.name == "Screen")
            {
                screen = childObj;
                break;
            }
        }

        if (screen)
        {
            // Scale is in world units; × 100 converts it to design pixels, matching the 0.01
            // factor used elsewhere.
            this.wxScreen = screen.transform.localScale.x * 100;
            this.wyScreen = screen.transform.localScale.y * 100;

            if (screen.GetComponent<Renderer>() != null) screen.GetComponent<Renderer>().enabled = false;
        }
    }
    void OnDestroy()
    {
        if (this.m_cPS_Noise != null) this.m_cPS_Noise.Release();
    }
    void Update()
    {
        if (this.noiseAdd > 0.000001f && this.m_cPS_Noise != null) this.m_cPS_Noise.m_fAlpha = this.noiseAdd;
        this.UpdateScreenSize();
    }
    void UpdateScreenSize()
    {
        // Width/height aspect limited to [4/3, 2.1653]; a 2400×1000 screen (2.4) becomes 2.1653.
        float fAspectWide = GameMath.MinMax<float>(Screen.width / (float)Screen.height, aspectMinWide, aspectMaxWide);

        // The 0.001 tolerance sends an exact 1334/750 screen to the height-fixed branch despite
        // float error. Example, 1024×768: 1.333 is below 1.7787, and the ratio 0.75 gives wyScreen
        // = 1000.5 and add ≈ 0.1878. That makes wyScreenAdd ≈ 1.25 and wyScreenAddRate ≈ 2.51.
        if (fAspectWide + 0.001f < baseAspectWide)
        {
            // 画面の高さが4:3より大きい時、幅を固定して高さを太くする。= 幅が狭く見える。= 横長にできない めっちゃ長い画面の時はこっち
            fAspectWide = GameMath.MinMax<float>(Screen.height / (float)Screen.width, aspectMinHigh, aspectMaxHigh);
            wxScreen = baseWxScreen;
            wyScreen = baseWxScreen * fAspectWide;

            float add = (fAspectWide - baseAspectHigh);
            wxScreenAdd = 0;
            wyScreenAdd = baseWxScreen * add * 0.5f * 0.01f;

            wxScreenAddRate = 0;
            wyScreenAddRate = baseWxScreen * add * 0.01f;
        }
        else
        {
            // 画面の幅が16:9より大きい時、高さを固定して幅を太くする。= 高さが狭く見える。= 横長にできる。めっちゃ大きい画面の時はこっち
            wyScreen = baseWyScreen;
            // Example, 2400×1000: aspect 2.1653 gives wxScreen ≈ 1624 and add ≈ 0.3867, so
            // wxScreenAdd ≈ 1.45 and wxScreenAddRate ≈ 2.9.
            wxScreen = baseWyScreen * fAspectWide;

            float add = (fAspectWide - baseAspectWide);
            wyScreenAdd = 0;
            wxScreenAdd = baseWyScreen * add * 0.5f * 0.01f;

            wyScreenAddRate = 0;
            wxScreenAddRate = baseWyScreen * add * 0.01f;
        }

        this.bSizeChanged = false;
        // 画面サイズの変更を検出 
        if (this.iPrevScreenWidth != 0 && Screen.width != this.iPrevScreenWidth)
            this.bSizeChanged = true;
        else if (this.iPrevScreenHeight != 0 && Screen.height != this.iPrevScreenHeight)
            this.bSizeChanged = true;

        if (this.bSizeChanged)
        {
        }

        this.iPrevScreenWidth = Screen.width;
        this.iPrevScreenHeight = Screen.height;
    }

    /// <summary>
    /// 全体で使われているオルソグラフィックサイズを返す 
    /// </summary>
    public float GetOrthographicSize()
    {
        // Half the virtual height in world units; for wyScreen 750 this is 3.75.
        return this.wyScreen * .01f * 0.5f;
    }
    public void SetNoiseAlpha(float fAlpha)
    {
        if (this.m_cPS_Noise != null) this.m_cPS_Noise.m_fAlpha = fAlpha;
    }



    void OnPostRender()
    {
        if (LocalSettingData.Instance.isUsePostEffect)
        {
            // 独自に作ったポストエフェクトカメラを使用
            RenderTexture tex = CationGameController.Instance.GetDefaultTargetTexture();

            RenderTexture.active = tex;
            GL.Clear(true, true, Color.black);

            // HUDやトップメニュー系のカメラの描画後にスクリーン全体にしたテクスチャをコピーする。 
            tex = CameraBase.RenderAll(tex);

            // A null result from RenderAll skips both the backbuffer clear and the blit.
            if (tex != null)
            {
                Rect rectTex = CameraMain.GetCameraRect(new Rect(0, 0, 1, 1), tex);
                // Pixel sizes are rounded to nearest with +0.5. When texture and screen sizes
                // differ by at most one pixel, the texture size is used for both, so texels map
                // one to one onto screen pixels.
                int iWidthTex = (int)(rectTex.width * tex.width + 0.5f);
                int iHeightTex = (int)(rectTex.height * tex.height + 0.5f);

                Rect rect = CameraMain.GetCameraRect(new Rect(0, 0, 1, 1));
                int iWidth = (int)(rect.width * Screen.width + 0.5f);
                int iHeight = (int)(rect.height * Screen.height + 0.5f);

                if (Mathf.Abs(iWidth - iWidthTex) <= 1) iWidth = iWidthTex; // 1だけの違いなら同じにする 
                if (Mathf.Abs(iHeight - iHeightTex) <= 1) iHeight = iHeightTex;

                // Origins are truncated to whole pixels, with +0.1 absorbing float error just
                // below an integer, then turned back into 0–1 fractions. The texture rect keeps
                // its unrounded size.
                Rect rectScreen = new Rect((int)(rect.xMin * Screen.width + 0.1f) / (float)Screen.width, (int)(rect.yMin * Screen.height + 0.1f) / (float)Screen.height, iWidth / (float)Screen.width, iHeight / (float)Screen.height);

                Rect rectTex2 = new Rect((int)(rectTex.xMin * tex.width + 0.1f) / (float)tex.width, (int)(rectTex.yMin * tex.height + 0.1f) / (float)tex.height, rectTex.width, rectTex.height);

                // 画面クリア
                RenderTexture.active = null;
                GL.Clear(true, true, Color.black);


                this.InitNoise();

                Material mate = this.matrialBitBlit;
                mate.mainTexture = tex;

                // render to normal backbuffer
                GL.PushMatrix();
                // LoadOrtho makes coordinates run 0 to 1 across the screen, the same units as the
                // normalized rects.
                GL.LoadOrtho();

                if (rectScreen.xMin > 0.01f || rectScreen.yMin > 0.01f)
                {
                    GL.Begin(GL.QUADS);
                    GL.End();
                }

                // The pass is set before GL.Begin so the quad is drawn with the blit material and
                // its texture.
                mate.SetPass(0);

                // pixel perfect
                GL.Begin(GL.QUADS);
                this.Texturing(rectTex2, rectScreen);
                GL.End();

                GL.PopMatrix();
            }
        }
    }
    /// <summary>
    /// Emits the four corners bottom-left, bottom-right, top-right, top-left, pairing each texture
    /// corner with its screen corner at depth 0.1. It must be called between GL.Begin(GL.QUADS) and
    /// GL.End.
    /// </summary>
    void Texturing(Rect rectTex, Rect rectScreen)
    {
        GL.TexCoord2(rectTex.xMin, rectTex.yMin);
        GL.Vertex3(rectScreen.xMin, rectScreen.yMin, 0.1f);

        GL.TexCoord2(rectTex.xMax, rectTex.yMin);
        GL.Vertex3(rectScreen.xMax, rectScreen.yMin, 0.1f);

        GL.TexCoord2(rectTex.xMax, rectTex.yMax);
        GL.Vertex3(rectScreen.xMax, rectScreen.yMax, 0.1f);

        GL.TexCoord2(rectTex.xMin, rectTex.yMax);
        GL.Vertex3(rectScreen.xMin, rectScreen.yMax, 0.1f);
    }

    static Rect rectCache = new Rect(0, 0, 1, 1);
    static float timeCache = 0;

    public static Rect GetCameraRect(Rect rect, RenderTexture targetTexture)
    {
        Rect refRect = new Rect(rect.x, rect.y, rect.width, rect.height);
        GetCameraRectWithRef(ref refRect, targetTexture);
        return refRect;
    }
    /// <summary>
    /// Converts a screen-fraction rect into fractions of targetTexture. It first letterboxes the
    /// rect against the screen; without a texture that result is returned. With a texture, the
    /// screen is scaled by rate to fit inside it, the full letterboxed area is centred, and the
    /// rect is placed within that area. Example: a 1920×1080 screen with a 960×540 texture gives wr
    /// = hr = 0.5, so rate = 0.5.
    /// </summary>
    public static void GetCameraRectWithRef(ref Rect refRect, RenderTexture targetTexture)
    {
        Rect rt = refRect;

        GetCameraRectWithRef(ref refRect);
        if (targetTexture == null) return;

        Rect rectFull = GetCameraRectFull();

        float w = Screen.width;
        float h = Screen.height;

        // Stays 1 when the texture is at least screen-sized on its tighter axis, so the image is
        // never scaled up.
        float rate = 1;

        {
            float wr = targetTexture.width / w;
            float hr = targetTexture.height / h;

            if (wr < hr)
            {
                if (hr < 1) rate = hr;
            }
            else
            {
                if (wr < 1) rate = wr;
            }
        }

        float wCut = w * refRect.width * rate;
        float hCut = h * refRect.height * rate;

        float xOfs = (targetTexture.width - w * rectFull.width * rate) * 0.5f + rt.xMin * w * rectFull.width * rate;
        float yOfs = (targetTexture.height - h * rectFull.height * rate) * 0.5f + rt.yMin * h * rectFull.height * rate;

        refRect.x = xOfs / targetTexture.width;
        refRect.y = yOfs / targetTexture.height;
        refRect.width = wCut / targetTexture.width;
        refRect.height = hCut / targetTexture.height;
    }

    static Rect rectCacheScreen = new Rect(0, 0, 1, 1);
    static float timeCacheScreen = 0;
    static Rect rectCacheFull = new Rect(0, 0, 1, 1);
    static float timeCacheFull = 0;

    public static Rect GetCameraRect(Rect rect)
    {
        Rect refRect = new Rect(rect.x, rect.y, rect.width, rect.height);
        GetCameraRectWithRef(ref refRect);
        return refRect;
    }
    /// <summary>
    /// Shrinks a screen-fraction rect into the centred region that keeps the wxScreen:wyScreen
    /// aspect.
    /// </summary>
    public static void GetCameraRectWithRef(ref Rect refRect)
    {
        bool bReset = false;

        if (refRect.x == 0 && refRect.y == 0 && refRect.width == 1 && refRect.height == 1)
        {
            bReset = true;

            // Only the exact full rect (0,0,1,1) uses the cache. Because timeCache starts at 0,
            // calls made while Time.time is still 0 get the initial full rect.
            if (timeCache == Time.time)
            {
                refRect.x = rectCache.x;
                refRect.y = rectCache.y;
                refRect.width = rectCache.width;
                refRect.height = rectCache.height;
                return;
            }
        }

        Rect rectParent = refRect;

        float w = Screen.width;
        float h = Screen.height;

        float wr = w / __instance.wxScreen;
        float hr = h / __instance.wyScreen;

        // A relatively wider screen gets side bars. Example: 2400×1000 against 1624×750 gives wr ≈
        // 1.478 and hr ≈ 1.333. So xOfs = (1 − 1624·1000 / (2400·750)) / 2 ≈ 0.049, narrowing the
        // rect to about 90% of the width.
        if (hr < wr)
        {
            float xOfs = (1 - (__instance.wxScreen * h) / (w * __instance.wyScreen)) * 0.5f;
            float wMul = 1 - xOfs * 2;

            refRect.x = xOfs + rectParent.xMin * wMul;
            refRect.y = rectParent.yMin;
            refRect.width = rectParent.width * wMul;
            refRect.height = rectParent.height;
        }
        else
        {
            float yOfs = (1 - (__instance.wyScreen * w) / (h * __instance.wxScreen)) * 0.5f;
            float hMul = 1 - yOfs * 2;

            refRect.x = rectParent.xMin;
            refRect.y = yOfs + rectParent.yMin * hMul;
            refRect.width = rectParent.width;
            refRect.height = rectParent.height * hMul;
        }

        if (bReset)
        {
            rectCache = new Rect(refRect.x, refRect.y, refRect.width, refRect.height);
            timeCache = Time.time;
        }
    }
    public static float GetCameraHeightRate(Camera camera = null)
    {
        Rect r;
        if (camera != null && camera.targetTexture != null)
        {
            r = CameraMain.GetCameraRect(new Rect(0, 0, 1, 1), camera.targetTexture);
        }
        else
        {
            r = CameraMain.GetCameraRect(new Rect(0, 0, 1, 1));
        }
        return r.height;
    }
    /// <summary>
    /// Orthographic size is half the virtual height times rect.height. So rect.height 0.5 with
    /// wyScreen 750 gives 1.875, the same world scale as a full-height camera.
    /// </summary>
    public static void SetCameraRect(Camera cam, Rect rect)
    {
        if (cam.targetTexture != null) cam.rect = CameraMain.GetCameraRect(rect, cam.targetTexture);
        else cam.rect = CameraMain.GetCameraRect(rect);

        {
            // アスペクトを考慮しないことで上下の描画領域に合わせて拡大表示される
            cam.orthographicSize = __instance.wyScreen * .01f * 0.5f * rect.height;
        }
    }

    /// <summary>
    /// Same full rect as GetCameraRectFull, cached separately and recomputed at most once per
    /// Time.time value.
    /// </summary>
    public static UnityEngine.Rect GetCameraRectScreen()
    {
        if (timeCacheScreen == Time.time) return rectCacheScreen;

        rectCacheScreen = new Rect(0, 0, 1, 1);
        GetCameraRectWithRef(ref rectCacheScreen);
        timeCacheScreen = Time.time;
        return rectCacheScreen;
    }

    public static UnityEngine.Rect GetCameraRectFull()
    {
        if (timeCacheFull == Time.time) return rectCacheFull;

        rectCacheFull = new Rect(0, 0, 1, 1);
        GetCameraRectWithRef(ref rectCacheFull);
        timeCacheFull = Time.time;
        return rectCacheFull;
    }

    /// <summary>
    /// The Conditional attributes remove calls to this method unless DEBUG or FORCE_PORTRAIT is
    /// defined.
    /// </summary>
    [Conditional("DEBUG"), Conditional("FORCE_PORTRAIT")]
    void _DebugLog(RenderTexture tex, Rect rectTex2)
    {
        return;
    }
}
