/*
 * Draws a sprite as a pie-shaped gauge. The filled wedge runs clockwise from angleStart towards
 * angleEnd in proportion to the inherited rate, with 0 degrees at the top. UpdateMesh builds a
 * seven-vertex fan mesh whose outer points lie on the edges of the sprite's square, using
 * GetAnglePos and GetAnglePosID to turn angles into points on those edges. Update rebuilds the
 * mesh only when sprite or rate differ from the values cached at the last rebuild, and OnValidate
 * rebuilds on inspector edits; a change to the angles or to isUnderCircle alone is not picked up
 * by Update. Texture and colour reach the renderer through a MaterialPropertyBlock rather than
 * through the shared material.
 */
using UnityEngine;

/// <summary>
/// 円形にゲージ表示する奴
/// </summary>
public class KTUICircleSprite : KTUIBar {

	//============================================================
	// enum
	//============================================================

	private enum AnglePos {
		/// <summary>
		/// Sides of the square in clockwise order from the top; UpdateMesh numbers its quadrants 0
		/// to 3 in this same order.
		/// </summary>
		Top,
		Right,
		Bottom,
		Left,
	}

	//============================================================
	// パブリック変数
	//============================================================

	/// <summary>
	/// スプライト
	/// </summary>
	public Sprite sprite;
	/// <summary>
	/// カラー
	/// </summary>
	public Color color = Color.white;
	/// <summary>
	/// 終了角度
	/// </summary>
	public float angleEnd = 360.0f;
	/// <summary>
	/// 開始角度
	/// </summary>
	public float angleStart = 0.0f;
	/// <summary>
	/// 中心位置が半円下部にあるかのフラグ
	/// </summary>
	public bool isUnderCircle = false;

	//============================================================
	// プライベート変数
	//============================================================

	// 前フレームのカラー
	private Color m_cColor = Color.white;
	// 前フレームのスプライト
	private Sprite m_cSprite;
	// 前フレームのレート
	private float m_fRate = 1.0f;
    /// <summary>
    /// Fetched lazily in UpdateMesh; OnDestroy detaches the mesh from it before destroying the
    /// mesh.
    /// </summary>
    private MeshFilter m_cMeshFilter;
	// メッシュ
	private Mesh m_cMesh;
	// テクスチャ
	private Texture2D m_cTexture;
	// 頂点
	private Vector3[] m_cVertex;
	// UV
	private Vector2[] m_cUVs;
	// Color
	private Color[] m_cColors;
	// Triangle
	private int[] m_nTriangles;
	/// <summary>
	/// Reused across updates and cleared before each refill, so only _MainTex and _Color are
	/// overridden on the renderer.
	/// </summary>
	private MaterialPropertyBlock mpb;

	//============================================================
	// パブリック関数
	//============================================================

	void Awake () { }
	void Start () { }

	/// <summary>
	/// The cache is updated after the rebuild, so a rebuild that returned early for a null sprite
	/// still records that null and is not repeated until the sprite or rate changes.
	/// </summary>
	void Update () {
		if (m_cSprite != sprite || m_fRate != rate) {
			UpdateMesh ();
			m_cSprite = sprite;
			m_fRate = rate;
		}
		UpdateRendererState ();
	}

	/// <summary>
	/// The mesh is created by this component, so it is destroyed here; the filter's reference is
	/// cleared first so it does not point at a destroyed mesh.
	/// </summary>
	void OnDestroy ()
	{
		if (m_cMeshFilter != null) {
			m_cMeshFilter.sharedMesh = null;
		}
		if (m_cMesh != null) {
			Object.DestroyImmediate (m_cMesh);
			m_cMesh = null;
		}
	}

	/// <summary>
	/// Lets inspector edits to the angles and isUnderCircle take effect, which Update does not
	/// watch.
	/// </summary>
	void OnValidate ()
	{
		UpdateMesh ();
		UpdateRendererState ();
	}

	//============================================================
	// プライベート関数
	//============================================================

	/// <summary>
	/// 状態の更新
	/// </summary>
	void UpdateRendererState ()
	{
		if (sprite != null) {
			// Compares against the values last pushed, so the block is rebuilt only on a colour or
			// texture change; with no sprite the previous block stays on the renderer.
			if (m_cColor != color || m_cTexture != sprite.texture) {
				if (mpb == null) {
					mpb = new MaterialPropertyBlock ();
				} else {
					mpb.Clear ();
				}
				mpb.SetTexture ("_MainTex", sprite.texture);
				mpb.SetColor ("_Color", color);
				GetComponent<Renderer> ().SetPropertyBlock (mpb);
				m_cColor = color.Duplicate();
				m_cTexture = sprite.texture;
			}
		}
	}

