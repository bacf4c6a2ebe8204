/*
 * Builds a nine-slice window mesh: a 3x3 grid of quads whose corner cells keep a fixed border size
 * while the middle cells stretch to fill size. CreateMesh fills the geometry through SetVertex. It
 * then passes the sprite's texture-space slice boundaries to the shader as three vectors in a
 * MaterialPropertyBlock. The per-vertex UVs carry only a local 0..1 range or a repeat count, and
 * the vertex colors encode each cell's column and row. UpdateMesh rebuilds when size changes and
 * otherwise re-sends the property block while the renderer is visible. It also keeps an optional
 * header sprite child placed above the top edge.
 */
using UnityEngine;

public class KTUIDrawWindow : ExMonoBehaviour {
	public Sprite		sprite;
	public Sprite		headerSprite;
	public Material		headerMat;
	public GameObject	header;
	public SpriteRenderer	headerSr;
	//==============================
	// member variables
	//==============================
	public	Color		color = Color.white;
	/// <summary>
	/// Window size in meters; pixel values elsewhere are scaled by 0.01, i.e. 100 pixels per meter.
	/// </summary>
	public	Vector2		size = new Vector2(1.0f, 1.0f);					// unit:meter
	/// <summary>
	/// Left border width and top border height, in texture pixels, used both for geometry and for
	/// slice UVs.
	/// </summary>
	public	Vector2		sizeLT = new Vector2(16.0f, 16.0f);				// unit:pixel
	/// <summary>
	/// Right border width and bottom border height, in texture pixels.
	/// </summary>
	public	Vector2		sizeRB = new Vector2(16.0f, 16.0f);				// unit:pixel
	/// <summary>
	/// Size the mesh was last built for; UpdateMesh rebuilds whenever size differs from it.
	/// </summary>
	Vector2				sizePrev = new Vector2(1.0f, 1.0f);
	/// <summary>
	/// When true, the middle column's UV x runs up to a repeat count instead of ending near 1.
	/// </summary>
	public	bool		isHorizontalLoop = true;
	public	bool		isVerticalLoop = true;
	[HideInInspector]
	public	Vector2		posOffset = Vector2.zero;

	private	MeshFilter	m_cMeshFilter = null;
	private Vector3[]	m_cVertex = null;
	private Vector2[]	m_cUVs = null;
	private Color[]		m_cColors = null;
	private int[]		m_nTriangles = null;
	private Mesh		m_cMesh = null;
	private MaterialPropertyBlock	mpb = null;
	/// <summary>
	/// Cached in CreateMesh and reused by UpdateMesh, so a build with a sprite must happen before
	/// the per-frame push.
	/// </summary>
	private int			mpb_colorID = 0;

	// for material property block
	private Vector4		mpb_uv1 = Vector4.zero;
	private Vector4		mpb_uv2 = Vector4.zero;
	private Vector4		mpb_uv3 = Vector4.zero;

	/// <summary>
	/// Copies appearance settings only; the mesh is rebuilt on the next UpdateMesh only if size
	/// differs from sizePrev, otherwise CreateMesh must be called.
	/// </summary>
	public void Copy(KTUIDrawWindow src)
	{
		this.sprite = src.sprite;
		this.headerSprite = src.headerSprite;
		this.color = src.color;
		this.size = src.size;
		this.sizeLT = src.sizeLT;
		this.sizeRB = src.sizeRB;
		this.isHorizontalLoop = src.isHorizontalLoop;
		this.isVerticalLoop = src.isVerticalLoop;
	}

	// Use this for initialization
	protected override void OnAwake ()
	{
		base.OnAwake();

		// force call OnValidate() function.
		CreateMesh();
		// Zeroing sizePrev makes the first UpdateMesh see a size change, rebuild, and record the
		// real size.
		sizePrev = Vector2.zero;
	}
	
	// Update is called once per frame
	protected override void OnUpdate ()
	{
		base.OnUpdate();

		UpdateMesh();
	}

	protected override void		OnDestroyCalled()
	{
		if (null != m_cMeshFilter) {
			// Detach the mesh before destroying it so the filter is not left pointing at a
			// destroyed object.
			m_cMeshFilter.sharedMesh = null;
		}
		if (null != m_cMesh) {
			GameObject.DestroyImmediate(m_cMesh);
			m_cMesh = null;
		}
		base.OnDestroyCalled();
	}

	void OnValidate()
	{
		CreateMesh();
	}

