/*
 * Shows a paged, swipeable list through its own viewport camera, which is fitted to the on-screen
 * area of a range object. On awake it creates a child viewport with a camera, passing the parent
 * camera's depth plus one, then builds one child box per page. Each box carries a KTUIListObject,
 * and the boxes sit side by side fGap apart under one list parent. Every update it fits the
 * viewport rect to the range, clips it to the parent camera and moves the list parent toward the
 * target x. Slide events are either taken as horizontal page swipes or passed on to the current
 * page's box with SendMessage.
 */
using UnityEngine;

public class KTUIList : ExMonoBehaviour
{
    // 範囲の表示用のオブジェクトを入れる
    public GameObject objectRange;
    public GameObject NoDataButton;
    /// <summary>
    /// When left as NotChange, OnAwake replaces this with objectRange's layer, so the viewport
    /// camera draws what lives on that layer.
    /// </summary>
    public LayerID viewportLayerID = LayerID.NotChange;

    // 横に並べる要素数
    public int lineItems = 1;
    // スクロールを許可するか
    public bool isEnableScroll = true;
    /// <summary>
    /// When false, all three slide handlers return at once and ChangePage jumps to the page instead
    /// of moving there.
    /// </summary>
    public bool isEnableSwipe = true;
    // ページ数
    public int pages = 1;

    // 親側で表示、非表示を決める（表示時にスクロール位置がリセットされてしまうのを防ぐ）
    [HideInInspector]
    public bool isRender = true;

    Camera cameraParent;

    GameObject objectViewport;
    MouseCollider boxCollider;
    Camera cameraViewport;

    // ページ用のリストボックス
    GameObject[] objBox;
    // 横に並べるリストの親
    GameObject objectListParent;

    /// <summary>
    /// When a swipe ends on a different page, this object receives "ChangeTab" with the new page
    /// index.
    /// </summary>
    public GameObject parent { get; set; }

    /// <summary>
    /// True while a horizontal drag is being treated as a page swipe; set in OnSlideStart and
    /// cleared in OnSlideEnd.
    /// </summary>
    bool isSwiping = false;
    /// <summary>
    /// Target local x of objectListParent; page n sits at -fGap * n.
    /// </summary>
    float fMoveTo = 0;
    /// <summary>
    /// Spacing between pages, 1.1 times the range width, so neighbouring pages never touch.
    /// </summary>
    float fGap = 0;
    int nCurrentPage = 0;
    /// <summary>
    /// Units per second used by MoveTowards once a swipe ends; set in ChangePage.
    /// </summary>
    float fSpeed = 0;

    /// <summary>
    /// Makes StartProcess run its setup only once, even though UpdateProcess calls it every frame.
    /// </summary>
    bool isStartProcess = false;

    protected override void OnAwake()
    {
        base.OnAwake();

        cameraParent = gameObject.GetCamera();

        // 存在していなかったら
        if (viewportLayerID == LayerID.NotChange)
            viewportLayerID = (LayerID)objectRange.layer;

        // ビューポートの作成
        objectViewport = new GameObject("ViewPort");
        objectViewport.layer = (int)viewportLayerID;
        objectViewport.transform.parent = transform;
        objectViewport.transform.localPosition = Vector3.zero;
        objectViewport.transform.localRotation = Quaternion.identity;
        objectViewport.transform.localScale = Vector3.one;
        objectViewport.AddCameraComponent<KTUIListBoxViewport>((LayerID)objectViewport.layer, cameraParent.depth + 1, false);

        cameraViewport = objectViewport.GetComponent<Camera>();
        
        MakeLists();
    }

