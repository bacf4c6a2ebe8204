/*
 * Shows a texture on one quad and lets drag and pinch gestures pan and zoom across it by moving
 * the quad's UVs, while random shader values give a flickering, noisy look. Input handlers store a
 * scroll velocity (m_cScrollV) or a zoom rate (m_fScaleV). OnUpdate lets both coast down after a
 * gesture and applies them through ProcessScale and ProcessScroll. Any push past the scroll bounds
 * or the 1–5 scale range goes into m_cScrollAdd or m_fScaleAdd, and those ease back each frame.
 * Each frame then rebuilds the quad, maps scroll plus m_cScrollAdd to UVs, and pushes textures,
 * colours and random values through a MaterialPropertyBlock.
 */
using UnityEngine;

public partial class KTUIDrawmap : ExMonoBehaviour {
    public Texture2D texture = null;
    public Texture2D textureNoise = null;

    public Color color = Color.white;
    public Color colorScreen = Color.green;
    public Color colorScreen2 = Color.green;
    public float scale = 1f;
    public Vector2 scroll = Vector2.zero;
    public Rect scrollRect = new Rect(0,0,1,1);

    /// <summary>
    /// Scroll velocity in scroll units per second; ProcessScroll subtracts it times deltaTime, and
    /// OnUpdate damps it while auto-scroll is on.
    /// </summary>
    Vector2     m_cScrollV = Vector2.zero;
    /// <summary>
    /// Overshoot past the scroll bounds, collected by ProcessScroll and added to scroll only when
    /// building UVs, so the view can pass the edge and spring back; OnUpdate shrinks it by
    /// 0.000001^dt, about 0.794 per frame at 60 fps.
    /// </summary>
    Vector2     m_cScrollAdd = Vector2.zero;
    /// <summary>
    /// Pinch centre in this object's local space; ProcessScale shifts scroll around it so that
    /// point stays put while zooming.
    /// </summary>
    Vector2     m_cScaleCenter = Vector2.zero;
    bool        m_isAutoScroll = false;
    bool        m_isAutoScale = false;
    /// <summary>
    /// Multiplicative overshoot past the 1–5 scale limits; OnUpdate pulls it toward 1 with pow(x,
    /// 1/(1+30·dt)).
    /// </summary>
    public float m_fScaleAdd = 1f;
    /// <summary>
    /// Zoom rate per second; ProcessScale applies pow(m_fScaleV, dt) as the factor for each frame,
    /// so a value of 1 means no zoom.
    /// </summary>
    public float m_fScaleV = 0;
    /// <summary>
    /// Random walk clamped to 0.5–1.5, sent to the shader as _Param.w.
    /// </summary>
    float       m_fAlpha = 1f;
    /// <summary>
    /// Sawtooth that falls 0.25 per second and jumps up by 1.2 once below -0.1, so it cycles from
    /// about 1.1 to -0.1 every 4.8 seconds; sent as _Param.z.
    /// </summary>
    float       m_fAlpha2 = 0f;
    MeshFilter  m_cMeshFilter;
    Vector3[]   m_cVertex;
    Vector2[]   m_cUVs;
    Vector2[]   m_cUV2s;
    Color[]     m_cColors;
    int[]       m_nTriangles;
    Mesh        m_cMesh;
    MaterialPropertyBlock mpb;
    // Use this for initialization
    protected override void OnAwake () {
        base.OnAwake();
        this.CreateMesh();
    }

