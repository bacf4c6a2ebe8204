/*
 * Asks the player to confirm using a food recovery ticket. init fills in the message and the
 * before and after food values. Yes sends the use request to the server, and No just closes the
 * window. Callers watch isSelect and isYes, which OnAwake clears and which are set when the window
 * exits. After a successful request, the returned data is applied to GameData and a follow-up
 * window shows the recovered food and how many of that ticket remain.
 */
using FTRuntime;
using System.Collections;
using TMPro;
using UnityEngine;

public class ShopRecoverTicketYesNo : KTUIWindowBase
{
    [SerializeField]
    private LocalizationResponder bodyText;
    [SerializeField]
    private TMP_Text beforeFood;
    [SerializeField]
    private TMP_Text afterFood;
    [SerializeField]
    private TMP_Text beforeFoodMax;
    [SerializeField]
    private TMP_Text afterFoodMax;
    [SerializeField]
    private GameObject PrefabFoodRecoverConfirm;
    public GameObject objWindowParent;

    private RewardItem rewardItem { get; set; }

    private int amount { get; set; }

    private int foodRecover { get; set; }

    /// <summary>
    /// Becomes true when the player answers No, or when the Yes request finishes, whether or not it
    /// succeeded.
    /// </summary>
    public bool isSelect { get; private set; }

    public bool isYes { get; private set; }

    protected override void OnAwake()
    {
        base.OnAwake();

        isSelect = false;
        isYes = false;
    }

    protected override void OnStart()
    {
        base.OnStart();

        objWindowParent.Open(SE_ID.Default);
    }

    protected override void OnExit()
    {
        base.gameObject.CloseDirect(this.objWindowParent);
    }

    public void init(RewardItem rewardItem, int amount, int foodRecover)
    {
        this.rewardItem = rewardItem;
        this.amount = amount;
        this.foodRecover = foodRecover;

        bodyText.setKey("MSG_SHOP_DIALOGBODY_RICE_USEITEM_YN", LocalizationManager.instance.GetLocalizedValue(rewardItem.getRewardItemNameLabel()), amount.ToString(), foodRecover.ToString("#,###0"));

        // Both values use the #,##0 format, so 12345 shows as 12,345. The after value is not
        // capped: 900 food plus 300 recovered, with a max of 1,000, shows 1,200 / 1,000.
        beforeFood.text = GameData.Instance.playerData.nFood.ToString("#,##0");
        afterFood.text = (GameData.Instance.playerData.nFood + foodRecover).ToString("#,##0");
        beforeFoodMax.text = afterFoodMax.text = "/ " + GameData.Instance.playerData.nMaxFood.ToString("#,##0");
    }

    public void OnPushButton(string name)
    {
        if (name == "No")
        {
            isSelect = true;
            Exit();
        }
        else if (name == "Yes")
        {
            StartCoroutine(UseItem());
        }
    }

    private IEnumerator UseItem()
    {
        AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_ExecFoodRecoveryTicket, NetworkReceiveData_ExecFoodRecoveryTicket>(new NetworkSendData_ExecFoodRecoveryTicket(rewardItem.rewardId, amount)));
        // The request is retried automatically up to 3 times before it counts as failed.
        asyncProcess.m_nAutoRetry = 3;
        yield return asyncProcess.WaitEnd();

        bool bSuccess = false;

        if (asyncProcess.isSuccess)
        {
            AsyncProcess_ResultData_Network<NetworkReceiveData_ExecFoodRecoveryTicket> data = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_ExecFoodRecoveryTicket>;
            if (data.recieveData != null)
            {
                GameData.Instance.RecieveData(data.recieveData.gd);

                bSuccess = true;
            }
            else
            {
                // A success with no receive data ends here, so the window stays open and isSelect
                // stays false.
                yield break;
            }
        }
        else
        {
            // On failure the error path runs, but the window still exits and both flags are set
            // true below.
            CationGameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode, true);
        }

        Exit();

        isSelect = true;
        isYes = true;

        if (bSuccess)
        {
            GameObject parent = GameObject.Instantiate(PrefabFoodRecoverConfirm);
            // The counts are read after GameData was refreshed, so they show the stock left after
            // this use. Reward ids other than 7, 8 and 9, or a reward that is not an item, leave
            // 0.
            int amountPossessed = 0;
            if (rewardItem.rewardType == RewardTypeEnum.ITEM)
            {
                if (rewardItem.rewardId == 7)
                {
                    amountPossessed = GameData.Instance.playerItemData.nFoodRecoverSmall;
                }
                else if (rewardItem.rewardId == 8)
                {
                    amountPossessed = GameData.Instance.playerItemData.nFoodRecoverMedium;
                }
                else if (rewardItem.rewardId == 9)
                {
                    amountPossessed = GameData.Instance.playerItemData.nFoodRecoverLarge;
                }
            }
            parent.GetComponent<ShopFoodRecoverConfirm>().init(foodRecover, rewardItem, amountPossessed);
        }
    }
}
