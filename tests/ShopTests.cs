/*
 * Exercises the shop scenes on a logged-in GameRun: the portal, the gem shop with its birth check,
 * the avatar-item shop, the coin shop, the gem bar and the rewarded video. Each test starts
 * through Enter() or its own login, then drives taps and calls and checks screen text against user
 * 1001's wallet and items in the server store. Billing comes from StoreBilling.Store, and
 * PlayerPrefs holds the birth year and month. One test replaces the billing delegate and restores
 * it in a finally block.
 */
using System;
using System.Linq;
using Billing;
using Common.Purchase;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The shops: the portal, the coin shop, the gem shop (billing answers unpaid) and the
	/// rewarded video.
	/// </summary>
	public class ShopTests
	{
		/// <summary>
		/// The optional setup edits the store after login and before the scene loads, so the scene
		/// is built from the edited data.
		/// </summary>
		static GameRun Enter(string scene, System.Action<GameServer.Store> setup = null)
		{
			var run = new GameRun();
			run.LogIn();
			if (setup != null) setup(run.Player.Server.Store);
			run.Do("scene " + scene, "wait 3");
			return run;
		}

		static GameServer.Wallet Wallet(GameRun run)
		{
			// User 1001 is the player that LogIn signs in, and every wallet check reads that user.
			return run.Player.Server.Store.WalletOf(1001);
		}

		/// <summary>
		/// A popup's button, with the fades' On Finished the scene wires (in, then out).
		/// </summary>
		static string[] Answer(string button)
		{
			// The order matches the popup's lifecycle: the fade-in finish must come before the
			// button, and the fade-out finish after it, so the popup closes.
			return new[] { "call Popup(Clone) OnFinishedFade", "call Popup(Clone) " + button, "wait 1", "call Popup(Clone) OnFinishedFade" };
		}

		[Fact]
		public void PortalShowsBannersAndGoesWhereTheyLead()
		{
			using (var run = Enter("ShopPortal"))
			{
				string screen = run.Screen("ShopPortal");
				// The gem label's text starts with a colour tag.
				Assert.Contains("labelGem [UILabel] \"[EB5F5F]2099年12月", screen);
				// Light buttons start disabled and become enabled after six seconds.
				Assert.Contains("btnLight(Clone) [BtnLIght, CommonButton, UIPlaySound] (disabled)", screen);
				run.Do("wait 6");
				Assert.Contains("btnLight(Clone) [BtnLIght, CommonButton, UIPlaySound]\n", run.Screen("ShopPortal/gridLight"));
				// The second banner in the wrap content leads to the CoinShop scene.
				run.Do("call ShopPortal/wrapContent/1 OnClickEvent", "wait 3");
				Assert.Equal("CoinShop", run.Scene);
			}
		}

		[Fact]
		public void GemShopAsksAgeThenBuysNothingUnpaid()
		{
			using (var run = Enter("ShopPortal"))
			{
				run.Do("call ShopPortal OnClickGemBanner", "wait 1");
				Assert.Contains("View_BirthCheckPop", run.Screen("View_GemBuyPop(Clone)"));
				// Enters birth year 2000 and month 4 in the birth check. The year is stored in
				// PlayerPrefs as GEM_BIRTH_YEAR, and the store list then shows its price and
				// bonus.
				run.Do("type View_GemBuyPop(Clone)/View_BirthCheckPop(Clone)/InputYear 2000",
					"type View_GemBuyPop(Clone)/View_BirthCheckPop(Clone)/InputMonth 4",
					"tap View_GemBuyPop(Clone)/View_BirthCheckPop(Clone)/ok", "wait 1", "call Popup(Clone) UIButton_OnClickOk", "wait 2");
				Assert.Equal(2000, PlayerPrefs.GetInt("GEM_BIRTH_YEAR"));
				string shop = run.Screen("View_GemBuyPop(Clone)");
				Assert.Contains("LabelPrice [UILabel] \"¥600\"", shop);
				Assert.Contains("LabelBonus [UILabel] \"今だけ60個おまけ\"", shop);
				// With the default billing no purchase is paid, so buying fails and paid gems stay
				// at 30.
				run.Do("tap View_GemBuyPop(Clone)/Grid/ListItem_StoreGem(Clone)/BtnBuy", "wait 2");
				Assert.Contains("購入できませんでした。", run.Screen());
				Assert.Equal(30, Wallet(run).paid_gem_count);
				run.Do("call View_GemBuyPop(Clone) DidTapSettlementLaw", "wait 1");
				Assert.Contains("資金決済法に基づく表記", run.Screen());
			}
		}

		[Fact]
		public void PaidGemsAreAddedOnceAndCappedByAge()
		{
			using (var run = Enter("ShopPortal"))
			{
				// Stores a birth year ten years back, which makes the buyer ten years old for the
				// age-based monthly cap.
				PlayerPrefs.SetInt("GEM_BIRTH_YEAR", GameTime.SharedInstance.Now.Year - 10);
				PlayerPrefs.SetInt("GEM_BIRTH_MONTH", 1);
				// Each receipt ends in a new GUID, so every purchase is billed with a distinct
				// receipt.
				StoreBilling.Store = productId => "receipt:" + productId + ":" + Guid.NewGuid().ToString("N");
				try
				{
					run.Do("call ShopPortal OnClickGemBanner", "wait 2", "tap View_GemBuyPop(Clone)/Grid/ListItem_StoreGem(Clone)/BtnBuy", "wait 2");
					Assert.Contains("ジェムを購入しました。", run.Screen("Popup(Clone)"));
					// One purchase raises paid gems from 30 to 150, adding 120 once.
					Assert.Equal(150, Wallet(run).paid_gem_count);
					// Raising the recorded payment to 4950 puts the next purchase over the 5,000
					// yen monthly cap. The shop refuses it and paid gems stay at 150.
					run.Player.Server.Store.payments[0].price = 4950;
					run.Do("call Popup(Clone) UIButton_OnClickOk", "wait 1", "tap View_GemBuyPop(Clone)/Grid/ListItem_StoreGem(Clone)/BtnBuy", "wait 2");
					Assert.Contains("今月の購入上限（5,000円）", run.Screen());
					Assert.Equal(150, Wallet(run).paid_gem_count);
				}
				finally
				{
					// Resets billing to answer null, which is the unpaid case the other tests
					// expect.
					StoreBilling.Store = productId => null;
				}
			}
		}

		[Fact]
		public void ShopTriesOnAndBuysWithGems()
		{
			using (var run = Enter("Shop"))
			{
				const string areas = "call Shop/panelBottom/dispAreaManager";
				// Tries on the first item of the second display area, which shows its name label.
				run.Do("call Shop/uIScrollItemCategory/BtnCategory0101 OnTouchEvent", "wait 1", areas + "1/scrollView/dispArea/ShopItem0 OnClicEvent", "wait 2");
				Assert.Contains("labelItemName [UILabel] \"おだんご\"", run.Screen("Shop"));
				// Adds an item from the first area and opens the buy window. The cart holds 3
				// items, and labelBuyMoney22 shows 640.
				run.Do(areas + "0/scrollView/dispArea/ShopItem0 OnClicEvent", "wait 2", "call Shop DispBuyWindow", "wait 2");
				string cart = run.Screen("Shop");
				Assert.Contains("labelBatch [UILabel] \"3\"", cart);
				Assert.Contains("labelBuyMoney22 [UILabel] \"640\"", cart);
				// Unchecking an item in the cart warns that the set discount will no longer apply.
				run.Do("call Shop/gridBuy/shopItemBuy(Clone) OnClicCheck", "wait 1");
				Assert.Contains("セット割引価格は適用されません", run.Screen("Popup(Clone)"));
				run.Do(Answer("UIButton_OnClickOk"));
				// Each ExecBuy is followed by the answer to its popup. After the buy,
				// labelBuyMoney1 reads 500 and the player is pointed to the closet.
				run.Do("call Shop ExecBuy", "wait 1");
				run.Do(Answer("UIButton_OnClickOk"));
				run.Do("wait 2");
				Assert.Contains("labelBuyMoney1 [UILabel] \"500\"", run.Screen("Shop"));
				Assert.Contains("クローゼットへ行って", run.Screen());
				// Free and paid gems together come to 730 after the purchase.
				Assert.Equal(730, Wallet(run).free_gem_count + Wallet(run).paid_gem_count);
				// the skirt an avatar wears with no record counts one, and the one bought makes two
				Assert.Equal(new[] { 0, 1, 2 }, new[] { "010103", "020103", "030202" }.Select(id => run.Player.Server.Store.OwnedAvatarItems(1001).TryGetValue(id, out var o) ? o.count : 0));
				run.Do("call Popup(Clone) UIButton_OnClickCancel", "wait 3", "call Shop/uIScrollItemCategory/BtnCategory1101 OnTouchEvent", "wait 1");
				// A purchase in category 1101 without enough gems gets a shortage popup, then
				// opens the gem buy popup, and the wallet stays at 730.
				run.Do(areas + "1(Clone)/scrollView/dispArea/ShopItem0 OnClicEvent", "wait 2", "call Shop DispBuyWindow", "call Shop ExecBuy", "wait 1");
				Assert.Contains("所持ジェムが不足しています。", run.Screen("Popup(Clone)"));
				run.Do(Answer("UIButton_OnClickOk"));
				run.Do("wait 2");
				Assert.Contains("View_GemBuyPop(Clone)", run.Screen());
				Assert.Equal(730, Wallet(run).free_gem_count + Wallet(run).paid_gem_count);
				// The closet lists the bought skirt as "1 / 2".
				run.Do("scene Closet", "wait 5", "call Closet/ItemCategoryPanel/BtnCategory0301 OnTouchEvent", "wait 2");
				Assert.Contains("labelCnt [UILabel] \"1 / 2\"", run.Screen("Closet/ItemScroll2"));
			}
		}

		[Fact]
		public void ShopOpensWhenACategoryHasNothingOnSale()
		{
			// Removes every item of subcategory 1101 from sale before the shop loads. Items
			// without item_data are kept, because the null check guards the lambda.
			using (var run = Enter("Shop", store => store.shop_avatar_items.RemoveAll(i => i.item_data != null && i.item_data.subcategory_id == "1101")))
			{
				Assert.Contains("labelPrice2 [UILabel] \"640\"", run.Screen("Shop/panelBottom/dispAreaManager0"));
				run.Do("call Shop/uIScrollItemCategory/BtnCategory1101 OnTouchEvent", "wait 1");
				// The empty category's button is shown disabled, while the first area still shows
				// its prices.
				Assert.Contains("btn [CommonButton, UIPlaySound] (disabled)", run.Screen("Shop/uIScrollItemCategory/BtnCategory1101"));
			}
		}

		[Fact]
		public void CoinShopBuysWithCoins()
		{
			using (var run = Enter("CoinShop"))
			{
				const string item = "tap SceneCoinShop/scrollViewTable/New Game Object/CoinShopItemContainer(Clone)/PriceButtonCoinShop(Clone)/button";
				const string popup = "SceneCoinShop/root/BuyItemPopup(Clone)";
				// Buys the first coin item and confirms. The popup reports the exchange, 2000
				// coins remain, and one i000101 is owned.
				run.Do(item, "wait 1", "tap " + popup + "/footerButton", "call " + popup + "/Popup(Clone) UIButton_OnClickOk", "wait 2");
				Assert.Contains("アイテムを交換しました", run.Screen(popup));
				Assert.Equal(2000, Wallet(run).coin_count);
				Assert.Equal(1, run.Player.Server.Store.CountOf(1001, "i000101"));
				// Setting the wallet to 100 coins makes the same item too expensive. The popup
				// says so, closing it removes the popup, and the count stays 1.
				Wallet(run).coin_count = 100;
				run.Do("tap " + popup + "/footerButton", "wait 2", item, "wait 2");
				Assert.Contains("labelBodyHead [UILabel] \"コインが足りません\"", run.Screen(popup));
				run.Do("tap " + popup + "/footerButton", "wait 2");
				Assert.DoesNotContain("BuyItemPopup", run.Screen());
				Assert.Equal(1, run.Player.Server.Store.CountOf(1001, "i000101"));
				// the table bought is placed in the room layout
				const string table = "SceneRoomLayout/footerView/_buttonGrid/Itemi000101";
				// The bought table appears in the layout's tab as "0 / 1" once placed, and its
				// interior object is added to the room.
				run.Do("scene RoomLayout", "wait 5", "call LoadingManager CloseTutorial", "tap SceneRoomLayout/footerView/_categoryScrollView/_scrollView/Category6", "wait 1", "tap " + table + "/button", "wait 1");
				Assert.Contains("label [UILabel] \"0 / 1\"", run.Screen(table));
				Assert.Contains("Interior_i000101", run.Screen("SceneRoomLayout/interiorRoot"));
			}
		}

		[Fact]
		public void CoinShopWithNoSeriesOnSaleStillTakesTaps()
		{
			// Clears every series on sale before the CoinShop loads. The header's series button
			// still opens the series selection.
			using (var run = Enter("CoinShop", store => store.shop_series.Clear()))
			{
				run.Do("tap SceneCoinShop/headerSeriesButton", "wait 1");
				Assert.Contains("headerLabel [UILabel] \"シリーズ選択\"", run.Screen("SceneCoinShop/root"));
			}
		}

		[Fact]
		public void GemBarShowsWalletAndAsksAgeOnlyBeforeTheFirstShop()
		{
			using (var run = new GameRun())
			{
				run.LogIn();
				// Garden's screen hosts the bar ("GemBar")
				run.Do("scene Garden", "wait 3");
				Assert.Equal("Garden", run.Scene);
				const string root = "Screen_Garden(Clone)";
				Assert.Contains("label [UILabel] \"1,230\"", run.Screen(root + "/GemBar"));
				const string birth = "/PopGemBirth/View_BirthCheckPop(Clone)/";
				// The first tap asks for the birth date. After it is entered, the gem buy popup
				// opens with a total of 660.
				run.Do("call " + root + "/GemBar OnClickButton", "wait 1", "type " + root + birth + "InputYear 2000",
					"type " + root + birth + "InputMonth 4", "tap " + root + birth + "ok", "wait 1", "call Popup(Clone) UIButton_OnClickOk", "wait 2");
				Assert.Contains("labelTotalGemCount [UILabel] \"660\"", run.Screen(root + "/PopGemBuy(Clone)"));
				// With the birth date stored, a second tap opens the buy popup directly, without
				// the birth check.
				run.Do("tap " + root + "/PopGemBuy(Clone)/BtnClose", "wait 1", "call " + root + "/GemBar OnClickButton", "wait 2");
				Assert.DoesNotContain("PopGemBirth", run.Screen(root));
				Assert.Contains("PopGemBuy(Clone)", run.Screen(root));
			}
		}

		[Fact]
		public void RewardedVideoGivesGems()
		{
			using (var run = Enter("ShopPortal"))
			{
				// Accepting the video offer shows the gem reward message and leaves 1210 free
				// gems.
				run.Do("tap MovieRewardButton/_button", "wait 1", "tap MovieRewardButton/MovieRewardAvailablePopup(Clone)/_buttonOk", "wait 2");
				Assert.Contains("ジェムを取得しました", run.Screen("MovieRewardButton"));
				Assert.Equal(1210, Wallet(run).free_gem_count);
			}
		}
	}
}
