/*
 * Shows the missions whose rewards were just claimed, reusing existing entries under content and
 * adding more as needed. Any button closes the window, and ToPresent first moves to the Present
 * scene.
 */
using UnityEngine;

public class MissionClaimDialog : KTUIWindowBase {
	[SerializeField] private GameObject objWindowParent;
	[SerializeField] private Transform content;
	[SerializeField] private ClearedMissionEntry mission_prefab;

	override protected void OnStart() {
		base.OnStart();

		objWindowParent.Open();
	}

	override protected void OnExit() {
		gameObject.CloseDirect(objWindowParent);
	}

	public void Init(MissionData[] claimedMissions) {
		// A null list counts as empty and hides every entry.
		var count = claimedMissions == null ? 0 : claimedMissions.Length;

		int i = 0;
		foreach (Transform child in content) {
			if (i >= count) {
				child.gameObject.SetActive(false);
			} else {
				var card = child.GetComponent<ClearedMissionEntry>();
				card.Init(claimedMissions[i++]);
				card.gameObject.SetActive(true);
			}
		}

		for (; i < count; i++) {
			var card = Instantiate(mission_prefab);
			card.transform.SetParent(content, false);
			card.Init(claimedMissions[i]);
		}
	}

	public void OnPushButton(string name) {
		if (name == "ToPresent") {
			CationGameController.Instance.ChangeScene(CationGameController.GameScene.Present);
		}

		Exit();
	}
}
