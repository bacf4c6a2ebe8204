/*
 * Debug view scene that re-enables input disabled for the scene switch on start and ignores all
 * button presses.
 */
using UnityEngine;
using DG.Tweening;

public class DebugView : CameraBase
{
	protected override void OnStart()
	{
		base.OnStart();
		
		MouseManager_InputPlane.Instance.EnableKey(MouseManager_InputPlane.KeyDisableReason.SwitchScene);
	}

	public void OnPushButton(string name)
	{

	}
}
