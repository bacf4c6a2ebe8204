/*
 * Destroys its own GameObject when it awakes. Its Update hides skipTutorialButton once the
 * player's tutorial is complete. Its skipTutorial coroutine sends a debug tutorial-skip network
 * request and, on success, passes the returned game data to GameData.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Fenratro;

public class ToolsController : MonoBehaviour {
	private void OnPushButton(string name) {
		
	}

	public GameObject	skipTutorialButton;
	private void Awake() {
		Destroy (gameObject);
	}

	private void Update() {
		if (GameData.Instance.playerData.isTutorialComplete()) {
			skipTutorialButton.SetActive(false);
		}
	}

	private IEnumerator skipTutorial() {
		AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_DebugSkipTutorial, NetworkReceiveData_FinishTutorial>(new NetworkSendData_DebugSkipTutorial()));

		yield return asyncProcess.WaitEnd();

		if (asyncProcess.isSuccess) {
			AsyncProcess_ResultData_Network<NetworkReceiveData_FinishTutorial> rd = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_FinishTutorial>;
			GameData.Instance.RecieveData(rd.recieveData.gd);
		}
	}
}
