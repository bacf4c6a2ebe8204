/*
 * On start, reads the helper id saved under PlayerPrefs key "fid", looks that helper up in
 * HelperFactory.helpers and shows its card in a frame cloned under friendFacePos.
 */
using UnityEngine;
using System;

public class ShrineFriendRequestController : MonoBehaviour {

	public CardFace masterCardFrame;
	private CardFace cardFrame;

	public Transform friendFacePos;

	// Use this for initialization
	void Start () {
		int fid = PlayerPrefs.GetInt("fid");
		HelperData helper = HelperFactory.helpers[fid];
		CardData cardData = helper.cardData;
		cardFrame = Instantiate(masterCardFrame);
		cardFrame.transform.SetParent(friendFacePos, false);
		cardFrame.cardData = cardData;
		// Elapsed time since the helper's last update is divided by 60, then by 60 again, then by
		// 24, moving on only while the current figure is at least 60.
		int sec = (DateTime.Now - GameFuncs.DateTimeParse(helper.lastUpdated)).Seconds;
		if (sec < 60) {
		} else {
			sec = sec / 60;
			if (sec < 60) {
				
			} else {
				sec = sec / 60;
				if (sec < 60) {
					
				} else {
					sec = sec / 24;
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
