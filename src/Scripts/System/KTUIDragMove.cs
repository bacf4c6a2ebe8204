/*
 * Moves a GameObject (moveObject if set, else this one) with drag and pinch input, and tells
 * messageReciever through SendMessage at each stage. Before a move or scale, a SlidingParam or
 * ScalingParam is sent so the receiver can change the amount, and the altered values are what get
 * applied. In horizontal-drag mode, a slide that is mainly sideways clones this component under
 * the ScrollRect, disables the ScrollRect, and returns the clone through p.dragObject; slide end
 * destroys the clone and re-enables scrolling. Sorting layers switch between dragging and normal,
 * and taps and long touches are forwarded as button messages.
 */
using UnityEngine; 
using UnityEngine.UI;

/// <summary>
/// ドラッグ移動機能：ドラッグしたらオブジェクトを移動させる
/// </summary>
public class KTUIDragMove : ExMonoBehaviour
{

    /// <summary>
    /// パラメータクラス
    /// </summary>
    public class SlidingParam
    {
        /// <summary>
        /// X移動量
        /// </summary>
        public float fMoveX = 0;
        /// <summary>
        /// Y移動量
        /// </summary>
        public float fMoveY = 0;

        /// <summary>
        /// プロパティ：スケーリング量
        /// </summary>
        public float fScale { get; private set; }

        /// <summary>
        /// プロパティ：座標
        /// </summary>
        public Vector3 pos { get; private set; }

        /// <summary>
        /// プロパティ：ローカル座標
        /// </summary>
        public Vector3 localPos { get; private set; }

        /// <summary>
        /// プロパティ：移動後の座標
        /// </summary>
        public Vector3 movePos
        {
            // Position the move would reach, in local space: localPos plus the current offsets.
            get { return (this.localPos + new Vector3(this.fMoveX, this.fMoveY, 0)); }
            set
            {
                // Setting a target stores it as offsets from localPos; e.g. localPos.x 2 and
                // value.x 5 give fMoveX 3.
                this.fMoveX = value.x - this.localPos.x;
                this.fMoveY = value.y - this.localPos.y;
            }
        }

        /// <summary>
        /// プロパティ：名称
        /// </summary>
        public string name { get; private set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SlidingParam(Vector3 p, Vector3 lp, string n, float s)
        {
            this.pos = p;
            this.localPos = lp;
            this.name = n;
            this.fScale = s;
        }
    }

    /// <summary>
    /// パラメータクラス
    /// </summary>
    public class ScalingParam
    {
        /// <summary>
        /// 使用するスケール
        /// </summary>
        public float fScale;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="f">F.</param>
        public ScalingParam(float f)
        {
            // Holds the proposed new x scale, which OnBeforeScaling receivers may replace.
            fScale = f;
        }
    }

    /// <summary>
    /// 移動オブジェクト
    /// </summary>
    public GameObject moveObject = null;


    /// <summary>
    /// ドラッグののイベントレシーバーオブジェクト
    /// </summary>
    public GameObject messageReciever = null;

    /// <summary>
    /// ソートレイヤバックアップ
    /// </summary>
    string sortingLayerNameBackup;

    /// <summary>
    /// ホイールによるスケーリングを行うかどうか
    /// </summary>
    public bool isAutoWheelScaling = false;

    /// <summary>
    /// ScrollRect
    /// </summary>
    public ScrollRect scrollRect = null;

    /// <summary>
    /// 横移動のドラッグかどうか
    /// </summary>
    public bool isHorizontalDrag = false;

    /// <summary>
    /// ドラッグ中かどうか
    /// </summary>
    private bool isDragging = false;

    /// <summary>
    /// ドラッグオブジェクト
    /// </summary>
    private KTUIDragMove dragObject;

    /// <summary>
    /// 当たり判定作成するかどうか
    /// </summary>
    public bool isCreateCollider = true;

    /// <summary>
    /// 通常時のレイヤー名
    /// </summary>
    public string normalSortingLayerName = "Default";

    /// <summary>
    /// ドラッグ時のレイヤー名
    /// </summary>
    public string draggingSortingLayerName = "Default";

    /// <summary>
    /// Moveレート
    /// </summary>
    public float moveRate = 1.0f;

    /// <summary>
    /// 押下時点滅を行うかどうか
    /// </summary>
    public bool isFlashOnPush = true;

    /// <summary>
    /// ボタンかどうか（ドラッグオブジェクトのドラッグ先指定で用途）
    /// </summary>
    public bool isButton = true;


    // <summary>
    // 開始処理
    // </summary>
    protected override void OnStart()
    {
        base.OnStart();

        // Collider creation can be turned off in the inspector.
        if (this.isCreateCollider == true)
        {
            this.CreateCollider();
        }
    }


    // ----------------------------------------
    // 操作イベント


