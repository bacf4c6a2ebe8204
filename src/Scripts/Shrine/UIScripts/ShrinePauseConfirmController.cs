/*
 * On "Yes", closes this dialog and its parent menu and then pauses the battle; every button then
 * goes through the base handling.
 */
using UnityEngine;


public class ShrinePauseConfirmController : KTUIYesNo {
	public KTUIWindowBase parentPopUp;
	protected override void OnAwake()
	{
		base.OnAwake();
	}
	protected override void OnStart(){
		base.OnStart();
	}

	public override void OnPushButton(string name) {
		if(name=="Yes"){
			parentPopUp.Exit();
			this.Exit();
			ShrineBattle.Instance.Pause();
		}
		base.OnPushButton(name);
	}
}
