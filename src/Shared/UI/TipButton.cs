/*
 * Opens a tip box beside this button when OnPushButton is called. The box shows either literal
 * text or a label, and setting one of these properties empties the other.
 */
using UnityEngine;

public class TipButton : MonoBehaviour {
    private KTUITips tipBox;

    [SerializeField]
    private string _tipLabel = string.Empty;

    public string tipLabel {
        get {
            return _tipLabel;
        }
        set {
            _tipLabel = value;
            _tipText  = string.Empty;
        }
    }

    [SerializeField]
    private string _tipText  = string.Empty;

    public string tipText {
        get {
            return _tipText;
        }
        set {
            _tipText  = value;
            _tipLabel = string.Empty;
        }
    }

	public KTUITips.TipDisplayPos displayPos = KTUITips.TipDisplayPos.BOTTOM;
	/// <summary>
	/// 初期化処理
	/// </summary>
	void Start () {}

	/// <summary>
	///  更新
	/// </summary>
	void Update () {}

	/// <summary>
	/// ボタンの登録
	/// </summary>
	public void OnPushButton( string name ) {
		// Looks up the tip box once from this transform and keeps it for later presses.
		if(tipBox == null) {
			tipBox = KTUIRoot.GetTipBox(this.transform);
		}

		// Text takes priority over the label. If both are empty, the box opens with empty text.
		if (_tipText.Length > 0) {
			tipBox.tipText  = _tipText;
        }
		else if(_tipLabel.Length > 0) {
			tipBox.tipLabel = _tipLabel;
        }
		else {
			tipBox.tipText  = string.Empty;
        }

		tipBox.setParentRelativePos(displayPos, this.GetComponent<RectTransform>());
		tipBox.gameObject.SetActive( true );
	}
}
