/*
 * Pushes color onto the GameObject at start and again on any frame it differs from the last
 * applied value; alpha at or below 0.001 disables the Renderer, when there is one.
 */
using UnityEngine;

// 一色で塗るフェード(派生先が毎フレーム color を決める)
public class KTUIFadeMesh : ExMonoBehaviour
{
	public Color color = new Color(0.0f, 0.0f, 0.0f, 0.5f);

	private Color colorNow = Color.clear;

	protected override void OnStart()
	{
		base.OnStart();
		UpdateColor();
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();

		if (colorNow != color)
		{
			UpdateColor();
		}
	}

	void UpdateColor()
	{
		colorNow = color;
		Renderer r = GetComponent<Renderer>();
		if (r != null)
		{
			r.enabled = color.a > 0.001f;
		}
		gameObject.SetObjectColor(color);
	}
}
