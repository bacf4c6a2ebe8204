/*
 * Sets up a camera that renders the map into a square power-of-two texture. On awake it reads the
 * world size of a child named Screen and picks the texture size from it. It letterboxes the camera
 * rect to that shape and then removes the Screen object. A texture is created only when none is
 * assigned, and only a created one is released on destroy.
 */
using UnityEngine;

//! 大きな地図の表示クラス.
public class LargeMap : ExMonoBehaviour
{
	public float wxSizeScreen
	{
		get;
		set;
	}
	public float wySizeScreen
	{
		get;
		set;
	}
	public RenderTexture renderTexture;
	private bool isAllocTexture = false;
	
	public int textureSizeRate = 1;

	protected override void OnAwake()
	{
		base.OnAwake();
		wxSizeScreen = 1.0f;
		wySizeScreen = 1.0f;
		
		GameObject screen = gameObject.FindFromNameInChild("Screen");
		var pow2Size = 256;
		if (screen != null)
		{
			wxSizeScreen = screen.transform.lossyScale.x;
			wySizeScreen = screen.transform.lossyScale.y;

			var wx = wxSizeScreen * 100f;
			var wy = wySizeScreen * 100f;
			if (wx > wy)
			{
				// Doubles from 256 until it covers 100 times the longer side. For a 6 by 3 screen,
				// 600 needs 1024, and the rect becomes y 0.25 with height 0.5.
				while (pow2Size < wx)
				{
					pow2Size = pow2Size << 1;
				}
				GetComponent<Camera>().rect = new Rect(0f, (1f - wy / wx) * 0.5f, 1f, wy / wx);
			}
			else
			{
				while (pow2Size < wy)
				{
					pow2Size = pow2Size << 1;
				}
				GetComponent<Camera>().rect = new Rect((1f - wx / wy) * 0.5f, 0f, wx / wy, 1f);
			}

			// Half the screen height, so the camera's vertical view matches the Screen object.
			GetComponent<Camera>().orthographicSize = screen.transform.lossyScale.y * 0.5f;

			Destroy(screen);
		}
		if (renderTexture == null)
		{
			// textureSizeRate divides the side, so 1024 with a rate of 2 gives 512; it must not be
			// zero.
			renderTexture = new RenderTexture(pow2Size / textureSizeRate, pow2Size / textureSizeRate, 0);
			renderTexture.useMipMap = false;
			renderTexture.autoGenerateMips = false;
			isAllocTexture = true;
		}
		// The aspect follows the letterboxed rect, not the square texture.
		GetComponent<Camera>().aspect = GetComponent<Camera>().rect.width / GetComponent<Camera>().rect.height;
		GetComponent<Camera>().targetTexture = renderTexture;
	}

	protected override void OnDestroyCalled()
	{
		// Only a texture made in OnAwake is released and destroyed; an assigned one is left alone.
		if (isAllocTexture)
		{
			if (renderTexture != null)
			{
				renderTexture.Release();
			}
			DestroyImmediate(renderTexture);
		}
		renderTexture = null;
		base.OnDestroyCalled();
	}

	public Rect GetRect()
	{
		return GetComponent<Camera>().rect;
	}
}