    protected override void OnUpdate() {
        base.OnUpdate ();

        m_fAlpha += GameMath.randF() * 0.1f - 0.05f;
        if (m_fAlpha < 0.5f) {
            m_fAlpha = 0.5f;
        } else if (m_fAlpha > 1.5f) {
            m_fAlpha = 1.5f;
        }
        m_fAlpha2 -= Time.deltaTime / 4f; 
        if (m_fAlpha2 < -0.1f) {
            m_fAlpha2 += 1.2f;
        }

        if (m_isAutoScale) {
            // Pulls the zoom rate toward 1 in log space so zoom coasts and slows; e.g. rate 2 at
            // dt 0.1 gives 2^(1/1.5) ≈ 1.587.
            m_fScaleV = Mathf.Pow (m_fScaleV, 1f / (1f + Time.deltaTime * 5));
            this.ProcessScale ();
        }

        if (m_isAutoScroll) {
            // Frame-rate independent friction: velocity keeps 0.0001 of itself per second, about
            // 0.858 per frame at 60 fps.
            m_cScrollV *= Mathf.Pow (0.0001f, Time.deltaTime);
            this.ProcessScroll (true);
        }

        // Overshoots ease back whether or not a gesture is active, giving the rubber-band return.
        m_cScrollAdd *= Mathf.Pow (0.000001f, Time.deltaTime);
        m_fScaleAdd = Mathf.Pow (m_fScaleAdd, 1f / (1f + Time.deltaTime * 30));

        // CreateMesh already calls UpdateMesh; UpdateRendererState must come after the UVs are
        // set, because it reads m_cUVs.
        this.CreateMesh ();
        this.UpdateMesh ();
        this.UpdateRendererState ();

    }
    /// <summary>
    /// 終了時解放処理 メモリーリークを極力抑える、参照クリア
    /// </summary>
    protected override void OnDestroyCalled() {
        // Detach the mesh before destroying it so the filter never holds a destroyed mesh; m_cMesh
        // is created with new Mesh by this component and is destroyed here.
        if( m_cMeshFilter != null ) {
            m_cMeshFilter.sharedMesh = null;
        }

        if( m_cMesh != null ){
            DestroyImmediate( m_cMesh );
            m_cMesh = null;
        }

        base.OnDestroyCalled();

    }
    /// <summary>
    /// 拡大縮小ドラッグ
    /// </summary>
    void ProcessScale(){
        // Turns the per-second zoom rate into this frame's factor.
        float fScale = Mathf.Pow(m_fScaleV, Time.deltaTime);
        // Effective scale before this frame, overshoot included, used below to find how far the
        // view zoomed.
        float scale0 = this.scale * m_fScaleAdd;
        this.scale *= fScale;
        float tp = Mathf.Pow (0.5f, Time.deltaTime);
        // Scale is clamped to 1–5, and the excess ratio moves into m_fScaleAdd while the rate is
        // damped; e.g. scale reaching 6 gives m_fScaleAdd ×1.2 and scale 5.
        if (this.scale < 1f) {
            this.m_fScaleAdd *= this.scale / 1f;
            m_fScaleV = Mathf.Pow (m_fScaleV, tp);
            this.scale = 1f;
        } else if (this.scale > 5f) {
            this.m_fScaleAdd *= this.scale / 5f;
            m_fScaleV = Mathf.Pow (m_fScaleV, tp);
            this.scale = 5f;
        }
        float scale1 = this.scale * m_fScaleAdd;

        // Keeps the pinch centre fixed: e.g. scale0 1, scale1 2, scale 2, centre.x 0.2 gives
        // scroll.x -= 0.2·(1−2)/2, so scroll.x grows by 0.1.
        this.scroll -= new Vector2(m_cScaleCenter.x * (1-scale1/scale0) / this.scale, m_cScaleCenter.y * (1-scale1/scale0) / this.scale);

        // Passing false only clamps the new scroll to bounds; velocity is not applied again.
        this.ProcessScroll (false);
    }

    /// <summary>
    /// スクロール処理
    /// </summary>
    void ProcessScroll(bool isUpdateScroll=true){
        // Velocity is applied only when requested; ProcessScale passes false so it only clamps.
        if (isUpdateScroll) {
            scroll -= m_cScrollV * Time.deltaTime;
        }

        Rect mapSize;
        // GetScrollRect supplies the allowed range for scroll.
        this.GetScrollRect(out mapSize);

        // On hitting a bound, the excess moves into m_cScrollAdd, velocity on that axis is almost
        // stopped by 0.000001^dt, and scroll is pinned to the edge.
        float fScale2 = Mathf.Pow(0.000001f, Time.deltaTime);
        if (scroll.x < mapSize.xMin) {
            m_cScrollAdd.x += scroll.x - mapSize.xMin;
            m_cScrollV.x *= fScale2;
            scroll.x = mapSize.xMin;
        } else if (scroll.x > mapSize.xMax) {
            m_cScrollAdd.x += scroll.x - mapSize.xMax;
            m_cScrollV.x *= fScale2;
            scroll.x = mapSize.xMax;
        }

        if (scroll.y < mapSize.yMin) {
            m_cScrollAdd.y += scroll.y - mapSize.yMin;
            m_cScrollV.y *= fScale2;
            scroll.y = mapSize.yMin;
        } else if (scroll.y > mapSize.yMax) {
            m_cScrollAdd.y += scroll.y - mapSize.yMax;
            m_cScrollV.y *= fScale2;
            scroll.y = mapSize.yMax;
        }
    }

    //-----------------------------------------------
    //操作処理
    //-----------------------------------------------

    //-----------------------------------------------
    // ピンチ処理
    public void OnStartMultiTouch(MouseManager_EventParam_MultiTouch p) {
        this.StartDrag();
        this.StartScale ();
    }

