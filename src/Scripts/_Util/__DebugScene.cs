/*
 * Lets play start from any scene holding this object. If no CationGameController object exists, it
 * records debugScene in static flags and loads CationMainScene. Start hides the object's renderer.
 */
using UnityEngine;

public class __DebugSceneExecuter : MonoBehaviour {

	public CationGameController.GameScene debugScene;

	void Awake() {
		GameObject go = GameObject.Find("CationGameController");

		if(go == null) {
			CationGameController.debugExecScene = true;
			CationGameController.debugStartScene = debugScene;
			UnityEngine.SceneManagement.SceneManager.LoadScene("CationMainScene");
		}
	}

	void Start() {
		Renderer spRenderer = GetComponent<Renderer>();
		if(spRenderer != null) {
			spRenderer.enabled = false;
		}
	}

	void Update () {
	}

}
