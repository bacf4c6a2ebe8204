/*
 * Abstract base for single-material screen effects. The constructor stores the number of buffers
 * and calls the subclass's InitMaterial. Render advances the front buffer index, asks
 * SetupMaterial for a material and, if one is returned, calls RenderInside, which by default draws
 * one textured quad through that material into the front render texture; otherwise the source
 * comes back unchanged. Render textures are created lazily, on first read of m_cRenderTexture, and
 * only once CationGameController exists. Release frees them and then the materials. The shared
 * helpers draw immediate-mode GL quads in orthographic 0..1 space, and SetColorConvMatrix sets
 * RGB/YCbCr matrices on a material.
 */
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// ポストエフェクト基底。
/// </summary>
public abstract class PostEffect_Base
{

	//===========================================================================
	// 変数
	public bool m_isCreateRenderTexture = true;
	/// <summary>
	/// レンダリングテクスチャ.
	/// </summary>
	protected RenderTexture m_cRenderTexture
	{
		// Reading the property triggers creation, so the first access may allocate; it yields null
		// while the buffers cannot be created yet.
		get
		{
			this.InitRenderTexture();
			return m_cRenderTextureBuf != null ? m_cRenderTextureBuf[m_nFrontBufferIndex] : null;
		}
		set
		{
			// Wraps a supplied texture as the single buffer, and turning creation off keeps
			// InitRenderTexture from replacing it.
			m_cRenderTextureBuf = new RenderTexture[1];
			m_cRenderTextureBuf[0] = value;
			m_isCreateRenderTexture = false;
		}
	}

	/// <summary>
	/// いわゆるダブルバッファにで使用するやつ.
	/// </summary>
	protected int nFrontBufferIndex { get { return m_nFrontBufferIndex; } }
	/// <summary>
	/// Index nIndex + 1 steps past the front, wrapping around; with 3 buffers and front 2,
	/// nBackBufferIndex(0) = (2 + 0 + 1) % 3 = 0.
	/// </summary>
	protected int nBackBufferIndex(int nIndex = 0) { return (m_nFrontBufferIndex + nIndex + 1) % m_nBufferNum; }

	/// <summary>
	/// レンダリングカメラ.
	/// UVスクロール等をしない場合はnull
	/// </summary>
	public CameraBase m_camWindowedEffect;


	/// <summary>
	/// レンダリングテクスチャ-
	/// </summary>
	private RenderTexture[] m_cRenderTextureBuf;
	/// <summary>
	/// m_nBufferNum is the count of ring buffers; m_nFrontBufferIndex is the current slot, moved
	/// forward by each Render.
	/// </summary>
	private int m_nBufferNum = 1;
	private int m_nFrontBufferIndex;



	//===========================================================================
	// 関数
	#region 外部制御

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public PostEffect_Base(int nBufferNum = 1)
	{
		// InitMaterial runs inside the base constructor, after the subclass field initializers but
		// before the subclass constructor body, so it cannot rely on anything set in that body.
		this.m_nBufferNum = nBufferNum;
		// マテリアルを作る
		this.InitMaterial();
	}

	/// <summary>
	/// リターゲットのセットアップ
	/// </summary>
	public virtual RenderTexture SetupTargetTexture(RenderTexture targetTexture)
	{
		// Default pass-through; overrides may return a different target.
		return targetTexture;
	}

	/// <summary>
	//レンダリング
	/// </summary>
	public RenderTexture Render(RenderTexture srcTexture)
	{
		// A null source skips all work and returns null.
		if (srcTexture != null)
		{
			// バッファ更新
			this.UpdateBufferIndex();
			// マテリアルをセットアップする
			Material mat = this.SetupMaterial(srcTexture);
			// A null material from SetupMaterial means nothing is drawn this time, and the source
			// is returned as the output.
			if (mat != null)
			{
				// タイプ別の処理を呼ぶ
				return this.RenderInside(srcTexture, mat);
			}
		}
		return srcTexture;
	}
	#endregion

	#region 各エフェクト毎の制御
	/// <summary>
	/// 初期化処理
	/// </summary>
	protected abstract void InitMaterial();

	/// <summary>
	/// 終了処理
	/// </summary>
	protected abstract void ReleaseMaterial();

