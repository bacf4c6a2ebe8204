/*
 * Writes a current/max health pair, or a level, into two TMP text fields, switching alignment to
 * suit each.
 */
using UnityEngine;
using TMPro;

public class CardFrameHealthTextController : MonoBehaviour {
	
	public TMP_Text			currHp;
	public TMP_Text			maxHp;
	
	public void ShowHealthText( int hp, int maxhp ) {
		currHp.alignment		= TextAlignmentOptions.Right;
		
		// Clamps into 0..maxhp: 120 of 100 shows "100" and "/100", and -5 shows "0".
		if( hp < 0 ) {
			hp = 0;
		}
		
		if( hp > maxhp ) {
			hp = maxhp;
		}
		
		if( currHp != null && maxHp != null ) {
			currHp.text				= hp.ToString();
			maxHp.text				= "/" + maxhp.ToString();
		}
	}
	
	public void HideHealth() {
		if( currHp != null && maxHp != null ) {
			currHp.text				= string.Empty;
			maxHp.text				= string.Empty;
		}
	}
	
	public void ShowLevelText( int level, int unallocLevel ) {
		currHp.alignment		= TextAlignmentOptions.Left;
		
		// maxHp is blanked so only the formatted level shows.
		currHp.text				= string.Format( LocalizationManager.instance.GetLocalizedValue( "MSG_GENERAL_LEVEL_NUMBER" ), level );
		maxHp.text				= string.Empty;
	}
}
