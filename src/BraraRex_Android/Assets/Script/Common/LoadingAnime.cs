/*
 * Shows clamped progress on a fill image and as percent text, and resets to 0 each time the object
 * is enabled.
 */
using DG.Tweening;
using UnityEngine;

public class LoadingAnime : MonoBehaviour
{
	[SerializeField]
	private UnityEngine.UI.Image loadingBarImage;
	[SerializeField]
	private TMPro.TextMeshProUGUI progressText;

	void OnEnable()
	{
		this.SetProgress(0);
	}

	public void SetProgress(float progress)
	{
		var clampValue = Mathf.Clamp01(progress);
		this.loadingBarImage.fillAmount = clampValue;
		// With "#0%", 0.5 shows as "50%".
		this.progressText.text = (clampValue).ToString("#0%");
	}
}
