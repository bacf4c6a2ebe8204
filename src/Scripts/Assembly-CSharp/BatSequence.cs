/*
 * Bobs the object 0.1 units down and back up in 0.4-second halves, forever, after a random 0 to
 * 0.8 s delay so that copies drift out of step.
 */
using DG.Tweening;
using UnityEngine;

public class BatSequence : MonoBehaviour
{
	private void Start()
	{
		Transform transform = base.gameObject.transform;
		float y = transform.localPosition.y;
		Sequence sequence = DOTween.Sequence();
		sequence.SetDelay(UnityEngine.Random.Range(0f, 0.8f));
		sequence.Append(transform.DOLocalMoveY(y - 0.1f, 0.4f).SetEase(Ease.InQuad));
		sequence.Append(transform.DOLocalMoveY(y, 0.4f).SetEase(Ease.OutQuad));
		sequence.SetLoops(-1);
	}
}
