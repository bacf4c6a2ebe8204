/*
 * A vertically scrolling list view for Unity UI: items are parented under a generated drag object,
 * laid out in rows of lineItems columns, and moved by drag inertia, mouse wheel or a scroll bar
 * instantiated from a prefab. Each frame UpdateProcess recomputes the item bounds when flagged,
 * syncs scroll bar size and position, applies the scroll velocity vectScroll and decays it. When
 * the scroll bar is showing, movement is routed through its pos value rather than written to the
 * drag object directly. Horizontally dominant slides are forwarded to parent as swipes instead of
 * scrolling.
 */
using UnityEngine;
using PrivezoScript;
using PrivezoUtil;

public class KTUIListObject : ExMonoBehaviour
{
	public GameObject parent {set; get;}
	public Rect range;
	public int lineItems = 1;
	public bool isEnableSwipe;
	public bool isEnableScroll = true;

	GameObject objectScrollBar;
	public KTUIScrollBar scriptScrollBar;
	public GameObject NoDataButton;
	public float itemSpace;

	int	nItems;
	GameObject objectDrag;
	Bounds boundsItems;
	Bounds boundsMove;
	protected bool	isUpdateListItem = true;
	/// <summary>
	/// Margin kept between the content edges and the visible range when computing boundsMove.
	/// </summary>
	protected const float fSafeRange = 0.099999994f;
	
	GameObject objNoData;
	bool	isResetScroll = true;
	/// <summary>
	/// Scroll velocity accumulated from slide events and decayed every frame after being applied.
	/// </summary>
	Vector3	vectScroll;
	float	fScrollAlpha = 0f;
	bool	isSwiping = false;
	bool	isScrolling = false;
	Rect	recentItemBound;

	private GameObject objectScrollBar_Bar;
	private GameObject objectScrollBar_Base;
	private bool isStartProcess = false;

	bool isVerticalAdd
	{
		get { return true; }
	}


	/// <summary>
	/// The drag object is created here, before Start, so AddListItem can be called as soon as the
	/// component exists.
	/// </summary>
	protected override void OnAwake()
	{
		base.OnAwake();

		CreateObjectDrag();

		return;
	}

	protected override void OnStart()
	{
		base.OnStart();
		StartProcess();
	}

	/// <summary>
	/// Guarded by isStartProcess so it runs once, whether reached from OnStart or from an earlier
	/// external UpdateProcess call. It registers the scroll bar's Bar and Base with this object,
	/// the drag object and its current children.
	/// </summary>
	public void StartProcess()
	{
		if (isStartProcess == false)
		{
			objectScrollBar = GameObject.Instantiate(SpriteCorrecter.GetPrefab(SpriteCorrecter.Prefab.ScrollBar)) as GameObject;
			objectScrollBar.transform.parent = transform;
			objectScrollBar.transform.localScale = Vector3.one;
			objectScrollBar.SetLayerChildAll(gameObject, 0);

			scriptScrollBar = objectScrollBar.GetComponent<KTUIScrollBar>();
			if (scriptScrollBar != null)
			{
				scriptScrollBar.SetMouseMessageReceiver(gameObject);
			}

			objectScrollBar_Bar = objectScrollBar.FindFromNameInChild("Bar", int.MaxValue);
			objectScrollBar_Base = objectScrollBar.FindFromNameInChild("Base", int.MaxValue);
			KTUIScrollBar.RegisterScrollBar(objectScrollBar_Bar);
			KTUIScrollBar.RegisterScrollBar(objectScrollBar_Base);
			KTUIScrollBar.RegisterScrolledItem(objectScrollBar_Bar, gameObject);
			KTUIScrollBar.RegisterScrolledItem(objectScrollBar_Base, gameObject);

			if (objectDrag != null)
			{
				KTUIScrollBar.RegisterScrolledItem(objectScrollBar_Bar, objectDrag);
				KTUIScrollBar.RegisterScrolledItem(objectScrollBar_Base, objectDrag);

				foreach (Transform transform in objectDrag.transform)
				{
					KTUIScrollBar.RegisterScrolledItem(objectScrollBar_Bar, transform.gameObject);
					KTUIScrollBar.RegisterScrolledItem(objectScrollBar_Base, transform.gameObject);
				}
			}

			UpdateListItem();
			UpdateScrollBarSize();
			UpdateScrollBarPosition();

			vectScroll = Vector3.zero;
			isStartProcess = true;
		}
	}

