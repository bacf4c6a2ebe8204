/*
 * On mouse-down, spawns a help balloon under the input plane at this object's position plus
 * posOffset. The position is converted through the object's camera when it has one. It then gives
 * the balloon dispText and passes the event device to it.
 */
using UnityEngine;

public class BaloonHelpCollider : ExMonoBehaviour
{
    public Vector3 posOffset = Vector3.zero;
    public string dispText = "";


    public override void OnMouseEvent_MouseDown(MouseManager_EventParam p)
    {
		var instance = Instantiate(SpriteCorrecter.GetPrefab(SpriteCorrecter.Prefab.BaloonHelp));
		instance.transform.parent = MouseManager.Instance.inputPlane.transform;
        
        var pos = this.transform.position + posOffset;
        CameraBase camBase = this.gameObject.GetCameraBase();
        if (camBase != null)
        {
            pos = MouseManager.Instance.ConvPos(camBase, pos);
        }
        // Fixed depth of 1, whatever the source object's z was.
        pos.z = 1.0f;
        instance.transform.position = pos;
        
        var script = instance.GetComponent<BaloonHelp>();
        if (script != null)
        {
            script.text = dispText;
        }
        p.device.TransfarRecieveObject(instance);
    }
}
