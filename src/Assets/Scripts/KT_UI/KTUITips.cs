/*
 * Runs a tooltip panel: its text can be set through a localization key or as literal text, and a
 * button push hides it. setParentRelativePos places the tip beside a target RectTransform
 * according to a TipDisplayPos. It does this by positioning the tip under the target, moving it
 * under the target's Canvas, and clamping it inside the canvas rect.
 */
using UnityEngine;
using TMPro;

public class KTUITips : MonoBehaviour{

    public enum TipDisplayPos {
        TOP,
        BOTTOM,
        LEFT,
        RIGHT,
        BOTTOM_LEFT,
        TOP_LEFT,
        CenterRight,
        BottomRight,
        LEFT_UP,
        TOP_UP
    }
	[SerializeField]
	private LocalizationResponder _tipText;

    public string tipLabel {
        get {
            // Both accessors accept a missing text reference: getters return an empty string and
            // setters do nothing.
            return _tipText == null ? string.Empty : _tipText.key;
        }
        set {
            if (_tipText == null) {
                return;
            }
            _tipText.key = value;
        }
    }

    public string tipText {
        get {
            if (_tipText == null) {
                return string.Empty;
            }
            TextMeshProUGUI text = _tipText.GetComponent<TextMeshProUGUI>();
            return text == null ? string.Empty : text.text;
        }
        set {
            if (_tipText == null) {
                return;
            }
            TextMeshProUGUI text = _tipText.GetComponent<TextMeshProUGUI>();
            if (text == null) {
                return;
            }
            text.text = value;
        }
    }
	
	void Start () {
	
	}
	
	void Update () {
	
	}

	/// <summary>
	/// Any button push hides the tip, whatever the name.
	/// </summary>
	public void OnPushButton(string name)
	{
		this.gameObject.SetActive(false);
	}

    public void setParentRelativePos(TipDisplayPos posSetting, RectTransform parent = null) {
        if (parent == null) {
            // Without a parent the tip is neither moved nor reparented.
            return;
        }
        RectTransform rectTransform = GetComponent<RectTransform>();
        Vector2 newPos;
        newPos = new Vector2();
        switch (posSetting) {
        // Offsets are relative to the parent's anchored origin: TOP and TOP_UP raise the tip by
        // its own height, BOTTOM lowers it by the parent's height, LEFT shifts it left by its own
        // width and RIGHT shifts it right by the parent's width.
        case TipDisplayPos.TOP:
        case TipDisplayPos.TOP_UP:
            newPos.y += rectTransform.rect.height;
            break;
        case TipDisplayPos.BOTTOM:
            newPos.y -= parent.rect.height;
            break;
        case TipDisplayPos.LEFT:
            newPos.x -= rectTransform.rect.width;
            break;
        case TipDisplayPos.RIGHT:
            newPos.x += parent.rect.width;
            break;
        case TipDisplayPos.BOTTOM_LEFT:
            newPos.y -= parent.rect.height;
            // Shifting left by the width difference lines up the tip's right edge with the
            // parent's; a 300-wide tip over a 100-wide parent moves 200 left.
            newPos.x -= (rectTransform.rect.width - parent.rect.width);
            break;
        case TipDisplayPos.TOP_LEFT:
            newPos.y += rectTransform.rect.height;
            newPos.x -= (rectTransform.rect.width - parent.rect.width);
            break;
        case TipDisplayPos.CenterRight:
            newPos.x += parent.rect.width;
            // Centres the tip vertically on the parent: a 100-high parent and a 60-high tip give y
            // -= 20.
            newPos.y -= (parent.rect.height - rectTransform.rect.height) / 2;
            break;
        case TipDisplayPos.BottomRight:
            newPos.y -= parent.rect.height;
            newPos.x += parent.rect.width;
            break;
        case TipDisplayPos.LEFT_UP:
            // Lines up the tip's bottom with the parent's bottom and puts the tip to the parent's
            // left.
            newPos.y += rectTransform.rect.height - parent.rect.height;
            newPos.x -= rectTransform.rect.width;
            break;
        }

        rectTransform.SetParent(parent);
        rectTransform.anchoredPosition = newPos;
        // SetParent keeps the world position by default, so the offset placed under the target
        // carries over when the tip moves under the canvas.
        rectTransform.SetParent(parent.GetComponentInParent<Canvas>().transform);
        // Clamps x to between 0 and canvas width minus tip width, and y to between -(canvas height
        // minus tip height) and 0; for a 1920x1080 canvas and a 400x200 tip that is x 0..1520 and
        // y -880..0.
        rectTransform.anchoredPosition = new Vector2(Mathf.Clamp(rectTransform.anchoredPosition.x, 0,
                                                                 rectTransform.parent.GetComponent<RectTransform>().rect.width - rectTransform.rect.width),
                                                     Mathf.Clamp(rectTransform.anchoredPosition.y, -rectTransform.parent.GetComponent<RectTransform>().rect.height + rectTransform.rect.height,
                                                                0));
    }
}
