// The shop's and koban purchase's prefab parts that their prefab files hold (those files do not exist): the windows' buttons,
// the prefabs the scripts instantiate (with the window script each holds), the billing list's controller, the top bar's
// koban "+" and food "+" buttons, and the store manager that the home scene holds once master data is loaded.
using System.Reflection;
using UnityEngine;
using GameScene = CationGameController.GameScene;

namespace Player
{
    public static class ShopScenes
    {
        // Buttons and prefabs (Prefabs.Fill's notation).
        public static void Register()
        {
            var w = Prefabs.s_windows;
            w[typeof(ShopMain)] = new[] { "ItemShop", "Expansion", "*PrefabShopItemDialog" };
            w[typeof(ShopItemDialogController)] = new[] { "Cancel", "sortObj=Sort", "-Sort" };
            w[typeof(ShopItemDescList)] = new[] { "*shopItemDescMaster" };
            w[typeof(ShopItemDesc)] = new[] { "btnSub=Subtract", "btnAdd=Add", "btnBuy=BuyBtn", "*PrefabItemImage", "*PrefabShopItemConfirmYesNo", "*PrefabKobanLackConfirmYesNo" };
            w[typeof(ShopItemConfirmYesNo)] = new[] { "Yes", "No" };
            w[typeof(KobanLackConfirmYesNo)] = new[] { "Yes", "No", "*PrefabBillingDialog", "*PrefabBillingAgeConfirm" };
            w[typeof(BillingButton)] = new[] { "*PrefabBillingDialog", "*PrefabBillingAgeConfirm" };
            w[typeof(BillingAgeConfirmController)] = new[] { "Yes", "No" };
            w[typeof(BillingDialogController)] = new[] { "Cancel", "lawButton=LawBtn", "*PrefabBillingLawConfirm" };
            w[typeof(BillingItemDescList)] = new[] { "*billingItemDescMaster" };
            w[typeof(BillingItemDesc)] = new[] { "btn=Buy", "*PrefabItemImage" };
            w[typeof(FoodRecoverShopButton)] = new[] { "*PrefabBillingDialog" };
            w[typeof(ShopFoodRecoverDialogController)] = new[] { "Cancel" };
            w[typeof(ShopFoodRecoverItemDescList)] = new[] { "*shopItemDescMaster", "*PrefabHeader" };
            w[typeof(ShopFoodRecoverItemDesc)] = new[] { "btnSub=Subtract", "btnAdd=Add", "btnBuy=Btn", "*PrefabItemImage", "*PrefabFoodRecoverKobanYesNo",
                "*PrefabFoodRecoverTicketYesNo", "*PrefabKobanLackConfirmYesNo" };
            w[typeof(ShopRecoverKobanYesNo)] = new[] { "Yes", "No" };
            w[typeof(ShopRecoverTicketYesNo)] = new[] { "Yes", "No" };
            w[typeof(ShopFoodRecoverConfirm)] = new[] { "Close" };
        }

        // Runs after Prefabs.Fill: the prefabs that hold a window script, and the list's controller (the dialog itself).
        public static void Fill(Component c)
        {
            if (c is ShopItemDesc)
            {
                c.gameObject.AddComponent<RowName>();
                Holds<ShopItemConfirmYesNo>(c, "PrefabShopItemConfirmYesNo");
                Holds<KobanLackConfirmYesNo>(c, "PrefabKobanLackConfirmYesNo");
            }
            if (c is KobanLackConfirmYesNo || c is BillingButton) Holds<BillingDialogController>(c, "PrefabBillingDialog");
            if (c is FoodRecoverShopButton) Holds<ShopFoodRecoverDialogController>(c, "PrefabBillingDialog");
            if (c is ShopFoodRecoverItemDesc)
            {
                c.gameObject.AddComponent<RowName>();
                Holds<ShopRecoverKobanYesNo>(c, "PrefabFoodRecoverKobanYesNo");
                Holds<ShopRecoverTicketYesNo>(c, "PrefabFoodRecoverTicketYesNo");
                Holds<KobanLackConfirmYesNo>(c, "PrefabKobanLackConfirmYesNo");
            }
            if (c is ShopFoodRecoverItemDescList list) EngineHost.CreatePlaceholderChild(list.PrefabHeader, "Text").AddComponent<LocalizationResponder>();
            if (c is BillingItemDesc row)
            {
                // the limit label sits in its own frame (hidden when there is no limit)
                var limit = Field<Component>(row, "limit");
                var frame = EngineHost.CreatePlaceholderChild(row.gameObject, "limitFrame");
                if (limit != null && limit.transform.parent == row.transform) limit.transform.SetParent(frame.transform, false);
            }
            if (c is BillingDialogController d)
            {
                var list2 = Field<BillingItemDescList>(d, "billingItemDescList");
                var blank = list2 == null ? null : Field<BillingDialogController>(list2, "controller");
                if (blank != null && blank.gameObject.isPlaceholder && blank != d) Object.DestroyImmediate(blank.gameObject);
                if (list2 != null) typeof(BillingItemDescList).GetField("controller", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(list2, d);
            }
        }

        // The top bar's koban "+" (billing) and food "+" (recovery) buttons.
        public static void BuildTopBar(CommonTopBar bar)
        {
            foreach (var n in new[] { "KobanBuyButton", "FoodRecoverButton" })
            {
                var go = EngineHost.CreatePlaceholderChild(bar.gameObject, n);
                if (n == "KobanBuyButton") go.AddComponent<BillingButton>(); else go.AddComponent<FoodRecoverShopButton>();
                go.AddComponent<KTUIButton>().messageReciever = go;
            }
        }

        // Called from Scenes.Build: the store manager sits in the home scene (its Awake reads the billing master data).
        public static void Build(GameScene s, Component main)
        {
            if (main is CationHomeMain && IAPManager.Instance == null) GameObject.CreatePlaceholder("IAPManager").AddComponent<IAPManager>();
        }

        // A shop or recovery row's copy is named by what it uses once the list has filled it ("Koban_11", "Koban_13", "Ticket_7"),
        // so that a tap can name it.
        class RowName : MonoBehaviour
        {
            void Start()
            {
                var item = GetComponents<ShopItemDesc>();
                if (item.Length > 0) { name = "Koban_" + item[0].shopCommandData.nCid; return; }
                var row = GetComponent<ShopFoodRecoverItemDesc>();
                name = row.shopCommandData != null ? "Koban_" + row.shopCommandData.nCid : "Ticket_" + row.rewardItem.rewardId;
            }
        }

        static void Holds<T>(Component c, string field) where T : Component
        {
            var go = c.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(c) as GameObject;
            if (go != null && go.GetComponents<T>().Length == 0) go.AddComponent<T>();
        }

        static T Field<T>(Component c, string name) where T : class
        {
            return c.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(c) as T;
        }
    }
}
