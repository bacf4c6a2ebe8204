/*
 * Sizes a KTUIDrawWindow from a row count on Awake and on editor changes.
 */
using UnityEngine;

public class GridWindow : MonoBehaviour {

	public KTUIDrawWindow window;
	public int height;

	void Awake() {
		Init();
		UpdateSize();
	}

	void OnValidate() {
		Init();
		UpdateSize();
	}

	void Init() {
		window.sizeLT = new Vector2(0, 17);
		window.sizeRB = new Vector2(0, 38);
	}

	void UpdateSize() {
		// height 3 gives 0.5 + 0.48 = 0.98.
		window.size = new Vector2(6.4f, 0.5f + height * 0.16f);
	}

}
