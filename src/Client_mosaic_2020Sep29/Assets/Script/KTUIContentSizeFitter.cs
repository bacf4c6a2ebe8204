/*
 * Lays out only on demand: Run enables the fitter, rebuilds at once and disables it again;
 * OnDisable does nothing.
 */
using UnityEngine;
using UnityEngine.UI;


public class KTUIContentSizeFitter : ContentSizeFitter
{
	protected override void OnDisable(){}

	public void Run()
	{
		enabled = true;
		LayoutRebuilder.ForceRebuildLayoutImmediate(GetComponent<RectTransform>());
		enabled = false;
	}
}