    // ページを作成
    protected void MakeLists()
    {
        objBox = new GameObject[pages];
        // 子供クラスの親を作る
        objectListParent = new GameObject("ListParent");
        objectListParent.transform.parent = objectViewport.transform;
        objectListParent.transform.localPosition = new Vector3(0, 0, 100);

        // Example: range at local (0, 0) with bounds 4 x 2 gives rect (-2, -1, 4, 2) and fGap 4.4.
        Bounds bounds = objectRange.GetComponent<Renderer>().bounds;
        Rect r = new Rect(
            objectRange.transform.localPosition.x - (bounds.size.x * 0.5f),
            objectRange.transform.localPosition.y - (bounds.size.y * 0.5f),
            bounds.size.x,
            bounds.size.y);

        // ページの位置のずらしぐあい
        fGap = r.width * 1.1f;

        for (int i = 0; i < pages; i++)
        {
            objBox[i] = new GameObject("List" + i);
            objBox[i].layer = (int)viewportLayerID;
            objBox[i].transform.parent = objectListParent.transform;
            objBox[i].transform.localScale = Vector3.one;
            // With fGap 4.4, page 2 sits at x 8.8, so shifting the parent by -8.8 brings it into
            // view.
            objBox[i].transform.localPosition = new Vector3(fGap * i, 0, 100);

            KTUIListObject l;
            l = objBox[i].AddComponent<KTUIListObject>();
            l.range = r;
            l.lineItems = lineItems;
            l.isEnableScroll = isEnableScroll;
            // ページが一つならスワイプを無視する
            l.isEnableSwipe = (pages > 1);
            l.parent = gameObject;
            l.NoDataButton = NoDataButton;
        }
    }

    protected override void OnStart()
    {
        base.OnStart();
        StartProcess();
    }

    /// <summary>
    /// Adds a MouseCollider matching the range's renderer size and sets the first viewport rect.
    /// UpdateProcess also calls it, so the setup is in place even if an update runs before OnStart.
    /// </summary>
    public void StartProcess()
   	{
        if (isStartProcess == false)
        {
            boxCollider = gameObject.AddComponent<MouseCollider>();
            boxCollider.center = new Vector2(objectRange.transform.localPosition.x, objectRange.transform.localPosition.y);
            boxCollider.size = objectRange.GetComponent<Renderer>().bounds.size;

            Rect rectMain = CameraMain.GetCameraRect(new Rect(0, 0, 1, 1));

            // リストビューポートのサイズが変化してしまうから、onstart()で実行しないといけない
            cameraViewport = objectViewport.GetComponent<Camera>();
            // Takes the collider's bottom-left corner in world space, scaled by lossyScale, and
            // converts it to screen position for the viewport rect origin.
            Vector2 localPosition = GameMath.Point2Screen(new Vector2(
                transform.position.x + ((boxCollider.center.x - boxCollider.size.x * 0.5f) * transform.lossyScale.x),
                transform.position.y + ((boxCollider.center.y - boxCollider.size.y * 0.5f) * transform.lossyScale.y)),
                cameraViewport);

            cameraViewport.rect = new Rect(localPosition.x,
                localPosition.y,
                boxCollider.size.x * transform.lossyScale.x * GameDefine.fPointX2ScreenX * rectMain.width,
                boxCollider.size.y * transform.lossyScale.y * GameDefine.fPointY2ScreenY * rectMain.height);

            cameraViewport.orthographicSize = 4.8f * cameraViewport.rect.height / CameraMain.GetCameraHeightRate(cameraViewport);

            isStartProcess = true;
        }
   	}

	protected override void OnUpdate()
	{
        base.OnUpdate();
        UpdateProcess();
    }
    /// <summary>
    /// Pass true to also run UpdateProcess on every page's list object.
    /// </summary>
    public void UpdateProcess(bool isListObjectUpdate = false)
    {
        StartProcess ();

        UpdateCameraViewport();

        if (pages > 1 && isEnableSwipe)
        {
            // While dragging, the list follows the finger exactly; after release it moves toward
            // fMoveTo at fSpeed.
            if (isSwiping)
            {
                objectListParent.transform.localPosition = new Vector3(
                    fMoveTo,
                    objectListParent.transform.localPosition.y,
                    objectListParent.transform.localPosition.z);
            }
            else
            {
                objectListParent.transform.localPosition = Vector3.MoveTowards(objectListParent.transform.localPosition, new Vector3(
                    fMoveTo,
                    objectListParent.transform.localPosition.y,
                    objectListParent.transform.localPosition.z),
                    fSpeed * Time.deltaTime);
            }
        }

        if (isListObjectUpdate)
        {
            for (int i = 0; i < pages; i++)
            {
                objBox[i].GetComponent<KTUIListObject>().UpdateProcess();
            }
        }

    }

