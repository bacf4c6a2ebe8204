/*
 * Debug scene whose only behaviour is re-enabling input keys disabled for the scene switch.
 */
using UnityEngine;
using DG.Tweening;

public class DebugZenvelio : CameraBase
{
	protected override void OnStart()
	{
		base.OnStart();
		
		MouseManager_InputPlane.Instance.EnableKey(MouseManager_InputPlane.KeyDisableReason.SwitchScene);
	}
}