    // ----------------------------------------
    // マルチタッチ、ピンチイン/アウト操作
    public void OnStartMultiTouch(MouseManager_EventParam_MultiTouch p)
    {
        this.StartDrag();
    }

    public void OnMultiTouching(MouseManager_EventParam_MultiTouch p)
    {
        // Every multi-touch event drags by its movement; zoom follows only for two fingers.
        this.Dragging(p.vect);

        const int FINGER_LENGTH = 2; // 対応する指の数

        if (p.pointDevices.Length == FINGER_LENGTH)
        {
            Camera camera;
            Transform transform = this.transform;
            // Camera and transform come from moveObject when set, so the pinch centre is in the
            // moved object's space.
            if (this.moveObject != null)
            {
                camera = this.moveObject.GetCamera();
                transform = this.moveObject.transform;
            }
            else
            {
                camera = this.gameObject.GetCamera();
            }
            //inverseTの位置がオブジェクト中心座標
            Vector3 center = Vector3.zero;
            if (camera != null)
            {
                center = transform.InverseTransformPoint(camera.GlobalPixel2Pos(p.posGlobal));
            }
            this.Scaling(center, p.length);
        }

        // Resets accumulated multi-touch movement so the next event carries only new deltas.
        p.device.ResetMultiTouchMove();
    }

    public void OnEndMultiTouch(MouseManager_EventParam_MultiTouch p)
    {
        this.EndDrag();
    }


    // ----------------------------------------
    // 通常のドラッグ操作
    public void OnSliding(MouseManager_EventParam p)
    {
        // A global special rule can turn off all slide handling.
        if (GameWorkData.Instance.specialRule.isDisable_Slide == true)
        {
            return;
        }

        if (this.isHorizontalDrag == true)
        {
            // In horizontal mode only the clone, marked isDragging, moves; the original in the
            // list stays put.
            if (this.isDragging == true)
            {
                this.Dragging(p.vectDrag);
            }
        }
        else
        {
            this.Dragging(p.vectDrag);
        }

        p.device.ResetMove();
    }

    public void OnSlideStart(MouseManager_EventParam p)
    {
        if (GameWorkData.Instance.specialRule.isDisable_Slide == true)
        {
            return;
        }


        if (this.isHorizontalDrag == true)
        {
            // スクロールに移行させる
            if (p.vectDrag.x * p.vectDrag.x > p.vectDrag.y * p.vectDrag.y)
            {
                // Stops and disables the ScrollRect so the list does not scroll along with the
                // drag.
                this.scrollRect.StopMovement();
                this.scrollRect.enabled = false;

                this.dragObject = GameObject.Instantiate<KTUIDragMove>(this);
                // Parented with worldPositionStays false, then moved to the original's world
                // position so the clone appears on top of it.
                this.dragObject.transform.SetParent(this.scrollRect.transform, false);
                this.dragObject.transform.position = this.transform.position;
                this.dragObject.isHorizontalDrag = true;
                this.dragObject.isDragging = true;
                this.dragObject.StartDrag();

                {
                    // If this object has a CardStill, its card data is copied into the clone so
                    // the clone shows the same card.
                    CardStill cardStill = this.GetComponent<CardStill>();
                    CardStill dragStill = this.dragObject.GetComponent<CardStill>();
                    if (cardStill != null)
                    {
                        dragStill.Init(cardStill.cardFace.cardData, null, false, false, false, false);
                    }
                }

                // The clone is returned to the input system through the event parameter.
                p.dragObject = this.dragObject.gameObject;
            }
        }
        else
        {
            this.StartDrag();
        }
    }

    public void OnSlideEnd(MouseManager_EventParam p)
    {
        if (GameWorkData.Instance.specialRule.isDisable_Slide == true)
        {
            return;
        }

        if (this.isHorizontalDrag == true)
        {
            // Scrolling is re-enabled and the clone, if any, destroyed when the slide ends.
            this.scrollRect.enabled = true;

            if (this.dragObject != null)
            {
                GameObject.Destroy(this.dragObject.gameObject);
            }
        }

        // Runs in both modes, restoring the normal sorting layer and sending OnDragEnd.
        this.EndDrag();
    }


    /// <summary>
    /// スケーリング
    /// </summary>
    private void Scaling(Vector3 center, float fMove)
    {
        // ピンチに合わせて拡大率設定
        float fScale = Mathf.Pow(1.5f, fMove);

        // Scaling acts on moveObject when set, as dragging does.
        Transform transform = this.transform;
        if (this.moveObject != null)
        {
            transform = this.moveObject.transform;
        }

        // The proposed new x scale is 1.5^fMove times the current one; the receiver may change it
        // in OnBeforeScaling.
        ScalingParam scalingParam = new ScalingParam(transform.localScale.x * fScale);
        if (this.messageReciever != null)
        {
            this.messageReciever.SendMessage("OnBeforeScaling", scalingParam, SendMessageOptions.DontRequireReceiver);
        }
        // The factor is recomputed from the receiver's value; e.g. scale 2 and fMove 1 propose 3,
        // and a receiver returning 2.5 gives a factor of 1.25.
        fScale = scalingParam.fScale / transform.localScale.x;

        // スケーリング
        transform.localScale = new Vector3(transform.localScale.x * fScale, transform.localScale.y * fScale, transform.localScale.z);

        // 中心に向かってスケーリング
        Vector3 moveVect = new Vector3(
            center.x * (1 - fScale) * transform.localScale.x / this.moveRate,
            center.y * (1 - fScale) * transform.localScale.y / this.moveRate,
            0);

        // Offset is centre·(1−factor)·newScale/moveRate; Dragging multiplies by moveRate again, so
        // the pinch point stays still in world space, and the receiver can still change the move.
        this.Dragging(moveVect);
    }

