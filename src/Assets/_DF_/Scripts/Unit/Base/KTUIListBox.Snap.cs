/*
 * Snaps the list's scrolled content to fixed steps of sectionLength along its scroll axis (Y when
 * isFixX, otherwise X), counted from boundsMove.max. Each method here only chooses a target
 * coordinate, scrollSnapDest, and a step index, scrollSnapCurr; OnUpdate then eases vectScroll
 * toward that target while IsScrollSnap is on. scrollSnapCurr is zero at boundsMove.max and goes
 * negative further along, so the page number given to listeners is its negation. When the index
 * changes, ScrollSnapTarget gets UpdateScrollSnap and snapButtonList gets the new and old pages.
 * scrollSnapPrev remembers the reported index so each change is sent once.
 */
using UnityEngine;

/// <summary>
/// 스크롤 리스트 박스.
/// </summary>
public partial class KTUIListBox : ExMonoBehaviour
{
    /// <summary>
    /// 스냅 기능을 갖출 것인가?.
    /// </summary>
    public bool IsScrollSnap;
    /// <summary>
    /// 스냅 기능을 발동시키기 위한 드래그 속도의 임계값 = ScrollSnapThreshold * ScrollSnapThreshold.
    /// </summary>
    public float ScrollSnapThreshold;
    /// <summary>
    /// 스냅 기능 발동시 도착할 스크롤의 위치.
    /// </summary>
    private float scrollSnapDest;
    /// <summary>
    /// 다음 Snap 위치로 스크롤 중인지.
    /// </summary>
    private bool scrollingNextItem;
    /// <summary>
    /// 지정한 Snap 위치로 스크롤 중인지.
    /// </summary>
    private bool scrollingToItem;
    /// <summary>
    /// 현재 스냅 위치.
    /// </summary>
    private int scrollSnapCurr;
    /// <summary>
    /// 이전 스냅 위치.
    /// </summary>
    private int scrollSnapPrev;
    /// <summary>
    /// 스냅 구간의 길이.
    /// </summary>
    [HideInInspector]
    public float sectionLength;
    /// <summary>
    /// 드래그 벡터
    /// </summary>
    private Vector2 vectDrag;
    /// <summary>
    /// 드래그 시작 위치
    /// </summary>
    private Vector2 startDragPos;
    /// <summary>
    /// 스냅 기능 호출을 받을 목표 게임오브젝트. 함수 인터페이스 SendMessage("UpdateScrollSnap");를 필수적으로 구현해야 한다.
    /// </summary>
    public GameObject ScrollSnapTarget;
    /// <summary>
    /// 스냅 기능으로 이동해야할 스크롤 버튼 리스트.
    /// </summary>
    public KTUISnapButtonList snapButtonList;

    /// <summary>
    /// 현재 스크롤 위치를 이용하여 Snap 기준값을 계산한다.
    /// </summary>
    public void setScrollSnapCurr()
    {
        // Reads the current drag position without moving anything; only scrollSnapCurr changes,
        // with no notification and no change to scrollSnapDest or scrollSnapPrev.
        float posX = objectDrag.transform.localPosition.x;
        float posY = objectDrag.transform.localPosition.y;

        if (isFixX)
        {
            float snapDist = posY - boundsMove.max.y;
            // Rounds the offset from boundsMove.max to a whole number of sections, e.g. max.y 10,
            // sectionLength 4 and posY 3 give offset -7 and Round(-1.75) = -2, so posY becomes 2
            // and the index -2, which is page 2.
            posY = boundsMove.max.y + sectionLength * (sectionLength > 0 ? Mathf.Round(snapDist / sectionLength) : 0);
            scrollSnapCurr = Mathf.RoundToInt((posY - boundsMove.max.y) / sectionLength);
        }
        else
        {
            // Same rounding along X when the list scrolls horizontally.
            float snapDist = posX - boundsMove.max.x;
            posX = boundsMove.max.x + sectionLength * (sectionLength > 0 ? Mathf.Round(snapDist / sectionLength) : 0);
            scrollSnapCurr = Mathf.RoundToInt((posX - boundsMove.max.x) / sectionLength);
        }
    }

