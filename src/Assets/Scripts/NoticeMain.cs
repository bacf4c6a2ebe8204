/*
 * Camera-based scene whose start only runs CameraBase's OnStart.
 */
using UnityEngine;

public class NoticeMain : CameraBase
{
    protected override void OnStart()
    {
        base.OnStart();
    }
}
