/*
 * Builds a login-bonus window that lays out one reward cell per day of a bonus period, marks days
 * already claimed, today and upcoming, and writes a speech line naming today's reward and the next
 * flagged reward. Init must run before any click: it stores the period data and captures today's
 * glow transform, which OnPushButton later animates. For a serial bonus claimed on its final day,
 * the first click plays an extra reveal of the bonus reward and a later click closes the window.
 * In every other case a click destroys the window at once.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class LoginBonusController : KTUIWindowBase {

	public LoginBonusDetailController masterLoginBonusDetail;
	public GameObject objWindowParent;
	public TMPro.TMP_Text periodValue;
	public TMPro.TMP_Text speechValue;
	public EventBannerIcon eventBanner;
	public CanvasGroup fadeOut;
	public Transform contentBig;
	public Transform contentSmall;
	public Transform contentSerial;
	public RectTransform bonus;
	public RewardItemRoundController bonusItemRound;
	public GameObject explosion;
	public TMPro.TMP_Text bonusRewardText;
	public TMPro.TMP_Text bonusText;
	public GameObject bonusShine;
	LoginBonusData loginBonusData;
	/// <summary>
	/// Set while the final-day reveal coroutine runs, so clicks arriving mid-animation are ignored
	/// instead of starting a second sequence or destroying the window.
	/// </summary>
	bool lastDayBonusShowing = false;
	/// <summary>
	/// Set once the reveal has finished, so the next click fails the reveal condition and reaches
	/// Destroy.
	/// </summary>
	bool lastDayBonusShown = false;
	/// <summary>
	/// Holds the glow of today's cell as returned by the detail cell; stays null if getId lies
	/// outside startId..endId.
	/// </summary>
	Transform glow = null;
	// Use this for initialization
	protected override void OnStart()
	{
		base.OnStart();
		SoundManager.Instance.PlaySE(SE_ID.G_062);
	}

	public void Init(LoginBonusData loginBonusData)
	{
		this.loginBonusData = loginBonusData;
		// Inclusive count of days, e.g. startId 10 and endId 16 give 7.
		var days = loginBonusData.endId - loginBonusData.startId + 1;
		this.eventBanner.bannerName = loginBonusData.bannerName;
		if (loginBonusData.hasDate)
		{
			this.periodValue.text = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_DATES"), GameFuncs.getDateYearMonthDay(loginBonusData.startDate), GameFuncs.getDateYearMonthDay(loginBonusData.endDate));
		}
		else
		{
			periodValue.text = string.Empty;
		}
		Transform content = null;
		// Serial bonuses use their own layout and show the bonus panel; other periods pick the
		// large grid only when they exceed 15 days.
		if (loginBonusData.loginBonusType == LoginBonusType.SERIAL)
		{
			this.bonus.gameObject.SetActive(true);
			bonusText.text = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_LOGINBONUS_CONSECUTIVE_BONUS"), days);
			content = this.contentSerial;
		}
		else
		{
			bonusText.text = string.Empty;
			if (days > 15)
			{
				content = this.contentBig;
			}
			else
			{
				content = this.contentSmall;
			}
		}
		int dayCnt = 1;
		var itemName = string.Empty;
		// Starts true so that if getId is outside the range, the final-day message is used with an
		// empty item name.
		var isLast = true;
		int newCnt = 0;
		var newItemName = string.Empty;
		for (int i = loginBonusData.startId; i <= loginBonusData.endId; i++)
		{
			var detail = Instantiate(this.masterLoginBonusDetail, content);
			// CompareTo yields a negative value for past days, zero for today and a positive value
			// for future days; the cell uses this sign to choose its markers.
			var itemGlow = detail.Init(dayCnt, i, i.CompareTo(loginBonusData.getId));
			if (itemGlow != null)
			{
				glow = itemGlow;
			}
			GameObjectExtension.SetLayerChildAll(detail.gameObject, content.gameObject);
			if (i.CompareTo(loginBonusData.getId) == 0)
			{
				var rewardTypeEnum = (RewardTypeEnum)ConstData.Instance.loginBonusData[i].reward_type;
				itemName = LocalizationManager.instance.GetLocalizedValue(GameDefine.GetRewardNameLabel(rewardTypeEnum, ConstData.Instance.loginBonusData[i].reward_id));
				if (rewardTypeEnum == RewardTypeEnum.VILLAGE_AVATAR)
				{
					ConstVillageAvatarData cva;
					cva = ConstData.Instance.villageAvatarData[ConstData.Instance.loginBonusData[i].reward_id];
					var setId = cva.nSetID.ToString("00");
					itemName = LocalizationManager.GetValue(string.Format("MSG_VILLAGE_AVATAR_{0}", setId)) + itemName;
				}
				else if (rewardTypeEnum == RewardTypeEnum.BACKGROUND_AVATAR)
				{
					itemName = LocalizationManager.GetValue(string.Format("MSG_VILLAGE_BG_{0}", ConstData.Instance.loginBonusData[i].reward_id.ToString("000"))) + itemName;
				}
				if (i < loginBonusData.endId)
				{
					isLast = false;
				}
				else
				{
					isLast = true;
				}
			}
			else if (i.CompareTo(loginBonusData.getId) > 0 && newCnt == 0 && ConstData.Instance.loginBonusData[i].notice_reward > 0)
			{
				newCnt = dayCnt;
				newItemName = LocalizationManager.instance.GetLocalizedValue(GameDefine.GetRewardNameLabel((RewardTypeEnum)ConstData.Instance.loginBonusData[i].reward_type, ConstData.Instance.loginBonusData[i].reward_id));
				RewardTypeEnum rewardTypeEnum = (RewardTypeEnum)ConstData.Instance.loginBonusData[i].reward_type;
				if (rewardTypeEnum == RewardTypeEnum.VILLAGE_AVATAR)
				{
					ConstVillageAvatarData cva;
					cva = ConstData.Instance.villageAvatarData[ConstData.Instance.loginBonusData[i].reward_id];
					var setId = cva.nSetID.ToString("00");
					newItemName = LocalizationManager.GetValue(string.Format("MSG_VILLAGE_AVATAR_{0}", setId)) + newItemName;
				}
				else if (rewardTypeEnum == RewardTypeEnum.BACKGROUND_AVATAR)
				{
					newItemName = LocalizationManager.GetValue(string.Format("MSG_VILLAGE_BG_{0}", ConstData.Instance.loginBonusData[i].reward_id.ToString("000"))) + newItemName;
				}
			}
			dayCnt++;
		}
		// Falls back to the final-day text when today is the last day or no later day is flagged,
		// so the three-argument format is used only when both names are set.
		if (isLast || newCnt == 0)
		{
			speechValue.text = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_LOGINBONUS_TEXT_LAST"), itemName);
		}
		else
		{
			speechValue.text = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_LOGINBONUS_TEXT"), itemName, newCnt, newItemName);
		}
	}

	IEnumerator OnPushButton(string name)
	{
		if (name == "Click")
		{
			if (lastDayBonusShowing)
			{
				yield break;
			}
			else if (!lastDayBonusShown && loginBonusData.loginBonusType == LoginBonusType.SERIAL && loginBonusData.getId == loginBonusData.endId)
			{
				lastDayBonusShowing = true;
				// These fade and shrink tweens are not awaited, so they play alongside the
				// two-second move of the bonus panel.
				this.fadeOut.DOFade(0, 1f);
				this.glow.DOScale(Vector3.zero, 1f);
				yield return this.bonus.DOAnchorPos(Vector2.zero, 2f).WaitForCompletion();
				yield return this.bonus.DOShakeAnchorPos(2, 20f, 10, 90f).WaitForCompletion();
				// The image fade runs at the same time as the half-second explosion scale, and the
				// explosion object is hidden when its tween completes.
				this.bonus.GetComponent<UnityEngine.UI.Image>().DOFade(0, 0.5f);
				yield return this.explosion.transform.DOScale(Vector3.one * 2f, 0.5f).SetEase(Ease.InCubic).OnComplete(() =>
					{
						this.explosion.SetActive(false);
					}).WaitForCompletion();
				bonusShine.SetActive(true);

				// Fills the reward view from the period's bonus fields rather than from the
				// per-day table.
				this.bonusItemRound.rewardType = (RewardTypeEnum)this.loginBonusData.bonusRewardType;
				this.bonusItemRound.rewardId = this.loginBonusData.bonusRewardId;
				this.bonusItemRound.init();
				bonusRewardText.text = LocalizationManager.instance.GetLocalizedValue(GameDefine.GetRewardNameLabel(this.bonusItemRound.rewardType, this.bonusItemRound.rewardId)) + " x" + this.loginBonusData.bonusRewardNum;
				SoundManager.Instance.PlaySE(SE_ID.G_063);
				yield return new WaitForSeconds(0.5f);
				this.lastDayBonusShown = true;
				this.lastDayBonusShowing = false;
				yield break;
			}
			// Reached on any click that is neither blocked by a running reveal nor starts one.
			Destroy(this.gameObject);
		}
	}
}
