/*
 * Overrides the base camera's rect update with an empty body, so this hook never changes the
 * viewport's rect.
 */
using UnityEngine;

public class KTUIListBoxViewport : CameraBase
{
	protected override void UpdateCameraRect()
	{
	}
}