    public void OnSliding(MouseManager_EventParam p)
    {
        if (!isEnableSwipe)
        {
            return;
        }

        if (isSwiping)
        {
            // Clamped so the list never goes past the first or last page. With 3 pages and a gap
            // of 4.4, x stays in [-8.8, 0].
            fMoveTo = objectListParent.transform.localPosition.x + p.vectDrag.x;
            if (fMoveTo < -fGap * (pages - 1))
                fMoveTo = -fGap * (pages - 1);
            if (fMoveTo > 0)
                fMoveTo = 0;

            p.device.ResetMove();
        }
        else
            // リストボックスにメッセージを投げる
            objBox[nCurrentPage].SendMessage("OnSliding", p);
    }

    public void OnSlideStart(MouseManager_EventParam p)
    {
        if (!isEnableSwipe)
        {
            return;
        }

        // Only a drag that is more horizontal than vertical, with more than one page, becomes a
        // swipe; any other drag goes to the current page for its own scrolling.
        if ((Mathf.Abs(p.vectDrag.x) > Mathf.Abs(p.vectDrag.y)) && pages > 1)
            isSwiping = true;
        else
            objBox[nCurrentPage].SendMessage("OnSlideStart", p);
    }
    public void OnSlideEnd(MouseManager_EventParam p)
    {
        if (!isEnableSwipe)
        {
            return;
        }

        if (isSwiping)
        {
            isSwiping = false;

            int nNextPage = 0;
            // Position in pages. For example, x -6.6 with a gap of 4.4 gives 1.5, halfway between
            // pages 1 and 2.
            float fRate = objectListParent.transform.localPosition.x / -fGap;

            // タプタブしていた位置から総合的にページを決める
            if (fRate > nCurrentPage)
            {
                if ((fRate % 1) > 0.2f)
                    nNextPage = Mathf.CeilToInt(fRate);
                else
                    nNextPage = Mathf.FloorToInt(fRate);
            }
            else
            {
                if ((fRate % 1) < 0.8f)
                    nNextPage = Mathf.FloorToInt(fRate);
                else
                    nNextPage = Mathf.CeilToInt(fRate);
            }

            // The parent is told and the flick sound plays only when the page really changes.
            if (nNextPage != nCurrentPage)
            {
                if (parent != null)
                    parent.SendMessage("ChangeTab", nNextPage, SendMessageOptions.DontRequireReceiver);
                SoundManager.Instance.PlaySE(SE_ID.Global_Flick, 1f);
            }

            // Called even when the page is unchanged, so the list springs back into place.
            ChangePage(nNextPage);
        }
        else
            objBox[nCurrentPage].SendMessage("OnSlideEnd", p);
    }

    /// <summary>
    /// The speed is set so the move takes 0.5 seconds. For example, from x -2 to page 1 at -4.4
    /// gives 2.4 / 0.5 = 4.8, raised to the minimum of 10.
    /// </summary>
    public void ChangePage(int nPage)
    {
        nCurrentPage = nPage;
        if (isEnableSwipe)
        {
            fMoveTo = -fGap * nCurrentPage;
            fSpeed = Mathf.Abs(fMoveTo - objectListParent.transform.localPosition.x) / 0.5f;
            // 最低スピードを作る
            if (fSpeed < 10)
                fSpeed = 10;
        }
        else
        {
            // Without swiping, the list jumps straight to the page.
            float x = -fGap * nCurrentPage;
            objectListParent.transform.localPosition = new Vector3(
                x,
                objectListParent.transform.localPosition.y,
                objectListParent.transform.localPosition.z);
        }
    }

