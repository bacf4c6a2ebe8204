/*
 * Every frame, copies this object's sorting layer and order into public fields for viewing in the
 * Inspector. They come from the Renderer or, when there is none, from SetSortingLayer.
 */
using UnityEngine;

public class _DebugShowSortingLayer : MonoBehaviour {

	public string sortingLayer;
	public int orderInLayer;
	
	void Update () {
		Renderer spRenderer = GetComponent<Renderer>();
		if(spRenderer != null) {
			sortingLayer = spRenderer.sortingLayerName;
			orderInLayer = spRenderer.sortingOrder;
		} else {
			if(GetComponent<SetSortingLayer>() != null) {
				sortingLayer = GetComponent<SetSortingLayer>().SortingLayer;
				orderInLayer = GetComponent<SetSortingLayer>().OrderInLayer;
			}
		}
	}

}
