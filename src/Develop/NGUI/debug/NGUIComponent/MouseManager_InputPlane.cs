/*
 * Polls up to two touches each Update into PointDevice slots and turns each finger's press, move
 * and release into events. The events go to the object HitTest finds under the finger at press; a
 * touch over a UI element without a MouseCollider gets no target. MouseDown and MouseUp go to
 * every ExMonoBehaviour on the target, and the other gestures go by SendMessage. With two fingers
 * down, single-finger gestures stop and pinch and pan go to the first slot's target. DisableKey
 * halts polling until every reason is cleared.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

// 入力面:タッチを拾って、指の下のMouseColliderのオブジェクトへイベントを送る
//  OnMouseEvent_MouseDown / OnMouseEvent_MouseUp (ExMonoBehaviour)
//  SendMessage : OnTap, OnLongTouch, OnSlideStart, OnSliding, OnSlideEnd, OnFlick,
//                OnStartMultiTouch, OnMultiTouching, OnEndMultiTouch
public class MouseManager_InputPlane : MonoBehaviour
{
	// キー操作を止める理由(理由ごとに止めて、全部解除されたら操作できる)
	public enum KeyDisableReason
	{
		SwitchScene,		// シーン切り替え中
	}

	const float SLIDE_START_PIXEL = 16f;		// スライド開始とみなす移動量
	/// <summary>
	/// Checked against the last frame's movement over Time.deltaTime at release: 20 pixels in a
	/// 0.0133 s frame is about 1500.
	/// </summary>
	const float FLICK_PIXEL_PER_SEC = 1500f;	// フリックとみなす速さ

	// 指一本分の状態
	public class PointDevice
	{
		public int fingerId = -1;
		public bool isPush = false;
		/// <summary>
		/// Stays set for the rest of the touch and turns the release into OnSlideEnd instead of
		/// OnTap.
		/// </summary>
		public bool isSlide = false;
		public bool isLongTouch = false;
		public float fPushTime = 0f;
		public Vector3 posDown;				// 押した位置(pixel)
		public Vector3 posNow;				// 今の位置(pixel)
		public Vector3 posMove;				// 最後のResetMoveからの移動量(pixel)
		public Vector3 vectMove;			// 最後のフレームの移動量(pixel)
		public GameObject target;			// イベントを受け取るオブジェクト

		// 受け取るオブジェクトを変える
		public void TransfarRecieveObject(GameObject obj)
		{
			target = obj;
		}

		/// <summary>
		/// Zeroes only posMove, so vectDrag restarts here while posDown, slide detection and
		/// GetAngleID still use the press point.
		/// </summary>
		public void ResetMove()
		{
			posMove = Vector3.zero;
		}

		// 押してからの移動方向(nDivide分割)
		public int GetAngleID(int nDivide)
		{
			return MouseManager.GetAngleID(posNow - posDown, nDivide);
		}
	}

	private static MouseManager_InputPlane __instance = null;
	/// <summary>
	/// Creates a persistent object on first use. AddComponent runs Awake at once, which fills
	/// __instance before it is returned.
	/// </summary>
	public static MouseManager_InputPlane Instance
	{
		get
		{
			if (__instance == null)
			{
				GameObject obj = new GameObject("InputPlane");
				DontDestroyOnLoad(obj);
				obj.AddComponent<MouseManager_InputPlane>();
			}
			return __instance;
		}
	}

	private int nKeyDisable = 0;			// KeyDisableReasonのビット
	private PointDevice[] devices = new PointDevice[] { new PointDevice(), new PointDevice() };

	// マルチタッチ(2本指)
	private bool isMultiTouch = false;
	private float fMultiTouchLengthPrev;
	public Vector3 multiTouchEndPos { get; private set; }		// 2本指の中心(pixel)
	public Vector3 multiTouchPosVector { get; private set; }	// 中心の移動量(最後のResetMultiTouchMoveから)
	public float multiTouchLength { get; private set; }			// 指の間の変化量(最後のResetMultiTouchMoveから)

	void Awake()
	{
		__instance = this;
	}

	void OnDestroy()
	{
		if (__instance == this)
		{
			__instance = null;
		}
	}

	public void DisableKey(KeyDisableReason reason)
	{
		// Sets the reason's bit and drops held fingers immediately, so those touches get no
		// MouseUp, tap or slide end.
		nKeyDisable |= 1 << (int)reason;
		ResetMouseDown();
	}

	public void EnableKey(KeyDisableReason reason)
	{
		nKeyDisable &= ~(1 << (int)reason);
	}

	public bool IsDisableKey()
	{
		return nKeyDisable != 0;
	}

	// 押されている指の数
	public int GetDeviceNum()
	{
		int n = 0;
		foreach (var d in devices)
		{
			if (d.isPush) n++;
		}
		return n;
	}

	// 押している指を放したことにする(以降その指のイベントは送らない)
	public void ResetMouseDown()
	{
		foreach (var d in devices)
		{
			d.isPush = false;
			d.target = null;
		}
		// Targets are already cleared at this point, so EndMultiTouch only resets the flag and
		// finds no receiver.
		EndMultiTouch();
	}

	public void ResetMultiTouchMove()
	{
		multiTouchPosVector = Vector3.zero;
		multiTouchLength = 0f;
	}

	void Update()
	{
		if (IsDisableKey())
		{
			// Touches are not polled while disabled. A finger that is already down when input
			// returns is ignored until it is pressed again, since only Began starts a slot.
			return;
		}

		int nTouch = Mathf.Min(Input.touchCount, devices.Length);
		for (int i = 0; i < nTouch; i++)
		{
			UpdateTouch(Input.GetTouch(i));
		}
		// 途中で消えた指は放したことにする
		foreach (var d in devices)
		{
			if (d.isPush && !IsTouching(d.fingerId))
			{
				TouchEnd(d, d.posNow);
			}
		}
		UpdateMultiTouch();
	}

	bool IsTouching(int fingerId)
	{
		for (int i = 0; i < Input.touchCount; i++)
		{
			if (Input.GetTouch(i).fingerId == fingerId) return true;
		}
		return false;
	}

	PointDevice GetDevice(int fingerId)
	{
		// Prefers the slot this finger already holds, else the first free one. It returns null
		// when both slots are held by other fingers, which drops the touch.
		foreach (var d in devices)
		{
			if (d.isPush && d.fingerId == fingerId) return d;
		}
		foreach (var d in devices)
		{
			if (!d.isPush) return d;
		}
		return null;
	}

	void UpdateTouch(Touch touch)
	{
		PointDevice d = GetDevice(touch.fingerId);
		if (d == null)
		{
			return;
		}
		Vector3 pos = new Vector3(touch.position.x, touch.position.y, 0f);
		if (!d.isPush)
		{
			if (touch.phase == TouchPhase.Began)
			{
				TouchBegin(d, touch.fingerId, pos);
			}
			return;
		}
		if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
		{
			TouchEnd(d, pos);
		}
		else
		{
			TouchMove(d, pos);
		}
	}

	void TouchBegin(PointDevice d, int fingerId, Vector3 pos)
	{
		d.fingerId = fingerId;
		d.isPush = true;
		d.isSlide = false;
		d.isLongTouch = false;
		d.fPushTime = 0f;
		d.posDown = pos;
		d.posNow = pos;
		d.posMove = Vector3.zero;
		d.vectMove = Vector3.zero;
		// The target is fixed at press and never re-hit-tested while moving, unless dragObject
		// changes it.
		d.target = IsOverUI(pos) ? null : HitTest(pos);

		if (d.target != null)
		{
			var p = new MouseManager_EventParam(d);
			// MouseDown reaches every ExMonoBehaviour on the target, without the IsDisableTarget
			// check that Send makes.
			foreach (var script in d.target.GetComponents<ExMonoBehaviour>())
			{
				script.OnMouseEvent_MouseDown(p);
			}
		}
	}

	void TouchMove(PointDevice d, Vector3 pos)
	{
		d.vectMove = pos - d.posNow;
		d.posMove += d.vectMove;
		d.posNow = pos;
		d.fPushTime += Time.deltaTime;

		// Positions above are still updated, so fingers without a target, or fingers during
		// multi-touch, keep feeding the pinch math.
		if (d.target == null || isMultiTouch)
		{
			return;
		}
		// Press at (100,100) and reach (110,113): the distance is about 16.4, so OnSlideStart
		// fires and the touch can no longer tap or long-touch.
		if (!d.isSlide && (d.posNow - d.posDown).magnitude >= SLIDE_START_PIXEL)
		{
			d.isSlide = true;
			Send(d, "OnSlideStart");
		}
		if (d.isSlide)
		{
			if (d.vectMove != Vector3.zero)
			{
				Send(d, "OnSliding");
			}
		}
		else if (!d.isLongTouch && d.fPushTime >= GetTapTime())
		{
			d.isLongTouch = true;
			Send(d, "OnLongTouch");
		}
	}

	void TouchEnd(PointDevice d, Vector3 pos)
	{
		d.vectMove = pos - d.posNow;
		d.posMove += d.vectMove;
		d.posNow = pos;
		d.isPush = false;

		GameObject target = d.target;
		// During multi-touch the release sends nothing, and the return skips the clear below,
		// which leaves devices[0].target for EndMultiTouch.
		if (target == null || isMultiTouch)
		{
			return;
		}
		if (d.isSlide)
		{
			Send(d, "OnSlideEnd");
			// Uses only the final frame's movement; the deltaTime test avoids dividing by zero.
			if (Time.deltaTime > 0f && d.vectMove.magnitude / Time.deltaTime >= FLICK_PIXEL_PER_SEC)
			{
				Send(d, "OnFlick");
			}
		}
		else if (!d.isLongTouch)
		{
			Send(d, "OnTap");
		}

		if (target != null)
		{
			// Re-hit-tests at the release point so receivers know whether the finger lifted over
			// the object it pressed.
			bool isThis = HitTest(pos) == target;
			var p = new MouseManager_EventParam(d);
			foreach (var script in target.GetComponents<ExMonoBehaviour>())
			{
				script.OnMouseEvent_MouseUp(isThis, p);
			}
		}
		d.target = null;
	}

	void UpdateMultiTouch()
	{
		if (devices[0].isPush && devices[1].isPush)
		{
			Vector3 center = (devices[0].posNow + devices[1].posNow) * 0.5f;
			// Dividing by screen height makes pinch values independent of resolution; Max guards
			// against a zero height.
			float length = (devices[0].posNow - devices[1].posNow).magnitude / Mathf.Max(Screen.height, 1);
			GameObject target = devices[0].target;
			if (!isMultiTouch)
			{
				isMultiTouch = true;
				multiTouchEndPos = center;
				fMultiTouchLengthPrev = length;
				ResetMultiTouchMove();
				if (target != null) target.SendMessage("OnStartMultiTouch", new MouseManager_EventParam_MultiTouch(this, devices, 2), SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				// Pan accumulates in world units. Pinch change is scaled by 4, so fingers moving
				// apart by 10% of screen height add 0.4.
				multiTouchPosVector += (center - multiTouchEndPos) * GetPos2World();
				multiTouchLength += (length - fMultiTouchLengthPrev) * 4f;
				multiTouchEndPos = center;
				fMultiTouchLengthPrev = length;
				if (target != null) target.SendMessage("OnMultiTouching", new MouseManager_EventParam_MultiTouch(this, devices, 2), SendMessageOptions.DontRequireReceiver);
			}
		}
		else if (isMultiTouch && GetDeviceNum() == 0)
		{
			// Multi-touch ends only when both fingers are up; while one remains, isMultiTouch
			// stays set and that finger sends no gestures.
			EndMultiTouch();
		}
	}

	void EndMultiTouch()
	{
		if (!isMultiTouch)
		{
			return;
		}
		isMultiTouch = false;
		GameObject target = devices[0].target;
		if (target != null) target.SendMessage("OnEndMultiTouch", new MouseManager_EventParam_MultiTouch(this, devices, 0), SendMessageOptions.DontRequireReceiver);
	}

	void Send(PointDevice d, string method)
	{
		if (d.target != null && !IsDisableTarget(d.target))
		{
			d.target.SendMessage(method, new MouseManager_EventParam(d), SendMessageOptions.DontRequireReceiver);
		}
	}

	bool IsDisableTarget(GameObject obj)
	{
		ExMonoBehaviour script = obj.GetComponent<ExMonoBehaviour>();
		return script != null && script.IsDisableKey();
	}

	// UI(ボタンなど)が指の下で一番手前ならそちらが受け取る
	bool IsOverUI(Vector3 pos)
	{
		EventSystem es = EventSystem.current;
		if (es == null)
		{
			return false;
		}
		PointerEventData pointer = new PointerEventData(es);
		pointer.position = new Vector2(pos.x, pos.y);
		List<RaycastResult> results = new List<RaycastResult>();
		es.RaycastAll(pointer, results);
		// UI wins only when the frontmost hit has no MouseCollider; without an EventSystem nothing
		// counts as UI.
		return results.Count > 0 && results[0].gameObject != null && results[0].gameObject.GetComponent<MouseCollider>() == null;
	}

	// 指の下で一番手前のコライダー(カメラのdepthが大きい順、同じならzが小さい順)
	GameObject HitTest(Vector3 pos)
	{
		var list = new MouseCollider.ColliderList(pos);
		Vector2 vpos = list.GetMouseViewportPos();
		GameObject hit = null;
		// Example: a collider on a depth-1 camera beats one on a depth-0 camera whatever its z; at
		// equal depth, z -5 beats z 0.
		float fDepth = float.MinValue;
		float fZ = float.MaxValue;
		for (int i = 0; i < list.GetLength(); i++)
		{
			if (!list.IsEnabled(i) || list.GetHitPlane(i) == MouseCollider.HitPlane.IgnoreDisable)
			{
				continue;
			}
			GameObject obj = list.GetGameObject(i);
			if (obj == null || !obj.activeInHierarchy)
			{
				continue;
			}
			Camera cam = obj.GetCamera();
			if (cam == null || !list.IsInside(i, cam, vpos, false))
			{
				continue;
			}
			float z = obj.transform.position.z;
			if (cam.depth > fDepth || (cam.depth == fDepth && z < fZ))
			{
				hit = obj;
				fDepth = cam.depth;
				fZ = z;
			}
		}
		if (hit != null)
		{
			MouseCollider mc = hit.GetComponent<MouseCollider>();
			// objTransfer redirects the hit, and the disable check applies to that final object.
			if (mc != null && mc.objTransfer != null)
			{
				hit = mc.objTransfer;
			}
			if (IsDisableTarget(hit))
			{
				hit = null;
			}
		}
		return hit;
	}

	float GetTapTime()
	{
		return MouseManager.Instance != null ? MouseManager.Instance.tapTime : 0.5f;
	}

	// pixel→ワールド座標の比率
	public float GetPos2World()
	{
		if (MouseManager.Instance != null && MouseManager.Instance.fMousePos2Pos > 0f)
		{
			return MouseManager.Instance.fMousePos2Pos;
		}
		return 0.01f;
	}
}