    /// <summary>
    /// 드래그 위치에서 가까운 Snap 위치로 이동 목표값(scrollSnapDest)을 설정한다.
    /// </summary>
	public void ScrollToNearestItem()
    {
        // OnUpdate calls this every frame while the drag is slower than ScrollSnapThreshold and no
        // ScrollToItem target is pending, so the content settles on the closest section.
        float posX = objectDrag.transform.localPosition.x;
        float posY = objectDrag.transform.localPosition.y;

        if (isFixX)
        {
            float snapDist = posY - boundsMove.max.y;
            posY = boundsMove.max.y + sectionLength * (sectionLength > 0 ? Mathf.Round(snapDist / sectionLength) : 0);
            scrollSnapCurr = Mathf.RoundToInt((posY - boundsMove.max.y) / sectionLength);
            // Listeners are told only when the index differs from the last reported one, so
            // repeated frames on the same section send nothing.
            if (scrollSnapPrev != scrollSnapCurr)
            {
                if (ScrollSnapTarget != null)
                {
                    // The page sent is -scrollSnapCurr; DontRequireReceiver keeps a target without
                    // an UpdateScrollSnap method from raising an error.
                    ScrollSnapTarget.SendMessage("UpdateScrollSnap", -scrollSnapCurr, SendMessageOptions.DontRequireReceiver);
                }

                if (snapButtonList != null)
                {
                    snapButtonList.DisableButton(-scrollSnapCurr, -scrollSnapPrev);
                }
                scrollSnapPrev = scrollSnapCurr;
            }
            // Only the target is stored here; OnUpdate turns the gap into a clamped per-frame
            // vectScroll step.
            scrollSnapDest = posY;
        }
        else
        {
            float snapDist = posX - boundsMove.max.x;
            posX = boundsMove.max.x + sectionLength * (sectionLength > 0 ? Mathf.Round(snapDist / sectionLength) : 0);
            scrollSnapCurr = Mathf.RoundToInt((posX - boundsMove.max.x) / sectionLength);
            if (scrollSnapPrev != scrollSnapCurr)
            {
                if (ScrollSnapTarget != null)
                {
                    ScrollSnapTarget.SendMessage("UpdateScrollSnap", -scrollSnapCurr, SendMessageOptions.DontRequireReceiver);
                }

                if (snapButtonList != null)
                {
                    snapButtonList.DisableButton(-scrollSnapCurr, -scrollSnapPrev);
                }
                scrollSnapPrev = scrollSnapCurr;
            }
            scrollSnapDest = posX;
        }
    }

