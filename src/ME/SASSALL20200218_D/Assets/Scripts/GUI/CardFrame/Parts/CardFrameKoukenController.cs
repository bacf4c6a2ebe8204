/*
 * Shows a contribution multiplier badge, or localized none-text when the bonus is not positive,
 * and hides the badge on Clear.
 */
using UnityEngine;
using TMPro;

public class CardFrameKoukenController : MonoBehaviour {
	
	public TMP_Text			koukenValue;
	
	public GameObject		baseKouken;
	
	public void ShowKoukenBonus( object[] arg ) {
		// The unboxing cast requires the single element to be boxed as float.
		if( arg == null || arg.Length != 1 ) {
			return;
		}
		
		ShowKoukenBonus( ( float ) arg[ 0 ] );	
	}
	
	// Messages It Receive
	public void ShowKoukenBonus( float bonus ) {
		baseKouken.SetActive( true );
		// "0.#" keeps at most one decimal: 1.5 shows "1.5" and 2.0 shows "2".
		koukenValue.text				= bonus > 0.0f ? string.Format( LocalizationManager.instance.GetLocalizedValue( "MSG_GENERAL_N_TIMES" ), bonus.ToString( "0.#" ) ) : LocalizationManager.instance.GetLocalizedValue( "MSG_GENERAL_CONTRIBUTION_NONE" );
	}
	
	public void Clear() {
		baseKouken.SetActive( false );
		koukenValue.text				= string.Empty;
	}
	
	// Messages It BroadCast == It Receive
	public void HideKoukenBonus() {
		Clear();
	}
}
