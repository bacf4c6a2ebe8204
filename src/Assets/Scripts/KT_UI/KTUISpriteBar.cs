/*
 * Drives a horizontal bar by scaling the bar object's x to the current rate and tinting its
 * SpriteRenderer each frame. The sprite's pixel rect, captured in Awake, sets how far all children
 * shift for a given pivot.
 */
using UnityEngine;

public class KTUISpriteBar : KTUIBar {

	public Rect rectSpriteBar;

	public GameObject bar;
	SpriteRenderer barRenderer;			// スプライトスケール

	public float fPivotX { get; set; }			// 幅が変わったときにずれない原点
	public Color color = Color.white;
	
	void Awake()
	{
		if(bar != null)
		{
			barRenderer = (bar.GetComponent<Renderer>() as SpriteRenderer);
			
			if (barRenderer != null)
			{
				rectSpriteBar = new Rect(barRenderer.sprite.rect.xMin, barRenderer.sprite.rect.yMin,
				                         barRenderer.sprite.rect.width, barRenderer.sprite.rect.height);
			}
		}
	}

	void Update()
	{
		if (barRenderer != null)
		{
			barRenderer.color = color;
		}

		// bar is used here without a check, so it must be assigned even when it has no
		// SpriteRenderer.
		bar.transform.localScale = new Vector3(rate, 1, 1);

		foreach(Transform child in transform)
		{
			// Shifts every child by sprite width in units times fPivotX; for example, a 200 px
			// wide sprite with fPivotX 0.5 moves children to x = -1.0, while z is kept.
			child.localPosition = new Vector3(-rectSpriteBar.width * 0.01f * fPivotX, 0, child.localPosition.z);
		}
	}

	public void SetRate(float fRate)
	{
		rate = fRate;
	}

	protected override void OnChangeVisible()
	{
		GameObjectExtension.EnableRendererChildAll(gameObject, isVisible);
	}

}