    /// <summary>
    /// 드래그 방향에 따라 다음 Snap 위치로 이동 목표값(scrollSnapDest)을 설정한다.
    /// </summary>
    public void ScrollToNextItem(float spd)
    {
        // Starts from startDragPos, saved in OnSlideStart, not from the current position, so a
        // fast swipe moves exactly one section from where the drag began, however far it has
        // travelled.
        float posX = startDragPos.x;
        float posY = startDragPos.y;

        if (isFixX)
        {
            // Adds one section in the sign of spd: with max.y 10, sectionLength 4 and a drag
            // started at 6 (index -1), spd > 0 gives offset 0 and index 0, while spd <= 0 gives
            // offset -8 and index -2; a spd of exactly 0 counts as the negative direction.
            float snapDist = posY - boundsMove.max.y + (spd > 0 ? sectionLength : -sectionLength);
            posY = boundsMove.max.y + sectionLength * (sectionLength > 0 ? Mathf.Round(snapDist / sectionLength) : 0);
            scrollSnapCurr = Mathf.RoundToInt((posY - boundsMove.max.y) / sectionLength);
            if (scrollSnapPrev != scrollSnapCurr)
            {
                if (ScrollSnapTarget != null)
                {
                    ScrollSnapTarget.SendMessage("UpdateScrollSnap", -scrollSnapCurr, SendMessageOptions.DontRequireReceiver);
                }

                if (snapButtonList != null)
                {
                    snapButtonList.DisableButton(-scrollSnapCurr, -scrollSnapPrev);
                }
                scrollSnapPrev = scrollSnapCurr;
            }
            scrollSnapDest = posY;
        }
        else
        {
            float snapDist = posX - boundsMove.max.x + (spd > 0 ? sectionLength : -sectionLength);
            posX = boundsMove.max.x + sectionLength * (sectionLength > 0 ? Mathf.Round(snapDist / sectionLength) : 0);
            scrollSnapCurr = Mathf.RoundToInt((posX - boundsMove.max.x) / sectionLength);
            if (scrollSnapPrev != scrollSnapCurr)
            {
                if (ScrollSnapTarget != null) ScrollSnapTarget.SendMessage("UpdateScrollSnap", -scrollSnapCurr, SendMessageOptions.DontRequireReceiver);
                if (snapButtonList != null)
                {
                    snapButtonList.DisableButton(-scrollSnapCurr, -scrollSnapPrev);
                }
                scrollSnapPrev = scrollSnapCurr;
            }
            scrollSnapDest = posX;
        }

        // Keeps OnUpdate easing toward scrollSnapDest after the drag ends; OnSlideStart clears it
        // when the next drag begins.
        scrollingNextItem = true;
    }
    /// <summary>
    /// 스크롤바를 입력된(page) 개수만큼 위치 이동을 시키기 위하여 목표 지점값(scrollSnapDest) 설정한다.
    /// 스냅 버튼 인터페이스 OnPushButton(string)로부터 호출된다.
    /// </summary>
    public void ScrollToItem(int page)
    {
        // page is 0-based, the negation of the index; when it is already the current page nothing
        // happens and scrollingToItem is left as it was.
        if (-scrollSnapCurr != page)
        {
            float posX = objectDrag.transform.localPosition.x;
            float posY = objectDrag.transform.localPosition.y;

            if (isFixX)
            {
                // Moves by the page difference in sections: index -1 (page 1) and page 3 give
                // -sectionLength * 2, so the new index is -3. This relies on scrollSnapCurr
                // matching the content's position, which is why OnPushButton calls
                // setScrollSnapCurr first.
                float snapDist = posY - boundsMove.max.y + (-sectionLength * (scrollSnapCurr + page));
                posY = boundsMove.max.y + sectionLength * (sectionLength > 0 ? Mathf.Round(snapDist / sectionLength) : 0);
                scrollSnapCurr = Mathf.RoundToInt((posY - boundsMove.max.y) / sectionLength);
                if (scrollSnapPrev != scrollSnapCurr)
                {
                    if (ScrollSnapTarget != null) ScrollSnapTarget.SendMessage("UpdateScrollSnap", -scrollSnapCurr, SendMessageOptions.DontRequireReceiver);
                    if (snapButtonList != null)
                    {
                        snapButtonList.DisableButton(-scrollSnapCurr, -scrollSnapPrev);
                    }
                    scrollSnapPrev = scrollSnapCurr;
                }
                scrollSnapDest = posY;
            }
            else
            {
                float snapDist = posX - boundsMove.max.x + (-sectionLength * (scrollSnapCurr + page));
                posX = boundsMove.max.x + sectionLength * (sectionLength > 0 ? Mathf.Round(snapDist / sectionLength) : 0);
                scrollSnapCurr = Mathf.RoundToInt((posX - boundsMove.max.x) / sectionLength);
                if (scrollSnapPrev != scrollSnapCurr)
                {
                    if (ScrollSnapTarget != null) ScrollSnapTarget.SendMessage("UpdateScrollSnap", -scrollSnapCurr, SendMessageOptions.DontRequireReceiver);
                    if (snapButtonList != null)
                    {
                        snapButtonList.DisableButton(-scrollSnapCurr, -scrollSnapPrev);
                    }
                    scrollSnapPrev = scrollSnapCurr;
                }
                scrollSnapDest = posX;
            }
            // While set, OnUpdate skips nearest-item snapping and keeps easing toward this target;
            // only OnSlideStart clears it.
            scrollingToItem = true;
        }
    }

