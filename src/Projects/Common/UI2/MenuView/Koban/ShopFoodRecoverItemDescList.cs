/*
 * Rebuilds the recovery list under content each time it is called. Existing children are
 * destroyed, then a koban header and one row per shop entry are added. For plain food only, a
 * ticket header and three ticket rows follow, reading the small, medium and large ticket counts.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopFoodRecoverItemDescList: MonoBehaviour {
	
	[SerializeField] ShopFoodRecoverItemDesc shopItemDescMaster;

	public GameObject PrefabHeader;
	public Transform content;
	
	public void updateShopItemDesc(ShopData[] kobanDataList, FoodType foodType = FoodType.FOOD) {
		// Destroy takes effect at the end of the frame, so old rows are still children during this
		// loop and are gone before the next frame renders.
		foreach (Transform t in content.transform) {
			Destroy(t.gameObject);
		}

		addHeader("MSG_SHOP_USE_KOBAN");
		for (var ii = 0; ii < kobanDataList.Length; ii++) {
			var desc = Instantiate(shopItemDescMaster);
			desc.transform.SetParent(content, worldPositionStays: false);
			// foodType is set before UpdateKobanItemDesc, which reads it to pick the sprite.
			desc.foodType = foodType;
			desc.UpdateKobanItemDesc(kobanDataList[ii]);
		}

		if (foodType != FoodType.FOOD) {
			// only show recover tickets for rice food
			return;
		}

		addHeader("MSG_SHOP_USE_RICE_TICKET");
		ShopFoodRecoverItemDesc desc7 = Instantiate(shopItemDescMaster);
		desc7.transform.SetParent(content, worldPositionStays: false);
		// Ticket rows don't set foodType, so they use whatever value the prefab holds for isMaxed.
		desc7.UpdateItemDesc(RewardTypeEnum.ITEM, 7, GameData.Instance.playerItemData.nFoodRecoverSmall);

		ShopFoodRecoverItemDesc desc8 = Instantiate(shopItemDescMaster);
		desc8.transform.SetParent(content, worldPositionStays: false);
		desc8.UpdateItemDesc(RewardTypeEnum.ITEM, 8, GameData.Instance.playerItemData.nFoodRecoverMedium);

		ShopFoodRecoverItemDesc desc9 = Instantiate(shopItemDescMaster);
		desc9.transform.SetParent(content, worldPositionStays: false);
		desc9.UpdateItemDesc(RewardTypeEnum.ITEM, 9, GameData.Instance.playerItemData.nFoodRecoverLarge);
	}
	
	private void addHeader(string label) {
		var header = Instantiate(PrefabHeader);
		header.transform.SetParent(content, worldPositionStays: false);
		header.FindFromNameInChild("Text").GetComponent<LocalizationResponder>().key = label;
	}

}
