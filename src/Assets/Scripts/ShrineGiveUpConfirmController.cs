/*
 * Yes/No prompt for giving up. On Yes it closes both the parent popup and itself. It then either
 * sends a clear-mode run straight to the daimyo result or opens the give-up done window.
 */
using UnityEngine;

public class ShrineGiveUpConfirmController : KTUIYesNo {

	public ShrineGiveUpDoneController masterGiveUpDone;
    public KTUIWindowBase parentPopUp;
    public bool isClear;
	protected override void OnAwake()
	{
		base.OnAwake();
	}

	protected override void OnStart()
	{
		base.OnStart();

	}

	public override void OnPushButton(string name)
    {
		if(name == "Yes")
		{
            parentPopUp.Exit();
            Exit();
            if (isClear)
            {
                // A clear-mode give-up resets PlayerPrefs "csp" to 0 and lowers "csn" by one. It
                // then records a non-clear result for the current deck before the scene request.
                PlayerPrefs.SetInt("csp", 0);
                PlayerPrefs.SetInt("csn", PlayerPrefs.GetInt("csn") - 1);

                CationDaimyoResultController.isClear = 0;
                CationDaimyoResultController.deckId = ShrineBattleData.Instance.nDeckId;

                // Send to result
                CationGameController.Instance.SceneReply_DaimyoResult();
            }
            else
                Instantiate(masterGiveUpDone);
        }

		base.OnPushButton(name);
	}
}