    /// <summary>
    /// 스냅 위치를 즉시 목표 위치로 바꾼다.
    /// </summary>
    public void SnapToItem(int page)
    {
        // Same target calculation as ScrollToItem, but the drag object is also placed on the
        // target at once instead of being eased there.
        Debug.Log("Snap to item");

        if (-scrollSnapCurr != page)
        {
            float posX = objectDrag.transform.localPosition.x;
            float posY = objectDrag.transform.localPosition.y;

            if (isFixX)
            {
                float snapDist = posY - boundsMove.max.y + (-sectionLength * (scrollSnapCurr + page));
                posY = boundsMove.max.y + sectionLength * (sectionLength > 0 ? Mathf.Round(snapDist / sectionLength) : 0);
                scrollSnapCurr = Mathf.RoundToInt((posY - boundsMove.max.y) / sectionLength);
                if (scrollSnapPrev != scrollSnapCurr)
                {
                    if (ScrollSnapTarget != null) ScrollSnapTarget.SendMessage("UpdateScrollSnap", -scrollSnapCurr, SendMessageOptions.DontRequireReceiver);
                    if (snapButtonList != null)
                    {
                        snapButtonList.DisableButton(-scrollSnapCurr, -scrollSnapPrev);
                    }
                    scrollSnapPrev = scrollSnapCurr;
                }
                scrollSnapDest = posY;
                // Writes the new coordinate straight into localPosition, keeping the other axis
                // and Z, so the list jumps in a single frame.
                objectDrag.transform.localPosition = new Vector3(objectDrag.transform.localPosition.x, scrollSnapDest, objectDrag.transform.localPosition.z);
            }
            else
            {
                float snapDist = posX - boundsMove.max.x + (-sectionLength * (scrollSnapCurr + page));
                posX = boundsMove.max.x + sectionLength * (sectionLength > 0 ? Mathf.Round(snapDist / sectionLength) : 0);
                scrollSnapCurr = Mathf.RoundToInt((posX - boundsMove.max.x) / sectionLength);
                if (scrollSnapPrev != scrollSnapCurr)
                {
                    if (ScrollSnapTarget != null) ScrollSnapTarget.SendMessage("UpdateScrollSnap", -scrollSnapCurr, SendMessageOptions.DontRequireReceiver);
                    if (snapButtonList != null)
                    {
                        snapButtonList.DisableButton(-scrollSnapCurr, -scrollSnapPrev);
                    }
                    scrollSnapPrev = scrollSnapCurr;
                }
                scrollSnapDest = posX;
                objectDrag.transform.localPosition = new Vector3(scrollSnapDest, objectDrag.transform.localPosition.y, objectDrag.transform.localPosition.z);
            }
            // Still set after the jump, so OnUpdate keeps holding the content at scrollSnapDest
            // instead of re-snapping to the nearest section.
            scrollingToItem = true;
        }
    }

    /// <summary>
    /// Handles the left and right snap buttons by name; any other name is ignored.
    /// </summary>
    private void OnPushButton(string name)
    {
        // Re-reads the index from the current position so the page offset in ScrollToItem starts
        // from where the content really is.
        setScrollSnapCurr();

        if (name == "scrLft")
        {
            // The previous page is one less than -scrollSnapCurr, e.g. index -2 (page 2) asks for
            // page 1.
            ScrollToItem(-scrollSnapCurr - 1);
        }
        else if (name == "scrRgt")
        {
            ScrollToItem(-scrollSnapCurr + 1);
        }
    }
}
