/*
 * Placed in a scene, passes its inspector flags to the game controller to choose which top-bar
 * items to show, then destroys its own object.
 */
using UnityEngine;


public class CommonTopBar_Disp : MonoBehaviour
{
	public bool showCoupon = false;
	public bool showProperty = false;
	public bool showNyapo = true;
	public bool showZeni = true;
	public bool showKoban = true;
	public bool showKobanPaid = false;
	public bool showFood = true;
	public bool showFoodRecover = true;
	public bool showStew = false;
	public bool showStewRecover = false;
	public bool showRiceball = false;
	public bool showRiceballRecover = false;

	public CommonTopBar_Disp()
	{
	}

	void Awake()
	{
		if ( CationGameController.Instance != null )
		{
			// The twelve flags are passed by position, so their order here must match
			// ShowCommonTopBar's parameter order.
			CationGameController.Instance.ShowCommonTopBar( showCoupon, showProperty, showNyapo, showZeni, showKoban, showKobanPaid, showFood, showFoodRecover, showStew, showStewRecover, showRiceball, showRiceballRecover );
		}
		Destroy( this.gameObject );
	}
}
