/*
 * On a button push, makes a RectTransform do one jump back to its current anchored position,
 * lasting half of jumpTime. Pushes are ignored until the jump ends.
 */
using DG.Tweening;
using UnityEngine;

public class JumpAnime : MonoBehaviour
{
	[SerializeField]
	private float jumpHeight = 50f;

	[SerializeField]
	private float jumpTime = 1f;

	private RectTransform _rect;
	private RectTransform rect
	{
		get
		{
			// Looks up the RectTransform on first use and caches it.
			return this._rect == null ? this._rect = this.GetComponent<RectTransform>() : this._rect;
		}
	}

	private bool isJumping = false;

	void Start()
	{

	}

	void Update()
	{

	}

	public void OnPushButton(string name)
	{
		// Cleared only by the tween's OnComplete.
		if (isJumping) { return; }
		isJumping = true;

		rect.DOJumpAnchorPos(rect.anchoredPosition, jumpHeight, 1, jumpTime / 2)
			.SetEase(Ease.Linear)
			.OnComplete(() => isJumping = false);
	}
}
