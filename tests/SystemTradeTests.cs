/*
 * Enters the trade house logged in as user 1001 and checks its screens against the server Store:
 * piece and grain counts, items bought for pieces, grains turned into pieces, spare owned items
 * turned into pieces, the filter saved in PlayerPrefs, and the help and menu. Root is the parent
 * of the popups and views, Mine the own-item grid. Coin reads a trade currency by id from Store,
 * and Ok closes a popup through OK and two fade callbacks, then waits. Currency 000001 holds the
 * star pieces and 000002 the grains, as the counts asserted below show.
 */
using Common.Purchase;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The trade house: items for star pieces, grains to pieces, spare own items to pieces, the
	/// filter, help and the menu.
	/// </summary>
	public class SystemTradeTests
	{
		/// <summary>
		/// Parent path under which the popups and views of this scene open.
		/// </summary>
		const string Root = "SceneSystemTrade/root/";
		/// <summary>
		/// Grid of the player's own items on the item-to-pieces body.
		/// </summary>
		const string Mine = "SceneSystemTrade/bodyItemToStarPiece/itemGrid/";

		static GameRun Enter()
		{
			var run = new GameRun();
			run.LogIn();
			run.Do("scene SystemTrade", "wait 3", "call LoadingManager CloseTutorial");
			return run;
		}

		/// <summary>
		/// Count of the trade currency with this id held by user 1001, read from Store rather than
		/// from the screen.
		/// </summary>
		static int Coin(GameRun run, string id)
		{
			return run.Player.Server.Store.TradeCoinOf(1001, id).count;
		}

		/// <summary>
		/// Popups here live under another object, so the full path is built from the parent; OK
		/// comes before both fade callbacks.
		/// </summary>
		static void Ok(GameRun run, string popup)
		{
			string at = popup + "/Popup(Clone) ";
			run.Do("call " + at + "UIButton_OnClickOk", "call " + at + "OnFinishedFade", "call " + at + "OnFinishedFade", "wait 1");
		}

		[Fact]
		public void OpensWithCountsOfferAndOwnItems()
		{
			using (var run = Enter())
			{
				string screen = run.Screen("SceneSystemTrade");
				// Counts render as a CountLabel whose child _label follows on the next line,
				// indented four spaces, so the expected text spans both lines.
				Assert.Contains("starPieceCountLabel [CountLabel]\n    _label [UILabel] \"40\"", screen);
				Assert.Contains("starGrainCountLabel [CountLabel]\n    _label [UILabel] \"250\"", screen);
				Assert.Contains("labelName [UILabel] \"ほしぞらドレス\"", screen);
				Assert.Contains("label [UILabel] \"100\"", screen);
				run.Do("tap SceneSystemTrade/bodyTop/itemToStarPieceButton");
				string mine = run.Screen("SceneSystemTrade/bodyItemToStarPiece");
				// Tapping itemToStarPieceButton replaces bodyTop with bodyItemToStarPiece.
				Assert.DoesNotContain("bodyTop", run.Screen("SceneSystemTrade"));
				Assert.Contains("TradeMyItemContainer0", mine);
				Assert.Contains("labelCount [UILabel] \"1\"", mine);
				Assert.Contains("labelCountMax [UILabel] \"2\"", mine);
			}
		}

		[Fact]
		public void GetsAnItemForStarPiecesOrShowsTheShortage()
		{
			using (var run = Enter())
			{
				const string item = "SceneSystemTrade/bodyTop/tradeItemGrid/TradeItemContainer";
				run.Do("tap " + item + "0/ItemDispLargeButton(Clone)/button", "wait 1");
				Assert.Contains("ほしぞらドレス", run.Screen(Root + "ItemDetailView(Clone)"));
				run.Do("call " + Root + "ItemDetailView(Clone) Close", "wait 1", "tap " + item + "0/PriceButtonSystemTrade(Clone)/button", "wait 1");
				// Item 0's price button shows a shortage popup instead of a purchase; item 1 is
				// then bought through the footer button and one OK.
				Assert.Contains("星のかけらが足りません", run.Screen(Root + "BuyItemPopup(Clone)"));
				run.Do("call " + Root + "BuyItemPopup(Clone) Close", "wait 1", "tap " + item + "1/PriceButtonSystemTrade(Clone)/button", "wait 1",
					"tap " + Root + "BuyItemPopup(Clone)/footerButton");
				Ok(run, Root + "BuyItemPopup(Clone)");
				Assert.Contains("labelBodyHead [UILabel] \"アイテムを交換しました\"", run.Screen(Root + "BuyItemPopup(Clone)"));
				// Pieces go from 40 to 10, so item 1 cost 30, and the owned count of 061001 rises
				// to 4.
				Assert.Equal(10, Coin(run, "000001"));
				Assert.Equal(4, run.Player.Server.Store.owned_avatar_items.Find(o => o.item_id == "061001").count);
			}
		}

		[Fact]
		public void TurnsGrainsIntoPiecesInStepsOfTheRate()
		{
			using (var run = Enter())
			{
				const string popup = Root + "TradeGrainToPiecePopup(Clone)";
				run.Do("tap SceneSystemTrade/bodyTop/grainToPieceButton", "wait 1",
					"call " + popup + "/spinButton _OnPressCountUp true", "call " + popup + "/spinButton _OnRelease",
					"call " + popup + "/spinButton _OnPressCountUp true", "call " + popup + "/spinButton _OnRelease");
				// Each press-and-release steps the spin by 100 grains; two steps reach 200, which
				// become 2 pieces.
				Assert.Contains("label [UILabel] \"200\"", run.Screen(popup + "/spinButton"));
				run.Do("tap " + popup + "/footerOkButton");
				Ok(run, popup);
				Assert.Contains("星のかけら2個に\\n交換しました", run.Screen(popup));
				Ok(run, popup);
				// 250 − 200 leaves 50 grains, and 40 + 2 gives the 42 pieces shown on the screen.
				Assert.Equal(50, Coin(run, "000002"));
				Assert.Contains("_label [UILabel] \"42\"", run.Screen("SceneSystemTrade/starPieceCountLabel"));
			}
		}

		[Fact]
		public void TurnsSpareItemsIntoPiecesAskingTwiceForRarity3()
		{
			using (var run = Enter())
			{
				// a second of the gacha's ★3 wings, as a draw gives it: the newest item
				run.Player.Server.Store.GiveItem(1001, new Data.ItemData { item_id = "110101", type = 11 });
				// and two of the player's three chairs placed in the room: in use, so one is free
				run.Player.Server.Store.RoomOf(1001).items.AddRange(new[] { new Data.ItemData { item_id = "i000102" }, new Data.ItemData { item_id = "i000102" } });
				run.Do("scene SystemTrade", "wait 3", "call LoadingManager CloseTutorial");
				const string popup = Root + "TradeItemToStarPiecePopup(Clone)";
				run.Do("tap SceneSystemTrade/bodyTop/itemToStarPieceButton", "wait 1", "tap " + Mine + "TradeMyItemContainer0/TradeMyItemButton(Clone)/button", "wait 1");
				Assert.Contains("itemNameLabel [UILabel] \"はばたくはね\"", run.Screen(popup));
				Assert.Contains("itemFreeCountLabel [UILabel] \"1個\"", run.Screen(popup));
				run.Do("tap " + popup + "/footerOkButton");
				Ok(run, popup);
				// A rarity-3 item adds a second confirmation before the trade runs.
				Assert.Contains("★★★のアイテムですが", run.Screen(popup));
				Ok(run, popup);
				Assert.Contains("星のかけら\\n50個と\\n交換しました。", run.Screen(popup));
				Ok(run, popup);
				// 40 + 50 gives 90 pieces; one wing is left, and the row's max drops from 2 to 1.
				Assert.Equal(90, Coin(run, "000001"));
				Assert.Equal(1, run.Player.Server.Store.owned_avatar_items.Find(o => o.item_id == "110101").count);
				Assert.Contains("labelCountMax [UILabel] \"1\"", run.Screen(Mine + "TradeMyItemContainer0"));
				// changeItemTypeButton switches the grid to room items, whose first row is the
				// chair with one free of its three.
				run.Do("tap SceneSystemTrade/bodyItemToStarPiece/changeItemTypeButton", "wait 2", "tap " + Mine + "TradeMyItemContainer0/TradeMyItemButton(Clone)/button", "wait 1");
				Assert.Contains("itemNameLabel [UILabel] \"木のいす\"", run.Screen(popup));
				Assert.Contains("itemFreeCountLabel [UILabel] \"1個\"", run.Screen(popup));
			}
		}

		[Fact]
		public void FiltersAndSortsOwnItemsAndKeepsTheChoice()
		{
			using (var run = Enter())
			{
				const string view = Root + "ItemFilterView(Clone)";
				run.Do("tap SceneSystemTrade/bodyTop/itemToStarPieceButton", "wait 1", "tap SceneSystemTrade/bodyItemToStarPiece/filterButton", "wait 1",
					"tap " + view + "/rarityGroup/rarity3/button", "tap " + view + "/sortButtonGroup/sort2/button", "tap " + view + "/footerOkButton", "wait 1");
				// Turning rarity 3 off is saved as the third false in rarityList under
				// SYSTEMTRADE_FILTER_AVATAR.
				Assert.Contains("\"rarityList\":[true,true,false]", PlayerPrefs.GetString("SYSTEMTRADE_FILTER_AVATAR"));
				string mine = run.Screen(Mine);
				// With the filter and sort2 applied, the first row shows max 5, and no row is left
				// with the max of 2 seen on entry.
				Assert.Contains("labelCountMax [UILabel] \"5\"", run.Screen(Mine + "TradeMyItemContainer0"));
				Assert.DoesNotContain("labelCountMax [UILabel] \"2\"", mine);
			}
		}

		[Fact]
		public void HelpMenuAndBack()
		{
			using (var run = Enter())
			{
				run.Do("tap SceneSystemTrade/headerHelpButton", "wait 1");
				Assert.Contains("View_SlideScrollPop", run.Screen());
				run.Do("call View_SlideScrollPop(Clone) DidTapClose", "wait 1", "tap SceneSystemTrade/bodyTop/itemToStarPieceButton", "tap SceneSystemTrade/headerHelpButton", "wait 1");
				// On the item-to-pieces body, header help opens a text popup instead of the slide
				// help shown on the top body.
				Assert.Contains("使用中の場合や", run.Screen(Root + "Popup(Clone)"));
				run.Do("call " + Root + "Popup(Clone) UIButton_OnClickOk", "wait 1", "tap SceneSystemTrade/headerBackButton", "wait 1", "tap SceneSystemTrade/bodyTop/menuButton", "wait 1");
				Assert.Contains("label [UILabel] \"家具レイアウトへ\"", run.Screen(Root + "MenuPopup(Clone)"));
				// Button 0 of the menu loads the Closet scene.
				run.Do("tap " + Root + "MenuPopup(Clone)/grid/MenuPopupButton0/button", "wait 3");
				Assert.Equal("Closet", run.Scene);
			}
		}

	}
}
