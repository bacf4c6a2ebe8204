/*
 * Creates one page button per banner page in a centred row. Pushes are sent to the banner
 * controller by parsing the page index back out of the button's name.
 */
using System;
using UnityEngine;

public class SnapButtonList : MonoBehaviour 
{
	public BannerRotateController bannerRotateControllerScript;
	public ZENNEDEXButton masterButton;
	private ZENNEDEXButton[] buttons;

	public void init(int pages)
	{
		buttons = new ZENNEDEXButton[pages];
		// Buttons sit 0.26 apart around the centre; with 3 pages x starts at -0.26, which gives
		// positions -0.26, 0 and 0.26.
		float x = -0.26f * (pages - 1) / 2;
		for (int i = 0; i < pages; i++)
		{
			buttons[i] = Instantiate(masterButton) as ZENNEDEXButton;
			buttons[i].name = "button_" + i;
			buttons[i].transform.SetParent(transform, false);
			buttons[i].transform.localPosition = new Vector3(x + 0.26f * i, 0, 0);
			// The first button starts disabled, marking page 0 as the current page.
			if (i == 0) buttons[i].disable = true;
		}
		masterButton.gameObject.SetActive(false);
	}

	public void OnPushButton(string name)
	{
		string index = name.Replace("button_", string.Empty);
		bannerRotateControllerScript.ScrollToItem(int.Parse(index));
		Debug.Log("go to page " + index);
	}

	public void DisableButton(int newPage, int prevPage)
	{
		// Page numbers are clamped to valid indexes, so with 3 buttons a page of 5 touches button
		// 2.
		buttons[Mathf.Clamp(prevPage, 0, buttons.Length - 1)].disable = false;
		buttons[Mathf.Clamp(newPage, 0, buttons.Length - 1)].disable = true;
	}
}
