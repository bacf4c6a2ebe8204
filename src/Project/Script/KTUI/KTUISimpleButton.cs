/*
 * Turns a pointer press into an OnPushButton message carrying this object's name, with a sound
 * effect. The same message is sent without sound when the back action fires for objects named Back
 * or Cancel or flagged escapeShortcut.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;

[RequireComponent(typeof(MouseCollider))]
public class KTUISimpleButton : ExMonoBehaviour, IPointerDownHandler
{
	public GameObject messageReciever;
	public bool escapeShortcut = false;
	
	protected override void OnAwake(){
		base.OnAwake();
		
		if(this.name == "Back" || this.name == "Cancel" || this.escapeShortcut){
			this.Hook_BackButton();
		}
		// Without a UI graphic to receive pointer events, a 1334 by 750 BoxCollider2D is added
		// instead.
		if( GetComponent<MaskableGraphic>() == null ) {
			var col = this.gameObject.AddComponent<BoxCollider2D>();
			col.size = new Vector2(1334f, 750f);
		}
	}

	public void OnPointerDown(PointerEventData eventData){
		if (this.messageReciever){
			SoundManager.Instance.PlaySE(SE_ID.Global_Dialog, 1f, false, 0f);
			this.messageReciever.SendMessage("OnPushButton", this.name, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public override IEnumerator OnPushBackButton(){
		if(this.messageReciever != null){
			this.messageReciever.SendMessage("OnPushButton", this.name, SendMessageOptions.DontRequireReceiver);
		}
		yield break;
	}
}
