/*
 * Placed in a scene, asks the game controller to show the shared menu (when one exists) and then
 * destroys its own object.
 */
using UnityEngine;


public class CommonMenu_Disp : MonoBehaviour
{
	public CommonMenu_Disp()
	{
	}

	void Awake()
	{
		if ( CationGameController.Instance != null )
		{
			CationGameController.Instance.ShowCommonMenu();
		}
		Destroy( this.gameObject );
	}
}