	public void		UpdateMesh()
	{
		// size change
		if (sizePrev.x != size.x || sizePrev.y != size.y) {
			// CreateMesh also sets the property block, which is why the visible-only push sits in
			// the else branch.
			CreateMesh();
			sizePrev = size;
		}
		// OnWillRenderObject() is deprecated in Unity5.6.0
		else if (this.GetComponent<Renderer>().isVisible) {
			// setup material property block
			mpb.Clear();
			// Re-sent each frame while visible, so color changes take effect without a rebuild;
			// this uses mpb prepared by CreateMesh.
			mpb.SetTexture("_MainTex", sprite.texture);
			mpb.SetColor(mpb_colorID, color);
			mpb.SetVector("_UV1", mpb_uv1);
			mpb.SetVector("_UV2", mpb_uv2);
			mpb.SetVector("_UV3", mpb_uv3);
			this.GetComponent<Renderer>().SetPropertyBlock(mpb);
		}

		if (null != headerSprite) {
			if (null == header) {
				// The header child is created once and reused on later calls.
				header = gameObject.CreateChildObject("header");
				headerSr = header.AddComponent<SpriteRenderer>();
			}
			headerSr.sprite = headerSprite;
			header.SetLayerChildAll(this.gameObject);
			if (null != headerMat) {
				headerSr.sharedMaterial = headerMat;
			}
			// 0.1 m above the top edge and slightly in front; for size.y = 2 the header sits at y
			// = 1.1.
			header.transform.localPosition = new Vector3(0.0f, size.y/2.0f+0.1f, -0.1f);
		}


	}

	private void	SetVertex()
	{
		float[]		sx = new float[4];
		float[]		sy = new float[4];
		float		zoomWidth = 1.0f, zoomHeight = 1.0f;

		// If both borders together are wider than the window, shrink them proportionally; e.g.
		// 16+16 px = 0.32 m with size.x = 0.16 gives zoomWidth 0.5, so each border is 0.08 m and
		// the middle column has zero width.
		if (size.x < (sizeLT.x + sizeRB.x) * 0.01f) {
			zoomWidth = size.x / ((sizeLT.x + sizeRB.x) * 0.01f);
		}
		if (size.y < (sizeLT.y + sizeRB.y) * 0.01f) {
			zoomHeight = size.y / ((sizeLT.y + sizeRB.y) * 0.01f);
		}
		// sx[0..3] run left to right and sy[0..3] top to bottom, shifted by posOffset.
		sx[0] = -size.x * 0.5f + posOffset.x;
		sx[3] =  size.x * 0.5f + posOffset.x;
		sx[1] = sx[0] + sizeLT.x * 0.01f * zoomWidth;
		sx[2] = sx[3] - sizeRB.x * 0.01f * zoomWidth;

		sy[0] =  size.y * 0.5f + posOffset.y;
		sy[3] = -size.y * 0.5f + posOffset.y;
		sy[1] = sy[0] - sizeLT.y * 0.01f * zoomHeight;
		sy[2] = sy[3] + sizeRB.y * 0.01f * zoomHeight;


		int x = 0, y;
		int offsetIndex = 0;
		int offsetCoord = 0;
		for (y = 0; y < 3; ++y) 
		{
			// Quad-local UVs span 0.001..0.999 rather than 0..1.
			float		uvOffsetY = 0.999f;		// make small value from ( 1.0f = offset + size )
			if (y == 1 && isVerticalLoop) {
				float	totalHeight = sprite.textureRect.height - sizeLT.y - sizeRB.y;
				// Clamp to one pixel so a sprite fully covered by its borders does not give a zero
				// or negative divisor.
				if (totalHeight < 1.0f) totalHeight = 1.0f;
				// Repeat count = middle cell height / middle source height; e.g. rect height 64
				// with borders 16+16 leaves 0.32 m, so a 0.96 m middle row gives 3.0.
				uvOffsetY = (sy[y] - sy[y+1]) / (totalHeight*0.01f);
			}
			for (x = 0; x < 3; ++x) 
			{
				// vertex color
				var uCol = new Color((x*0.2f)+0.1f, (y*0.2f)+0.1f, 0.0f, 0.0f);

				// Two triangles per cell over vertices top-left, top-right, bottom-right,
				// bottom-left: 0-1-3 and 1-2-3.
				m_nTriangles[offsetIndex++] = offsetCoord + 0;
				m_nTriangles[offsetIndex++] = offsetCoord + 1;
				m_nTriangles[offsetIndex++] = offsetCoord + 3;
				m_nTriangles[offsetIndex++] = offsetCoord + 1;
				m_nTriangles[offsetIndex++] = offsetCoord + 2;
				m_nTriangles[offsetIndex++] = offsetCoord + 3;

				float		uvOffsetX = 0.999f;		// make small value from ( 1.0f = offset + size )
				if (x == 1 && isHorizontalLoop) {
					float	totalWidth = sprite.textureRect.width - sizeLT.x - sizeRB.x;
					if (totalWidth < 1.0f) totalWidth = 1.0f;
					uvOffsetX = (sx[x+1] - sx[x]) / (totalWidth*0.01f);
				}

				// Four vertices per cell; the running offsetCoord fills 36 vertices and
				// offsetIndex fills 54 indices across the 9 cells.
				m_cVertex[offsetCoord    ] = new Vector3(sx[x    ], sy[y    ], 0.0f);
				m_cUVs[offsetCoord       ] = new Vector2(0.001f, uvOffsetY);
				m_cColors[offsetCoord++] = uCol;

				m_cVertex[offsetCoord    ] = new Vector3(sx[x + 1], sy[y    ], 0.0f);
				m_cUVs[offsetCoord       ] = new Vector2(uvOffsetX, uvOffsetY);
				m_cColors[offsetCoord++] = uCol;

				m_cVertex[offsetCoord    ] = new Vector3(sx[x + 1], sy[y + 1], 0.0f);
				m_cUVs[offsetCoord       ] = new Vector2(uvOffsetX, 0.001f);
				m_cColors[offsetCoord++] = uCol;

				m_cVertex[offsetCoord    ] = new Vector3(sx[x    ], sy[y + 1], 0.0f);
				m_cUVs[offsetCoord       ] = new Vector2(0.001f, 0.001f);
				m_cColors[offsetCoord++] = uCol;
			}
		}
	}

