/*
 * Handles the card detail screen's buttons: "Back" returns to Employment or Profile when that was
 * the previous scene, and otherwise to the card menu.
 */
using UnityEngine;

///志氣詳細画面

public class ManageCard : SceneMainBase
{

    //===================================//
    public void OnPushButton(string name)
    {
        //戻るボタンを押した
        if (name == "Back")
        {
            // The previous scene recorded in GameWorkData decides where Back leads; any other
            // button name does nothing.
            if (GameWorkData.Instance.prevScene == CationGameController.GameScene.Employment)
            {
                CationGameController.Instance.SceneReply_Employment();
            }
            else if (GameWorkData.Instance.prevScene == CationGameController.GameScene.Profile)
            {
                CationGameController.Instance.SceneReply_Profile();
            }
            else
            {
                CationGameController.Instance.SceneReply_CardMenu();
            }
        }

    }

}