	protected override void OnDestroyCalled()
	{
		base.OnDestroyCalled();

		KTUIScrollBar.UnregisterScrollBar(objectScrollBar_Bar);
		KTUIScrollBar.UnregisterScrollBar(objectScrollBar_Base);
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();

		UpdateProcess();
	}

	/// <summary>
	/// The scroll bar size runs before Scroll, so a pos written by Scroll is only turned into a
	/// drag position on the next frame.
	/// </summary>
	public void UpdateProcess()
	{
		StartProcess();

		if (isUpdateListItem)
		{
			UpdateListItem();
		}

		UpdateScrollBarSize();

		Scroll(vectScroll);
		// The velocity shrinks to 10% per second regardless of frame rate; for example, with
		// deltaTime 0.5 it is multiplied by about 0.316.
		vectScroll *= Mathf.Pow(0.1f, Time.deltaTime);

		// Marks the next slide event as the first of a new frame, so OnSliding replaces vectScroll
		// instead of adding to it.
		isResetScroll = true;
	}

	protected void Scroll(Vector3 vect)
	{
		if (scriptScrollBar != null && scriptScrollBar.IsShowingScrollBar())
		{
			if (Mathf.Abs(transform.lossyScale.x) > 0.0001f)
			{
				if (Mathf.Abs(transform.lossyScale.y) > 0.0001f && vect != Vector3.zero)
				{
					// Dividing by lossyScale converts the world-space drag delta to the drag
					// object's local units. Only y is used in this branch.
					float _moveY = objectDrag.transform.localPosition.y + (vect.y / transform.lossyScale.y);
					Vector3 vect2 = ClampDragObjectPos(new Vector3(objectDrag.transform.localPosition.x, _moveY, objectDrag.transform.localPosition.z));

					// Converts the clamped y into a 0..1 ratio of boundsMove, then into scroll bar
					// pos. UpdateScrollBarSize maps it back to a position.
					float ratioY = Mathf.Abs(vect2.y - boundsMove.min.y) / boundsMove.size.y;
					scriptScrollBar.pos = ratioY * (scriptScrollBar.total - scriptScrollBar.page);
				}
			}
		}
		else
		{
			if (Mathf.Abs(transform.lossyScale.x) > 0.0001f)
			{
				if (Mathf.Abs(transform.lossyScale.y) > 0.0001f)
				{
					SetDragObjectPos(new Vector3(
					objectDrag.transform.localPosition.x + (vect.x / transform.lossyScale.x),
					objectDrag.transform.localPosition.y + (vect.y / transform.lossyScale.y),
					objectDrag.transform.localPosition.z));

					UpdateScrollBarPosition();
				}
			}
		}
	}

	protected virtual void UpdateScrollBarSize()
	{
		if (objectScrollBar == null)
			return;

		if (!isVerticalAdd)
			return;

		// total is the content height and page the visible height. Example: total 400, page 100
		// and pos 150 give ratio 0.5, so the drag y becomes boundsMove.min.y plus half its height.
		scriptScrollBar.length = range.height;
		scriptScrollBar.total = boundsItems.size.y;
		scriptScrollBar.page = range.height;

		float wR = scriptScrollBar.total - scriptScrollBar.page;

		if (wR > 0)
		{
			float ratioY = scriptScrollBar.pos / (scriptScrollBar.total - scriptScrollBar.page);
			objectDrag.transform.localPosition = new Vector3(objectDrag.transform.localPosition.x, ratioY * boundsMove.size.y + boundsMove.min.y, objectDrag.transform.localPosition.z);
		}

		float wW = scriptScrollBar.width;
		// Places the bar at the right edge of range, inset by half its width.
		objectScrollBar.transform.localPosition = new Vector3(range.xMax - (wW * 0.5f), 0, 1);
	}

	protected virtual void UpdateScrollBarPosition()
	{
		if (isScrolling || Mathf.Abs(vectScroll.y) > 0.001f)
		{
			fScrollAlpha = GameMath.MoveValue(fScrollAlpha, 3.0f, Time.deltaTime / 0.33f);
			if (fScrollAlpha >= 1)
				fScrollAlpha = 3;
		}
		else
		{
			fScrollAlpha = GameMath.MoveValue(fScrollAlpha, 0.0f, Time.deltaTime / 0.5f);
		}

		fScrollAlpha = 1;
		scriptScrollBar.alpha = Mathf.Clamp01(fScrollAlpha);
	}

