/*
 * Shows a unit's hit points as a number plus a bar, drawn through scaled transforms, a filled
 * Image or a resized RectTransform, depending on which references are set. Card frames feed it by
 * broadcast: ShowHealth with a two-element array, initCardData, initShrineUnitData and Clear. A
 * coroutine overload animates from a previous value to a current one over about two seconds.
 * Receiving ShowLevel or ShowCost clears it, so health and the level/cost badge are not shown at
 * the same time.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class CardFrameHealthController : MonoBehaviour {
	
	public CardFrameHealthTextController				hpText;
	
	public GameObject			hpBarBase;
	public GameObject			hpBar;
	public Transform			hpBarChanges;
	public SpriteRenderer		hpBarBeforeSr;
	public RectTransform		hpBarControlRT;

	/// <summary>
	/// Width in RectTransform units of a full bar; see ShowHealth(int, int).
	/// </summary>
	readonly float				hpBarMax	= 69.0f;
	
	public Image				hpBarControlIM;
	public Transform			hpBarControlSR;
	
	// Messages It Receive
	//Show Health
	//	param	: 2
	//		1 : hp
	//		2 : maxhp	
	public void ShowHealth( object[] arg ) {
		// Arrays of any other length are ignored silently; the unboxing casts require both
		// elements to be boxed int.
		if( arg == null || arg.Length != 2 ) {
			return;
		}
		
		ShowHealth( ( int ) arg[ 0 ], ( int ) arg[ 1 ] );	
	}

	/// <summary>
	/// Iterator method: it must be run with StartCoroutine, and calling it alone does nothing. It
	/// shows hpBefore for one second, then moves toward hpNow over about one second of frames.
	/// </summary>
	public IEnumerator ShowHealth( int hpNow, int hpBefore, int maxhp, bool anime ) {
		// Text
		hpText.ShowHealthText( hpBefore, maxhp );
		
		
		hpBarBase.SetActive( true );
		hpBar.SetActive( true );

		if( hpBarChanges != null ) {
			// On a loss, hpBarControlSR covers the bar past hpBefore and later grows, while
			// hpBarChanges holds the old value; on a gain, hpBarChanges grows instead.
			if( hpBefore > hpNow ) {
				hpBarControlSR.localScale = new Vector3( 1.0f - ( float ) hpBefore / ( float ) maxhp, 1.0f, 1.0f );
				
				hpBarChanges.localScale = new Vector3( ( float ) hpBefore / ( float ) maxhp, 1.0f, 1.0f );
				hpBarBeforeSr.color = new Color( 1.0f, 0.765f, 0.122f, 1.0f );
			} else {
				hpBarChanges.localScale = new Vector3( ( float ) hpBefore / ( float ) maxhp, 1.0f, 1.0f );
				hpBarBeforeSr.color = new Color( 0.0f, 0.3137f, 0.6863f, 1.0f );
				hpBarControlSR.localScale = new Vector3( 1.0f - ( float ) hpBefore / ( float ) maxhp, 1.0f, 1.0f );
			}
		}
		
		if( hpBarControlSR != null ) {
			// Order -1 in the Default layer draws this sprite beneath others at order 0 in that
			// layer.
			hpBarControlSR.GetComponentInChildren<SpriteRenderer>().sortingLayerName = "Default";
			hpBarControlSR.GetComponentInChildren<SpriteRenderer>().sortingOrder     = -1;
		}
		
		yield return new WaitForSeconds( 1.0f );
		
		float fTime = 1.0f;
		
		// The lerp factor is 1 - fTime. Example: before 80, now 40 and fTime 0.25 show 80·0.25 +
		// 0.75·40 = 50.
		while( fTime > 0.0f ) {
			if( hpBefore > hpNow ) {
				hpBarControlSR.localScale = Vector3.Lerp(	new Vector3( 1.0f - ( float ) hpBefore / ( float ) maxhp, 1.0f, 1.0f ),
															new Vector3( 1.0f - ( float ) hpNow / ( float ) maxhp, 1.0f, 1.0f ),
															1.0f - fTime );
			} else {
				hpBarChanges.localScale = Vector3.Lerp(	new Vector3( ( float ) hpBefore / ( float ) maxhp, 1.0f, 1.0f ),
															new Vector3( ( float ) hpNow / ( float ) maxhp, 1.0f, 1.0f ),
															1.0f - fTime );
			}
			
			hpText.ShowHealthText( ( int ) ( hpBefore * fTime + ( 1.0f - fTime ) * hpNow ), maxhp );
			
			fTime -= Time.deltaTime;
			
			yield return null;
		}

		// The loop exits on the first frame with fTime at or below zero, after drawing the
		// previous step, so the exact final values are set here.
		hpText.ShowHealthText( hpNow, maxhp );

		if( hpBefore > hpNow ) {
			hpBarControlSR.localScale = new Vector3( 1.0f - ( float ) hpNow / ( float ) maxhp, 1.0f, 1.0f );
		} else {
			hpBarChanges.localScale = new Vector3( ( float ) hpNow / ( float ) maxhp, 1.0f, 1.0f );
		}
	}
	
	/// <summary>
	/// Draws the same layout as the coroutine's final state, at once and with no animation.
	/// </summary>
	public void ShowHealth( int hpNow, int hpBefore, int maxhp ) {
		// Text
		hpText.ShowHealthText( hpNow, maxhp );
		
		
		
		hpBarBase.SetActive( true );
		hpBar.SetActive( true );
		
		if( hpBarChanges != null ) {
			hpBar.SetActive( true );
			
			if( hpBefore > hpNow ) {
				hpBarControlSR.localScale = new Vector3( 1.0f - ( float ) hpNow / ( float ) maxhp, 1.0f, 1.0f );
				hpBarChanges.localScale = new Vector3( ( float ) hpBefore / ( float ) maxhp, 1.0f, 1.0f );
				hpBarBeforeSr.color = new Color( 1.0f, 0.765f, 0.122f, 1.0f );
			} else {
				hpBarChanges.localScale = new Vector3( ( float ) hpNow / ( float ) maxhp, 1.0f, 1.0f );
				hpBarBeforeSr.color = new Color( 0.0f, 0.3137f, 0.6863f, 1.0f );
				hpBarControlSR.localScale = new Vector3( 1.0f - ( float ) hpBefore / ( float ) maxhp, 1.0f, 1.0f );
			}
		}
		
		hpBarControlSR.GetComponentInChildren<SpriteRenderer>().sortingLayerName = "Default";
		hpBarControlSR.GetComponentInChildren<SpriteRenderer>().sortingOrder     = -1;
	}
	
	public void ShowHealth( int hp, int maxhp ) {
		// Text
		hpText.ShowHealthText( hp, maxhp );
		

		hpBarBase.SetActive( true );
		hpBar.SetActive( true );
		
		if( hpBarControlSR != null ) {
			// The scale is the missing fraction: hp 30 of 100 gives 0.7.
			hpBarControlSR.localScale = new Vector3( 1.0f - ( float ) hp / ( float ) maxhp, 1.0f, 1.0f );
			hpBarControlSR.GetComponentInChildren<SpriteRenderer>().sortingLayerName = "Default";
			hpBarControlSR.GetComponentInChildren<SpriteRenderer>().sortingOrder     = -1;
		}
		
		if( hpBarControlIM != null ) {
			// Maps the ratio onto a 0.129 to 0.363 fill span: hp 30 of 100 gives 0.129 + 0.234·0.3
			// = 0.1992.
			hpBarControlIM.fillAmount		= 0.129f + 0.234f * ( ( float ) hp / ( float ) maxhp );
		}
		
		if( hpBarControlRT != null ) {
			// hp 30 of 100 gives 0.3·69 + 1 = 21.7; an empty bar stays 1 wide. A maxhp of 0 gives
			// NaN or infinity here, since the division is done in float.
			hpBarControlRT.sizeDelta			= new Vector2( ( float ) hp / ( float ) maxhp * hpBarMax + 1.0f, hpBarControlRT.sizeDelta.y );
		}
	}
	
	//initByCardData
	//	param	: 1
	//		1 : cardData
	public void initCardData( CardData cardData ) {
		// uniqueID 0 is treated as no card and leaves the current display as it is.
		if( cardData.uniqueID != 0 ) {
			ShowHealth( ( int ) cardData.nHp, ( int ) cardData.nMaxHp );
		}
	}
	
	public void initShrineUnitData( ShrineUnitData unitData ) {
		ShowHealth( unitData.nHp, unitData.nMaxHp );
	}
	
	//Clear_All
	//	param	: 0
	public void Clear() {
		hpText.HideHealth();

		hpBarBase.SetActive( false );
		hpBar.SetActive( false );
		if( hpBarControlSR != null ) {
			hpBarControlSR.localScale	= Vector3.zero;
		}
		if( hpBarChanges != null ) {
			hpBarChanges.localScale = Vector3.zero;
		}
	}
	
	// Messages It BroadCast == It Receive
	public void HideDetail() {
		Clear();
	}
	
	public void showDeadFace( bool dead ) {
		// Passing false does nothing; the bar stays hidden until the next ShowHealth turns it back
		// on.
		if( dead ) {
			//show dead
			hpText.HideHealth();
			hpBar.SetActive( false );
		}
	}
	
	// Copied Messages
	public void ShowLevel( object[] arg ) {
		// Level/cost and health share the frame, so showing either of them clears this part.
		Clear();
	}
	
	public void ShowCost( object[] arg ) {
		Clear();
	}
}
