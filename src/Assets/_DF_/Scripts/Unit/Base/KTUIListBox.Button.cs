using UnityEngine;

/// <summary>
/// 스크롤 리스트 박스.
/// </summary>
public partial class KTUIListBox : ExMonoBehaviour
{
    #region Slide
    /// <summary>
    /// Slide 시작 이벤트 핸들러.
    /// </summary>
    public void OnSlideStart(MouseManager_EventParam p)
    {
        isScrolling = true;
        scrollingNextItem = false;
        scrollingToItem = false;
        startDragPos = objectDrag.transform.localPosition;
    }

    /// <summary>
    /// Slide 종료 이벤트 핸들러.
    /// </summary>
    public void OnSlideEnd(MouseManager_EventParam p)
    {
        isScrolling = false;
    }

    /// <summary>
    /// Slide 이벤트 핸들러.
    /// </summary>
    public void OnSliding(MouseManager_EventParam p)
    {
        if (isEnableScroll)
        {
            if (isResetScroll)
            {
                // 스크롤 초기화.
                vectScroll = p.vectDrag;
                isResetScroll = false;
            }
            else
            {
                // 스크롤 추가.
                vectScroll += p.vectDrag;
            }
            vectDrag = p.vectDrag;
            p.device.ResetMove();
        }
    }
    #endregion

    #region MouseEvent
    /// <summary>
    /// 마우스 다운 이벤트 핸들러.
    /// </summary>
    /// <param name="p"></param>
    public override void OnMouseEvent_MouseDown(MouseManager_EventParam p)
    {
        // 스크롤을 멈추게 한다.
        StopScroll();

        base.OnMouseEvent_MouseDown(p);
    }

    /// <summary>
    /// 스크롤을 멈추게 한다.
    /// </summary>
    public bool StopScroll()
    {
        bool isScroll = false;
        if (Mathf.Sqrt((vectScroll.x * vectScroll.x) + (vectScroll.y * vectScroll.y)) > 0.01f)
        {
            isScroll = true;
        }
        vectScroll = Vector3.zero;
        isResetScroll = true;
        return isScroll;
    }

    /// <summary>
    /// 드래그를 멈추게 한다.
    /// </summary>
    public void OnDragging(string name)
    {
        // 스크롤바 드래그.
        if (scriptScrollBar != null && scriptScrollBar.name == name)
        {
            // 멈추게 한다.
            StopScroll();
        }
    }

    /// <summary>
    /// 드래그 멈추게 한다.
    /// </summary>
    public void OnScrollPage(string name)
    {
        // 스크롤바 페이지.
        if (scriptScrollBar != null && scriptScrollBar.name == name)
        {
            // 멈추게 한다.
            StopScroll();
        }
    }

    /// <summary>
    /// 마우스 휠 이벤트 핸들러.
    /// </summary>
    /// <param name="p"></param>
    public void OnMouseWheel(MouseManager_EventParamDirect p)
    {
        // 스크롤바가 존재하고..
        // 스크롤바가 보여지고 있는 상태이고..
        // 드래그 개체가 존재하는 상태라면..
        if (scriptScrollBar != null && scriptScrollBar.IsShowingScrollBar() && objectDrag != null)
        {
            // 마우스 휠 방향.
            bool isReverse = p.fParam >= 0;

            // 호출 될 드래그 방향.
            float fRange = isReverse ? -recentItemBound.height : recentItemBound.height;

            // 스크롤을 멈추게 한다.
            StopScroll();

            // 드래그를 강제로 호출하여 위치 이동.
            Scroll(new Vector3(0, fRange, 0));
        }
    }
    #endregion

    /// <summary>
    /// 아이템의 버튼을 리스트 버튼으로 교체한다.
    /// </summary>
    /// <param name="objItem">교체할 아이템.</param>
    /// <param name="messageReciever">메시지를 받을 객체.</param>
    public static void ReplaceButtonWithListButton(GameObject objItem, GameObject messageReciever = null)
    {
        KTUIButton button = objItem.GetComponent<KTUIButton>();
        if (button)
        {
            KTUIListButton listButton = objItem.AddComponent<KTUIListButton>();
            listButton.messageReciever = messageReciever;
            listButton.mouseProcessType = button.mouseProcessType;
            listButton.isFlashOnPush = button.isFlashOnPush;
            Destroy(button);
        }
    }
}