    // アイテムを追加、コンテナクラス所持、再読込は感知しない→明示的に呼ぶ必要有り
    public void AddListItem(GameObject obj,int nPage)
    {
        // nPage indexes objBox directly, so it must be in 0 to pages-1 or the array access throws.
        objBox[nPage].GetComponent<KTUIListObject>().AddListItem(obj);
    }

    public void DeletePage(int nPage)
    {
        objBox[nPage].GetComponent<KTUIListObject>().DeleteAllItems();
    }

    public void DeleteAllItems()
    {
        for (int i = 0; i < pages; i++)
        {
            objBox[i].GetComponent<KTUIListObject>().DeleteAllItems();
        }
    }

    public void RefreshAllItems()
    {
        for (int i = 0; i < pages; i++)
        {
            objBox[i].GetComponent<KTUIListObject>().RefreshAllItems();
        }
    }

    public void ChangeViewportLayerID(LayerID nID)
    {
        viewportLayerID = nID;
        objectViewport.layer = (int)nID;
        // The viewport camera draws only the one layer; for example, layer 8 gives mask 256.
        cameraViewport.cullingMask = 1 << (int)nID;
    }

    /// <summary>
    /// Runs every frame, so the viewport follows the list if it moves or rescales, and it accounts
    /// for the camera's target texture.
    /// </summary>
    void UpdateCameraViewport()
    {
        Rect rectMain = CameraMain.GetCameraRect(new Rect(0, 0, 1, 1),cameraViewport.targetTexture);

        Vector2 localPosition = GameMath.Point2Screen(new Vector2(
            transform.position.x + ((boxCollider.center.x - boxCollider.size.x * 0.5f) * transform.lossyScale.x),
            transform.position.y + ((boxCollider.center.y - boxCollider.size.y * 0.5f) * transform.lossyScale.y)),
            cameraViewport);
        Rect rect = new Rect(localPosition.x,
            localPosition.y,
            boxCollider.size.x * transform.lossyScale.x * GameDefine.fPointX2ScreenX * rectMain.width,
            boxCollider.size.y * transform.lossyScale.y * GameDefine.fPointY2ScreenY * rectMain.height);

        cameraViewport.orthographicSize =
            CameraMain.Instance.GetOrthographicSize() * rect.height / CameraMain.GetCameraHeightRate(cameraViewport);

        // Set before clipping; the clipped rect replaces it below only when it keeps some area.
        cameraViewport.rect = rect;

        objectViewport.GetComponent<CameraBase>().isRender = isRender;

        // Edges past the parent's left or bottom move the origin in and shrink the size; edges
        // past its right or top only shrink the size. Example: parent xMin 0.1 with rect x 0.05
        // and width 0.3 gives x 0.1 and width 0.25.
        if (cameraParent != null)
        {
            // リストと交差していたら、交差部以外はカメラからはみ出させる
            if (rect.xMin < cameraParent.rect.xMin)
            {
                rect.width -= cameraParent.rect.xMin - rect.xMin;
                rect.x = cameraParent.rect.xMin;
            }
            if (rect.yMin < cameraParent.rect.yMin)
            {
                rect.height -= cameraParent.rect.yMin - rect.yMin;
                rect.y = cameraParent.rect.yMin;
            }
            if (rect.xMax > cameraParent.rect.xMax)
            {
                rect.width -= rect.xMax - cameraParent.rect.xMax;
            }
            if (rect.yMax > cameraParent.rect.yMax)
            {
                rect.height -= rect.yMax - cameraParent.rect.yMax;
            }
        }
            
        // If the list lies fully outside the parent camera, nothing is left and the viewport stops
        // drawing.
        if (rect.width > 0 && rect.height > 0)
        {
            cameraViewport.rect = rect;
            objectViewport.GetComponent<CameraBase>().isRender = isRender;
        }
        else
            objectViewport.GetComponent<CameraBase>().isRender = false;
    }
}
