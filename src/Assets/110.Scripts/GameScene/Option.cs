/*
 * Builds and runs the options window. OnStart opens the panel and calls Init, which copies the
 * current values from ClientSettingData and from the player data in GameData into sliders and
 * paired on/off toggles, and hooks the sliders so each change is applied and saved at once.
 * OnPushButton handles pushes by name and writes ClientSettingData fields; for the two protect
 * settings it sends both values to the server and applies the returned game data. Reset, cache
 * clearing and language change each wait on a blocking confirmation dialog first, and every push
 * ends with ClientSettingData.Save.
 */
using System;
using System.Collections;
using UnityEngine;
using TMPro;

public class OptionController : ZENNEDEXWindowBase
{
	public UnityEngine.GameObject objWindowParent;
	public UnityEngine.UI.Slider bgmSlider;
	public UnityEngine.UI.Slider seSlider;
	public ZENNEDEXToggle battleReplayOn;
	public ZENNEDEXToggle battleReplayOff;
	public UnityEngine.UI.Slider brSlider;
	public TMP_Text brSpeedValue;
	public ZENNEDEXToggle battleOugiReplayOn;
	public ZENNEDEXToggle battleOugiReplayOff;
	public ZENNEDEXToggle battleSkillDescriptionReplayOn;
	public ZENNEDEXToggle battleSkillDescriptionReplayOff;
	public ZENNEDEXToggle messageAutoOn;
	public ZENNEDEXToggle messageAutoOff;
	public ZENNEDEXToggle messageSpeed2;
	public ZENNEDEXToggle messageSpeed1;
	public ZENNEDEXToggle messageSpeed0;
	public ZENNEDEXToggle autoProtectKiwamiOn;
	public ZENNEDEXToggle autoProtectKiwamiOff;
	public ZENNEDEXToggle autoProtectKiramekiOn;
	public ZENNEDEXToggle autoProtectKiramekiOff;
	public ZENNEDEXToggle showAnnouncementOn;
	public ZENNEDEXToggle showAnnouncementOff;
	public ZENNEDEXToggle helperRewardOn;
	public ZENNEDEXToggle helperRewardOff;
	public ZENNEDEXToggle riceNotifyOn;
	public ZENNEDEXToggle riceNotifyOff;
	public ZENNEDEXToggle japanese;
	public ZENNEDEXToggle traditionalChinese;
	/// <summary>
	/// Hidden by Init when a ShrineBattle instance exists.
	/// </summary>
	public GameObject content2;

	protected override void OnStart()
	{
		base.OnStart();

		objWindowParent.Open();

		Init( );
	}

	protected override void OnExit()
	{
		gameObject.CloseDirect(objWindowParent);
	}