	/// <summary>
	/// 番号の取得
	/// </summary>
	AnglePos GetAnglePosID( float fAngle , out float fOffsetAngle ) 
	{
		// Brings the angle into (-45, 315], then picks the quarter centred on 0, 90, 180 or 270;
		// fOffsetAngle is the angle relative to that centre, within [-45, 45]. Example: 400
		// becomes 40, which is Top with offset 40; 300 is Left with offset 30.
		while ( fAngle > 315.0f ) {
			fAngle -= 360.0f;
		}
		while ( fAngle < -45.0f ) {
			fAngle += 360.0f;
		}
		if ( fAngle < 45.0f ) {
			fOffsetAngle = fAngle;
			return AnglePos.Top;
		}
		if ( fAngle < 135.0f ) {
			fOffsetAngle = fAngle - 90.0f;
			return AnglePos.Right;
		}
		if ( fAngle < 225.0f ) {
			fOffsetAngle = fAngle - 180.0f;
			return AnglePos.Bottom;
		}
		fOffsetAngle = fAngle - 270.0f;
		return AnglePos.Left;
	}

	/// <summary>
	/// Projects the direction onto the edge of a unit square in 0..1 coordinates with y up, moving
	/// tan(offset)/2 along the side from its midpoint. Example: 0 gives (0.5, 1), 90 gives (1,
	/// 0.5), and 45 falls in Right with offset -45, which gives the corner (1, 1).
	/// </summary>
	Vector2 GetAnglePos( float fAngle ) 
	{
		float fOffsetAngle;
		switch ( GetAnglePosID(fAngle, out fOffsetAngle) )
		{
			case AnglePos.Top:
				return new Vector2( 0.5f + Mathf.Tan(fOffsetAngle*Mathf.Deg2Rad)*0.5f, 1.0f );
				
			case AnglePos.Right:
				return new Vector2( 1.0f, 0.5f - Mathf.Tan(fOffsetAngle*Mathf.Deg2Rad)*0.5f );
				
			case AnglePos.Bottom:
				return new Vector2( 0.5f - Mathf.Tan(fOffsetAngle*Mathf.Deg2Rad)*0.5f, 0.0f );
				
			case AnglePos.Left:
				return new Vector2( 0.0f , 0.5f + Mathf.Tan(fOffsetAngle*Mathf.Deg2Rad)*0.5f );
	
		}
        return Vector2.zero;
	}

