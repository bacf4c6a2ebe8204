/*
 * Each component copies a game-data value into a text every frame and does nothing while the text
 * or the data source is null. Numbers use "#,##0" grouping, so 12345 shows as "12,345". SyncFood
 * chooses its source by foodType and adds a smaller "/max" part.
 */
using UnityEngine;

using TMPro;

public class SyncEarth : MonoBehaviour
{
	private TMP_Text	text	= null;

	void Start()
	{
		// Reads the text from the same GameObject; if there is none, Update never writes.
		text	= gameObject.GetComponent<TMP_Text>();
	}

	void Update()
	{
		if(text != null && GameData.Instance.playerData != null)
		{
			text.text	= GameData.Instance.playerData.nPropEarth.ToString("#,##0");
		}
	}
}

public class SyncFire : MonoBehaviour
{
	private TMP_Text	text	= null;

	void Start()
	{
		text	= gameObject.GetComponent<TMP_Text>();
	}

	void Update()
	{
		if(text != null && GameData.Instance.playerData != null)
		{
			text.text	= GameData.Instance.playerData.nPropFire.ToString("#,##0");
		}
	}
}


public class SyncFood : MonoBehaviour
{
	public TMP_Text	foodText	= null;
	public FoodType	foodType;

	void Start()
	{
	}

	void Update()
	{
		switch(foodType)
		{
		case FoodType.RICEBALL:
			if(foodText != null && GameWorkData.Instance.warPlayer != null)
			{
				// Rice balls show a fixed maximum of 8 and stew a fixed 20, while FOOD uses the
				// player's nMaxFood.
				foodText.text	= GameWorkData.Instance.warPlayer.riceball.ToString("#,##0") + "<size=24>/" + ((short)8).ToString("#,##0");
			}
			break;
		case FoodType.STEW:
			if(foodText != null && GameWorkData.Instance.wrestlePlayer != null)
			{
				foodText.text	= GameWorkData.Instance.wrestlePlayer.stew.ToString("#,##0") + "<size=24>/" + ((short)20).ToString("#,##0");
			}
			break;
		case FoodType.FOOD:
			if(foodText != null && GameData.Instance.playerData != null)
			{
				foodText.text	= GameData.Instance.playerData.nFood.ToString("#,##0") + "<size=24>/" + GameData.Instance.playerData.nMaxFood.ToString("#,##0");
			}
			break;
		}
	}
}
