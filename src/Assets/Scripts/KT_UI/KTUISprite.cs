/*
 * Builds a one-quad mesh for the assigned Sprite and draws it through this object's MeshFilter and
 * Renderer, passing texture and tint in a MaterialPropertyBlock rather than editing the material.
 * Update rebuilds the mesh only when the sprite field has changed since the last rebuild, and
 * pushes renderer state only when the colour or texture differs from the last push. OnValidate
 * does both unconditionally when the component is edited in the editor.
 */
using UnityEngine;

public class KTUISprite : MonoBehaviour {

	public Sprite sprite;

	public Color color = Color.white;
	
	private MeshFilter m_cMeshFilter;
	private Sprite m_cSprite;
	private Texture2D m_cTexture;
	
	private Vector3[] m_cVertex;
	private Vector2[] m_cUVs;
	private Color[] m_cColors;
	private int[] m_nTriangles;

	private Mesh m_cMesh;
	
	private Color m_cColor = Color.white;
	
	private MaterialPropertyBlock mpb;
	
	
	/// <summary>
	/// m_cSprite is only updated here, so a sprite swapped at runtime triggers exactly one mesh
	/// rebuild.
	/// </summary>
	void Update()
	{
		if (m_cSprite != sprite)
		{
			UpdateMesh();
			m_cSprite = sprite;
		}
		
		UpdateRendererState();
	}
	
	/// <summary>
	/// Detaches the generated mesh from the filter before destroying it, then clears the reference
	/// so a later UpdateMesh allocates a fresh Mesh.
	/// </summary>
	void OnDestroyCalled()
	{
		// cleanup
		if (m_cMeshFilter != null)
		{
			m_cMeshFilter.sharedMesh = null;
		}
		
		// destroy
		if (m_cMesh != null)
		{
			DestroyImmediate(m_cMesh);
			m_cMesh = null;
		}
	}
	
	
	/// <summary>
	/// Editor changes can alter the sprite without Update noticing, so the mesh is rebuilt and
	/// state pushed straight away here.
	/// </summary>
	void OnValidate()
	{		
		UpdateMesh();

		UpdateRendererState();
	}
	
	void UpdateRendererState()
	{
		if (sprite != null)
		{
			// m_cTexture starts null, so the first call with any sprite always pushes a block;
			// after that a push happens only on a colour or texture change.
			if (m_cColor != color || m_cTexture != sprite.texture)
			{
                if (mpb == null)  
                {
                    mpb = new MaterialPropertyBlock();
                }
                else
                {
                    mpb.Clear();
                }

                mpb.SetTexture("_MainTex", sprite.texture);
                mpb.SetColor("_Color", color);
				
				GetComponent<Renderer>().SetPropertyBlock(mpb);

				m_cColor = ((Color)color).Duplicate();
				m_cTexture = sprite.texture;
			}
		}
	}
	
	/// <summary>
	/// Reuses the vertex, UV and colour arrays between calls; vertex colours are fixed at white,
	/// since tint comes from the property block.
	/// </summary>
	void UpdateMesh()
	{
		// alloc
		if (m_cVertex == null)
		{
			m_cVertex = new Vector3[4];
		}
		
		if (m_cUVs == null)
		{
			m_cUVs = new Vector2[4];
		}
		
		if (m_cColors == null)
		{
			m_cColors = new Color[4];

			for (int i = 0; i < 4; ++i)
			{
				m_cColors[i] = Color.white;
			}
		}
		
		
		// キャッシュ
		if (m_cMeshFilter == null)
		{
			m_cMeshFilter = GetComponent<MeshFilter>();
		}
		

		// null
		if (sprite == null)
		{
			// With no sprite the filter is emptied and the cached Mesh is kept for reuse.
			m_cMeshFilter.sharedMesh = null;
			return;
		}
		
		
		// キャッシュ
		Rect _tRect = sprite.textureRect;
		
		// 原点
		Vector2 _tPivot = new Vector2(0.5f, 0.5f);
		
		
		// ピクセルパーフェクトで設定
		float _fSizeW = _tRect.width * 0.01f;
		// Size in units is pixels * 0.01, so a 64x32 px rect makes a 0.64 x 0.32 quad centred on
		// the pivot, from (-0.32, 0.16) to (0.32, -0.16).
		float _fSizeH = _tRect.height * 0.01f;
		
		
		//  テクスチャサイズ取得
		float _fTexelW = 1.0f / sprite.texture.width;
		// Texel sizes turn the pixel rect into 0..1 UVs; for example, xMin 64 on a 256-wide
		// texture gives u = 0.25.
		float _fTexelH = 1.0f / sprite.texture.height;
		
		
		// 頂点設置
		int _nCnt = 0;
		// Vertex order is top-left, top-right, bottom-right, bottom-left, and the UVs below follow
		// the same order.
		m_cVertex[_nCnt++] = new Vector3(_fSizeW * -_tPivot.x, _fSizeH * (1.0f - _tPivot.y), 0.0f);
		m_cVertex[_nCnt++] = new Vector3(_fSizeW * (1.0f - _tPivot.x), _fSizeH * (1.0f - _tPivot.y), 0.0f);
		m_cVertex[_nCnt++] = new Vector3(_fSizeW * (1.0f - _tPivot.x), _fSizeH * -_tPivot.y, 0.0f);
		m_cVertex[_nCnt++] = new Vector3(_fSizeW * -_tPivot.x, _fSizeH * -_tPivot.y, 0.0f);

		
		// UV設置
		_nCnt = 0;
		m_cUVs[_nCnt++] = new Vector2(_tRect.xMin * _fTexelW, _tRect.yMax * _fTexelH);
		m_cUVs[_nCnt++] = new Vector2(_tRect.xMax * _fTexelW, _tRect.yMax * _fTexelH);
		m_cUVs[_nCnt++] = new Vector2(_tRect.xMax * _fTexelW, _tRect.yMin * _fTexelH);
		m_cUVs[_nCnt++] = new Vector2(_tRect.xMin * _fTexelW, _tRect.yMin * _fTexelH);
		
		
		// 頂点の形
		_nCnt = 0;
		// Two triangles (0,3,1) and (1,3,2) share the diagonal 1-3 and together cover the quad.
		m_nTriangles = new int[6];
		m_nTriangles[_nCnt++] = 0;
		m_nTriangles[_nCnt++] = 3;
		m_nTriangles[_nCnt++] = 1;
		m_nTriangles[_nCnt++] = 1;
		m_nTriangles[_nCnt++] = 3;
		m_nTriangles[_nCnt++] = 2;
		
		
		// alloc
		if (m_cMesh == null)
		{
			m_cMesh = new Mesh();
		}
		else
		{
			m_cMesh.Clear();
		}
		
		
		// Meshに設定
		m_cMesh.vertices = m_cVertex;
		m_cMesh.uv = m_cUVs;
		m_cMesh.colors = m_cColors;
		m_cMesh.SetTriangles(m_nTriangles, 0);
		m_cMesh.RecalculateBounds();
		
		
		// MeshFilter に設定
		m_cMeshFilter.sharedMesh = m_cMesh;
		m_cMeshFilter.sharedMesh.name = "Sprite";
	}
}
