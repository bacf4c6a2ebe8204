/*
 * Forwards mouse down and mouse up to a receiver object as OnPushButtonOn and OnPushButtonOff,
 * each message carrying this object's name.
 */
using UnityEngine;

/// <summary>
/// Pushボタンです。  同フレーム内でPushとUpが処理されます.
/// </summary>
public class PushOnlyButton : ExMonoBehaviour
{
	public GameObject messageReciever = null;

	/// <summary>
	/// Set on mouse down, so an up without a preceding down sends nothing. Cleared on every up.
	/// </summary>
	protected bool	isMousePush	= false;

	public override void	OnMouseEvent_MouseDown(MouseManager_EventParam p)
	{
		isMousePush = true;

		if (messageReciever != null) {
			messageReciever.SendMessage("OnPushButtonOn", name, SendMessageOptions.DontRequireReceiver);
		}
	}

	public override void	OnMouseEvent_MouseUp(bool isThis, MouseManager_EventParam p)
	{
		if (isMousePush && (messageReciever != null)) {
			messageReciever.SendMessage("OnPushButtonOff", name, SendMessageOptions.DontRequireReceiver);
		}
		isMousePush = false;
	}

}