    public void OnMultiTouching(MouseManager_EventParam_MultiTouch p){
        // ドラッグ量分だけ位置を変える
        this.Dragging(p.vect);

        const int FINGER_LENGTH = 2;	// 対応する指の数

        // Zoom needs exactly two fingers; other counts only drag.
        if (p.pointDevices.Length == FINGER_LENGTH) {
            Camera camera;
            Transform transform = base.transform;
            camera = this.gameObject.GetCamera();
            //inverseTの位置がオブジェクト中心座標
            Vector3 center = Vector3.zero;
            if (camera != null)
            {
                // Converts the pinch position from screen pixels into this object's local space;
                // with no camera the centre stays at the origin.
                center = transform.InverseTransformPoint( camera.GlobalPixel2Pos(p.posGlobal) );
            }
            this.Scaling(center, p.length);

        }

        // Resets accumulated multi-touch movement so the next event's values are fresh deltas.
        p.device.ResetMultiTouchMove();

    }

    public void OnEndMultiTouch(MouseManager_EventParam_MultiTouch p){
        this.EndDrag();
        this.EndScale ();
    }

    //-----------------------------------------------
    // 通常のドラッグ処理
    public void OnSliding(MouseManager_EventParam p){
        // Drag delta in world units, reset after use so each event carries only new movement.
        this.Dragging(p.vectDrag);

        p.device.ResetMove();
    }
    public void OnSlideEnd( MouseManager_EventParam p ){
        // ドラッグ終了
        this.EndDrag();
    }
    /// <summary>
    /// ドラッグ開始
    /// </summary>
    void StartDrag(){
    }

