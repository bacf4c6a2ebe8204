/*
 * Holds settings for a colour highlight: semi-transparent white by default (alpha 150/255) and a
 * disable flag.
 */
using UnityEngine;

/// <summary>
/// カラーハイライト
/// </summary>
public class KTUIColorHighligher : ExMonoBehaviour {

	// カラーハイライト時の色
	public Color color_highlight = new Color(1.0f, 1.0f, 1.0f, 150.0f/255.0f);

	// ハイライトしてるかどうか
	private bool isHighlighted = false;
	private GameObject[] objHighlighter = null;

	public bool isDisable=false;


	void KeepCompilerQuiet(){
		if(isHighlighted){}
		if(objHighlighter!=null){}
	}
}
