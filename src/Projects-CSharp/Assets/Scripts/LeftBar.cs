/*
 * Side bar for currency and food values: init switches each display group on or off, and Start and
 * Reset record the current whole second and refresh the shown values. Update hides recovery
 * indicators each frame once their resource reaches its cap. Refresh writes only the food recovery
 * amount. OnLanguageChanged forwards a language switch to every localization responder beneath the
 * bar, including inactive ones.
 */
using UnityEngine;
using TMPro;


public class LeftBar : MonoBehaviour {
	public TMP_Text nyapoText;
	public TMP_Text        zeniText;
	public TMP_Text        kobanText;
	public TMP_Text        foodCurrText;
	public TMP_Text        foodRecText;
	public TMP_Text        foodRecTime;
	public GameObject fukuContainer;
	public GameObject kichiContainer;
	public GameObject fireContainer;
	public GameObject earthContainer;
	public GameObject windContainer;
	public GameObject waterContainer;
	public GameObject skyContainer;
	public GameObject nyapoContainer;
	public GameObject zeniContainer;
	public GameObject kobanContainer;
	public GameObject kobanPaidContainer;
	public GameObject foodContainer;
	public GameObject foodRecoverContainer;
	public GameObject stewContainer;
	public GameObject stewRecoverContainer;
	public GameObject riceballContainer;
	public GameObject riceballRecoverContainer;

	/// <summary>
	/// Whole seconds of Time.time, truncated; Update advances it when a new second starts.
	/// </summary>
	private int         nSecond;

	void Start()
	{
		nSecond = (int)Time.time;
		// 各情報の表示
		Refresh();
	}

	public void init(bool showCoupon, bool showProperty, bool showNyapo, bool showZeni, bool showKoban, bool showKobanPaid, bool showFood, bool showFoodRecover, bool showStew, bool showStewRecover, bool showRiceball, bool showRiceballRecover)
	{
		// One flag drives both coupon containers and another drives all five property containers;
		// each remaining flag maps to one container.
		fukuContainer.SetActive(showCoupon);
		kichiContainer.SetActive(showCoupon);

		fireContainer.SetActive(showProperty);	
		earthContainer.SetActive(showProperty);
		windContainer.SetActive(showProperty);	
		waterContainer.SetActive(showProperty);	
		skyContainer.SetActive(showProperty);	

		nyapoContainer.SetActive(showNyapo);
		zeniContainer.SetActive(showZeni);
		kobanContainer.SetActive(showKoban);
		kobanPaidContainer.SetActive(showKobanPaid);
		foodContainer.SetActive(showFood);
		foodRecoverContainer.SetActive(showFoodRecover);
		stewContainer.SetActive(showStew);
		stewRecoverContainer.SetActive(showStewRecover);
		riceballContainer.SetActive(showRiceball);
		riceballRecoverContainer.SetActive(showRiceballRecover);
	}
	
	void Update()
	{
		// １秒たった
		if (nSecond < (int)Time.time)
		{
			nSecond = (int)Time.time;
		}
		// Update only hides the food and stew recovery containers; among the shown methods only
		// init turns them back on. The riceball one is shown again below once the count drops
		// under 8 while its container is active.
		if (GameData.Instance.playerData.nFood >= GameData.Instance.playerData.nMaxFood)
		{
			foodRecoverContainer.SetActive(false);
		}
		if (GameWorkData.Instance.wrestlePlayer.stew >= 20)
		{
			stewRecoverContainer.SetActive(false);
		}
		if (GameWorkData.Instance.warPlayer.riceball >= 8)
		{
			riceballRecoverContainer.SetActive(false);
		}
		else if (riceballContainer.activeSelf)
		{
			riceballRecoverContainer.SetActive(true);
		}
	}

	public void Reset()
	{
		nSecond = (int)Time.time;
		// 各情報の表示
		Refresh();
	}

	// 各情報の表示
	public void Refresh()
	{
		// 食事
		UpdateFoodNextNum();
	}


	public void OnLanguageChanged()
	{
		// Passing true includes inactive children, so hidden containers also receive the new
		// language.
		LocalizationResponder[] texts = GetComponentsInChildren<LocalizationResponder>(true);
		foreach (LocalizationResponder t in texts)
		{
			t.OnLanguageChanged();
		}
	}

	// にゃぽの表示
	void UpdateNyapoNum()
	{
		if (nyapoText != null)
		{
			int nyapoNum = GameData.Instance.playerData.nLotteryPoint;
			// "N0" formats with group separators and no decimals, following the current culture.
			nyapoText.text = ((nyapoNum).ToString("N0"));
		}
	}

	// ぜにの表示
	void UpdateZeniNum()
	{
		// ぜにの表示
		if (zeniText != null)
		{
			int zeniNum = GameData.Instance.playerData.nZeni;
			  zeniText.text= (zeniNum).ToString("N0");
		}
	}

	// こばんの表示
	void UpdateKobanNum()
	{
		// こばんの表示
		if (kobanText != null)
		{
			int kobanNum = GameData.Instance.playerData.nKoban;
			  kobanText.text= (kobanNum).ToString("N0");
		}
	}

	// 食事の表示
	void UpdateFoodNum()
	{
		// 食事の表示
		if (foodCurrText != null)
		{
			int foodNum = GameData.Instance.playerData.nFood;
			  // The food count is written without group separators, unlike the currency values.
			  foodCurrText.text = (foodNum).ToString();
		}
	}

	// 食事回復数の表示
	void UpdateFoodNextNum()
	{
		// Writes foodRecText only when foodRecTime is also assigned, and prefixes the amount with
		// a plus sign.
		if (foodRecText != null && foodRecTime != null)
		{
			foodRecText.text = "+" + GameData.Instance.playerData.nAutoRecoverFood.ToString();
		}
	}
}
