/*
 * Window shown when a replay ends: it shows a result row for each unit present in the playing
 * replay and sends its buttons on to the replay controller. OnStart shows only rows whose slot in
 * CationBattleReplayFactory.faces is set, and OnExit unregisters the window from the controller's
 * static replayEndCon.
 */
using UnityEngine;

/// <summary>
/// リプレイ終了時のウィンドウ（各ユニットのHPの増減, もう一度見る / 戻る）
/// </summary>
public class CationBattleReplayEndController : KTUIWindowBase
{
	public GameObject objWindowParent;
	// ユニット番号 - 1 の順 (0～4: 味方, 5～9: 敵)
	public UnitResultStatController[] unitResults;

	public CationBattleReplayController replayCon;

	protected override void OnStart()
	{
		base.OnStart();

		GameObjectExtension.FindFromNameInChildWithCache(gameObject, "WindowParent", ref objWindowParent);
		objWindowParent.Open(SE_ID.Default);

		for (int i = 0; unitResults != null && i < unitResults.Length; i++)
		{
			if (unitResults[i] == null)
			{
				continue;
			}
			// Row i matches faces[i], which is unit number minus one; a null faces array hides
			// every row.
			bool exist = CationBattleReplayFactory.faces != null && CationBattleReplayFactory.faces[i] != null;
			unitResults[i].gameObject.SetActive(exist);
			if (exist)
			{
				unitResults[i].Init(i);
			}
		}
	}

	public void OnPushButton(string name)
	{
		if (name == "Replay")
		{
			Exit();
			// The window exits first; "Turn_1" then restarts playback from the first turn.
			replayCon.OnPushButton("Turn_1");
		}
		else if (name == "Back" || name == "Cancel" || name == "Close")
		{
			Exit();
			replayCon.OnPushButton("Back");
		}
	}

	protected override void OnExit()
	{
		GameObjectExtension.FindFromNameInChildWithCache(gameObject, "WindowParent", ref objWindowParent);
		gameObject.CloseDirect(objWindowParent);

		// Cleared only when the registered window is this one, so a newer window stays registered.
		if (CationBattleReplayController.replayEndCon == this)
		{
			CationBattleReplayController.replayEndCon = null;
		}
	}
}