	void Init()
	{
		// Hides the second content block whenever ShrineBattle.Instance is set.
		if(ShrineBattle.Instance != null)
		{
			content2.SetActive(false);
		}

		// Stored volumes run from 0 to 100 and the slider from 0 to 1, so 80 becomes 0.8. On the
		// first Init the value is set before the listener is added, so this assignment triggers no
		// volume change or save.
		bgmSlider.value = (float)ClientSettingData.Instance.unBGMVolume / 100;
		bgmSlider.onValueChanged.AddListener((a) =>
		{
			SoundManager.Instance.SetBGMVolume(bgmSlider.value);
            ClientSettingData.Instance.Save();
		});

		seSlider.value = (float)ClientSettingData.Instance.unSEVolume / 100;
		seSlider.onValueChanged.AddListener((a) =>
		{
			SoundManager.Instance.SetSEVolume(seSlider.value);
			ClientSettingData.Instance.Save();
		});

		// Each setting drives a pair of toggles given opposite states, so exactly one toggle of
		// each pair is on.
		battleReplayOn.isOn = ClientSettingData.Instance.isBattleReplayShow;
		battleReplayOff.isOn = !ClientSettingData.Instance.isBattleReplayShow;


		// The range is set before the value because a Slider clamps its value to the current
		// range; with the default 0 to 1 range, a stored speed of 2 would become 1.
		brSlider.minValue = 1.0f;
		brSlider.maxValue = 3.0f;
		brSlider.value = ClientSettingData.Instance.battleReplaySpeed;
		// The "#.0" format always shows one decimal place, so 2 becomes "2.0" and 1.5 stays "1.5";
		// because the range starts at 1, the leading digit is always present.
		brSpeedValue.text = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_N_TIMES"), brSlider.value.ToString("#.0"));

		brSlider.onValueChanged.AddListener((a) =>
		{
			// Each slider move stores the speed, rewrites the label and saves.
			ClientSettingData.Instance.battleReplaySpeed = brSlider.value;
			brSpeedValue.text = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_N_TIMES"), brSlider.value.ToString("#.0"));
			ClientSettingData.Instance.Save();
		});

		battleOugiReplayOn.isOn = ClientSettingData.Instance.isBattleOugiShow;
		battleOugiReplayOff.isOn = !ClientSettingData.Instance.isBattleOugiShow;

		battleSkillDescriptionReplayOn.isOn = ClientSettingData.Instance.isBattleSkillDescriptionShow;
		battleSkillDescriptionReplayOff.isOn = !ClientSettingData.Instance.isBattleSkillDescriptionShow;

		messageAutoOn.isOn = ClientSettingData.Instance.isMessageAuto;
		messageAutoOff.isOn = !ClientSettingData.Instance.isMessageAuto;

		// The protect values come from the player data and not from ClientSettingData. Any
		// positive value counts as on and zero as off; a negative value would leave both toggles
		// off.
		autoProtectKiwamiOn.isOn = GameData.Instance.playerData.protectKiwami > 0;
		autoProtectKiwamiOff.isOn = GameData.Instance.playerData.protectKiwami == 0;

		autoProtectKiramekiOn.isOn = GameData.Instance.playerData.protectKirameki > 0;
		autoProtectKiramekiOff.isOn = GameData.Instance.playerData.protectKirameki == 0;

		showAnnouncementOn.isOn = ClientSettingData.Instance.announcementPush;
		showAnnouncementOff.isOn = !ClientSettingData.Instance.announcementPush;

		helperRewardOn.isOn = ClientSettingData.Instance.helperRewardLoginShow;
		helperRewardOff.isOn = !ClientSettingData.Instance.helperRewardLoginShow;

		riceNotifyOn.isOn = ClientSettingData.Instance.isRiceNotify;
		riceNotifyOff.isOn = !ClientSettingData.Instance.isRiceNotify;

		// 言語設定
		japanese.isOn = ClientSettingData.Instance.language == (int)Language.JP;
		// If the stored language is neither JP nor ZH_TW, both language toggles end up off.
		traditionalChinese.isOn = ClientSettingData.Instance.language == (int)Language.ZH_TW;

		// A message speed of 0, 1 or 2 turns on exactly its own toggle; any other stored value
		// leaves all three toggles as they were.
		switch(ClientSettingData.Instance.messageSpeed)
		{
			case 0:
				messageSpeed0.isOn = true;
				messageSpeed1.isOn = false;
				messageSpeed2.isOn = false;
				break;
			case 1:
				messageSpeed0.isOn = false;
				messageSpeed1.isOn = true;
				messageSpeed2.isOn = false;
				break;
			case 2:
				messageSpeed0.isOn = false;
				messageSpeed1.isOn = false;
				messageSpeed2.isOn = true;
				break;
		}
	}

	/// <summary>
	/// Plays the ID_Start sound effect and changes no setting.
	/// </summary>
	public void PlaySliderSE()
	{
		SoundManager.Instance.PlaySE(SE_ID.ID_Start);
	}

