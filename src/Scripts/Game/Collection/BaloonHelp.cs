/*
 * A help balloon that stores display text and destroys its own object once, guarded by isClose,
 * when a mouse-up reaches it or an update finds the input plane reporting zero devices.
 */
using UnityEngine;
using UnityEngine.UI;

public class BaloonHelp : ExMonoBehaviour
{
    private string __text = string.Empty;
    public string text { get { return __text; } set { UpdateText(value); } }
    public KTUIDrawWindow scriptWindow;
	
	private bool isClose = false;
	
    protected override void OnUpdate()
    {
        base.OnUpdate();
        if (isClose == false && MouseManager_InputPlane.Instance.GetDeviceNum() == 0)
        {
            Destroy(gameObject);
            isClose = true;
        }
    }
    void UpdateText(string s)
    {
        if (__text != s)
        {
            __text = s;
        }
    }
	
	public override void OnMouseEvent_MouseUp(bool isThis, MouseManager_EventParam p)
	{
		if (isClose == false)
        {
            Destroy(gameObject);
            isClose = true;
        }
	}
}
