/*
 * Turn-end confirmation: "Decide" sends EndPlayerTurn to the receiver, then every button runs the
 * base handling and clears the battle's popup-open flag.
 */
using UnityEngine;

public class ShrinePlayerTurnEndYesNo : KTUIYesNo {
	public override void OnPushButton(string name) {
		if(name=="Decide" && recieveObject != null){
			recieveObject.SendMessage("EndPlayerTurn",SendMessageOptions.DontRequireReceiver);
		}
		base.OnPushButton(name);
		Debug.Log("isPopUpOpen = false from ShrinePlayerTurnEndYesNo");
		ShrineBattle.Instance.isPopUpOpen = false;
	}
}