    /// <summary>
    /// ドラッグ中 ドラッグ量分だけ位置を変える
    /// </summary>
    void Dragging(Vector3 vect)
    {
        // While KTUIButton.szOnlyArrowedButton is set, dragging is ignored.
        if( KTUIButton.szOnlyArrowedButton != null ) {
            return;
        }

        // Velocity that reproduces this frame's drag: divided by scale so zoomed-in drags move
        // less, converted by GetScaleBase, then made per second; e.g. 0.1 / 2 · 0.25 / 0.02 =
        // 0.625.
        m_cScrollV = vect / scale * GetScaleBase() / Time.deltaTime;
        // ProcessScroll then subtracts velocity·dt, which is exactly this frame's drag, and
        // clamps.
        this.ProcessScroll (true);

        m_isAutoScroll = false;
    }
    void EndDrag(){
        // ドラッグ終了
        m_cScrollV /= 2f;

        // Halved release velocity is left for OnUpdate to coast and damp.
        m_isAutoScroll = true;
    }
    void StartScale(){
    }
    /// <summary>
    /// スケーリング
    /// </summary>
    void Scaling(Vector3 center, float fMove)
    {
        // ピンチに合わせて拡大率設定
        m_fScaleV = Mathf.Pow (Mathf.Pow( 1.5f, fMove), 1f / Time.deltaTime);
        // The rate is 1.5^fMove per frame raised to 1/dt, so ProcessScale's pow(rate, dt) gets
        // back 1.5^fMove; e.g. fMove 1 means ×1.5 for that frame.
        m_cScaleCenter = center;

    }
    void EndScale(){
        // Square root halves the zoom rate in log terms, and OnUpdate then lets it coast toward 1.
        m_fScaleV = Mathf.Pow (m_fScaleV, 0.5f); 
        m_isAutoScale = true;
    }
    //----------------------------------------------
    /// <summary>
    /// エディタからの編集時に反映させる
    /// </summary>
    void OnValidate()
    {
        // Lets inspector edits show on the mesh and material.
        this.CreateMesh();
        this.UpdateRendererState();
    }
    void UpdateRendererState()
    {
        if (this.texture != null)
        {
            // The property block is reused and cleared, not reallocated, each frame.
            if( mpb == null ) {
                mpb = new MaterialPropertyBlock();
            } else {
                mpb.Clear();
            }

            mpb.SetTexture("_MainTex", this.texture);
            mpb.SetTexture("_NoiseTex", this.textureNoise);
            mpb.SetColor("_Color", this.color);
            mpb.SetColor("_ColorScreen", this.colorScreen);
            mpb.SetColor("_ColorScreen2", this.colorScreen2);
            // New random noise parameters every call, giving per-frame flicker.
            mpb.SetVector("_NoiseParam", new Vector4(GameMath.randF() * 2f + 4f, GameMath.randF() * 2f + 5f, GameMath.randF(), GameMath.randF()));
            float a = Mathf.Pow(GameMath.randF(), 2);
            // a is a squared random value scaled to at most 0.05 with a random sign; _Param.y
            // multiplies it by the visible UV width so jitter scales with zoom.
            a = a * 0.05f * (GameMath.rand (2) == 0 ? -1: 1);
            mpb.SetVector("_Param", new Vector4(GameMath.randF(), a * (m_cUVs[1].x -m_cUVs[0].x), m_fAlpha2, m_fAlpha));

            // Per-renderer values, so the shared material asset is left unchanged.
            GetComponent<Renderer>().SetPropertyBlock(mpb);
        }
    }
    void CreateMesh()
    {
        // Arrays are reallocated on every call, which is each frame from OnUpdate.
        m_cVertex   = new Vector3[ 4 ];
        m_cUVs      = new Vector2[4];
        m_cUV2s      = new Vector2[4];
        m_cColors   = new Color[ 4 ];

        {
            for( int i=0; i<4; i++ ) {
                m_cColors[i] = Color.white;
            }
        }

        m_cMeshFilter = this.GetComponent< MeshFilter >();
        // With no texture the filter's mesh is cleared and nothing is drawn.
        if( texture == null ) {
            m_cMeshFilter.sharedMesh = null;
            return;
        } else {
    
        int nCount = 0;

            // Unit quad centred on the origin; the object's transform sets its size.
            m_cVertex[nCount++] = new Vector3( -0.5f, -0.5f, 0.0f );

            m_cVertex[nCount++] = new Vector3(  0.5f, -0.5f, 0.0f );

            m_cVertex[nCount++] = new Vector3(  0.5f,  0.5f, 0.0f );

            m_cVertex[nCount++] = new Vector3( -0.5f,  0.5f, 0.0f );

            nCount = 0;

            //画像はスクロールするので、動かさない
            m_cUV2s[nCount++] = new Vector2( 0f, 0f );
            m_cUV2s[nCount++] = new Vector2( 1f, 0f );
            m_cUV2s[nCount++] = new Vector2( 1f, 1f );
            m_cUV2s[nCount++] = new Vector2( 0f, 1f );

            nCount = 0;

            m_nTriangles = new int[ 6 ];

            // Two triangles, 0-3-1 and 1-3-2, cover the quad.
            m_nTriangles[nCount++ ] = 0;
            m_nTriangles[nCount++ ] = 3;
            m_nTriangles[nCount++ ] = 1;

            m_nTriangles[nCount++ ] = 1;
            m_nTriangles[nCount++ ] = 3;
            m_nTriangles[nCount++ ] = 2;

            // Reuses one Mesh so OnDestroyCalled has a single object to free.
            if( m_cMesh == null ) {
                m_cMesh = new Mesh();
            } else {
                m_cMesh.Clear();
            }
            // Primary UVs are not set here; UpdateMesh fills them from scroll and assigns the mesh
            // to the filter.
            m_cMesh.vertices    = m_cVertex;
            m_cMesh.uv2          = m_cUV2s;
            m_cMesh.colors      = m_cColors;

            m_cMesh.SetTriangles( this.m_nTriangles, 0 );

            m_cMesh.RecalculateBounds();

            this.UpdateMesh();
        }
    }
    float GetScaleBase() {
        // Returns the reciprocal of the larger of the x and y local scales, turning world drag
        // distance into quad-relative units.
        if (this.transform.localScale.x < this.transform.localScale.y) {
            return 1f / this.transform.localScale.y;
        } else {
            return 1f / this.transform.localScale.x;
        }
    }
    /// <summary>
    /// メッシュの更新
    /// </summary>
    void UpdateMesh()
    {
        // Enforces the minimum scale of 1 even when nothing is drawn.
        if (this.scale < 1f) {
            this.scale = 1;
        }

        if (this.texture == null || m_cMesh == null) {
            return;
        }

        {

        Rect mapSize;
        // UVs come from scroll plus overshoot, so the edge spring-back shows in the view.
        this.GetUVRect(out mapSize, this.scroll + this.m_cScrollAdd);

            int nCount = 0;
            m_cUVs[nCount++] = new Vector2( mapSize.xMin,  mapSize.yMin );//左した
            m_cUVs[nCount++] = new Vector2( mapSize.xMax,  mapSize.yMin );//右した
            m_cUVs[nCount++] = new Vector2( mapSize.xMax, mapSize.yMax);//右上
            m_cUVs[nCount++] = new Vector2( mapSize.xMin, mapSize.yMax );//左上

            m_cMesh.uv          = m_cUVs;

            // Assigning after the UVs are written makes the filter draw the current mesh.
            m_cMeshFilter.sharedMesh = m_cMesh;
            m_cMeshFilter.sharedMesh.name = "Sprite";
        }
    }
}
