/*
 * Runs in-app purchases of consumable products through Unity IAP, with one shared instance kept
 * alive across scenes. Awake starts store initialization with every valid billing entry, and the
 * store later calls OnInitialized to hand over the controller that every later call needs.
 * BuyKoban shows a processing indicator and starts a purchase, and the store answers through
 * ProcessPurchase or OnPurchaseFailed. ProcessPurchase leaves each purchase pending and starts
 * validatePurchase, which sends the receipt to the game server, confirms the purchase after a
 * successful exchange, shows a result dialog and reloads the stored billing dialog. Purchases
 * whose exchange fails stay in a static list that checkOngoingPurchases validates again.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Purchasing;

public class IAPManager : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Set only by OnInitialized, so it stays null until the asynchronous store initialization has
    /// succeeded.
    /// </summary>
    static IStoreController m_StoreController = null;
    private static IExtensionProvider m_StoreExtensionProvider;

    protected static IAPManager __instance;

    //参照のマネージャー
    private BillingDialogController billingDialogController;

    /// <summary>
    /// Purchases whose receipt was passed to validatePurchase but not yet confirmed; an entry is
    /// removed only after a successful server exchange.
    /// </summary>
    private static System.Collections.Generic.List<Product> ongoingProducts;

    public static IAPManager Instance
    {
        get { return __instance; }
    }

    void Awake()
    {
        DebugInfo.Log("IAPManager Awake Start");
        // The first instance becomes the shared one, and any later instance destroys its own game
        // object.
        if (__instance == null)
        {
            __instance = this;
        }
        else if (__instance != this)
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);

        // Initialization is requested only while no controller has been received, because the
        // controller is static and outlives scene loads.
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }

        ongoingProducts = new System.Collections.Generic.List<Product>();
        DebugInfo.Log("IAPManager Awake End");
    }

    //IAPのセッティング
    public void InitializePurchasing()
    {
        DebugInfo.Log("IAPManager InitializePurchasing Start");
        if (IsInitialized())
        {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        // Each non-null entry that passes isValid is registered by its Android product id as a
        // consumable; other entries are skipped, so they can be neither bought nor priced.
        for (int nIndex = 0; nIndex < ConstData.Instance.billingData.Length; nIndex++)
        {
            ConstBillingItemData billingItemData = ConstData.Instance.billingData[nIndex];
            if (billingItemData != null && billingItemData.isValid()) {
                builder.AddProduct(billingItemData.androidProductId, ProductType.Consumable);
            }

        }
        // Initialization completes asynchronously, and its result arrives in OnInitialized or
        // OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
        DebugInfo.Log("IAPManager InitializePurchasing End");
    }

    //初期化確認
    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    //現地通貨表現
    public string getProductLocalizedPriceStr(ConstBillingItemData billingItemData)
    {
        // Returns an empty string before initialization, or when the store does not know the id,
        // so callers get a blank price rather than an error.
        if (!IsInitialized())
        {
            return string.Empty;
        }

        Product product = m_StoreController.products.WithID(billingItemData.androidProductId);
        if (product == null)
        {
            return string.Empty;
        }
        return product.metadata.localizedPriceString;
    }

    //コインの購入
    public void BuyKoban(ConstBillingItemData billingItemData, BillingDialogController billingDialogController)
    {
        // The indicator shown here is hidden on each failure path of BuyProductID, by
        // OnPurchaseFailed, or at the start of validatePurchase.
        KTUIRoot.ShowProcessing(true);

        // コールバック
        this.billingDialogController = billingDialogController;

        DebugInfo.Log("IAPManager KakinDebugLog Start");
        BuyProductID(billingItemData.androidProductId);
        DebugInfo.Log("IAPManager KakinDebugLog End");
    }


    //コインの購入
    private void BuyProductID(string productId)
    {
        DebugInfo.Log("IAPManager BuyProductID Start");
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);
            // A product that is missing from the store catalogue or marked unavailable is not
            // bought, and only the indicator is hidden.
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");

                KTUIRoot.HideProcessing(null);
            }
        }
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
            KTUIRoot.HideProcessing(null);
        }
        DebugInfo.Log("IAPManager BuyProductID End");
    }


    //初期化成功
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        DebugInfo.Log("IAPManager OnInitialized Start");
        Debug.Log("OnInitialized: PASS");

        //ストアコントローラーを登録
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
        DebugInfo.Log("IAPManager OnInitialized end");
    }


    //初期化失敗
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        DebugInfo.Log("IAPManager OnInitializeFailed Start");
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        DebugInfo.Log("IAPManager OnInitializeFailed End");
    }


    /// <summary>
    /// Called by the store for each completed purchase. Every path returns Pending, so the store
    /// keeps the purchase unfinished until ConfirmPendingPurchase is called in validatePurchase.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        DebugInfo.Log("IAPManager ProcessPurchase Start");
        //コイン購入の場合
        if (args.purchasedProduct.definition.id.Contains("koban"))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            if (args.purchasedProduct.hasReceipt)
            {
                // The Contains check keeps a product from being listed twice when the store
                // delivers the same purchase again.
                if (!ongoingProducts.Contains(args.purchasedProduct))
                {
                    DebugInfo.Log("IAPManager ProcessPurchase add product");
                    ongoingProducts.Add(args.purchasedProduct);
                }
                StartCoroutine(validatePurchase(args.purchasedProduct));
            }
            else
            {
                //receipt取得エラー
            }

        }
        else
        {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }
        DebugInfo.Log("IAPManager ProcessPurchase End");
        return PurchaseProcessingResult.Pending;
    }



    //コイン購入成功処理
    public IEnumerator validatePurchase(Product product)
    {
        // Hides the indicator shown by BuyKoban before the server exchange starts.
        KTUIRoot.HideProcessing(null);
        DebugInfo.Log("IAPManager validatePurchase Start");
        ConstBillingItemData billingItemData = ConstBillingItemData.SearchByAndroidProductID(product.definition.id);

        // ネットワーク通信
        AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_ChargeAndroid, NetworkRecieveData_ChargeAndroid>(new NetworkSendData_ChargeAndroid(product.receipt)));
        // Suspends the coroutine until the server exchange of the receipt ends.
        yield return asyncProcess.WaitEnd();

        // 終わった後の処理
        if (asyncProcess.isSuccess)
        {
            // Confirmation and removal from the ongoing list follow any successful exchange, even
            // when the server reports sc false, so a rejected receipt is not validated again.
            m_StoreController.ConfirmPendingPurchase(product);
            if (ongoingProducts.Contains(product))
            {
                DebugInfo.Log("IAPManager validatePurchase remove product");
                ongoingProducts.Remove(product);
            }

            // If the result is missing or sc is false, the error dialog is shown; otherwise the
            // returned gd data is applied to GameData and a success dialog is shown.
            var data = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_ChargeAndroid>;
            //バリデート失敗
            if (data == null || !data.recieveData.sc)
            {

                KTUIConfirm.Blocked yesNo = new KTUIConfirm.Blocked();
                yield return StartCoroutine(yesNo.Confirm(LocalizationManager.instance.GetLocalizedValue("MSG_SHOP_DIALOGBODY_KOBAN_ERROR"), LocalizationManager.instance.GetLocalizedValue("MSG_SHOP_DIALOGHEADER_KOBAN_ERROR")));
            }
            //成功時
            else
            {
                FOXTrackPurchase(billingItemData, product);
                GameData.Instance.RecieveData(data.recieveData.gd);

                KTUIConfirm.Blocked confirm = new KTUIConfirm.Blocked();
                string messageTitle = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_CONFIRM");
                // The success message gets the item's nAmount as its first placeholder.
                string messageBody = string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_SHOP_DIALOGBODY_KOBAN_YN_YES"), billingItemData.nAmount);

                SoundManager.Instance.PlaySE(SE_ID.G_080);
                yield return StartCoroutine(confirm.Confirm(messageBody, messageTitle));
            }
        }
        else
        {
            DebugInfo.Log("IAPManager validatePurchase async error");
            // After a failed exchange the purchase stays pending and listed, and the player is
            // sent back to the title with the error code.
            CationGameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode, true);
        }

        //ダイアログリスト更新
        if (billingDialogController != null)
        {
            // Reloads the dialog's item data. The controller is the one passed to the most recent
            // BuyKoban call, or null if none was passed.
            yield return StartCoroutine(billingDialogController.GetKobanData());
        }

        DebugInfo.Log("IAPManager validatePurchase End");
    }

    //決済失敗
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        DebugInfo.Log("IAPManager OnPurchaseFailed Start");
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));

        DebugInfo.Log("IAPManager OnPurchaseFailed End");

        KTUIRoot.HideProcessing(null);
    }

    public IEnumerator checkOngoingPurchases()
    {
        DebugInfo.Log("IAPManager checkOngoingPurchases");
        // Loops over a copy because validatePurchase removes products from the list while the loop
        // runs; each validation finishes before the next one starts.
        if (ongoingProducts != null && ongoingProducts.Count > 0)
        {
            foreach (Product product in ongoingProducts.ToArray())
            {
                DebugInfo.Log("IAPManager checkOngoingPurchases validatePurchase");
                yield return StartCoroutine(validatePurchase(product));
            }

        }
    }

    private void FOXTrackPurchase(ConstBillingItemData billingItemData, Product product)
    {
        // Reports the purchase with a fixed item id, the price from nPrice and a fixed currency of
        // JPY; the sku comes from strProductID, not from the Android product id.
        int itemId = 11393;
        double price = billingItemData.nPrice;
        string currency = "JPY";
        Galtavex.FoxEvent purchaseEvent = Galtavex.FoxEvent.makePurchase("_purchase", itemId, price, currency);
        purchaseEvent.itemName = "Koban";
        purchaseEvent.sku = billingItemData.strProductID;
        purchaseEvent.quantity = 1;

        Galtavex.Fox.trackEvent(purchaseEvent);
    }
}