	/// <summary>
	/// メッシュの更新
	/// </summary>
	void UpdateMesh ()
	{
		// 作業領域
		if ( m_cVertex == null ) 
		{
			// Buffers are allocated once and reused; vertex colours stay white, so tinting comes
			// only from _Color in the property block.
			m_cVertex = new Vector3[7];
		}
		if ( m_cUVs == null ) 
		{
			m_cUVs = new Vector2[7];
		}
		if ( m_cColors == null ) {
			m_cColors = new Color[7];
			for ( int i = 0; i < 7; ++i ) {
				m_cColors[i] = Color.white;
			}
		}

		// MeshFilterの取得
		if ( m_cMeshFilter == null ) {
			m_cMeshFilter = GetComponent<MeshFilter>();
		}

		// スプライトがない場合は消して終了
		if ( sprite==null ) {
			// Without a sprite the filter shows nothing, and the cached mesh is kept for later
			// reuse.
			m_cMeshFilter.sharedMesh = null;
			return;
		}
		
		// テクスチャの取得
		Rect rTex = sprite.textureRect;
		
		// 頂点を作成
		Vector2 pivot = new Vector2( 0.5f, 0.5f );
		float angleBegin = angleStart;
        // Example: start 0, end 360 and rate 0.25 give a wedge from 0 to 90. A reversed range is
        // swapped so that angleBegin is the smaller angle, and the span is capped at one full
        // turn.
        float angleEnd   = angleStart + rate * (this.angleEnd - angleStart);
        if(angleBegin>angleEnd){
            float angleTmp = angleBegin;
            angleBegin = angleEnd;
            angleEnd   = angleTmp;
        }
        if(angleEnd>(angleBegin+360.0f)){
            angleEnd = (angleBegin+360.0f);
        }

		Vector2 posAnimBegin = GetAnglePos( angleBegin );
		Vector2 posAnimEnd = GetAnglePos( angleEnd );

		// Sizes assume 100 texture pixels per world unit; the pivot of (0.5, 0.5) centres the mesh
		// on the transform.
		float sizeXBase = rTex.width * 0.01f;
		float sizeYBase = rTex.height * 0.01f;
		float texXBase = 1.0f / sprite.texture.width;
		float texYBase = 1.0f / sprite.texture.height;

		// Doubling the height and extending the UV rectangle upward by one sprite height puts the
		// sprite in the lower half of the mesh. The fan centre then sits on the sprite's top edge,
		// and the upper half samples the texture above the sprite rectangle.
		if ( isUnderCircle ) {
            sizeYBase *= 2.0f;
			rTex.yMax += rTex.height;
		}

		int ivert = 0;
		// Vertex order: 0 is the centre, 1 to 4 are the corners clockwise from top-left, 5 is the
		// wedge start and 6 the wedge end; the triangle indices below depend on this order.
		m_cVertex[ivert++] = new Vector3( sizeXBase * (0.5f - pivot.x), sizeYBase * (0.5f - pivot.y), 0.0f );
		m_cVertex[ivert++] = new Vector3( sizeXBase * (0.0f - pivot.x), sizeYBase * (1.0f - pivot.y), 0.0f );
		m_cVertex[ivert++] = new Vector3( sizeXBase * (1.0f - pivot.x), sizeYBase * (1.0f - pivot.y), 0.0f );
		m_cVertex[ivert++] = new Vector3( sizeXBase * (1.0f - pivot.x), sizeYBase * (0.0f - pivot.y), 0.0f );
		m_cVertex[ivert++] = new Vector3( sizeXBase * (0.0f - pivot.x), sizeYBase * (0.0f - pivot.y), 0.0f );
		m_cVertex[ivert++] = new Vector3( sizeXBase * (posAnimBegin.x - pivot.x), sizeYBase * (posAnimBegin.y - pivot.y), 0.0f );
		m_cVertex[ivert++] = new Vector3( sizeXBase * (posAnimEnd.x - pivot.x), sizeYBase * (posAnimEnd.y - pivot.y), 0.0f );

		// UVを作成
		int iuvs = 0;
		// UVs follow the same vertex order inside the sprite's texture rectangle, converted from
		// pixels to 0..1 by dividing by the texture size.
		m_cUVs[iuvs++] = new Vector2( rTex.center.x * texXBase, rTex.center.y * texYBase );
		m_cUVs[iuvs++] = new Vector2( rTex.xMin * texXBase, rTex.yMax * texYBase );
		m_cUVs[iuvs++] = new Vector2( rTex.xMax * texXBase, rTex.yMax * texYBase );
		m_cUVs[iuvs++] = new Vector2( rTex.xMax * texXBase, rTex.yMin * texYBase );
		m_cUVs[iuvs++] = new Vector2( rTex.xMin * texXBase, rTex.yMin * texYBase );
		m_cUVs[iuvs++] = new Vector2( (rTex.xMin+rTex.width*posAnimBegin.x) * texXBase, (rTex.yMin+rTex.height*posAnimBegin.y) * texYBase );
		m_cUVs[iuvs++] = new Vector2( (rTex.xMin+rTex.width*posAnimEnd.x) * texXBase, (rTex.yMin+rTex.height*posAnimEnd.y) * texYBase );

		// トポロジック作成
		int[] anTriangles = new int[24];
		int itri = 0;
		// Adding 45 moves each side's range to start at a multiple of 90, so dividing by 90 gives
		// quadrant 0 Top, 1 Right, 2 Bottom and 3 Left, with counts past 3 for angles beyond a
		// full turn. Both ends shift together, so the span between them is kept.
		float fAngleStart = angleBegin + 45.0f;
		float fAngleEnd = angleEnd + 45.0f;

		while ( fAngleStart < 0.0f ) {
			fAngleStart += 360.0f;
			fAngleEnd += 360.0f;
		}
		int nPosID0 = (int)(fAngleStart / 90.0f);
		int nPosID1 = (int)(fAngleEnd / 90.0f);

		// With both ends on the same side, one triangle from the centre through the two wedge
		// points covers the wedge.
		if ( nPosID0==nPosID1 ) {
			anTriangles[itri++] = 0;
			anTriangles[itri++] = 5;
			anTriangles[itri++] = 6;
		} else {
			anTriangles[itri++] = 0;
			anTriangles[itri++] = 5;
			// Corner where side nPosID0 ends: Top gives vertex 2, Right 3, Bottom 4 and Left 1.
			anTriangles[itri++] = ((nPosID0%4)+1)%4+1;
			// Each side lying wholly between the two ends adds a triangle across it. Example: 0 to
			// 180 gives quadrants 0 and 2 and the triangles (0,5,2), (0,2,3) and (0,3,6).
			for ( int i = nPosID0; i < nPosID1-1; ++i ) {
				anTriangles[itri++] = 0;
				anTriangles[itri++] = ((i%4)+1)%4+1;
				anTriangles[itri++] = ((i%4)+2)%4+1;
			}

			anTriangles[itri++] = 0;
			// Corner where side nPosID1 begins, closing the fan at the wedge end.
			anTriangles[itri++] = (nPosID1%4)+1;
			anTriangles[itri++] = 6;
		}

        // Copied into an array of exactly itri entries, because the scratch array has room for
        // more triangles than are filled.
        m_nTriangles = new int[itri];
        for ( int i = 0; i < itri; ++i ) {
            m_nTriangles[i] = anTriangles[i];
        }

		if ( m_cMesh == null ){
			m_cMesh = new Mesh();
		} else {
			// The mesh is reused across rebuilds, and Clear drops the old data before the new
			// arrays are assigned.
			m_cMesh.Clear ();
		}

		m_cMesh.vertices = m_cVertex;
		m_cMesh.uv = m_cUVs;
		m_cMesh.colors = m_cColors;
		m_cMesh.SetTriangles ( m_nTriangles, 0 );
		m_cMesh.RecalculateBounds();

		m_cMeshFilter.sharedMesh = m_cMesh;
		m_cMeshFilter.sharedMesh.name = "CircleSprite";
	}

	protected override void OnChangeVisible()
	{
		gameObject.EnableRendererChildAll(isVisible);
	}
}
