/*
 * Holds one status-styled card frame, cloned under this object by Init. Init must run before the
 * other methods, which swap the shown card data; Clear sets it to null.
 */
using UnityEngine;

public class ShrineFaceSelectedController : MonoBehaviour {

	public CardFrameSN masterCardFrame;
	private CardFrameSN cardFrame;
	public void Init()
	{
		cardFrame = Instantiate(masterCardFrame);
		cardFrame.transform.SetParent(transform, false);
		cardFrame.SetFrameStatus();
		cardFrame.cardData = null;
	}

	public void InitByCardData(CardData data)
	{
		cardFrame.cardData = data;
		cardFrame.InitByCardData();
	}

	public void InitByShrineUnitData(CardData card, ShrineUnitData data)
	{
		cardFrame.cardData = card;
		cardFrame.InitByShrineUnitData(data);
	}

	public void Clear()
	{
		cardFrame.cardData = null;
	}
	
}