	/// <summary>
	/// マテリアルのセットアップ
	/// </summary>
	public abstract Material SetupMaterial(RenderTexture srcTexture);

	/// <summary>
	/// レンダリング
	/// </summary>
	protected virtual RenderTexture RenderInside(RenderTexture srcTexture, Material mat)
	{
		// 1パス
		this.RenderPostEffect(srcTexture, this.m_cRenderTexture, mat);
		// The returned texture is the front buffer chosen by UpdateBufferIndex at the start of
		// Render.
		return this.m_cRenderTexture;
	}

	#endregion


	#region        内部関数

	/// <summary>
	/// 通常マテリアル生成
	/// </summary>
	/// <param name="shaderName"></param>
	/// <returns></returns>
	protected Material CreateNormalMaterial(string shaderName)
	{
		// Shaders are loaded by name from Resources under Shader/PostEffect/.
		Material mat = new Material(Resources.Load("Shader/PostEffect/" + shaderName) as Shader);
		return mat;
	}

	/// <summary>
	/// マテリアルを削除する
	/// </summary>
	protected void DestroyMaterial(Material mat)
	{
		if (mat != null)
		{
			// Assigning null to the parameter does not reach the caller's field, so callers clear
			// their own field afterward, as the subclasses do.
			GameObject.DestroyImmediate(mat);
			mat = null;
		}
	}

	/// <summary>
	/// レンダリングテクスチャ生成
	/// </summary>
	protected void InitRenderTexture()
	{
		// If the controller does not exist yet, the flag stays set and creation is tried again on
		// the next read of m_cRenderTexture.
		if (this.m_isCreateRenderTexture && CationGameController.Instance != null)
		{
			// 初期化
			this.m_cRenderTextureBuf = new RenderTexture[m_nBufferNum];
			for (int i = 0; i < m_nBufferNum; i++)
			{
				this.m_cRenderTextureBuf[i] = this.CreateRenderTexture();
			}
			this.m_isCreateRenderTexture = false;

		}
	}

	/// <summary>
	/// 解放
	/// </summary>
	public virtual void Release()
	{
		// レンダリングテクスチャを解放する
		if (this.m_cRenderTextureBuf != null)
		{
			// Each slot is released and cleared, so calling Release twice does not free a texture
			// twice.
			for (int i = 0; i < m_nBufferNum; i++)
			{
				if (m_cRenderTextureBuf[i] != null)
				{
					this.ReleaseRenderTexture(m_cRenderTextureBuf[i]);
					this.m_cRenderTextureBuf[i] = null;
				}
			}
		}
		// Materials are released after the textures, through the subclass override.
		this.ReleaseMaterial();
	}

	/// <summary>
	/// レンダリングテクスチャの生成
	/// </summary>
	protected virtual RenderTexture CreateRenderTexture()
	{
		if (CationGameController.Instance != null)
		{
			// The base always asks for argument 1, while PostEffect_Bokashi passes its m_nDiv for
			// its own intermediate texture.
			return CationGameController.Instance.CreateRenderTexture(1);
		}
		return null;
	}

	/// <summary>
	///レンダリングテクスチャ　解放
	/// </summary>
	protected virtual void ReleaseRenderTexture(RenderTexture tex)
	{
		if (tex != null)
		{
			tex.Release();
		}
	}

	/// <summary>
	/// カラー変換行列のセット
	/// </summary>
	protected void SetColorConvMatrix(Material mat)
	{
		// RGB変換行列
		Matrix4x4 matrix = new Matrix4x4();
		// Full-range BT.601 RGB to YCbCr; Cb and Cr come out centered on zero with no 0.5 bias,
		// and the fourth row passes w through.
		matrix.SetRow(0, new Vector4(0.299f, 0.587f, 0.114f, 0.0f));
		matrix.SetRow(1, new Vector4(-0.168736f, -0.331264f, 0.500f, 0.0f));
		matrix.SetRow(2, new Vector4(0.500f, -0.418688f, -0.081312f, 0.0f));
		matrix.SetRow(3, new Vector4(0.0f, 0.0f, 0.0f, 1.0f));
		mat.SetMatrix("_mtxRGB2YCbCr", matrix);

		// YCbCr変換行列
		matrix = new Matrix4x4();
		// The matching YCbCr to RGB inverse, which also expects Cb and Cr centered on zero.
		matrix.SetRow(0, new Vector4(1.0f, 0.000f, 1.402f, 0.0f));
		matrix.SetRow(1, new Vector4(1.0f, -0.344136f, -0.714136f, 0.0f));
		matrix.SetRow(2, new Vector4(1.0f, 1.772f, 0.000f, 0.0f));
		matrix.SetRow(3, new Vector4(0.0f, 0.0f, 0.0f, 1.0f));
		mat.SetMatrix("_mtxYCbCr2RGB", matrix);
	}