	public void OnSliding(MouseManager_EventParam p)
	{
		if (isScrolling && isEnableScroll)
		{
			if (isResetScroll)
			{
				vectScroll = p.vectDrag;
				isResetScroll = false;
			}
			else
			{
				vectScroll += p.vectDrag;
			}

			// Consumes the device movement once it has been taken as scroll input.
			p.device.ResetMove();
		}

		if (isSwiping)
		{
			parent.SendMessage("OnSliding", p);
		}
	}

	public void OnSlideStart(MouseManager_EventParam p)
	{
		// A slide whose x movement exceeds its y movement becomes a swipe forwarded to parent only
		// when swiping is enabled. Every other slide scrolls.
		if (Mathf.Abs(p.vectDrag.x) > Mathf.Abs(p.vectDrag.y) && isEnableSwipe)
		{
			parent.SendMessage("OnSlideStart", p, SendMessageOptions.DontRequireReceiver);
			isSwiping = true;
		}
		else
		{
			isScrolling = true;
		}
	}

	public void OnSlideEnd(MouseManager_EventParam p)
	{
		if (isSwiping)
		{
			parent.SendMessage("OnSlideEnd", p, SendMessageOptions.DontRequireReceiver);
		}

		isSwiping = false;
		isScrolling = false;
	}

	public override void OnMouseEvent_MouseDown(MouseManager_EventParam p)
	{
		StopScroll();

		isSwiping = false;
		isScrolling = false;

		base.OnMouseEvent_MouseDown(p);
	}

	/// <summary>
	/// Returns true if a fling faster than 0.01 was in progress, letting callers tell whether the
	/// press only stopped inertia.
	/// </summary>
	public bool StopScroll()
	{
		bool rtn = false;

		if (Mathf.Sqrt(vectScroll.x * vectScroll.x + vectScroll.y * vectScroll.y) > 0.01f)
		{
			rtn = true;
		}

		vectScroll = Vector3.zero;
		isResetScroll = true;

		return rtn;
	}

	/// <summary>
	/// Stops inertia while the user drags this list's own scroll bar, matched by name.
	/// </summary>
	public void OnDragging(string name)
	{
		if (scriptScrollBar != null && scriptScrollBar.name == name)
		{
			StopScroll();
		}
	}

	public void OnScrollPage(string name)
	{
		if (scriptScrollBar != null && scriptScrollBar.name == name)
		{
			StopScroll();
		}
	}

	public void OnMouseWheel(MouseManager_EventParamDirect p)
	{
		if (scriptScrollBar != null && scriptScrollBar.IsShowingScrollBar() && objectDrag != null)
		{
			bool isForward = (p.fParam >= 0);

			// Each wheel notch moves by the height of the most recently added item. A non-negative
			// fParam moves down in y.
			float _moveY = (isForward) ? -recentItemBound.height : recentItemBound.height;
			StopScroll();
			Scroll(new Vector3(0, _moveY, 0));
		}
	}

	public void AddListItem(GameObject obj)
	{
		if (objNoData != null)
		{
			objNoData.SetActive(false);
		}

		Rect BB = obj.GetBound(true, false);

		float x, y;
		float z = 10;
		if (isVerticalAdd)
		{
			// Example: lineItems 3 and range.width 300 put columns at x -100, 0 and 100. The row's
			// y sits below the current content bottom by the item's top extent plus itemSpace.
			int nIndex = nItems % lineItems;
			x = range.width * ((nIndex + 0.5f) / lineItems - 0.5f);
			y = boundsItems.min.y - (BB.yMax + itemSpace);
		}
		else
		{
			int nIndex = nItems % lineItems;
			y = range.height * ((nIndex + 0.5f) / lineItems - 0.5f);
			x = boundsItems.max.x + ((-BB.xMin) + itemSpace);
		}

		MouseCollider col = obj.GetCollider();
		Vector2 centerTemp = Vector2.zero;

		// The collider center is restored to its value from before reparenting and the layer
		// change.
		if (col != null)
			centerTemp = new Vector2(col.center.x, col.center.y);

		obj.transform.parent = objectDrag.transform;
		obj.transform.localPosition = new Vector3(x, y, z);
		obj.SetLayerChildAll(gameObject, 0);

		if (col != null)
			col.center = centerTemp;

		nItems++;
		// Bounds are recomputed only when a row fills, so every item in a row is placed against
		// the same bottom and shares its y.
		if (nItems % lineItems == 0)
		{
			boundsItems = objectDrag.CalcBounds();
		}

		isUpdateListItem = true;
		recentItemBound = BB;

		if (objectScrollBar_Bar != null)
		{
			// Items added later are registered only with the Bar, not the Base.
			KTUIScrollBar.RegisterScrolledItem(objectScrollBar_Bar, obj);
		}
	}

