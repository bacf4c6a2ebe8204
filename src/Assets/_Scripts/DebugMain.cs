/*
 * Debug settings screen that copies DebugData flags into on-screen toggles and a slider at start,
 * and copies them back when the scene is left. OnChangeScene writes the control states into
 * DebugData, then stores its serialized bytes under the "DebugSetting" local key, so changes made
 * here are saved only when the scene changes.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class DebugMain : CameraBase
{
	KTUIButton btnNoWait;
	KTUIButton btnAutoWeaponUse;
	KTUIButton btnUseWeaponWithSkill;
	KTUIButton btnTimeCost;
	KTUISlider sliderTimeCost;
	KTUISlider sliderDamage1;
	KTUISlider sliderDamage2;

	protected override void OnAwake()
	{
		base.OnAwake();

		Hook_ChangeScene();
	}
	
	protected override void OnStart()
	{
		base.OnStart();

		btnAutoWeaponUse = gameObject.FindFromNameInChild("Btn_AutoWeaponUse").GetComponent<KTUIButton>();
		btnAutoWeaponUse.on = DebugData.Instance.isAutoWeaponUse;
		
		btnUseWeaponWithSkill = gameObject.FindFromNameInChild("Btn_UseWeaponWithSkill").GetComponent<KTUIButton>();
		btnUseWeaponWithSkill.on = DebugData.Instance.isWeaponUseWithSkill;

		btnTimeCost = gameObject.FindFromNameInChild("Btn_TimeCost").GetComponent<KTUIButton>();
		btnTimeCost.on = DebugData.Instance.isPlayerMoveCost;
		sliderTimeCost = gameObject.FindFromNameInChild("Slider_TimeCost").GetComponent<KTUISlider>();
		sliderTimeCost.value = DebugData.Instance.fPlayerMoveCost;
		MouseManager_InputPlane.Instance.EnableKey(MouseManager_InputPlane.KeyDisableReason.SwitchScene);
	}

	public IEnumerator OnPushButton(string name)
	{
		if (name == "Btn_TimeCost")
		{
			// Turning the time-cost button on sets the cost to 0.2, and turning it off sets it to
			// 0. The slider is not moved here, so OnChangeScene later replaces this value with
			// sliderTimeCost.value.
			DebugData.Instance.fPlayerMoveCost = btnTimeCost.on ? 0.2f : 0f;
		}
		yield return null;
	}
	
	public override ChangeSceneResult OnChangeScene()
	{
		DebugData.Instance.isPlayerMoveCost = btnTimeCost.on;
		DebugData.Instance.fPlayerMoveCost = sliderTimeCost.value;
		
		DebugData.Instance.isAutoWeaponUse = btnAutoWeaponUse.on;
		
		DebugData.Instance.isWeaponUseWithSkill = btnUseWeaponWithSkill.on;
		
		// If GetSaveData returns null, nothing is written and the DebugData fields keep only their
		// in-memory values.
		byte[] bytes = DebugData.Instance.GetSaveData();
		if (bytes != null)
			CationGameController.Instance.WriteLocalData("DebugSetting", bytes);

		return ChangeSceneResult.OK;
	}
}
