/*
 * Implements IDragHandler on the list button with an empty OnDrag, so drag moves reach it but do
 * nothing.
 */
using UnityEngine.EventSystems;

public class KTUIListRepeatButton : KTUIListButton, IDragHandler, IEventSystemHandler
{
	public void OnDrag(PointerEventData eventData)
	{
	}
}
