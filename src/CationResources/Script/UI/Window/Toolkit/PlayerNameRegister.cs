/*
 * Collects a player name, checks it, asks for confirmation and registers it with the server.
 * OnStart opens the parent window. Confirm validates the input and shows the confirm panel, Cancel
 * returns to entry, and Yes runs registerPlayer, which sets isSuccess and exits only when the
 * server returns err 0.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class PlayerNameRegister : KTUIWindowBase
{
    public TMP_InputField inputText;

    [SerializeField] GameObject EnterContainer;
    [SerializeField] GameObject ConfirmContainer;

    [SerializeField] LocalizationResponder nameText;

    public bool isSuccess = false;

    public GameObject objWindowParent;

    protected override void OnAwake()
	{
        base.OnAwake();
    }

    protected override void OnStart()
	{
        base.OnStart();
        objWindowParent.Open();
    }

	protected override void OnExit()
	{
        gameObject.CloseDirect(objWindowParent);
	}

	public void OnPushButton(string name)
	{
		if (name == "Confirm")
		{
            // Empty input is ignored and the entry panel stays up.
            if (!string.IsNullOrEmpty(inputText.text))
            {
                foreach(char c in inputText.text)
                {
                    // Each character must exist in newRodin or yingHei according to HasCharacter.
                    // The first character found in neither shows an error dialog and stops the
                    // check.
                    if (!LocalizationManager.instance.newRodin.HasCharacter(c, true) && !LocalizationManager.instance.yingHei.HasCharacter(c, true))
    					    {
                        KTUIRoot.Confirm(LocalizationManager.GetValue("MSG_TALK_TUTORIAL_DIALOGHEADER_ENTER_NAME"),
                            LocalizationManager.GetValue("MSG_PLAYER_DIALOGBODY_INAPPROPRIATE_TEXT"), "MSG_GENERAL_CLOSE",
                            TextAlignmentOptions.Center, SE_ID.Default);
                        return;
                    }
                }

                EnterContainer.SetActive(false);
                ConfirmContainer.SetActive(true);

                // Rich-text tags are escaped only for display, while registerPlayer sends the raw
                // text.
                nameText.setKey("MSG_TALK_TUTORIAL_DIALOGBODY_ENTER_NAME_2", OtherExtension.EscapeRichText(inputText.text));
            }
        }
		else if (name == "Cancel")
		{
            EnterContainer.SetActive(true);
            ConfirmContainer.SetActive(false);
        }
		else if (name == "Yes")
		{
			StartCoroutine(registerPlayer());
        }
    }

    public IEnumerator registerPlayer()
    {
        // The platform code is fixed to ANDROID whatever device runs this.
        PublishCode pc = PublishCode.ANDROID;
        string comment = LocalizationManager.GetValue("MSG_PLAYER_PUBLICPROFILE_DEFAULT_INTRODUCTION");
        AsyncProcess proc = new AsyncProcess(new AsyncProcess_Network<
             NetworkSendData_PlayerNameRegist, NetworkReceiveData_PlayerNameRegist>
             (new NetworkSendData_PlayerNameRegist((int)pc, NetConf.PublishSession, inputText.text, comment)));

        yield return proc.WaitEnd();

        if (proc.isSuccess)
        {
            var proc_result = proc.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_PlayerNameRegist>;
            // A nonzero err leaves isSuccess false and the window open, with no message shown.
            if (proc_result.recieveData.err == 0)
            {
                GameData.Instance.RecieveData(proc_result.recieveData.gd);
                isSuccess = true;
                Exit();
            }
        }
        else
        {
            CationGameController.Instance.SceneReply_Error_GotoTitle(proc.m_nErrorCode, true);
        }

    }
}