	/// <summary>
	/// Arrays are reallocated on every call; with no sprite the mesh is removed and the property
	/// block is left unchanged.
	/// </summary>
	public void		CreateMesh()
	{
		m_cVertex = new Vector3[4 * 9];
		m_cUVs = new Vector2[4 * 9];
		m_cColors = new Color[4 * 9];
		m_nTriangles = new int[6 * 9];

		m_cMeshFilter = GetComponent<MeshFilter>();

		if (null == sprite) {
			m_cMeshFilter.sharedMesh = null;
			return;
		}

		SetVertex();

		// Reuses one Mesh object across rebuilds so OnDestroyCalled can destroy it; Clear drops
		// the old data first.
		if ( null == m_cMesh ) {
			m_cMesh = new Mesh();

		} else {
			m_cMesh.Clear();
		}
		m_cMesh.vertices = m_cVertex;
		m_cMesh.uv = m_cUVs;
		m_cMesh.colors = m_cColors;
		m_cMesh.SetTriangles(m_nTriangles, 0);
		m_cMesh.RecalculateBounds();
		m_cMeshFilter.sharedMesh = m_cMesh;
		m_cMeshFilter.sharedMesh.name = "Window";

		float[]		tu = new float[4];
		float[]		tv = new float[4];
		// Factors convert texture pixels into normalized UV coordinates.
		var			factor_tw = 1.0f / sprite.texture.width;
		var			factor_th = 1.0f / sprite.texture.height;

		// tu[0..3] are the slice edges left to right; e.g. rect x 0..64 in a 128-wide texture with
		// sizeLT.x = 16 and sizeRB.x = 16 gives 0, 0.125, 0.375, 0.5.
		tu[0] = sprite.textureRect.xMin * factor_tw;
		tu[1] = (sprite.textureRect.xMin + sizeLT.x) * factor_tw;
		tu[2] = (sprite.textureRect.xMax - sizeRB.x) * factor_tw;
		tu[3] = sprite.textureRect.xMax * factor_tw;

		// tv[0..3] run from the top edge (yMax) down to the bottom, matching sy's order.
		tv[0] = sprite.textureRect.yMax * factor_th;
		tv[1] = (sprite.textureRect.yMax - sizeLT.y) * factor_th;
		tv[2] = (sprite.textureRect.yMin + sizeRB.y) * factor_th;
		tv[3] = sprite.textureRect.yMin * factor_th;

		if (null == mpb) {
			mpb = new MaterialPropertyBlock();
		} else {
			mpb.Clear();
		}

		// Packed as start and extent pairs: uv1 holds the left and middle columns, uv2 the right
		// column and the top row, uv3 the middle and bottom rows.
		mpb_uv1 = new Vector4(tu[0], tu[1] - tu[0],	tu[1], tu[2] - tu[1]);
		mpb_uv2 = new Vector4(tu[2], tu[3] - tu[2],	tv[1], tv[0] - tv[1]);
		mpb_uv3 = new Vector4(tv[2], tv[1] - tv[2],	tv[3], tv[2] - tv[3]);

		mpb_colorID = Shader.PropertyToID("_Color");
		mpb.SetTexture("_MainTex", sprite.texture);
		mpb.SetColor(mpb_colorID, color);
		mpb.SetVector("_UV1", mpb_uv1);
		mpb.SetVector("_UV2", mpb_uv2);
		mpb.SetVector("_UV3", mpb_uv3);
		this.GetComponent<Renderer>().SetPropertyBlock(mpb);
	}
}
