/*
 * Shows the logo for at least two seconds while the game loads. It loads the resources scene
 * additively, then preloads the main scene with activation held back. The main scene activates
 * once both the load and the minimum time are done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class KTLogoScene : MonoBehaviour
{
	private void Awake()
	{
		// ロゴ初回表示時のみリソソースマネージャーをロードさせる.
		CationGameController.isLoadResourceManager = true;

		StartCoroutine(LoadMainScene());
	}

	void Update()
	{
	}

	IEnumerator LoadMainScene()
	{
		float fNowTime = Time.time;
		AsyncOperation asyncMainScene = null;
		AsyncOperation asyncMainSceneResources = null;

		// MainSceneResources.unityをadditiveでロードする.
		asyncMainSceneResources = SceneManager.LoadSceneAsync("MainSceneResources", LoadSceneMode.Additive);
		yield return asyncMainSceneResources;

		asyncMainScene = SceneManager.LoadSceneAsync("CationMainScene");
		asyncMainScene.allowSceneActivation = false;
		while (asyncMainScene.progress < 0.9f) yield return null;
		// The remainder of the two seconds: if 0.5 seconds have been spent, it waits 1.5; if over
		// two seconds have passed, it does not wait.
		float fWaitTime = 2.0f - (Time.time - fNowTime);
		if (fWaitTime > 0.0f)
		{
			yield return StartCoroutine(GameFuncs.WaitForSeconds(fWaitTime));
		}
		asyncMainScene.allowSceneActivation = true;
	}
}