	/// <summary>
	/// ブリット用メッシュ生成
	/// </summary>
	protected void CreateBlitMesh(Mesh mesh, RenderTexture src, RenderTexture dst, Rect rectBlit)
	{
		// Z：0.1以上でカメラレンジに収まる
		Vector3[] aVertex = new Vector3[4];
		Vector2[] aUv = new Vector2[4];
		int[] aIndex = new int[6];

		// カメラ上のrectを計算する
		Rect rectUV = CameraMain.GetCameraRect(rectBlit, src);
		Rect rectVertex = CameraMain.GetCameraRect(rectBlit, dst);

		// The quad is 9.6 units tall and scaled to the screen's aspect ratio; at 1920×1080, wx ≈
		// 17.07, so a full rect spans about -8.53..8.53 in x and -4.8..4.8 in y.
		float wx = 9.6f * Screen.width / Screen.height;
		float wy = 9.6f;

		aVertex[0] = new Vector3((rectVertex.xMin - 0.5f) * wx, (rectVertex.yMin - 0.5f) * wy, 0.1f);
		aVertex[1] = new Vector3((rectVertex.xMax - 0.5f) * wx, (rectVertex.yMin - 0.5f) * wy, 0.1f);
		aVertex[2] = new Vector3((rectVertex.xMax - 0.5f) * wx, (rectVertex.yMax - 0.5f) * wy, 0.1f);
		aVertex[3] = new Vector3((rectVertex.xMin - 0.5f) * wx, (rectVertex.yMax - 0.5f) * wy, 0.1f);

		aUv[0] = new Vector2(rectUV.xMin, rectUV.yMin);
		aUv[1] = new Vector2(rectUV.xMax, rectUV.yMin);
		aUv[2] = new Vector2(rectUV.xMax, rectUV.yMax);
		aUv[3] = new Vector2(rectUV.xMin, rectUV.yMax);

		// Two triangles, 0-1-3 and 1-2-3, cover the quad made from the four corners listed above.
		aIndex[0] = 0;
		aIndex[1] = 1;
		aIndex[2] = 3;
		aIndex[3] = 1;
		aIndex[4] = 2;
		aIndex[5] = 3;

		// Clearing first avoids a mismatch between the new vertex array and any old triangle
		// indices while the arrays are being replaced.
		mesh.Clear();
		mesh.vertices = aVertex;
		mesh.uv = aUv;
		mesh.SetTriangles(aIndex, 0);
	}


	/// <summary>
	/// テクスチャをブリット転送する。
	/// </summary>
	protected void BlitTexture(RenderTexture src, RenderTexture dst)
	{
		// Copies the whole rect.
		BlitTexture(src, dst, new Rect(0.0f, 0.0f, 1.0f, 1.0f));
	}

	/// <summary>
	/// テクスチャをブリット転送する。
	/// </summary>
	protected void BlitTexture(RenderTexture src, RenderTexture dst, Rect rectBlit)
	{
		// カメラ上のrectを計算する
		Rect rect = CameraMain.GetCameraRect(rectBlit, src);

		// The destination stays the active render target after this method returns.
		RenderTexture.active = dst;

		// Unlike the uvOffset overload, this version clears the target to black before drawing.
		GL.Clear(true, true, Color.black);
		GL.PushMatrix();
		GL.LoadOrtho(); // Note: z value of vertices don't make a difference because we are using ortho projection

		// テクスチャをブリット転送
		CameraMain.Instance.matrialBitBlit.mainTexture = src;
		CameraMain.Instance.matrialBitBlit.SetPass(0);
		GL.Begin(GL.QUADS);
		GL.TexCoord2(rect.xMin, rect.yMin);
		GL.Vertex3(rect.xMin, rect.yMin, 0.1f);
		GL.TexCoord2(rect.xMax, rect.yMin);
		GL.Vertex3(rect.xMax, rect.yMin, 0.1f);
		GL.TexCoord2(rect.xMax, rect.yMax);
		GL.Vertex3(rect.xMax, rect.yMax, 0.1f);
		GL.TexCoord2(rect.xMin, rect.yMax);
		GL.Vertex3(rect.xMin, rect.yMax, 0.1f);
		GL.End();

		GL.PopMatrix();
	}

