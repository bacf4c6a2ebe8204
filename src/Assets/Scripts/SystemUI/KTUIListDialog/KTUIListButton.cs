/*
 * A list-row button that clears isMousePush before running the base release handling whenever a
 * drag is involved, both on release during a drag and when a drag begins.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class KTUIListButton : KTUIButton
{
	public override void OnPointerUp(PointerEventData eventData)
	{
		if (eventData.dragging)
		{
			this.isMousePush = false;
		}
		base.OnPointerUp(eventData);
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		this.isMousePush = false;
		base.OnPointerUp(eventData);
	}
}