    /// <summary>
    /// ドラッグ開始
    /// </summary>
    private void StartDrag()
    {
        // 描画順を移動用レイヤに設定
        if (this.draggingSortingLayerName != null && this.draggingSortingLayerName != string.Empty)
        {
            // An empty or null layer name leaves sorting layers unchanged.
            this.gameObject.SetSortingLayerNameChildAll(this.draggingSortingLayerName);
        }

        if (this.messageReciever != null)
        {
            // The receiver gets this object's name, not the moved object's.
            this.messageReciever.SendMessage("OnDragStart", this.gameObject.name, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// ドラッグ中 ドラッグ量分だけ位置を変える
    /// </summary>
    private void Dragging(Vector3 vect)
    {
        Transform transform = this.transform;
        if (this.moveObject != null)
        {
            transform = this.moveObject.transform;
        }

        // Snapshot of the moved transform before the move, plus the proposed offsets scaled by
        // moveRate.
        SlidingParam param = new SlidingParam(transform.position, transform.localPosition, this.gameObject.name, transform.localScale.x);
        param.fMoveX = vect.x * this.moveRate;
        param.fMoveY = vect.y * this.moveRate;
        if (this.messageReciever != null)
        {
            // Receivers may change fMoveX/fMoveY or set movePos; whatever is in param afterwards
            // is added to the world position.
            this.messageReciever.SendMessage("OnBeforeDragging", param, SendMessageOptions.DontRequireReceiver);
        }

        // 移動試行
        transform.position = new Vector3(
            transform.position.x + param.fMoveX,
            transform.position.y + param.fMoveY,
            transform.position.z);

        if (this.messageReciever != null)
        {
            // Sent after the position changes so the receiver sees the new position.
            this.messageReciever.SendMessage("OnDragging", this.gameObject.name, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// ドラッグ終了
    /// </summary>
    private void EndDrag()
    {
        // 描画順を通常用レイヤに設定
        if (this.normalSortingLayerName != null && this.normalSortingLayerName != string.Empty)
        {
            // Restores the normal sorting layer unless its name is empty or null.
            this.gameObject.SetSortingLayerNameChildAll(this.normalSortingLayerName);
        }

        if (this.messageReciever != null)
        {
            this.messageReciever.SendMessage("OnDragEnd", this.gameObject.name, SendMessageOptions.DontRequireReceiver);
        }
    }


    // ----------------------------------------
    // 通常操作
    /// <summary>
    /// タップ処理 ボタン処理をびデリゲートしていない時動作、ユニークボタンとして設置できる
    /// </summary>
    /// <param name="p"></param>
    public void OnTap(MouseManager_EventParam p)
    {
        // Objects that are not buttons ignore taps.
        if (this.isButton == false)
        {
            return;
        }

        if (this.messageReciever != null)
        {
            // When this object is the only allowed button, the restriction is cleared before
            // notifying, which also lets KTUIDrawmap dragging work again.
            if (KTUIButton.szOnlyArrowedButton != null &&
                this.name == KTUIButton.szOnlyArrowedButton)
            {
                KTUIButton.szOnlyArrowedButton = null;
            }

            this.messageReciever.SendMessage("OnPushButton", this.gameObject.name, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// プレス処理 ボタン処理をびデリゲートしていない時動作、ユニークボタンとして設置できる
    /// </summary>
    /// <param name="p"></param>
    public void OnLongTouch(MouseManager_EventParam p)
    {
        // Long touches are forwarded only for button objects with a receiver.
        if (this.isButton == false)
        {
            return;
        }

        if (this.messageReciever != null)
        {
            this.messageReciever.SendMessage("OnPushButtonLong", this.gameObject.name, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// マウスダウンで光を放つ
    /// </summary>
    /// <param name="p"></param>
    public override void OnMouseEvent_MouseDown(MouseManager_EventParam p)
    {
        // Press flash uses the shared push animation with fixed settings.
        if (this.isFlashOnPush == true)
        {
            GameObjectExtension.AddPushAnime(this.gameObject, 1, 1.0f, KTUIButtonAnime.Type.Both, 0f);
        }
    }
}