	/// <summary>
	/// テクスチャをブリット転送する。
	/// </summary>
	protected void BlitTexture(RenderTexture src, RenderTexture dst, Rect rectBlit, Vector2 uvOffset)
	{
		// カメラ上のrectを計算する
		Rect rect = CameraMain.GetCameraRect(rectBlit, src);

		// No clear here, so the quad is drawn over whatever the destination already holds.
		RenderTexture.active = dst;

		GL.PushMatrix();
		GL.LoadOrtho(); // Note: z value of vertices don't make a difference because we are using ortho projection

		// テクスチャをブリット転送
		CameraMain.Instance.matrialBitBlit.mainTexture = src;
		CameraMain.Instance.matrialBitBlit.SetPass(0);
		GL.Begin(GL.QUADS);
		// Only the texture coordinates shift; the vertices keep covering the same rect.
		GL.TexCoord2(rect.xMin + uvOffset.x, rect.yMin + uvOffset.y);
		GL.Vertex3(rect.xMin, rect.yMin, 0.1f);
		GL.TexCoord2(rect.xMax + uvOffset.x, rect.yMin + uvOffset.y);
		GL.Vertex3(rect.xMax, rect.yMin, 0.1f);
		GL.TexCoord2(rect.xMax + uvOffset.x, rect.yMax + uvOffset.y);
		GL.Vertex3(rect.xMax, rect.yMax, 0.1f);
		GL.TexCoord2(rect.xMin + uvOffset.x, rect.yMax + uvOffset.y);
		GL.Vertex3(rect.xMin, rect.yMax, 0.1f);
		GL.End();

		GL.PopMatrix();
	}

	/// <summary>
	/// レンダリングポストエフェクト
	/// </summary>
	protected void RenderPostEffect(RenderTexture src, RenderTexture dst, Material mat, bool isClear = true)
	{
		// カメラ上のrectを計算する
		Rect rect;
		// A windowed camera limits the quad to that camera's display rect; otherwise the whole
		// 0..1 area is used.
		if (m_camWindowedEffect != null)
		{
			rect = CameraMain.GetCameraRect(m_camWindowedEffect.GetDispRect(), src);
		}
		else
		{
			rect = CameraMain.GetCameraRect(new Rect(0.0f, 0.0f, 1.0f, 1.0f), src);
		}

		RenderTexture.active = dst;

		// PostEffect_Bokashi passes false so that its copied source stays underneath the drawn
		// quad.
		if (isClear)
		{
			GL.Clear(true, true, Color.black);
		}

		GL.PushMatrix();
		GL.LoadOrtho(); // Note: z value of vertices don't make a difference because we are using ortho projection
		// The material pass has to be set before GL.Begin so that the quad is drawn with this
		// shader.
		mat.SetPass(0);
		GL.Begin(GL.QUADS);
		GL.TexCoord2(rect.xMin, rect.yMin);
		GL.Vertex3(rect.xMin, rect.yMin, 0.1f);
		GL.TexCoord2(rect.xMax, rect.yMin);
		GL.Vertex3(rect.xMax, rect.yMin, 0.1f);
		GL.TexCoord2(rect.xMax, rect.yMax);
		GL.Vertex3(rect.xMax, rect.yMax, 0.1f);
		GL.TexCoord2(rect.xMin, rect.yMax);
		GL.Vertex3(rect.xMin, rect.yMax, 0.1f);
		GL.End();

		GL.PopMatrix();

	}

	private void UpdateBufferIndex()
	{
		// バッファ更新
		this.m_nFrontBufferIndex++;
		// Wraps the front index back to 0; with a single buffer it always stays 0.
		if (m_nFrontBufferIndex >= m_nBufferNum)
		{
			m_nFrontBufferIndex = 0;
		}
	}

	#endregion
}
