/*
 * Displays one row of a ranking list and, when pushed, opens the profile scene for that row's
 * player. Init writes the texts in the normal colour. SetPlayer recolours the row and marks it as
 * the viewer's own, so it must come after Init, which resets the colour.
 */
using TMPro;
using UnityEngine;

public class RankingItemController : MonoBehaviour
{
    public TMP_Text rankValue;
    public TMP_Text nameValue;
    public TMP_Text paramValue;
    private RankData rankData;
    private bool isSelf = false;

    public void Init (RankData rankData, RankingType rankingType, int sortType=0) {
        this.rankData = rankData;
        rankValue.text = rankData.rank.ToString();
        nameValue.text = rankData.name;
        paramValue.text = rankData.param;
        rankValue.color =
        nameValue.color =
        paramValue.color =
        new Color32(82, 35, 0, 255);
    }

    public void SetPlayer () {
        rankValue.color =
        nameValue.color =
        paramValue.color =
        new Color32(255, 58, 37, 255);
        isSelf = true;
    }

    private void OnPushButton (string name) {
        
        // The viewer's own row clears Profile.pId, while any other row passes its uid to the
        // profile scene.
        if (isSelf)
        {
            Profile.pId = string.Empty;
        }
        else
        {
            Profile.pId = rankData.uid;
        }
        // Profile's back target becomes the current scene, unless the ranking controller's back
        // scene is Profile, in which case the earlier value is kept.
        if (CationRankingController.backScene != CationGameController.GameScene.Profile)
        {
            Profile.backScene = CationGameController.Instance.scene;
        }
        CationGameController.Instance.SceneReply_Profile();
    }
}