	/// <summary>
	/// The plain toggle branches only write a field. Every branch then reaches the Save at the end,
	/// including those that waited on a dialog or a request.
	/// </summary>
	private IEnumerator OnPushButton(string name)
	{
		if(name == "Close")
		{
			Exit();
		}
		else if(name == "Reset")
		{
			// The blocked dialog coroutine holds this method until the player answers.
			ZENNEDEXYesNo.Blocked yesno = new ZENNEDEXYesNo.Blocked();
			yield return StartCoroutine(yesno.YesNo(LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_DIALOGBODY_DEFAULT")));
			if(yesno.isYes)
			{
				// Reset sends 1 for both protect settings. The first argument is the Kiwami value
				// and the second the Kirameki value, as the protect branches below show.
				AsyncProcess task = new AsyncProcess(
					new AsyncProcess_Network<NetworkSendData_SetClientSettings, NetworkReceiveData_SetClientSettings>(new NetworkSendData_SetClientSettings(1,1)));
				yield return task.WaitEnd();
				if(task.isSuccess == false)
				{
					CationGameController.Instance.SceneReply_Error_GotoTitle(task.m_nErrorCode, true);
				}
				else
				{
					var result = task.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_SetClientSettings>;
					// Hands the game data returned by the server to GameData.
					GameData.Instance.RecieveData(result.recieveData.gd);
				}

				// Runs after both success and failure: the local settings are reset, and Init
				// copies them back into the UI.
				ClientSettingData.Instance.Init();
				Init();
			}
		}
		else if(name == "BattleReplayOn")
		{
			ClientSettingData.Instance.isBattleReplayShow = true;
		}
		else if(name == "BattleReplayOff")
		{
			ClientSettingData.Instance.isBattleReplayShow = false;
		}
		else if(name == "BattleOugiShowOn")
		{
			ClientSettingData.Instance.isBattleOugiShow = true;
		}
		else if(name == "BattleOugiShowOff")
		{
			ClientSettingData.Instance.isBattleOugiShow = false;
		}
		else if(name == "BattleSkillDescriptionShowOn")
		{
			ClientSettingData.Instance.isBattleSkillDescriptionShow = true;
		}
		else if(name == "BattleSkillDescriptionShowOff")
		{
			ClientSettingData.Instance.isBattleSkillDescriptionShow = false;
		}
		else if (name == "AutoMessageOn")
		{
			ClientSettingData.Instance.isMessageAuto = true;
		}
		else if (name == "AutoMessageOff")
		{
			ClientSettingData.Instance.isMessageAuto = false;
		}
		else if(name.Contains("MessageSpeed"))
		{
			// The value is the text after the first underscore, so "MessageSpeed_2" stores 2. Any
			// other name containing "MessageSpeed" must follow the same pattern, or int.Parse or
			// the index throws.
			ClientSettingData.Instance.messageSpeed = int.Parse(name.Split('_')[1]);
		}
		else if (name == "AutoProtectKiwamiOn")
		{
			// The local value is set first, so the request carries the new Kiwami value together
			// with the current Kirameki value. The server's returned game data is then applied,
			// and a failed request goes to the title with its error code.
			GameData.Instance.playerData.protectKiwami = 1;

			AsyncProcess task = new AsyncProcess(
				new AsyncProcess_Network<NetworkSendData_SetClientSettings, NetworkReceiveData_SetClientSettings>(new NetworkSendData_SetClientSettings(1, GameData.Instance.playerData.protectKirameki)));
			yield return task.WaitEnd();
			if (task.isSuccess == false)
			{
				CationGameController.Instance.SceneReply_Error_GotoTitle(task.m_nErrorCode, true);
			}
			else
			{
				var result = task.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_SetClientSettings>;
				GameData.Instance.RecieveData(result.recieveData.gd);
			}
		}
		else if (name == "AutoProtectKiwamiOff")
		{
			// Same request as the on case, with 0 for Kiwami.
			GameData.Instance.playerData.protectKiwami = 0;

			AsyncProcess task = new AsyncProcess(
				new AsyncProcess_Network<NetworkSendData_SetClientSettings, NetworkReceiveData_SetClientSettings>(new NetworkSendData_SetClientSettings(0, GameData.Instance.playerData.protectKirameki)));
			yield return task.WaitEnd();
			if (task.isSuccess == false)
			{
				CationGameController.Instance.SceneReply_Error_GotoTitle(task.m_nErrorCode, true);
			}
			else
			{
				var result = task.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_SetClientSettings>;
				GameData.Instance.RecieveData(result.recieveData.gd);
			}
		}
		else if (name == "AutoProtectKiramekiOn")
		{
			// Mirrors the Kiwami branches: the current Kiwami value and the new Kirameki value are
			// sent together.
			GameData.Instance.playerData.protectKirameki = 1;
			AsyncProcess task = new AsyncProcess(
				new AsyncProcess_Network<NetworkSendData_SetClientSettings, NetworkReceiveData_SetClientSettings>(new NetworkSendData_SetClientSettings(GameData.Instance.playerData.protectKiwami, 1)));
			yield return task.WaitEnd();
			if (task.isSuccess == false)
			{
				CationGameController.Instance.SceneReply_Error_GotoTitle(task.m_nErrorCode, true);
			}
			else
			{
				var result = task.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_SetClientSettings>;
				GameData.Instance.RecieveData(result.recieveData.gd);
			}
		}
		else if (name == "AutoProtectKiramekiOff")
		{
			GameData.Instance.playerData.protectKirameki = 0;
			AsyncProcess task = new AsyncProcess(
				new AsyncProcess_Network<NetworkSendData_SetClientSettings, NetworkReceiveData_SetClientSettings>(new NetworkSendData_SetClientSettings(GameData.Instance.playerData.protectKiwami, 0)));
			yield return task.WaitEnd();
			if (task.isSuccess == false)
			{
				CationGameController.Instance.SceneReply_Error_GotoTitle(task.m_nErrorCode, true);
			}
			else
			{
				var result = task.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_SetClientSettings>;
				GameData.Instance.RecieveData(result.recieveData.gd);
			}
		}
		else if (name == "ShowAnnouncementOn")
		{
			ClientSettingData.Instance.announcementPush = true;
		}
		else if (name == "ShowAnnouncementOff")
		{
			ClientSettingData.Instance.announcementPush = false;
		}
		else if (name == "HelperRewardOn")
		{
			ClientSettingData.Instance.helperRewardLoginShow = true;
		}
		else if (name == "HelperRewardOff")
		{
			ClientSettingData.Instance.helperRewardLoginShow = false;
		}
		else if (name == "RiceNotifyOn")
		{
			ClientSettingData.Instance.isRiceNotify = true;
		}
		else if (name == "RiceNotifyOff")
		{
			ClientSettingData.Instance.isRiceNotify = false;
		}
		else if (name == "CacheClear")
		{
			ZENNEDEXYesNo.Blocked yesNo = new ZENNEDEXYesNo.Blocked();
			yield return StartCoroutine(yesNo.YesNo(LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_OPTION_DATA_CLEAR"), LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_DIALOGBODY_CACHE_YN")));
			if (yesNo.isYes)
			{
				// The cache is cleared only after a yes. A confirmation then blocks until it is
				// closed, and only then does the game return to the title.
				CachedData.ClearCache();

				ZENNEDEXConfirm.Blocked cacheClearConfirm = new ZENNEDEXConfirm.Blocked();
				yield return StartCoroutine(cacheClearConfirm.Confirm(LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_DIALOGBODY_CACHE_YN_YES"), LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_OPTION_DATA_CLEAR")));

				CationGameController.Instance.SceneReply_GotoTitle();
			}
		}
		else if (name == "Japanese" || name == "TraditionalChinese")
		{
			// 選択された言語で現在の言語が変わっていたら
			if ((name == "Japanese" && LocalizationManager.GetLanguage() != Language.JP) ||
				(name == "TraditionalChinese" && LocalizationManager.GetLanguage() != Language.ZH_TW))
			{
				// 言語を切り替えて再起動してよいか確認
				ZENNEDEXYesNo.Blocked yesNo = new ZENNEDEXYesNo.Blocked();
				yield return StartCoroutine(yesNo.YesNo(
					LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_LANGUAGE_SELECT"),
					LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_DIALOGBODY_CHANGE_LANGUAGE_RETURN_TITLE")));
				// When the chosen language is already active, no dialog appears and the branch
				// falls through to Save.
				if (yesNo.isYes)
				{
					// 言語変更フラグをオン
					GameWorkData.Instance.isLanguageChanged = true;

					// 言語切り替え
					LocalizationManager.instance.changeLanguage(name == "TraditionalChinese" ? Language.ZH_TW : Language.JP, true);

					// 何もせずオプションを閉じる
					// ※再起動するのでクライアント設定への変更をサーバーに保存しても意味がない
					Exit();
				}
				else
				{
					// 言語を切り替えない場合は元に戻す
					japanese.isOn = ClientSettingData.Instance.language == (int)Language.JP;
					// Declining sets both toggles back to match the stored language, which undoes
					// the toggle the player pushed.
					traditionalChinese.isOn = ClientSettingData.Instance.language == (int)Language.ZH_TW;
				}
			}
		}

		// Saves after every push, even after Exit in the Close and language branches.
		ClientSettingData.Instance.Save();
	}
}
