/*
 * Confirms spending koban to restore one of three food kinds, then carries out the purchase. The
 * caller sets foodType and then calls init, which picks the message, shows koban and food before
 * and after, and shows only that kind's icon group. foodType must be set first, because init and
 * the Yes button both switch on it. Yes starts one of three coroutines: stew and riceball send
 * their own request with the amount, while food sends the shop command with nCid. Each coroutine
 * closes the window and sets isSelect and isYes, and on success opens ShopFoodRecoverConfirm with
 * the stored restore amount.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShopRecoverKobanYesNo : KTUIWindowBase
{
    [SerializeField]
    private LocalizationResponder bodyText;

    [SerializeField]
    private TMPro.TMP_Text beforeKoban;
    [SerializeField]
    private TMPro.TMP_Text afterKoban;
    [SerializeField]
    private TMPro.TMP_Text beforeFood;
    [SerializeField]
    private TMPro.TMP_Text afterFood;
    [SerializeField]
    private TMPro.TMP_Text beforeFoodMax;
    [SerializeField]
    private TMPro.TMP_Text afterFoodMax;

    [SerializeField]
    private GameObject PrefabFoodRecoverConfirm;

    private ShopData shopCommandData { get; set; }
    private int amount { get; set; }
    /// <summary>
    /// Stored for the result window; it is the amount restored, not a cost.
    /// </summary>
    private int foodRecover { get; set; }
    /// <summary>
    /// Polled flags: isSelect marks that the window finished, and isYes that a purchase request ran
    /// to its end.
    /// </summary>
    public bool isSelect { get; private set; }
    public bool isYes { get; private set; }

    public GameObject objWindowParent;
    public GameObject[] foodIcon;
    public GameObject[] stewIcon;
    public GameObject[] riceballIcon;

    /// <summary>
    /// Must be set before init; it selects the message, the icons, the displayed counts and the
    /// request sent.
    /// </summary>
    public FoodType foodType;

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
        gameObject.CloseDirect(objWindowParent);
    }

	public void init(ShopData shopCommandData, int amount, int kobanUse, int foodRecover)
    {
        this.shopCommandData = shopCommandData;
        this.amount = amount;
        this.foodRecover = foodRecover;
        switch (foodType)
        {
            case FoodType.STEW:
                bodyText.setKey("MSG_SHOP_DIALOGBODY_STEW_USEKOBAN_YN", kobanUse.ToString("#,##0"), foodRecover.ToString("#,##0"));
                break;
            case FoodType.RICEBALL:
                bodyText.setKey("MSG_SHOP_DIALOGBODY_RICEBALL_USEKOBAN_YN", kobanUse.ToString("#,##0"), foodRecover.ToString("#,##0"));
                break;
            case FoodType.FOOD:
                bodyText.setKey("MSG_SHOP_DIALOGBODY_RICE_USEKOBAN_YN", kobanUse.ToString("#,##0"), foodRecover.ToString("#,##0"));
                break;

        }
        beforeKoban.text = GameData.Instance.playerData.nKoban.ToString("#,##0");
        // Example: 500 koban and kobanUse 120 show 500 before and 380 after.
        afterKoban.text = (GameData.Instance.playerData.nKoban - kobanUse).ToString("#,##0");

        // For the three kinds handled here, only the icons of the chosen kind end up active.
        foreach (GameObject fi in foodIcon)
        {
            fi.SetActive((foodType == FoodType.FOOD));
        }
        foreach (GameObject si in stewIcon)
        {
            si.SetActive((foodType == FoodType.STEW));
        }
        foreach (GameObject ri in riceballIcon)
        {
            ri.SetActive((foodType == FoodType.RICEBALL));
        }

        switch (foodType)
        {
            case FoodType.STEW:
                // Stew and riceball read their counts from GameWorkData's player records and show
                // a fixed maximum; food reads GameData and shows nMaxFood.
                beforeFood.text = (GameWorkData.Instance.wrestlePlayer.stew).ToString("#,##0");
                // Example: 12 stew and foodRecover 5 show 12 before and 17 after.
                afterFood.text = (GameWorkData.Instance.wrestlePlayer.stew + foodRecover).ToString("#,##0");
                // The same text goes to both max labels, since the purchase does not change the
                // maximum.
                beforeFoodMax.text = afterFoodMax.text = "/ " + ((short)20).ToString("#,##0");
                break;
            case FoodType.RICEBALL:
                beforeFood.text = (GameWorkData.Instance.warPlayer.riceball).ToString("#,##0");
                afterFood.text = (GameWorkData.Instance.warPlayer.riceball + foodRecover).ToString("#,##0");
                beforeFoodMax.text = afterFoodMax.text = "/ " + ((short)8).ToString("#,##0");
                break;
            case FoodType.FOOD:
                beforeFood.text = (GameData.Instance.playerData.nFood).ToString("#,##0");
                afterFood.text = (GameData.Instance.playerData.nFood + foodRecover).ToString("#,##0");
                beforeFoodMax.text = afterFoodMax.text = "/ " + GameData.Instance.playerData.nMaxFood.ToString("#,##0");
                break;
        }


    }

    public void OnPushButton(string name)
    {
        if (name == "No")
        {
            // No leaves isYes false and sends nothing.
            isSelect = true;
            Exit();
        }
        else if (name == "Yes")
        {
            // A foodType outside these three cases starts nothing, and the window stays open.
            switch (foodType)
            {
                case FoodType.STEW:
                    StartCoroutine(BuyStew());
                    break;
                case FoodType.RICEBALL:
                    StartCoroutine(BuyRiceball());
                    break;
                case FoodType.FOOD:
                    StartCoroutine(BuyItem());
                    break;
            }
        }
    }

    /// <summary>
    /// Sends only the amount; unlike BuyItem, no auto retry is set on this request.
    /// </summary>
    private IEnumerator BuyStew()
    {
        // バックアップに送信する
        AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_WrestleExecKobanStew, NetworkReceiveData_WrestleExecKobanStew>(new NetworkSendData_WrestleExecKobanStew(this.amount)));

        // 待つ
        yield return asyncProcess.WaitEnd();

        bool bSuccess = false;
        int current = 0;
        int max = 0;

        if (asyncProcess.isSuccess)
        {
            AsyncProcess_ResultData_Network<NetworkReceiveData_WrestleExecKobanStew> info = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_WrestleExecKobanStew>;
            // Refreshes GameData and the wrestle player record from the reply; any successful
            // transport counts as success here, with no status code checked.
            GameData.Instance.RecieveData(info.recieveData.gd);
            GameWorkData.Instance.wrestlePlayer.RecieveData(info.recieveData.wrpd);

            bSuccess = true;

        }
        else
        {
            CationGameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode);
        }

        // Even after a failed request, the window closes and both flags are set once the error
        // reply has been issued.
        Exit();
        isSelect = true;
        isYes = true;
        if (bSuccess)
        {
            GameObject foodRecoverConfirm = Instantiate(PrefabFoodRecoverConfirm);
            // The result window is told its kind before init, so it shows stew.
            foodRecoverConfirm.GetComponent<ShopFoodRecoverConfirm>().foodType = FoodType.STEW;
            foodRecoverConfirm.GetComponent<ShopFoodRecoverConfirm>().init(foodRecover, null, 0);
        }
    }

    private IEnumerator BuyRiceball()
    {
        // バックアップに送信する
        AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_WarExecKobanRiceball, NetworkReceiveData_WarExecKobanRiceball>(new NetworkSendData_WarExecKobanRiceball(this.amount)));

        // 待つ
        yield return asyncProcess.WaitEnd();

        bool bSuccess = false;
        int current = 0;
        int max = 0;

        if (asyncProcess.isSuccess)
        {
            AsyncProcess_ResultData_Network<NetworkReceiveData_WarExecKobanRiceball> info = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_WarExecKobanRiceball>;
            GameData.Instance.RecieveData(info.recieveData.gd);
            // Refreshes GameData and the war player record; as with stew, success depends only on
            // the transport result.
            GameWorkData.Instance.warPlayer.RecieveData(info.recieveData.wpd);

            bSuccess = true;

        }
        else
        {
            CationGameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode);
        }

        Exit();
        isSelect = true;
        isYes = true;
        if (bSuccess)
        {
            GameObject foodRecoverConfirm = Instantiate(PrefabFoodRecoverConfirm);
            foodRecoverConfirm.GetComponent<ShopFoodRecoverConfirm>().foodType = FoodType.RICEBALL;
            foodRecoverConfirm.GetComponent<ShopFoodRecoverConfirm>().init(foodRecover, null, 0);
        }
    }

    private IEnumerator BuyItem()
    {
        // バックアップに送信する
        AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_ExecuteKobanCommand, NetworkReceiveData_ExecuteKobanCommand>(new NetworkSendData_ExecuteKobanCommand(shopCommandData.nCid, amount)));
        // Up to three retries, as in ShopItemConfirmYesNo.
        asyncProcess.m_nAutoRetry = 3;

        // 待つ
        yield return asyncProcess.WaitEnd();

        bool bSuccess = false;
        int current = 0;
        int max = 0;

        if (asyncProcess.isSuccess)
        {
            AsyncProcess_ResultData_Network<NetworkReceiveData_ExecuteKobanCommand> info = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_ExecuteKobanCommand>;

            if (info.recieveData == null)
            {
                yield break;
            }

            // GameData is updated before the status check; only sc == 1 counts as success.
            GameData.Instance.RecieveData(info.recieveData.gd);

            if (info.recieveData.sc == 1)
            {
                bSuccess = true;
                current = info.recieveData.curc;
                max = info.recieveData.lim;
            }
        }
        else
        {
            CationGameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode);
        }
        
        // Flags are set after any finished request, so a waiting caller is released.
        Exit();
        isSelect = true;
        isYes = true;
        if (bSuccess)
        {
            GameObject foodRecoverConfirm = Instantiate(PrefabFoodRecoverConfirm);
            // foodType is not set on the result window here, so it keeps the value the
            // instantiated prefab carries.
            foodRecoverConfirm.GetComponent<ShopFoodRecoverConfirm>().init(foodRecover,null,0);
        }
        
    }
}