	public virtual void UpdateListItem()
	{
		boundsItems = objectDrag.CalcBounds();

		float min_x = 0;
		float max_x = 0;
		float min_y = 0;
		float max_y = 0;

		// min_y and max_y are offsets from the current drag position that align the content top
		// with the range top and the content bottom with the range bottom. Example: height 100
		// with content from -300 to 0 gives 49.9 and 250.1.
		min_y = range.height * 0.5f - (boundsItems.max.y + fSafeRange);
		max_y = -range.height * 0.5f - (boundsItems.min.y - fSafeRange);
		// When the content is shorter than range, the range collapses to one position, locking the
		// list.
		if (max_y < min_y)
			max_y = min_y;

		boundsMove = new Bounds();
		// min_x and max_x are zero, so clamping pins x to its current value.
		boundsMove.min = new Vector3(objectDrag.transform.localPosition.x + min_x, objectDrag.transform.localPosition.y + min_y, objectDrag.transform.localPosition.z);
		boundsMove.max = new Vector3(objectDrag.transform.localPosition.x + max_x, objectDrag.transform.localPosition.y + max_y, objectDrag.transform.localPosition.z);

		isUpdateListItem = false;
	}

	Vector3 ClampDragObjectPos(Vector3 pos)
	{
		float nx = pos.x;
		float ny = pos.y;

		if (nx < boundsMove.min.x)
			nx = boundsMove.min.x;

		if (nx > boundsMove.max.x)
			nx = boundsMove.max.x;

		if (ny < boundsMove.min.y)
			ny = boundsMove.min.y;

		if (ny > boundsMove.max.y)
			ny = boundsMove.max.y;

		return new Vector3(nx, ny, pos.z);
	}

	void SetDragObjectPos(Vector3 pos)
	{
		objectDrag.transform.localPosition = ClampDragObjectPos(pos);
	}

	public void DeleteAllItems()
	{
		GameObject.Destroy(objectDrag);
		// Bounds are cleared before recreating the drag object, so a no-data object is placed
		// against empty bounds in the first slot.
		boundsItems = new Bounds();
		CreateObjectDrag();

		nItems = 0;

		if (scriptScrollBar != null)
		{
			scriptScrollBar.pos = 0;
		}
	}

	public void RefreshAllItems()
	{
		gameObject.BroadcastMessage("Refresh", SendMessageOptions.DontRequireReceiver);
	}

	protected virtual void CreateObjectDrag()
	{
		objectDrag = new GameObject("ListParent");
		objectDrag.transform.parent = gameObject.transform;
		// The list content sits at local z 100 and each item at z 10 within it.
		objectDrag.transform.localPosition = new Vector3(0, 0, 100);
		objectDrag.transform.localRotation = Quaternion.identity;
		objectDrag.transform.localScale = Vector3.one;
		objectDrag.layer = gameObject.layer;

		if (NoDataButton != null)
		{
			Rect BB = NoDataButton.GetBound(true, false);

			float x, y;
			float z = 10;
			if (isVerticalAdd)
			{
				int nIndex = 0;
				x = range.width * ((nIndex + 0.5f) / lineItems - 0.5f);
				y = boundsItems.min.y - (BB.yMax + itemSpace);
			}
			else
			{
				int nIndex = 0;
				y = range.height * ((nIndex + 0.5f) / lineItems - 0.5f);
				x = boundsItems.max.x + ((-BB.xMin) + itemSpace);
			}

			objNoData = GameObject.Instantiate(NoDataButton) as GameObject;
			objNoData.transform.parent = objectDrag.transform;
			objNoData.transform.localPosition = new Vector3(x, y, z);
			objNoData.transform.localRotation = Quaternion.identity;
			objNoData.SetLayerChildAll(gameObject, 0);
		}

		// Flags the next update to recompute the item bounds and movement range for the new,
		// possibly empty, content.
		isUpdateListItem = true;
	}
}
