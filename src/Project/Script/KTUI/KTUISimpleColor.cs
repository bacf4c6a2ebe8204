/*
 * Applies color to the renderer through a MaterialPropertyBlock on _Color, reapplying only when
 * the field differs from the last applied value.
 */
using UnityEngine;
/// <summary>
/// 色付けのみ行うスクリプト
/// </summary>
public class KTUISimpleColor : MonoBehaviour
{
	private Color _color;
	public Color color = Color.white;
	MaterialPropertyBlock mpb;
	int mpb_colorID;

	void Start(){
		SetRenderSetting();
	}

	void Update(){
		if (this.color != this._color){
			SetRenderSetting();
		}
	}

    void OnValidate() {
        SetRenderSetting();
    }

    void SetRenderSetting() {
	    // Created lazily because OnValidate can run before Start.
	    if (this.mpb == null) {
            this.mpb = new MaterialPropertyBlock();
            this.mpb_colorID = Shader.PropertyToID("_Color");
        }
	    this.mpb.Clear();
	    this.mpb.SetColor(this.mpb_colorID, this.color);
	    this.GetComponent<Renderer>().SetPropertyBlock(this.mpb);

        this._color = this.color;
    }
}
