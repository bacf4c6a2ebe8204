/*
 * Binds the parent Canvas to this camera in ScreenSpaceCamera mode on the same layer. Unless
 * noGrey is set without allBlack, it places a block behind the canvas contents that dims at 70%
 * black, or is opaque when allBlack is set.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ExecuteInEditMode makes Start run in the editor as well, so the canvas binding and block appear
/// outside play mode.
/// </summary>
[ExecuteInEditMode]
public class CationCanvas : MonoBehaviour {

    //注意，CationCanvas组件要挂在ui层的Camera对象上

    public Canvas canvas;

    public bool noGrey;

    public bool allBlack;

    void Start () {
		if(canvas == null)
			canvas = transform.GetComponentInParent<Canvas>();
		if (canvas != null)
        {
            canvas.renderMode = RenderMode.ScreenSpaceCamera;
            canvas.worldCamera = GetComponent<Camera>();
            canvas.gameObject.layer = gameObject.layer;
        }

        if (canvas != null && (!noGrey || allBlack))
        {
            Transform block = canvas.transform.Find("block");
            if (block == null)
                block = (new GameObject("block", typeof(Image), typeof(MouseCollider))).transform;
            else if (block.GetComponent<MouseCollider>() == null)
                block.gameObject.AddComponent<MouseCollider>();
            block.SetParent(canvas.transform);
            block.localPosition = Vector3.zero;
            block.GetComponent<RectTransform>().anchorMin = Vector2.zero;
            block.GetComponent<RectTransform>().anchorMax = Vector2.one;
            // Offsets of 1000 past each canvas edge keep the block covering areas beyond the
            // canvas bounds.
            block.GetComponent<RectTransform>().offsetMin = new Vector2(-1000, -1000);
            block.GetComponent<RectTransform>().offsetMax = new Vector2(1000, 1000);

            // As the first sibling, the block draws beneath every other child of the canvas.
            block.SetAsFirstSibling();
            block.localScale = Vector3.one;
            if (allBlack)
                block.GetComponent<Image>().color = new Color(0.0f, 0.0f, 0.0f, 1f);
            else
                block.GetComponent<Image>().color = new Color(0.0f, 0.0f, 0.0f, 0.7f);
            block.GetComponent<MouseCollider>().size = new Vector2(2000, 2000);
        }
    }
}
