/*
 * Stand-in for the Shop scene file's inspector data, which is not part of the source: the
 * category buttons and their subcategories, the item slots of each area's page and how many a
 * page holds, the areas and the checkout window that start hidden, and the checkout row prefab
 * kept out of sight, its check ticked. Taps on categories, items and checks are left to the Player's `call` command.
 */
using Shop;
using UnityEngine;

namespace Player
{
	public class ShopSceneData : MonoBehaviour
	{
		static readonly string[][] Categories = { new[] { "0", "" }, new[] { "0101", "" }, new[] { "0201", "" }, new[] { "0301", "0302" }, new[] { "0401", "0402" }, new[] { "0501", "" }, new[] { "0601", "" }, new[] { "0701", "" }, new[] { "0801", "" }, new[] { "0901", "" }, new[] { "1001", "1002" }, new[] { "1101", "" } };

		void Awake()
		{
			var shop = FindObjectOfType<Shop.Shop>();
			for (int i = 0; i < Categories.Length; i++)
			{
				BtnCategory button = i == 0 ? shop.defaultBtnCategory : Instantiate(shop.defaultBtnCategory.gameObject).GetComponent<BtnCategory>();
				button.name = "BtnCategory" + Categories[i][0];
				button.transform.SetParent(shop.uIScrollItemCategory.transform, false);
				button.subCategoryId1 = Categories[i][0];
				button.subCategoryId2 = Categories[i][1];
			}
			foreach (DispAreaManager area in new[] { shop.dispAreaManager0, shop.dispAreaManager1, shop.dispAreaManager3_1, shop.dispAreaManager3_2 })
			{
				area.transform.SetParent(shop.panelBottom.transform, false);
				area.pageCnt = area == shop.dispAreaManager0 || area == shop.dispAreaManager1 ? 6 : 3;
				var page = area.dispArea.GetComponent<DispManager>();
				page.transform.SetParent(area.scrollView.transform, false);
				page.shopItem = new ShopItem[area.pageCnt];
				for (int i = 0; i < area.pageCnt; i++) page.shopItem[i] = page.transform.Find("ShopItem" + i).GetComponent<ShopItem>();
				area.gameObject.SetActive(false);
			}
			var prefabs = new GameObject("Prefabs");
			prefabs.transform.SetParent(shop.transform, false);
			prefabs.SetActive(false);
			shop.shopItemBuy.transform.SetParent(prefabs.transform, false);
			shop.shopItemBuy.GetComponent<ShopItemBuy>().btnCheck.normalSprite = "img_neo_check01";
			shop.ContentsBuy.SetActive(false);
		}
	}
}
