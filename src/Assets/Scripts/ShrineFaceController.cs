/*
 * Shows one unit's card portrait as a pressable face. init clones the template frame, removes the
 * clone's KTUIButton and fills the frame from the unit's card and shrine data. setPosition stores
 * the home position that setActiveUnit offsets from. A press passes the unit to ShrineBattle's
 * face selection.
 */
using UnityEngine;


public class ShrineFaceController : KTUIButton {
	public CardFrameSN masterCardFrame;
	[HideInInspector]
	public CardFrameSN cardFrame;
	private ShrineUnitInterface unit;
	private bool isFriendly;
	private Vector3 defaultPos;

	public GameObject deadFrame;
	public GameObject faceFrame;

	private bool activated;
	private bool selected;

	//  predefined values
	private Vector3 activeOffSet = new Vector3(0.1f, 0.0f, 0.0f);

	public ShrineFaceController()
	{

	}

	public void init(ShrineUnitInterface u, bool f){
		cardFrame = Instantiate(masterCardFrame);
		Destroy (cardFrame.GetComponent<KTUIButton> ());
		cardFrame.transform.SetParent (transform, false);
		unit = u;
		cardFrame.cardData = unit.getCardData ();
		cardFrame.SetFrameHealth ();
		cardFrame.SetFrameBase ();
		cardFrame.InitByShrineUnitData (u.shrineUnitData);
		isFriendly = f;
	}

	public void setPosition(Vector3 pos){
		defaultPos = pos;
		transform.localPosition = pos;
		ResetPositionOrg ();
	}

	public void setActiveUnit(bool activate){
		activated = activate;
		// The highlight follows selected OR activated, so clearing one flag leaves it lit while
		// the other is still set; setSelectedUnit uses the same rule.
		cardFrame.CardSelected (selected || activated);
		if (activate) {
			if (isFriendly) {
				// An active friendly face shifts 0.1 right of home and an enemy face 0.1 left;
				// e.g. home (2,0,0) becomes (2.1,0,0) or (1.9,0,0).
				transform.localPosition = defaultPos + activeOffSet;
			} else {
				transform.localPosition = defaultPos - activeOffSet;
			}
		} else {
			transform.localPosition = defaultPos;
		}
		ResetPositionOrg ();

	}

	public void setSelectedUnit(bool selected){
		this.selected = selected;
		cardFrame.CardSelected (selected || activated);
	}

	public void setDeadFace(bool dead){
		deadFrame.SetActive (dead);
	}

	public void setBlackFace(bool black){
		faceFrame.SetActive (black);
	}

	public void setLeader()
	{
		cardFrame.ShowLeaderIcon (true);
	}

	private void OnPushButton(){
		if (unit != null) {
			ShrineBattle.Instance.selectFace (unit);
		}
	}

}
