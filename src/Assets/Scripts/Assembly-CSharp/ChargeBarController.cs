/*
 * Shows a charge total as one paw icon per full 100 points plus a bar for the remainder. The bar
 * tweens when charge grows through AddCharge and snaps otherwise.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ChargeBarController : MonoBehaviour
{
	private void Awake()
	{
		// The width is read before Clear shrinks the bar, so the laid-out width counts as full.
		this.fullWidth = this.chargeBar.rect.width;
		this.Clear();
	}

	public void Clear()
	{
		if (this.barTween != null && TweenExtensions.IsPlaying(this.barTween))
		{
			TweenExtensions.Kill(this.barTween, false);
		}
		this.chargeBar.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 1f);
		foreach (Image image in this.paws)
		{
			image.gameObject.SetActive(false);
		}
		this.chargePoint = 0;
	}

	public void AddCharge(int cp)
	{
		this.oldChargePoint = this.chargePoint;
		this.chargePoint += cp;
		this.SetCharge(this.chargePoint);
	}

	public void SetCharge(int cp)
	{
		for (int i = 0; i < 5; i++)
		{
			if (i < cp / 100)
			{
				this.paws[i].gameObject.SetActive(true);
			}
			else
			{
				this.paws[i].gameObject.SetActive(false);
			}
		}
		// The remainder becomes a fraction of the full width, plus one. For example, cp 250 lights
		// two paws and gives half width plus one.
		float newWidth = cp % 100 / 100f * this.fullWidth + 1f;
		if (this.chargePoint > this.oldChargePoint)
		{
			if (newWidth > this.chargeBar.sizeDelta.x)
			{
				this.barTween = this.chargeBar.DOSizeDelta(new Vector2(newWidth, this.chargeBar.sizeDelta.y), 0.3f, false);
			}
			else
			{
				// The new width is not larger, so the charge crossed a 100 boundary: fill to full,
				// reset to one wide, then grow to the new width.
				this.barTween = this.chargeBar.DOSizeDelta(new Vector2(this.fullWidth, this.chargeBar.sizeDelta.y), 0.15f, false).OnComplete(delegate
				{
					this.chargeBar.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 1f);
					this.barTween = this.chargeBar.DOSizeDelta(new Vector2(newWidth, this.chargeBar.sizeDelta.y), 0.15f, false);
				});
			}
		}
		else
		{
			this.chargeBar.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, cp % 100 / 100f * this.fullWidth + 1f);
		}
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	public Image[] paws;

	public RectTransform chargeBar;

	private float fullWidth;

	private int oldChargePoint;

	private int chargePoint;

	private Tweener barTween;
}
