/*
 * Shows a start-up notice. It waits for SoundManager and LocalizationManager to exist, then either
 * opens a first-time language popup when the stored language is -1 or fades the notice in, holds
 * it until five seconds pass or OnPushButton is called, fades it out and destroys the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using DG.Tweening;

public class GameNoticeController : MonoBehaviour {
	public CanvasGroup canvasGrp;
	public LanguageSelectPopup languageSelectPopupPrefab;
	public TextMeshProUGUI licenseText;

	private bool end;

	void Start () {
		end = false;
		StartCoroutine(LateStart());
	}

	private System.Collections.IEnumerator LateStart()
	{
		while(SoundManager.Instance == null || LocalizationManager.instance == null)
		{
			yield return null;
		}
		if(ClientSettingData.Instance.language == -1)
		{
			LanguageSelectPopup tempObj = Instantiate(languageSelectPopupPrefab);
			tempObj.isFirstSet = true;
			tempObj.recieveObject = gameObject;
		}else{
			ShowNotice();
		}
	}

	private void ShowNotice()
	{
		licenseText.text = LocalizationManager.GetValue("MSG_GENERAL_STARTING_WARNING");
		StartCoroutine(fadeInOut());
	}

	private System.Collections.IEnumerator fadeInOut()
	{
		yield return canvasGrp.DOFade(1f, 0.5f).WaitForCompletion();
		StartCoroutine(wait5Seconds());
		// Both wait5Seconds and OnPushButton set end, so whichever comes first ends the hold.
		yield return new WaitWhile(() => !end);
		yield return canvasGrp.DOFade(0f, 0.5f).WaitForCompletion();
		Destroy(gameObject);
	}

	private System.Collections.IEnumerator wait5Seconds()
	{
		yield return new WaitForSeconds(5);
		end = true;
	}

	private void OnPushButton()
	{
		end = true;
	}
}
