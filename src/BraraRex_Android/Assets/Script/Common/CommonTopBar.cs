/*
 * Shows the player's rank, lottery points, koban, food and the countdown to the next food recovery
 * in a top bar, all read from GameData. OnStart and Reset take the current whole second and call
 * Refresh, which redraws every value and ends in RefreshFood. OnUpdate then calls RefreshFood
 * again each time Time.time passes into a new whole second. Each counter is written twice: as
 * formatted text and, if its sprite array is non-empty, as one digit sprite per slot. The static
 * Instance points at the most recently started or enabled bar and is cleared when that object is
 * destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CommonTopBar : ExMonoBehaviour
{
	public GameObject expBar;
	public GameObject premiumStatus;
	public GameObject premiumServiceParent;
	public Sprite[]	spritePremiumOn;
	public Sprite[]	spritePremiumOff;

	public GameObject objRankParam;
	public GameObject objNyapoParam;
	public GameObject objKobanParam;
	public GameObject objFoodParam;

	public SpriteRenderer[] nyapoNum;
	public SpriteRenderer[] kobanNum;
	public SpriteRenderer[] foodNum;

	public GameObject objFoodMax;
	public GameObject objPremiumMark1;
	public GameObject objPremiumMark2;
	public GameObject objPremiumMark3;

	public GameObject   objExpRemainParam;
	public GameObject   objPowerParam;
	public GameObject   objPowerParamMax;
	public GameObject   objPowerTimeRemain;
	public GameObject   objPowerBar;
	
	/// <summary>
	/// Whole-second timestamp of the last food refresh; OnUpdate compares it with Time.time so
	/// RefreshFood runs at most once per second.
	/// </summary>
	private int			nSecond;

	public GameObject	prefabRecoverSelect;
	public GameObject	objBuyNotification;

	private bool	bMenuEnable = true;

	/// <summary>
	/// Set in both OnStart and OnEnable, so a re-enabled bar takes the slot back; OnDestroyCalled
	/// resets it to null.
	/// </summary>
	public	static CommonTopBar	Instance
	{
		get; set;
	}

	protected override void	OnDestroyCalled()
	{
		Instance = null;
		base.OnDestroyCalled();
	}

	protected override void OnStart()
	{
		base.OnStart();

		nSecond = (int)Time.time;
		Instance = this;

		Refresh();
	}

	void	OnEnable()
	{
		Instance = this;
	}

	/// <summary>
	/// Re-syncs the second counter to the current time and redraws everything, for use after player
	/// data has changed.
	/// </summary>
	public void		Reset()
	{
		nSecond = (int)Time.time;

		Refresh();
	}

	/// <summary>
	/// Order matters only in that RefreshFood runs last and also redraws the food digits.
	/// </summary>
	public void		Refresh()
	{
		objRankParam.ChangeText( GameData.Instance.playerData.nLevel.ToString() );

		UpdateNyapoNum();
		UpdateKobanNum();

		objFoodMax.ChangeText( GameData.Instance.playerData.nMaxFood.ToString("N0") );

		RefreshFood();
	}

	public void		RefreshFood()
	{
		// nAutoRecoverFood is used as a modulo divisor below, so it must be nonzero whenever food
		// is below the maximum.
		int		nFood = GameData.Instance.playerData.nFood;
		int		nMaxFood = GameData.Instance.playerData.nMaxFood;
		int		nRecoverFood = GameData.Instance.playerData.nAutoRecoverFood;

		UpdateFoodNum();

		objPowerParam.ChangeText( string.Format( "{0}", nFood ) );
		objPowerParamMax.ChangeText( string.Format( "/{0}", nMaxFood ) );

		// Remains 0 when food is full, so the timer then reads 0:00.
		int		nClient = 0;

		if ( nFood < nMaxFood )
		{
			// Seconds left in the current recovery cycle, counted from nClientCountStarted. For
			// example, with a cycle of 300, nSecond 1000 and a start of 850, elapsed is 150, 150 %
			// 300 is 150, and 300 - 1 - 150 gives 149.
			nClient = nRecoverFood - 1 - ( ( nSecond - GameWorkData.Instance.nClientCountStarted ) % nRecoverFood );
		}

		int	nMin = nClient / 60;
		int	nSec = nClient % 60;
		// Splitting nSec into tens and units pads the seconds to two places, so 149 seconds shows
		// as 2:29 and 69 seconds as 1:09.
		objPowerTimeRemain.ChangeText( string.Format( "{0}:{1}{2}", nMin, nSec / 10, nSec % 10 ) );
	}

	private void	UpdateNyapoNum()
	{
		objNyapoParam.ChangeText( GameData.Instance.playerData.nLotteryPoint.ToString("N0") );		

		// An empty array skips sprite digits; otherwise it needs at least 9 slots, with slot 8 as
		// the lowest digit.
		if ( nyapoNum.Length > 0 )
		{
			int	nValue = GameData.Instance.playerData.nLotteryPoint;

			// For 1234567, slots 8 to 6 get 7, 6 and 5, slot 5 gets GetDigits(13), slots 4 to 2
			// get 4, 3 and 2, slot 1 gets GetDigits(13) and slot 0 gets 1. Slots above the highest
			// digit are set to null, so 0 shows a single 0 in slot 8.
			nyapoNum[8].sprite	= SpriteCorrecter.GetDigits( nValue % 10 );
			nyapoNum[7].sprite	= nValue / 10 > 0 ? SpriteCorrecter.GetDigits( (nValue % 100) / 10 ) : null;
			nyapoNum[6].sprite	= nValue / 100 > 0 ? SpriteCorrecter.GetDigits( (nValue % 1000) / 100 ) : null;

			nyapoNum[5].sprite	= nValue / 1000 > 0 ? SpriteCorrecter.GetDigits( 13 ) : null;
			nyapoNum[4].sprite	= nValue / 1000 > 0 ? SpriteCorrecter.GetDigits( (nValue % 10000) / 1000 ) : null;
			nyapoNum[3].sprite	= nValue / 10000 > 0 ? SpriteCorrecter.GetDigits( (nValue % 100000) / 10000 ) : null;
			nyapoNum[2].sprite	= nValue / 100000 > 0 ? SpriteCorrecter.GetDigits( (nValue % 1000000 ) / 100000 ) : null;

			nyapoNum[1].sprite	= nValue / 1000000 > 0 ? SpriteCorrecter.GetDigits( 13 ) : null;
			// Slot 0 takes the whole quotient nValue / 1000000, not one digit.
			nyapoNum[0].sprite	= nValue >= 1000000 ? SpriteCorrecter.GetDigits( nValue / 1000000 ) : null;
		}
	}

	private void	UpdateKobanNum()
	{
		objKobanParam.ChangeText( GameData.Instance.playerData.nKoban.ToString("N0") );

		// Uses the same 9-slot layout as the lottery-point digits above.
		if ( kobanNum.Length > 0 )
		{
			int	nValue = GameData.Instance.playerData.nKoban;

			kobanNum[8].sprite	= SpriteCorrecter.GetDigits( nValue % 10 );
			kobanNum[7].sprite	= nValue / 10 > 0 ? SpriteCorrecter.GetDigits( (nValue % 100) / 10 ) : null;
			kobanNum[6].sprite	= nValue / 100 > 0 ? SpriteCorrecter.GetDigits( (nValue % 1000) / 100 ) : null;

			kobanNum[5].sprite	= nValue / 1000 > 0 ? SpriteCorrecter.GetDigits( 13 ) : null;
			kobanNum[4].sprite	= nValue / 1000 > 0 ? SpriteCorrecter.GetDigits( (nValue % 10000) / 1000 ) : null;
			kobanNum[3].sprite	= nValue / 10000 > 0 ? SpriteCorrecter.GetDigits( (nValue % 100000) / 10000 ) : null;
			kobanNum[2].sprite	= nValue / 100000 > 0 ? SpriteCorrecter.GetDigits( (nValue % 1000000 ) / 100000 ) : null;

			kobanNum[1].sprite	= nValue / 1000000 > 0 ? SpriteCorrecter.GetDigits( 13 ) : null;
			kobanNum[0].sprite	= nValue >= 1000000 ? SpriteCorrecter.GetDigits( nValue / 1000000 ) : null;
		}
	}

	private void	UpdateFoodNum()
	{
		objFoodParam.ChangeText( GameData.Instance.playerData.nFood.ToString("N0") );

		// The food sprite array needs 11 slots, with slot 10 as the lowest digit. GetDigits(13)
		// goes into slots 7 and 3, before the thousands and millions groups.
		if ( foodNum.Length > 0 )
		{
			int	nValue = GameData.Instance.playerData.nFood;

			foodNum[10].sprite	= SpriteCorrecter.GetDigits( nValue % 10 );
			foodNum[9].sprite	= nValue / 10 > 0 ? SpriteCorrecter.GetDigits( (nValue % 100) / 10 ) : null;
			foodNum[8].sprite	= nValue / 100 > 0 ? SpriteCorrecter.GetDigits( (nValue % 1000) / 100 ) : null;

			foodNum[7].sprite	= nValue / 1000 > 0 ? SpriteCorrecter.GetDigits( 13 ) : null;
			foodNum[6].sprite	= nValue / 1000 > 0 ? SpriteCorrecter.GetDigits( (nValue % 10000) / 1000 ) : null;
			foodNum[5].sprite	= nValue / 10000 > 0 ? SpriteCorrecter.GetDigits( (nValue % 100000) / 10000 ) : null;
			foodNum[4].sprite	= nValue / 100000 > 0 ? SpriteCorrecter.GetDigits( (nValue % 1000000 ) / 100000 ) : null;

			foodNum[3].sprite	= nValue / 1000000 > 0 ? SpriteCorrecter.GetDigits( 13 ) : null;
			foodNum[2].sprite	= nValue / 1000000 > 0 ? SpriteCorrecter.GetDigits( (nValue % 10000000 ) / 1000000 ) : null;
			foodNum[1].sprite	= nValue / 10000000 > 0 ? SpriteCorrecter.GetDigits( (nValue % 100000000 ) / 10000000 ) : null;
			// Slot 0 takes the whole quotient nValue / 100000000.
			foodNum[0].sprite	= nValue >= 100000000 ? SpriteCorrecter.GetDigits( nValue / 100000000 ) : null;
		}
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();

		// Casting to int means food is redrawn once per whole-second boundary rather than every
		// frame.
		if ( nSecond < (int)Time.time )
		{
			nSecond = (int)Time.time;

			RefreshFood();
		}
	}

	public	IEnumerator	OnPushButton( string name )
	{
		// When bMenuEnable is false the coroutine ends at once.
		if ( !bMenuEnable )
		{
			yield break;
		}
	}
}
