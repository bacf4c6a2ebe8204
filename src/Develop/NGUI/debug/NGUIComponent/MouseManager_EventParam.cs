/*
 * Wraps one finger's PointDevice for event receivers. The properties read the device live, so
 * their values change as the finger moves, and setting dragObject redirects that finger's later
 * events. The second class carries one float, such as a wheel value.
 */
using UnityEngine;

// MouseManager_InputPlaneから送るイベントの引数(指一本分)
public class MouseManager_EventParam
{
	public MouseManager_InputPlane.PointDevice device;

	public MouseManager_EventParam(MouseManager_InputPlane.PointDevice d)
	{
		device = d;
	}

	// 今の位置(pixel)
	public Vector3 posGlobal
	{
		get { return device.posNow; }
	}

	// 最後のResetMoveからの移動量(ワールド座標)
	public Vector3 vectDrag
	{
		// A 200-pixel drag at the fallback ratio of 0.01 gives 2 world units.
		get { return device.posMove * MouseManager_InputPlane.Instance.GetPos2World(); }
	}

	// 以降のイベントを受け取るオブジェクト(ドラッグ用に作ったオブジェクトへ切り替える)
	public GameObject dragObject
	{
		get { return device.target; }
		set { device.TransfarRecieveObject(value); }
	}
}

// 値一つのイベント引数(ホイールなど)
public class MouseManager_EventParamDirect
{
	public float fParam;

	public MouseManager_EventParamDirect(float f)
	{
		fParam = f;
	}
}
