/*
 * Lets a skill row be dragged up and down inside its parent while reporting the drag to the
 * SkillListPopup set by Init, which must run first. The pointer offset stored when a drag may
 * start keeps the row from jumping to the pointer. Only y follows the pointer; x stays where it
 * was.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SkillDetailDrag : MonoBehaviour,
                    IInitializePotentialDragHandler,
                    IBeginDragHandler,
                    IDragHandler,
                    IEndDragHandler
{
	[HideInInspector]
	public int id;

	SkillListPopup skillList;
	Vector3 startPos;

	public void Init(SkillListPopup skillList, int id) {
		this.skillList = skillList;
		this.id = id;
	}

	public void OnInitializePotentialDrag(PointerEventData eventData) {
		Vector3 pos = new Vector3();
		RectTransformUtility.ScreenPointToWorldPointInRectangle(transform.parent as RectTransform, eventData.position,
																eventData.pressEventCamera, out pos);
		startPos = transform.position - pos;
	}

	public void OnBeginDrag(PointerEventData eventData) {
		// Moving the row to the last sibling draws it above its neighbours while it is dragged.
		transform.SetAsLastSibling();
	}

	public void OnDrag(PointerEventData eventData) {
		Vector3 pos = new Vector3();
		if (RectTransformUtility.ScreenPointToWorldPointInRectangle(transform.parent as RectTransform, eventData.position,
																	eventData.pressEventCamera, out pos)) {
			transform.position = new Vector3(transform.position.x, pos.y + startPos.y);
		}
		skillList.OnDrag(id);
	}

	public void OnEndDrag(PointerEventData eventData) {
		skillList.OnEndDrag(id);
	}
}
