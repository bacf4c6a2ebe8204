/*
 * Draws the current image of a LargeMap on a quad sized to that map's screen size and mapped to
 * its GetRect UVs, with the same random flicker shader parameters as the texture-based view but no
 * input handling. OnUpdate advances the alpha values, rebuilds the mesh from mapRenderer, and
 * pushes a MaterialPropertyBlock; OnDestroyCalled detaches and frees the mesh. A MouseCollider on
 * the same object, if present, is resized to match the quad.
 */
using UnityEngine;

public class KTUIDrawmapNew : ExMonoBehaviour {
    public LargeMap mapRenderer = null;
    public Texture2D textureNoise = null;

    public Color color = Color.white;
    public Color colorScreen = Color.green;
    public Color colorScreen2 = Color.green;

    float       m_fAlpha = 1f;
    /// <summary>
    /// Sawtooth falling 0.25 per second and wrapping by +1.2 below -0.1; sent as _Param.z.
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

        // The mesh is rebuilt every frame so it follows changes in the map's size and rect; the
        // renderer update reads m_cUVs, so it runs second.
        this.CreateMesh ();
        this.UpdateRendererState ();

    }
    /// <summary>
    /// 終了時解放処理 メモリーリークを極力抑える、参照クリア
    /// </summary>
    protected override void OnDestroyCalled() {
        // Detach before destroying so the filter never refers to a destroyed mesh.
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
    /// エディタからの編集時に反映させる
    /// </summary>
    void OnValidate()
    {
        this.CreateMesh();
        this.UpdateRendererState();
    }
    void UpdateRendererState()
    {
        // Nothing is pushed until the map has a render texture.
        if (this.mapRenderer.renderTexture != null)
        {
            if( mpb == null ) {
                mpb = new MaterialPropertyBlock();
            } else {
                mpb.Clear();
            }

            mpb.SetTexture("_MainTex", this.mapRenderer.renderTexture);
            mpb.SetTexture("_NoiseTex", this.textureNoise);
            mpb.SetColor("_Color", this.color);
            mpb.SetColor("_ColorScreen", this.colorScreen);
            mpb.SetColor("_ColorScreen2", this.colorScreen2);
            // Noise parameters are redrawn every call; z here is offset by 2 compared with the
            // texture-based view.
            mpb.SetVector("_NoiseParam", new Vector4(GameMath.randF() * 2f + 4f, GameMath.randF() * 2f + 5f, 2f + GameMath.randF(), GameMath.randF()));
            float a = Mathf.Pow(GameMath.randF(), 2);
            a = a * 0.05f * (GameMath.rand (2) == 0 ? -1: 1);
            // _Param.x is a random value only when a first draw is below 0.1, otherwise -10; y is
            // signed jitter scaled by the UV width; w is fixed at 20.
            mpb.SetVector("_Param", new Vector4((GameMath.randF() < 0.1f ? GameMath.randF() : -10), a * (m_cUVs[1].x -m_cUVs[0].x), m_fAlpha2, 20f));

            GetComponent<Renderer>().SetPropertyBlock(mpb);
        }
    }
    void CreateMesh()
    {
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
        // Without a render texture the filter is emptied and nothing is drawn.
        if( mapRenderer.renderTexture == null ) {
            m_cMeshFilter.sharedMesh = null;
            return;
        } else {
    
        int nCount = 0;

            // Quad of wxSizeScreen × wySizeScreen centred on the origin.
            m_cVertex[nCount++] = new Vector3( -this.mapRenderer.wxSizeScreen * 0.5f,    -this.mapRenderer.wySizeScreen * 0.5f, 0.0f );

            m_cVertex[nCount++] = new Vector3(  this.mapRenderer.wxSizeScreen* 0.5f,     -this.mapRenderer.wySizeScreen* 0.5f, 0.0f );

            m_cVertex[nCount++] = new Vector3(  this.mapRenderer.wxSizeScreen * 0.5f,     this.mapRenderer.wySizeScreen * 0.5f, 0.0f );

            m_cVertex[nCount++] = new Vector3(  -this.mapRenderer.wxSizeScreen * 0.5f,    this.mapRenderer.wySizeScreen * 0.5f, 0.0f );

            nCount = 0;

            //当たり判定
            MouseCollider mouse = this.GetComponent<MouseCollider>();
            if (mouse != null) {
                // Keeps the touch area the same size as the drawn quad.
                mouse.size = new Vector2(this.mapRenderer.wxSizeScreen, this.mapRenderer.wySizeScreen);
            }

        // UVs cover the map's GetRect region of its render texture.
        Rect mapSize = this.mapRenderer.GetRect();
            m_cUVs[nCount++] = new Vector2( mapSize.xMin,  mapSize.yMin );//左した
            m_cUVs[nCount++] = new Vector2( mapSize.xMax,  mapSize.yMin );//右した
            m_cUVs[nCount++] = new Vector2( mapSize.xMax, mapSize.yMax);//右上
            m_cUVs[nCount++] = new Vector2( mapSize.xMin, mapSize.yMax );//左上

            nCount = 0;

            //画像はスクロールするので、動かさない
            m_cUV2s[nCount++] = new Vector2( 0f, 0f );
            m_cUV2s[nCount++] = new Vector2( 1f, 0f );
            m_cUV2s[nCount++] = new Vector2( 1f, 1f );
            m_cUV2s[nCount++] = new Vector2( 0f, 1f );

            nCount = 0;

            m_nTriangles = new int[ 6 ];

            m_nTriangles[nCount++ ] = 0;
            m_nTriangles[nCount++ ] = 3;
            m_nTriangles[nCount++ ] = 1;

            m_nTriangles[nCount++ ] = 1;
            m_nTriangles[nCount++ ] = 3;
            m_nTriangles[nCount++ ] = 2;
            // Detach first so the filter does not hold the mesh while it is cleared and refilled.
            m_cMeshFilter.sharedMesh = null;

            if( m_cMesh == null ) {
                m_cMesh = new Mesh();
            } else {
                m_cMesh.Clear();
            }
            m_cMesh.vertices    = m_cVertex;
            m_cMesh.uv          = m_cUVs;
            m_cMesh.uv2          = m_cUV2s;

            m_cMesh.colors      = m_cColors;

            m_cMesh.SetTriangles( this.m_nTriangles, 0 );

            m_cMesh.RecalculateBounds();

            // Reassign after the mesh is filled so the filter draws the new data.
            m_cMeshFilter.sharedMesh = m_cMesh;
            m_cMeshFilter.sharedMesh.name = "Sprite";

        }
    }
}
