/*
 * Runs the card menu scene. On start it clears the chosen event type and starts the scene's
 * background music. During GetReady it waits for campaign flags to load, shows a campaign label if
 * the training bonus flag is set, and then ends the inherited initial-loading state. Button
 * presses arrive as names and are routed to the matching scene transition.
 */
using UnityEngine;

public class CardMenu : SceneMainBase
{
    public TMPro.TMP_Text trainingBigSuccessCampaign;
    protected override void OnStart()
    {
        base.OnStart();
        GameWorkData.Instance.chosenEventType = CationEventType.NONE;
        SoundManager.Instance.PlayBGM(BGM_PACK_ID.C_14);
    }

    protected override void GetReady()
    {
        StartCoroutine(getCampaignFlags());

    }

    public bool bDispLimitEvent = true;
    private System.Collections.IEnumerator getCampaignFlags()
    {
        // Waits for the flag request to finish before the flag check, so checkCampaignFlag does
        // not read flags the request has not yet supplied.
        yield return GameData.Instance.getCampaignFlags();

        if (GameData.Instance.checkCampaignFlag(CampaignFlag.TRAINING_BONUS_CAMPAIGN))
        {
            trainingBigSuccessCampaign.gameObject.SetActive(true);
        }
        // Cleared only after the flags are handled, so the inherited loading state lasts through
        // the request.
        isInitialLoading = false;
    }

    public void OnPushButton(string name)
    {
        if (name == "Back")
        {
            CationGameController.Instance.SceneReply_CationHome();
        }
        else if (name == "Button_ManageDeck")
        {
            // Stores 4 under "ps" and records this menu as the previous scene before opening deck
            // management.
            PlayerPrefs.SetInt("ps", 4);
            GameWorkData.Instance.prevScene = CationGameController.GameScene.CardMenu;
            CationGameController.Instance.SceneReply_ManageDeck();
        }
        else if (name == "Button_ManageCard")
        {

            CationGameController.Instance.SceneReply_ManageCard();
        }
        else if (name == "Button_DeleteCard")
        {
            CationGameController.Instance.SceneReply_DeleteCard();
        }
        else if (name == "Button_Training")
        {
            GameWorkData.Instance.cardSelectMode = CardList.Mode.TrainingTarget;

            CationGameController.Instance.SceneReply_TrainingSelectTargetCard();
        }

        else if (name == "Button_SkillUp")
        {
            CationGameController.Instance.SceneReply_SkillUpMain();
        }

        else if (name == "Button_SkillTransfer")
        {
            CationGameController.Instance.SceneReply_SkillTransferMain();
        }

        else
        {

            // Any button name not listed above shows a blocking message instead of changing scene.
            KTUIYesNo.Blocked b = new KTUIYesNo.Blocked();
            StartCoroutine(b.Message("※pre-pro版では未実装です"));

        }
    }
}
