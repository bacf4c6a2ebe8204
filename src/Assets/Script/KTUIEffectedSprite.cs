/*
 * Draws a sprite as one quad mesh on its own MeshFilter and MeshRenderer, adding either component
 * if missing, so a custom material can be used. The quad is sized from the sprite's texture rect
 * at 100 pixels per meter around pivot. Its uv channel holds the sprite's region of the texture,
 * and uv2 runs 0..1 across the quad. The mesh is rebuilt every frame and on validate. The
 * renderer's property block is then filled with the texture plus whatever a subclass adds in
 * SetupMaterialPropertyBlock. InitMaterial is a subclass hook called once from Awake.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class KTUIEffectedSprite : ExMonoBehaviour {
	public Sprite		sprite;
	public Material		material;
	/// <summary>
	/// Pivot as a fraction of the quad; (0.5, 0.5) centers it on the transform.
	/// </summary>
	public Vector2   pivot = new Vector2(0.5f, 0.5f);

	protected	MeshFilter		m_cMeshFilter		= null;
	protected	MeshRenderer	m_cMeshRenderer		= null;
	protected	Vector3[]		m_cVertex			= null;
	protected	Vector2[]		m_cUVs				= null;
	/// <summary>
	/// Quad-local coordinates, 0..1 across the quad independent of the sprite's atlas region.
	/// </summary>
	protected	Vector2[]		m_cUV2s				= null;
	protected	Color[]			m_cColors			= null;
	protected	int[]			m_nTriangles		= null;
	protected	Mesh			m_cMesh				= null;

	private	MaterialPropertyBlock	m_mpb = null;

	// Use this for initialization
	override protected void		OnAwake ()
	{
		base.OnAwake();

		// The hook runs only when a material is assigned; the base version does nothing.
		if (material != null) {
			InitMaterial(material);
		}

		// force call OnValidate() function.
		CreateMesh();
	}
	
	// Update is called once per frame
	override protected void		OnUpdate ()
	{
		base.OnUpdate();

		// Mesh Update
		CreateMesh();

		// Renderer Update
		UpdateRendererState();
	}

	override protected void		OnDestroyCalled()
	{
		if (null != m_cMeshFilter) {
			m_cMeshFilter.sharedMesh = null;
		}
		if (null != m_cMesh) {
			DestroyImmediate(m_cMesh);
			m_cMesh = null;
		}
		base.OnDestroyCalled();
	}

	void		OnValidate()
	{
		CreateMesh();
		UpdateRendererState();
	}

	protected virtual void		InitMaterial(Material mat)
	{
	}

	/// <summary>
	/// Called after _MainTex is set, so a subclass can add properties or override it.
	/// </summary>
	protected virtual void		SetupMaterialPropertyBlock(MaterialPropertyBlock mpb)
	{
	}

	private void		UpdateRendererState()
	{
		// Without a sprite texture, the previously applied property block stays in place.
		if (sprite != null && sprite.texture != null) {
			if (null == m_mpb) {
				m_mpb = new MaterialPropertyBlock();
			} else {
				m_mpb.Clear();
			}
			m_mpb.SetTexture("_MainTex", sprite.texture);

			SetupMaterialPropertyBlock(m_mpb);

			GetComponent<Renderer>().SetPropertyBlock(m_mpb);
		}
	}

	protected	Rect	GetTextureRect()
	{
		if (sprite != null) {
			return sprite.textureRect;
		}
		// Zero rect when no sprite; CreateMesh already returns before using it in that case.
		return new Rect(0.0f, 0.0f, 0.0f, 0.0f);
	}

	private void		CreateMesh()
	{
		// 초기화
		if (null == m_cMeshFilter) {
			m_cMeshFilter = GetComponent<MeshFilter>();
			if (null == m_cMeshFilter) {
				m_cMeshFilter = gameObject.AddComponent<MeshFilter>();
			}
		}

		if (null == m_cMeshRenderer) {
			m_cMeshRenderer = GetComponent<MeshRenderer>();
			if (null == m_cMeshRenderer) {
				m_cMeshRenderer = gameObject.AddComponent<MeshRenderer>();
				m_cMeshRenderer.shadowCastingMode = ShadowCastingMode.Off;
				m_cMeshRenderer.receiveShadows = false;
			}
			// The material is applied only when the renderer is first looked up, so later changes
			// to the material field are not reapplied here.
			m_cMeshRenderer.sharedMaterial = this.material;
		}


		// Sprite 지정 안되면 메쉬 없앰
        if (sprite == null || sprite.texture == null) {
			// A missing sprite or texture hides the quad by removing its mesh.
			m_cMeshFilter.sharedMesh = null;
			return;
		}

		// Mesh Create
		// Vertex
		m_cVertex = new Vector3[4];
		m_cUVs    = new Vector2[4];
		m_cUV2s   = new Vector2[4];
		m_cColors    = new Color[4];
		for (var i = 0; i < 4; i++) {
			m_cColors[i] = Color.white;
		}
		Rect    tt      = GetTextureRect();
		int       nIndex  = 0;
		// Corners are bottom-left, bottom-right, top-right, top-left; e.g. a 64x32 px rect with
		// pivot (0.5, 0.5) spans x -0.32..0.32 and y -0.16..0.16.
		m_cVertex[nIndex++] = new Vector3(tt.width*0.01f*-pivot.x,	tt.height*0.01f*-pivot.y,	0.0f);	// 0
		m_cVertex[nIndex++] = new Vector3(tt.width*0.01f*(1.0f-pivot.x),	tt.height*0.01f*-pivot.y,	0.0f);	// 1
		m_cVertex[nIndex++] = new Vector3(tt.width*0.01f*(1.0f-pivot.x),	tt.height*0.01f*(1.0f-pivot.y),	0.0f);	// 2
		m_cVertex[nIndex++] = new Vector3(tt.width*0.01f*-pivot.x,	tt.height*0.01f*(1.0f-pivot.y),	0.0f);	// 3

		// UVs
		int     uvIndex = 0;
		var factor_tw = 1.0f / sprite.texture.width;
		var factor_th = 1.0f / sprite.texture.height;
		m_cUVs   [uvIndex++] = new Vector2(tt.xMin * factor_tw, tt.yMin * factor_th);
		m_cUVs   [uvIndex++] = new Vector2(tt.xMax * factor_tw, tt.yMin * factor_th);
		m_cUVs   [uvIndex++] = new Vector2(tt.xMax * factor_tw, tt.yMax * factor_th);
		m_cUVs   [uvIndex++] = new Vector2(tt.xMin * factor_tw, tt.yMax * factor_th);

		// UVs2
		int     uv2Index = 0;
		// uv2 corners follow the same vertex order as the positions.
		m_cUV2s   [uv2Index++] = new Vector2(0, 0);
		m_cUV2s   [uv2Index++] = new Vector2(1, 0);
		m_cUV2s   [uv2Index++] = new Vector2(1, 1);
		m_cUV2s   [uv2Index++] = new Vector2(0, 1);

		// Triangles
		int     ntIndex = 0;
		m_nTriangles = new int[6];
		// Two triangles, 0-3-1 and 1-3-2, covering the quad.
		m_nTriangles[ntIndex++] = 0;
		m_nTriangles[ntIndex++] = 3;
		m_nTriangles[ntIndex++] = 1;
		m_nTriangles[ntIndex++] = 1;
		m_nTriangles[ntIndex++] = 3;
		m_nTriangles[ntIndex++] = 2;


		// Detach the mesh before clearing and refilling it, then reattach it below.
		m_cMeshFilter.sharedMesh = null;
		if ( null == m_cMesh ) {
			m_cMesh = new Mesh();
		} else {
			m_cMesh.Clear();
		}
		m_cMesh.vertices = m_cVertex;
		m_cMesh.uv = m_cUVs;
		m_cMesh.uv2 = m_cUV2s;
		m_cMesh.colors = m_cColors;
		m_cMesh.SetTriangles(m_nTriangles, 0);
		m_cMesh.RecalculateBounds();
		m_cMeshFilter.sharedMesh = m_cMesh;
		m_cMeshFilter.sharedMesh.name = "Sprite";
	}
}
