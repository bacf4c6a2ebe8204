/*
 * Runs in edit mode as well as play mode. On Awake it resets this RectTransform's anchored
 * position and sets the parent CanvasScaler's reference resolution to 1334×750. A name containing
 * "left" or "right", in any case, also pins pivot and anchors to the middle of that edge.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class CanvasAligner : MonoBehaviour
{
    private const float yOffSet = 22.245762f;
   public  CanvasAligner()
    {

    }
    void Awake () {

        // "left" is tested first, so a name containing both words is aligned left.
        if (gameObject.name.ToLower().Contains("left"))
        {
            GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
            // 1334×750 matches the base design size CameraMain uses.
            GetComponentInParent<CanvasScaler>().referenceResolution = new Vector2(1334, 750);
            GetComponent<RectTransform>().pivot = new Vector2(0, .5f);
            GetComponent<RectTransform>().anchorMax = new Vector2(0, .5f);
            GetComponent<RectTransform>().anchorMin = new Vector2(0, .5f);
           
        }
        else if (gameObject.name.ToLower().Contains("right"))
        {
            GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
            GetComponentInParent<CanvasScaler>().referenceResolution = new Vector2(1334, 750);
            GetComponent<RectTransform>().pivot = new Vector2(1, .5f);
            GetComponent<RectTransform>().anchorMax = new Vector2(1, .5f);
            GetComponent<RectTransform>().anchorMin = new Vector2(1, .5f);
            
        }
        else
        {
            GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
            GetComponentInParent<CanvasScaler>().referenceResolution = new Vector2(1334, 750);
        }

    }

    // Update is called once per frame
    void Update () {
	
	}
}
