/*
 * Toggles the baseSelected object to show or hide a frame's selected state.
 */
using UnityEngine;

public class CardFrameBaseController : MonoBehaviour
{
	public GameObject baseSelected;
	
	public void Select(bool selection)
	{
		baseSelected.SetActive(selection);
	}
	
	public void Clear()
	{
		baseSelected.SetActive(false);
	}
}
