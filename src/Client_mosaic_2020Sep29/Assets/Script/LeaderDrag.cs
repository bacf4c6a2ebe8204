/*
 * Lets a deck leader icon be dragged across the root canvas and then eased back. Beginning a drag
 * records the resting position and parent, unless a snapback is still running, and moves the icon
 * under the root. Ending it restores the parent, starts the snapback and passes the drop position
 * to the current deck's SetLeader.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class LeaderDrag : MonoBehaviour, IDragHandler, IInitializePotentialDragHandler, IBeginDragHandler, IEndDragHandler {
	private Vector3 startPos;

	private Vector3 originalPos;
	private Transform originalParent;
	private bool snapback;

	private void Update()
	{
		if(snapback)
		{
			// Each frame closes 1 - 0.01^(3·dt) of the gap, so the ease does not depend on frame
			// rate: at dt = 1/60 that is about 21% per frame, and 99% of the gap is closed within
			// a third of a second. The icon snaps into place once within one unit.
			transform.localPosition +=
				(originalPos - transform.localPosition)
				* (1f - Mathf.Pow(0.01f, 3f * GameMath.DeltaTime()));

			if(Vector3.SqrMagnitude(transform.localPosition - originalPos) <= 1f)
			{
				transform.localPosition = originalPos;
				snapback = false;
			}
		}
	}

	public void SetOriginalPosition(Vector3 newPos)
	{
		originalPos = newPos;
		snapback = true;
	}

	public void OnInitializePotentialDrag(PointerEventData eventData){
		Vector3 mousePos;
		RectTransformUtility.ScreenPointToWorldPointInRectangle( transform.root as RectTransform, eventData.position, eventData.pressEventCamera, out mousePos);
		// Keeps the pointer's offset from the object so the icon does not jump to the cursor.
		this.startPos = transform.position - mousePos;
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		// During a snapback the old resting target is kept rather than the position partway along.
		if(!snapback)
		{
			originalPos = transform.localPosition;
			originalParent = transform.parent;
		}

		snapback = false;
		transform.SetParent(transform.root);
	}

	public void OnDrag(PointerEventData eventData){
		Vector3 mousePosition;
		if(RectTransformUtility.ScreenPointToWorldPointInRectangle(transform.root as RectTransform, eventData.position, eventData.pressEventCamera, out mousePosition)){
			transform.position = mousePosition + this.startPos;
		}
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		snapback = true;
		transform.SetParent(originalParent);
		ManageDeck.Instance().deckList.deckList[ManageDeck.CURRENT_DECK].SetLeader(transform.position);
	}
}
