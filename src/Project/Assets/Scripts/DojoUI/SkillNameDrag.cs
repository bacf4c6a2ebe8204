/*
 * Lets a skill entry inside a scroll view be either scrolled or dragged out. A mostly horizontal
 * drag spawns a copy that follows the pointer. If the copy is dropped where
 * ManageSkillConfirmController reports slot 0, 1 or 2, a skill swap is triggered. Other drags pass
 * through to the parent ScrollRect. All four handlers return early while disable is set.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class SkillNameDrag : MonoBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    private SkillName skillName;

    public ManageSkillConfirmController manageSkillConfirmController;

    private ScrollRect scrollRect;

    private Vector3 startPos;

    private GameObject dragCopy;

    public bool disable {get; set; }

    void Start() {
        scrollRect = GetComponentInParent<ScrollRect>();
	}

    /// <summary>
    /// Stores the offset from the pointer's world position to this object. OnDrag adds it back so
    /// the copy keeps the grab point. The event is also forwarded to the ScrollRect.
    /// </summary>
    public void OnInitializePotentialDrag(PointerEventData eventData) {
        if (disable) {
            return;
        }

        Vector3 pos;
        RectTransformUtility.ScreenPointToWorldPointInRectangle(scrollRect.transform as RectTransform, eventData.position, eventData.pressEventCamera, out pos);

        startPos = transform.position - pos;

        scrollRect.OnInitializePotentialDrag(eventData);
    }

    public void OnBeginDrag(PointerEventData eventData) {

        if (disable) {
            return;
        }

        // The drag is horizontal when the x delta's magnitude exceeds the y delta's, compared by
        // squares. A delta of (5,2) gives 25 > 4 and starts a skill drag, while (1,6) scrolls.
        if (eventData.delta.x * eventData.delta.x > eventData.delta.y * eventData.delta.y) {

            // The skill number is read from the object's name, so entries must be named
            // LearnSkill_ followed by a number; any (Clone) suffix is stripped. int.Parse throws
            // on any other name.
            string name = gameObject.name.Replace("LearnSkill_", "");
            name = name.Replace("(Clone)", "");

            int skillNumber = int.Parse(name);

            
            // An entry that is not yet selected sends OnPushButton with its own name before the
            // copy is made.
            if (!manageSkillConfirmController.checkIsSelected(skillNumber)) {
                gameObject.SendMessage("OnPushButton", gameObject.name, SendMessageOptions.DontRequireReceiver);
            }
            

            // The copy is parented to the ScrollRect keeping its local values, then moved to this
            // entry's world position.
            dragCopy = Instantiate(gameObject) as GameObject;
            dragCopy.transform.SetParent(scrollRect.transform, false);
            dragCopy.transform.position = transform.position;

        } else {
            scrollRect.OnBeginDrag(eventData);
        }

        KTUIListButton btn = GetComponent<KTUIListButton>();
        if (btn != null) {
            btn.OnBeginDrag(eventData);
        }
    }

    public void OnDrag(PointerEventData eventData) {
        if (disable) {
            return;
        }

        // While a copy exists, only the copy moves; without a copy the scroll view receives the
        // drag.
        if (dragCopy != null) {
            Vector3 globalMousePos;
            if (RectTransformUtility.ScreenPointToWorldPointInRectangle(scrollRect.transform as RectTransform, eventData.position, eventData.pressEventCamera, out globalMousePos)) {
                dragCopy.transform.position = globalMousePos + startPos;
            }
        } else {
            scrollRect.OnDrag(eventData);
        }
    }

    public void OnEndDrag(PointerEventData eventData) {
        if (disable) {
            return;
        }

        if (dragCopy != null) {
            // The drop slot is looked up from the copy's world position. Only indices 0 to 2
            // trigger a change, and the copy is destroyed in every case.
            int index = manageSkillConfirmController.getChangeSkillIndex(dragCopy.transform.position);

            if (index >= 0 && index < 3) {
                string name = gameObject.name.Replace("LearnSkill_", "");
                name = name.Replace("(Clone)", "");

                manageSkillConfirmController.dragDropChangeSkill(index);
            }
            Destroy(dragCopy);
        } else {
            scrollRect.OnEndDrag(eventData);
        }

    }


}
