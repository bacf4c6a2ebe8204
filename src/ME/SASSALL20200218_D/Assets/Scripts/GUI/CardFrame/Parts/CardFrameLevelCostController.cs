/*
 * Shows either a level with its unallocated count or a cost in one shared badge, and clears itself
 * when health is shown instead.
 */
using UnityEngine;
using TMPro;

public class CardFrameLevelCostController : MonoBehaviour {
	
	public TMP_Text			levelCostValue;
	
	public GameObject		baseLevelCost;
	
	// Show_Level
	//	param	: 2
	//		1 : level
	//		2 : unalloc	
	public void ShowLevel( object[] arg ) {
		if( arg == null || arg.Length != 2 ) {
			return;
		}
		
		ShowLevel( ( int ) arg[ 0 ], ( int ) arg[ 1 ] );	
	}
	
	// Show_Cost
	//	param	: 1
	//		1 : cost
	
	public void ShowCost( object[] arg ) {
		if( arg == null || arg.Length != 1 ) {
			return;
		}
		
		// The unboxing cast requires the element to be boxed as byte.
		ShowCost( ( byte ) arg[ 0 ] );	
	}
	
	// Messages It Receive
	public void ShowLevel( int level, int unalloc ) {
		baseLevelCost.SetActive( true );
		// Level 12 with 3 unallocated gives "<size=14>Lv</size>12<size=14>(3)</size>" as TMP rich
		// text.
		levelCostValue.text				= "<size=14>Lv</size>" + level.ToString() + "<size=14>(" + unalloc.ToString() + ")</size>";
	}
	
	public void ShowCost( byte cost ) {
		baseLevelCost.SetActive( true );
		// The stored cost is halved: 3 shows "1.5", 4 shows "2", 1 shows ".5", and 0 shows
		// nothing, since "#.##" drops a zero integer part.
		levelCostValue.text				= "<size=14>" + LocalizationManager.instance.GetLocalizedValue( "MSG_GENERAL_COST" ) + "</size> " + ( cost / 2.0f ).ToString( "#.##" );
	}
	
	public void Clear() {
		baseLevelCost.SetActive( false );
		levelCostValue.text				= string.Empty;
	}
	
	// Messages It BroadCast == It Receive
	public void HideDetail() {
		Clear();
	}
	
	/// <summary>
	/// Health and level/cost share the frame, so a health broadcast hides this badge.
	/// </summary>
	public void ShowHealth( object[] arg ) {
		Clear();
	}
}
