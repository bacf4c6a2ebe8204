/*
 * Sound test scene that steps through BGM pack IDs 1–14 and SE IDs 0–89 with wrap-around, plays
 * the selection, and cycles through effect sound resources. Button presses arrive by name in
 * OnPushButton, which updates the selected IDs and refreshes the labels through UpdateBGMInfo and
 * UpdateSEInfo. While the BGM source is playing, OnUpdate replaces the BGM label with the playback
 * time. On scene change, the effect-debug and battle-menu toggles are saved into DebugData and
 * written under "DebugSetting".
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class DebugSoundMain : SceneMainBase
{
	public GameObject objBGMName;
	public GameObject objBGMDelay;
	public GameObject objSEName;
	public GameObject objEffSEName;

	public KTUIButton btnEffectDebug;
	public KTUIButton btnDebugBattleMenu;

	SE_ID seID = 0;
	BGM_PACK_ID bgmID = BGM_PACK_ID.Start;
	/// <summary>
	/// Start delay in hundredths of a second; -1 is the floor and selects default mode, where
	/// PlayBGM receives float.MinValue and the label shows GetLoopCorrect instead.
	/// </summary>
	int nBGMDelay = -1;

	/// <summary>
	/// Index into ConstData.seResource; the step logic keeps it at 1 or above.
	/// </summary>
	int effSeID = 1;

	protected override void OnAwake()
	{
		base.OnAwake();
		
		Hook_ChangeScene();
	}
	
	protected override void OnStart()
	{
		base.OnStart();

		SoundManager.Instance.StopBGM(0.25f);

		btnEffectDebug.on = DebugData.Instance.isEffectDebug;

		btnDebugBattleMenu.on = DebugData.Instance.isDebugBattleMenu;

		MouseManager_InputPlane.Instance.EnableKey(MouseManager_InputPlane.KeyDisableReason.SwitchScene);
		
		UpdateBGMInfo();
		UpdateSEInfo();
	}

	public IEnumerator OnPushButton(string name)
	{
		if (name == "BGM_Next")
		{
			int bgm = ((int)bgmID) + 1;
			// Wraps after 14 back to 1, so ID 0 is never reached by stepping; BGM_Prev from 1 goes
			// to 14.
			if (bgm >= 15) bgm = 1;
			bgmID = (BGM_PACK_ID)bgm;
			SoundManager.Instance.StopBGM(0.25f);
			UpdateBGMInfo();
		}
		else if (name == "BGM_Prev")
		{
			int bgm = ((int)bgmID) - 1;
			if (bgm < 1) bgm = 14;
			bgmID = (BGM_PACK_ID)bgm;
			SoundManager.Instance.StopBGM(0.25f);
			UpdateBGMInfo();
		}
		else if (name == "BGM_Play")
		{
			// Name名が表示されてないとエラーにしちゃう
			if(BGMReader.GetName((int)bgmID) == null)
			{
				yield break;
			}
			// Converts hundredths to seconds, e.g. 150 gives 1.5; -1 gives -0.01, which takes the
			// float.MinValue branch.
			float delay = nBGMDelay * 0.01f;
			if (0f > delay)
			{
				SoundManager.Instance.PlayBGM(bgmID, float.MinValue);
			}
			else
			{
				SoundManager.Instance.PlayBGM(bgmID, delay);
			}
		}
		else if (name == "BGM_Stop")
		{
			SoundManager.Instance.StopBGM(0.25f);
		}
		else if (name == "BGM_Delay_Inc")
		{
			++nBGMDelay;
			UpdateBGMInfo();
		}
		else if (name == "BGM_Delay_Dec")
		{
			--nBGMDelay;
			if (nBGMDelay < -1) nBGMDelay = -1;
			UpdateBGMInfo();
		}
		else if (name == "SE_Next")
		{
			int se = ((int)seID) + 1;
			if (se >= 90) se = 0;
			seID = (SE_ID)se;
			UpdateSEInfo();
		}
		else if (name == "SE_Prev")
		{
			int se = ((int)seID) - 1;
			if (se < 0) se = 89;
			seID = (SE_ID)se;
			UpdateSEInfo();
		}
		else if (name == "SE_Play")
		{
			SoundManager.Instance.PlaySE(seID);
		}
		else if (name == "EffSE_Next")
		{
			++effSeID;
			// Wraps to 1 at the array end or at the first null entry, so entries after a gap are
			// never reached.
			if ((ConstData.Instance.seResource.Length <= effSeID)||
				(null == ConstData.Instance.seResource[effSeID]))
			{
				effSeID = 1;
			}
			UpdateSEInfo();
		}
		else if (name == "EffSE_Prev")
		{
			--effSeID;
			if (0 >= effSeID)
			{
				// Going back from 1 walks forward to the last index before the first null entry or
				// the array end.
				effSeID = 1;
				for (; (effSeID + 1 < ConstData.Instance.seResource.Length)&&
						(null != ConstData.Instance.seResource[effSeID + 1]); ++effSeID);
			}
			UpdateSEInfo();
		}
		else if (name == "Back")
		{
			CationGameController.Instance.ChangeScene(CationGameController.GameScene.Menu);
		}
	}

	private void UpdateBGMName()
	{
		string name = BGMReader.GetName((int)bgmID);
		if (null == name) name = " XXX no-data XXX";
		string str = ((int)bgmID).ToString() + ":" + name;
		objBGMName.ChangeText(str);
	}

	private void UpdateBGMInfo()
	{
		UpdateBGMName();
		// For example, nBGMDelay 125 shows "-1.25s"; when the delay is -1, this text is replaced
		// by the loop-correct value.
		string str = string.Format("-{0}.{1:D2}s", nBGMDelay / 100, nBGMDelay % 100);
		if (0f > nBGMDelay) str = SoundManager.Instance.GetLoopCorrect(bgmID).ToString("@-0.00s");
		objBGMDelay.ChangeText(str);
	}

	private void UpdateSEInfo()
	{
		string str = ((int)seID).ToString() + ":";
		if (null != SoundManager.Instance.SEData[(int)seID]) str += SoundManager.Instance.SEData[(int)seID].name;
		else str += seID;
		objSEName.ChangeText(str);
		str = effSeID.ToString() + ":" + ConstData.Instance.seResource[effSeID].filename;
		objEffSEName.ChangeText(str);
	}

	public override ChangeSceneResult OnChangeScene()
	{
		DebugData.Instance.isEffectDebug = btnEffectDebug.on;

		DebugData.Instance.isDebugBattleMenu = btnDebugBattleMenu.on;

		byte[] bytes = DebugData.Instance.GetSaveData();
		if (bytes != null)
			CationGameController.Instance.WriteLocalData("DebugSetting", bytes);

		return ChangeSceneResult.OK;
	}
	
	protected override void OnUpdate()
	{
		base.OnUpdate();

		AudioSource source = SoundManager.Instance.BGM_SOURCES;
		if (source.isPlaying)
		{
			// Shows the ID and playback seconds, e.g. "3 12.5"; once playback stops, UpdateBGMName
			// restores the name label.
			string str = ((int)bgmID).ToString() + " " + source.time.ToString("00.0");
			objBGMName.ChangeText(str);
		}
		else
		{
			UpdateBGMName();
		}
	}
}
