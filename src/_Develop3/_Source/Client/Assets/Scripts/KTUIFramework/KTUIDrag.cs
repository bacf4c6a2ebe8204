/*
 * Implements the EventSystems drag handlers with empty bodies, so drag events stop at this object
 * instead of reaching a parent handler.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class KTUIDrag : MonoBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	public void OnInitializePotentialDrag(PointerEventData eventData) { }
	public void OnBeginDrag(PointerEventData eventData) { }
	public void OnDrag(PointerEventData eventData) { }
	public void OnEndDrag(PointerEventData eventData) { }
}
