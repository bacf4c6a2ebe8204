/*
 * Shop top screen: two buttons each open a new shop dialog for items or expansions, and Back
 * leaves for the stored return scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopMain : SceneMainBase
{

    [SerializeField]
    private GameObject PrefabShopItemDialog;

    // 移行元
    public static CationGameController.GameScene backScene;

    
    
    
    public void OnPushButton(string name)
    {

        if (name == "ItemShop")
        {
            // Each press creates a new dialog instance; init picks the category and starts that
            // dialog's fetch.
            GameObject shopItemDialog = Instantiate(PrefabShopItemDialog);
            shopItemDialog.GetComponent<ShopItemDialogController>().init( KobanCategoryType.SHOP_ITEM);
        }
        else if (name == "Expansion")
        {
            GameObject shopItemDialog = Instantiate(PrefabShopItemDialog);
            shopItemDialog.GetComponent<ShopItemDialogController>().init( KobanCategoryType.SHOP_EXPANSION);
        }
        else if (name == "Back")
        {
            // None and CationHome both go through the home reply; any other scene is loaded with
            // ChangeScene.
            switch (ShopMain.backScene)
            {
                case CationGameController.GameScene.None:
                case CationGameController.GameScene.CationHome:
                    CationGameController.Instance.SceneReply_CationHome();
                    break;
                default:
                    CationGameController.Instance.ChangeScene(ShopMain.backScene);
                    break;
            }
        }

    }



}
