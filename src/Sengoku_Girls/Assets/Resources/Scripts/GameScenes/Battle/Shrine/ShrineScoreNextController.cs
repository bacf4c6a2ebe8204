/*
 * Computes the stage score when the window opens. On Next it adds one to the saved stage count
 * "csn" and the score to the saved total "cds", waits for the dungeon to advance, then reloads the
 * shrine battle scene.
 */
using UnityEngine;
using System.Collections;

public class ShrineScoreNextController : KTUIWindowBase
{

	[SerializeField] public GameObject objWindowParent;
	private int nTotalScore;

    // Use this for initialization
    protected override void OnAwake()
	{
		base.OnAwake();
	}
	
	protected override void OnStart()
	{
		base.OnStart();

		objWindowParent.Open(SE_ID.Default);

		// Each stage past the first adds 1% to every part. For example, stage 11 with 5 turns left
		// and 3 kills gives multi 1.1 and a total of 22 + 3 + 11 = 36.
		float multi = 1.0f + ((ShrineBattle.Instance.nStageNum - 1) / 100f);

		var baseScore = Mathf.FloorToInt(20 * multi);
		var turnScore = Mathf.FloorToInt((ShrineBattleData.Instance.nRemainingTurn * 2) * multi);
		var killScore = Mathf.FloorToInt((ShrineBattle.Instance.nEnemyDefeated * 1) * multi);
		nTotalScore = baseScore + killScore + turnScore;

	}
	
	protected override void OnExit()
	{
        gameObject.CloseDirect(objWindowParent);
	}

    /// <summary>
    /// This is an iterator, so its body runs only when enumerated, for example by StartCoroutine.
    /// The scene changes only after dungeonNextStage finishes.
    /// </summary>
    public IEnumerator OnPushButton(string name)
    {
        if (name == "Next")
        {
            PlayerPrefs.SetInt ("csn", PlayerPrefs.GetInt ("csn") + 1);
            PlayerPrefs.SetInt("cds", PlayerPrefs.GetInt("cds") + nTotalScore);
            yield return StartCoroutine(ShrineBattle.Instance.dungeonNextStage());
            CationGameController.Instance.ChangeScene(CationGameController.GameScene.ShrineBattle, true);
        }
    }
}
