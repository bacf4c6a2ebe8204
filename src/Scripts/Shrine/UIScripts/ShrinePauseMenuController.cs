/*
 * Battle pause menu. On start it opens its panel, disables Pause and Clear until the tutorial is
 * complete, shows the localized win condition, and lists the drops collected so far. Buttons open
 * the pause or give-up confirmations, which get this menu as parentPopUp so they can close it, or
 * open options or the help page. Exiting clears the battle's isPause flag and tears the window
 * down in a coroutine.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

using System.Collections;
using System.Collections.Generic;

public class ShrinePauseMenuController : KTUIWindowBase {
	public ShrinePauseConfirmController	masterPauseConfirm;
	public ShrineGiveUpConfirmController masterGiveUpConfirm;
	public OptionController	masterOption;
	
	public KTUIButton 	btnPause;
	public KTUIButton	btnClear;
	
	public GameObject objWindowParent;
	
	public TMP_Text winConditionText;
	public GameObject[] arrow;

	public TMP_Text dropCurrText;
	public ShrineDropListController dropList;
	
	protected override void OnStart() {
		base.OnStart();

		GameObjectExtension.Open(objWindowParent);
		if ( !GameData.Instance.playerData.isTutorialComplete() ) {
			btnPause.disable = true;
			btnClear.disable = true;
		}
		
		// The key ends with the integer value of winCondition; a value of 2 gives
		// "MSG_DUNGEON_VICTORY_CONDITION_2".
		winConditionText.text = LocalizationManager.instance.GetLocalizedValue("MSG_DUNGEON_VICTORY_CONDITION_" + ((int)ShrineBattle.Instance.winCondition).ToString());

		if ( ShrineBattleData.Instance.dropList.Count > 0 ) {
			// Populate dropListIcon
			dropList.Init(ShrineBattleData.Instance.dropList.ToArray());
			dropCurrText.text = LocalizationManager.instance.GetLocalizedValue("MSG_DUNGEON_DIALOGBODY_REWARDS_SO_FAR");
			dropList.RevealQuick();
		}else{
			dropCurrText.text = string.Empty;
			// With no drops, the panel is resized vertically to 338 instead of showing the drop
			// list.
			objWindowParent.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 338);
		}
	}

	/// <summary>
	/// Returns IEnumerator but never yields, so every branch runs at call time and null is
	/// returned.
	/// </summary>
	public IEnumerator OnPushButton(string name) {
		if(name=="Close"){
			this.Exit();
		}else if(name=="Pause"){
			ShrinePauseConfirmController popUp = Instantiate(masterPauseConfirm) as ShrinePauseConfirmController;
			// add parent popup
			popUp.parentPopUp = this;
		}else if(name=="Clear"){
			ShrineGiveUpConfirmController popUp = Instantiate(masterGiveUpConfirm) as ShrineGiveUpConfirmController;
			popUp.parentPopUp = this;
		}else if(name=="Option"){
			OptionController popUp = Instantiate(masterOption) as OptionController;
		}else if(name=="Help"){
			WebViewWindow.Open( LocalizationManager.GetValue("MSG_GENERAL_HOW_TO_PLAY"), WebAddress.getHelpUrl( WebAddress.HelpPages.Dungeon ), null, false, false );
		}
		return null;
	}
	
	protected override void OnExit() {
		ShrineBattle.Instance.isPause = false;
		StartCoroutine(exiting());
	}
	
	private IEnumerator exiting() {
		GameObjectExtension.CloseDirect(objWindowParent);
		while ( objWindowParent != null ) yield return null;
		
		if ( arrow != null ) {
			foreach ( var obj in arrow ) Destroy(obj);
		}
		
		Destroy(gameObject);
	}
}
