/*
 * Lets a card in a scrolling list be dragged out as a floating copy onto a deck slot, or passes
 * the gesture to the enclosing ScrollRect. Start caches the CardStill and parent ScrollRect that
 * every handler uses. The first movement's direction picks the mode. Mostly horizontal spawns a
 * copy under dragParent that follows the pointer; anything else is forwarded to the scroll view.
 * On release, the copy's position picks a slot in the battle-setup deck if BattleSetup.Instance
 * exists, otherwise in ManageDeck's current deck, and the copy is destroyed.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CardDrag : MonoBehaviour,
IInitializePotentialDragHandler,
IBeginDragHandler,
IDragHandler,
IEndDragHandler
{
	[HideInInspector]
	public Transform dragParent;

	CardStill cardStill;
	UnityEngine.UI.ScrollRect scrollRect;

	GameObject dragCopy;

	void Start()
	{
		cardStill = GetComponent<CardStill>();
		scrollRect = GetComponentInParent<UnityEngine.UI.ScrollRect>();
	}

	public void OnInitializePotentialDrag(PointerEventData eventData)
	{
		if(!cardStill.GetClickable())
		{
			// An unclickable card redirects the drag to the object three levels up, so the
			// EventSystem sends the rest of the gesture there instead of here.
			eventData.pointerDrag = this.transform.parent.parent.parent.gameObject;
		}

		if (dragParent == null)
		{
			dragParent = transform.root;
		}
		scrollRect.OnInitializePotentialDrag(eventData);
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		// Comparing squares avoids taking absolute values: delta (6, 2) gives 36 > 4 and starts a
		// card drag, while (3, -5) gives 9 < 25 and scrolls.
		if (eventData.delta.x * eventData.delta.x > eventData.delta.y * eventData.delta.y)
		{
			Vector3 v;
			RectTransformUtility.ScreenPointToWorldPointInRectangle(dragParent as RectTransform, eventData.position, eventData.pressEventCamera, out v);

			dragCopy = Instantiate(gameObject, dragParent) as GameObject;
			dragCopy.transform.position = v;
			(dragCopy.transform as RectTransform).sizeDelta = new Vector2(126, 126);
			CardStill card = dragCopy.GetComponent<CardStill>();
			if (card != null && card.skill != null)
			{
				card.skill.SetActive(false);
			}
		}
		else
		{
			scrollRect.OnBeginDrag(eventData);
		}
		// The list button is told about the drag in both branches.
		KTUIListButton button = GetComponent<KTUIListButton>();
		if (button != null)
		{
			button.OnBeginDrag(eventData);
		}
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (dragCopy != null) {
			Vector3 v;
			// The copy only moves when the screen point projects onto dragParent's plane.
			if (RectTransformUtility.ScreenPointToWorldPointInRectangle(dragParent as RectTransform, eventData.position, eventData.pressEventCamera, out v)) {
				dragCopy.transform.position = v;
			}
		}
		else
		{
			scrollRect.OnDrag(eventData);
		}
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		if (dragCopy != null) {
			if(BattleSetup.Instance != null)
			{
				int stage = BattleSetup.Instance.deck.getDropSlot(this.dragCopy.transform.position);
				//判定
				if (stage != -1) {
					BattleSetup.Instance.deck.AddToDeck(cardStill.unitData, stage);
				}
			}
			else
			{
				int stage = ManageDeck.Instance().deckList.deckList[ManageDeck.CURRENT_DECK].getDropSlot(this.dragCopy.transform.position);

				if (stage != -1) {
					ManageDeck.Instance().deckList.deckList[ManageDeck.CURRENT_DECK].AddToDeck(cardStill.cardFace.cardData, stage);
					ManageDeck.Instance().selectedCard = null;
					ManageDeck.Instance().cardList.UpdateAllStatus();
				}
			}


			Destroy(dragCopy);
		}
		else
		{
			scrollRect.OnEndDrag(eventData);
		}
	}
}
