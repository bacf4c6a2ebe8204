/*
 * Reads the stored rate remapped, so 0 gives rateMin and 1 gives 1; OnUpdateRate fires only on
 * change, OnChangeVisible on every set.
 */
using UnityEngine;

public class ZENNEDEXBar : MonoBehaviour
{
	public float rateMin = 0.0f;
	float __rate = 1.0f;
	public float rate {
		get { return __rate * (1-rateMin) + rateMin; }
		set {
			if (__rate != value) {
				__rate = value;
				OnUpdateRate();
			}
		}
	}
	bool __isVisible = true;
	public bool isVisible {
		get { return __isVisible; }
		set {
			__isVisible = value;
			OnChangeVisible();
		}
	}

	protected virtual void OnUpdateRate() {}
	protected virtual void OnChangeVisible() {}
}
