/*
 * Fills a progress bar with a localized label and a value, which is either an integer experience
 * amount or a percentage success rate.
 */
using UnityEngine;

public class ExpBarController : MonoBehaviour {
	public TMPro.TMP_Text		typeText;
	public TMPro.TMP_Text		valueText;
	public RectTransform	bar;

	public enum BarType
	{
		EXPERIENCEGAIN = 0,
		SUCCESSRATE = 1,
	}

	public void Init(BarType type, float showValue, float currValue, float maxValue)
	{
		switch (type)
		{
		case BarType.EXPERIENCEGAIN:
			typeText.text = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_EXPERIENCE_OBTAINED");
			valueText.text = ((int)showValue).ToString();
			break;
		case BarType.SUCCESSRATE:
			typeText.text = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_SUCCESS_RATE");
			// The value is clamped to 0–1 before "P" formatting, so 0.5 shows as a percentage of
			// 50.
			valueText.text = Mathf.Clamp(showValue, 0f, 1f).ToString("P");
			break;
		}

		// Width is the current/max fraction of 314 units, capped at 314; 50 of 200 gives 78.5.
		bar.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Mathf.Min(314.0f, (float)currValue / maxValue * 314.0f));
	}
}
