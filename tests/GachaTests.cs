/*
 * Drives the Gacha scene through GameRun. OpenGacha logs in, can set the gems of wallet 1001, and
 * loads the scene; OpenTheme then clicks the first banner to open its theme menu. A draw is a
 * button click, then the confirm popup handled by Ok, then Reveal, which taps through the
 * animation until the header and menu are back. The tests read the screen dumps, the Gacha
 * component found by View, and the store's wallet, owned items and passbook.
 */
using System.Linq;
using Common.Purchase;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class GachaTests
	{
		/// <summary>
		/// With gems at its default of -1, the seed wallet stays as it is, 1230 gems in total as
		/// the draw test counts. Any value from zero up becomes all free gems with none paid, so
		/// OpenGacha(run, 40) leaves exactly 40.
		/// </summary>
		static void OpenGacha(GameRun run, int gems = -1)
		{
			run.LogIn();
			if (gems >= 0)
			{
				// Both counts are set because the draw tests read free plus paid as the spendable
				// total.
				Wallet(run).free_gem_count = gems;
				Wallet(run).paid_gem_count = 0;
			}
			run.Do("scene Gacha", "wait 5");
		}

		static void OpenTheme(GameRun run)
		{
			run.Do("call Gacha/gachaList/gridList/banner(Clone) OnClickEvent", "wait 3");
		}

		static GameServer.Wallet Wallet(GameRun run)
		{
			return run.Player.Server.Store.WalletOf(1001);
		}

		static Gacha.Gacha View()
		{
			// The component is looked up on each call, so a view rebuilt by a scene load is still
			// found.
			return Object.FindObjectOfType<Gacha.Gacha>();
		}

		/// <summary>Confirms the popup and lets it fade out.</summary>
		static void Ok(GameRun run)
		{
			run.Do("call Popup(Clone) OnFinishedFade", "call Popup(Clone) UIButton_OnClickOk", "call Popup(Clone) OnFinishedFade", "wait 1");
		}

		/// <summary>Taps through the draw's reveal until the theme menu is back; the number of taps.</summary>
		static int Reveal(GameRun run)
		{
			// The first wait lets the reveal start; the header stays hidden while it plays.
			run.Do("wait 5");
			int taps = 0;
			// The header coming back marks the end of the reveal. The limit of 60 taps bounds the
			// loop, so a reveal that never ends fails the assert below rather than hanging.
			while (!View().header.activeSelf && taps < 60)
			{
				run.Do("call Gacha AnimationOnClickEvent", "wait 5");
				taps++;
			}
			run.Do("wait 3");
			// Both header and menu must be active again; this also fails if the 60 taps ran out.
			Assert.True(View().header.activeSelf && View().menu.activeSelf);
			// The tap count lets callers check the reveal's length; an eleven-item draw needs at
			// least two.
			return taps;
		}

		[Fact]
		public void OpeningShowsTheBannersWithTheDiscountBadgeWhereOneApplies()
		{
			using (var run = new GameRun())
			{
				OpenGacha(run);
				string list = run.Screen("Gacha/gachaList/gridList");
				// The dump is matched with its indents. The first banner has a discount group
				// whose labels come before its sprite. The second banner's labelDiscount has no
				// text, and it has no discount group.
				Assert.Contains("discount\n    labelDiscountCount [UILabel] \"第1弾\"\n    labelDiscount [UILabel] \"10\"\n    spriteBanner [UI2DSprite] sprite=gacha_0001_list", list);
				Assert.Contains("labelDiscount [UILabel]\n    spriteBanner [UI2DSprite] sprite=gacha_0002_0001_list", list);
			}
		}

		[Fact]
		public void AThemeShowsTabsTermButtonsAndItemsSwitchesTabsAndPreviews()
		{
			using (var run = new GameRun())
			{
				// the term shows for a sale of under two years: one that ends a year from today
				System.DateTime end = System.DateTime.Today.AddYears(1);
				// Dates are Unix seconds, found as local midnight turned to UTC minus the epoch.
				// The theme began a day ago and ends at local midnight a year on, which the term
				// label prints at 0時0分.
				run.Player.Server.Store.gacha_themes[0].theme.start_date = (uint)System.DateTime.Today.AddDays(-1).ToUniversalTime().Subtract(new System.DateTime(1970, 1, 1)).TotalSeconds;
				run.Player.Server.Store.gacha_themes[0].theme.end_date = (uint)end.ToUniversalTime().Subtract(new System.DateTime(1970, 1, 1)).TotalSeconds;
				OpenGacha(run);
				OpenTheme(run);
				string menu = run.Screen("Gacha/menu");
				Assert.Contains("LabelTabDiscount [UILabel] \"10%off\"", menu);
				// Year, month and day are printed without leading zeros, as the label shows them.
				Assert.Contains("labelTerm [UILabel] \"販売期限  " + end.Year + "年" + end.Month + "月" + end.Day + "日  0時0分まで\"", menu);
				Assert.Contains("spriteSample [UI2DSprite] sprite=sample_0001", menu);
				// The discounted price of 45 sits right above the struck-through 50.
				Assert.Contains("labelPrice [UILabel] \"45\"\n      labelPriceStrike [UILabel] \"[s]50[-]\"", menu);
				Assert.Contains("labelTicketCount [UILabel] \"(所持数 1枚)\"", menu);
				// rarity stars, and the owned mark (the seed player has the avatar items, not the lamp)
				Assert.Contains("\"はばたく\\nはね\"\n        spriteWaku [CommonButton, UIPlaySound]\n        labelGet\n        gridStar [UIGrid]\n        spriteStar0\n        spriteStar1\n        spriteStar2", menu);
				Assert.Contains("\"星のランプ\"\n        spriteWaku [CommonButton, UIPlaySound]\n        gridStar", menu);

				// tab1 switches to the second category, whose list counts three items instead of
				// five.
				run.Do("call Gacha/menu/tab1 OnClickEvent", "wait 1");
				menu = run.Screen("Gacha/menu");
				Assert.Contains("アイテムリスト(全3種)", menu);
				Assert.DoesNotContain("アイテムリスト(全5種)", menu);

				// Clicking the first item cell opens panelDisp with that item's large sprite and
				// name.
				run.Do("call Gacha/menu/scrollArea(Clone)/itemGrid/itemDispGm(Clone) OnClickEvent", "wait 1");
				string gacha = run.Screen("Gacha");
				Assert.Contains("\n  panelDisp\n", gacha);
				Assert.Contains("\n  spriteDisp [UI2DSprite] sprite=i_i000302_disp_l", gacha);
				Assert.Contains("\n  labelItemName [UILabel] \"つきのクッション\"", gacha);
			}
		}

		[Fact]
		public void TheLoadingModalGoesAndAnItemPreviewCloses()
		{
			using (var run = new GameRun())
			{
				OpenGacha(run);
				OpenTheme(run);
				run.Do("call Gacha/menu/scrollArea(Clone)/itemGrid/itemDispGm(Clone) OnClickEvent", "wait 1");
				// modal is matched as a bare direct-child line; it must be gone once the preview
				// has loaded.
				Assert.DoesNotContain("\n  modal\n", run.Screen("Gacha"));
				Assert.Contains("\n  panelDisp\n", run.Screen("Gacha"));
				// DisableDisp closes the preview, removing panelDisp from the dump.
				run.Do("call Gacha DisableDisp", "wait 1");
				Assert.DoesNotContain("panelDisp", run.Screen("Gacha"));
			}
		}

		[Fact]
		public void GemDrawsTakeThePriceAndGiveOneOrElevenItems()
		{
			using (var run = new GameRun())
			{
				OpenGacha(run);
				var store = run.Player.Server.Store;
				string[] lines = { "060102", "070102", "100201", "110101" };
				// Owned adds user 1001's counts of the four avatar items listed here plus its
				// count of lamp i000301. Each draw adds exactly one to the total whatever it
				// gives: one after the single draw and twelve after both.
				int Owned() => store.owned_avatar_items.Where(o => o.user_id == 1001 && lines.Contains(o.item_id)).Sum(o => o.count) + store.CountOf(1001, "i000301");
				int before = Owned();
				OpenTheme(run);
				run.Do("call Gacha/menu/scrollArea/GachaButtonGemOne(Clone) _OnClickButton", "wait 1");
				Assert.Contains("\"45ジェムを使って\\nガチャを回します。\\nよろしいですか？\"", run.Screen("Popup(Clone)"));
				Ok(run);
				// The header hides as soon as the draw is confirmed, before Reveal starts tapping.
				Assert.False(View().header.activeSelf);
				Reveal(run);
				// Gems are read as free plus paid: 1230 - 45 = 1185, which the currency bar prints
				// as 1,185.
				Assert.Equal(1230 - 45, Wallet(run).free_gem_count + Wallet(run).paid_gem_count);
				Assert.Contains("LabelGem [UILabel] \"1,185\"", run.Screen("CurrencyBar(Clone)"));
				Assert.Equal(before + 1, Owned());

				run.Do("call Gacha/menu/scrollArea/GachaButtonGemEleven(Clone) _OnClickButton", "wait 1");
				Assert.Contains("\"500ジェムを使って", run.Screen("Popup(Clone)"));
				Ok(run);
				// The eleven-item draw takes at least two reveal taps and costs 500 more gems,
				// leaving 685.
				Assert.True(Reveal(run) >= 2);
				Assert.Equal(1185 - 500, Wallet(run).free_gem_count + Wallet(run).paid_gem_count);
				Assert.Equal(before + 12, Owned());
				// the gems used are lines of the passbook's use list
				Assert.Equal(new[] { 45, 500 }, store.passbook.Where(r => r.user_id == 1001 && r.book == "gem" && r.list == "out").Select(r => r.amount));
			}
		}

		[Fact]
		public void TooFewGemsAsksToOpenTheGemShop()
		{
			using (var run = new GameRun())
			{
				// 40 free gems are below the price of 45, so the draw is refused before anything
				// is spent.
				OpenGacha(run, 40);
				OpenTheme(run);
				run.Do("call Gacha/menu/scrollArea/GachaButtonGemOne(Clone) _OnClickButton", "wait 1");
				Assert.Contains("所持ジェムが不足しています。", run.Screen("Popup(Clone)"));
				Ok(run);
				// Ok on the shortage popup opens the gem buy popup at the screen root, and the
				// wallet still holds 40.
				Assert.Contains("View_GemBuyPop(Clone)", run.Screen());
				Assert.Equal(40, Wallet(run).free_gem_count);
			}
		}

		[Fact]
		public void TicketDrawsTakeATicketAndARarity3TicketGivesARarity3Item()
		{
			using (var run = new GameRun())
			{
				OpenGacha(run);
				var store = run.Player.Server.Store;
				// the tab's ★3 lines less the wings: the ★3 draw gives the lamp
				store.gacha_themes[0].categories[0].lines.RemoveAll(l => l.item_id == "110101");
				OpenTheme(run);
				run.Do("call Gacha/menu/scrollArea/GachaButtonTicketRarity3(Clone) _OnClickButton", "wait 1");
				Assert.Contains("\"★3確定チケットを\\n1枚消費して\\nガチャをまわします。\\nよろしいですか？\"", run.Screen("Popup(Clone)"));
				Ok(run);
				Reveal(run);
				// Of the two tickets the account holds, only the normal one, 000001, is left after
				// the ★3 draw.
				Assert.Equal(new[] { "000001" }, Wallet(run).gacha_tickets.Select(t => t.gacha_ticket_id));
				Assert.Equal(1, store.CountOf(1001, "i000301"));
				// the menu came back without the used ticket's button
				Assert.DoesNotContain("GachaButtonTicketRarity3", run.Screen("Gacha/menu"));

				run.Do("call Gacha/menu/scrollArea/GachaButtonTicketNormal(Clone) _OnClickButton", "wait 1");
				Assert.Contains("\"ガチャチケットを\\n1枚消費して", run.Screen("Popup(Clone)"));
				Ok(run);
				Reveal(run);
				Assert.Empty(Wallet(run).gacha_tickets);
				// Each ticket use is one passbook "out" line named after its button, and the gems
				// are untouched at 1230.
				Assert.Equal(new[] { "★3確定チケットで1回まわす", "チケットで1回まわす" }, store.passbook.Where(r => r.book == "ticket" && r.list == "out").Select(r => r.name));
				Assert.Equal(1230, Wallet(run).free_gem_count + Wallet(run).paid_gem_count);

				// the lamps drawn are placed in the room layout (the header menu's second place) and listed in the trade house
				int lamps = store.CountOf(1001, "i000301");
				run.Do("call Gacha OnClickHeaderMenuButton", "wait 1", "call Gacha/MenuPopup(Clone)/grid/MenuPopupButton1 _OnClickButton", "wait 5",
					"call LoadingManager CloseTutorial", "tap SceneRoomLayout/footerView/_categoryScrollView/_scrollView/Category6", "wait 1");
				// The expected label is built from the stored lamp count, so it holds however many
				// lamps the draws gave, shown as all free.
				Assert.Contains("label [UILabel] \"" + lamps + " / " + lamps + "\"", run.Screen("SceneRoomLayout/footerView/_buttonGrid/Itemi000301"));
				// The trade house's item-to-star-piece view, once its item type is switched, lists
				// the lamp sprite.
				run.Do("scene SystemTrade", "wait 3", "call LoadingManager CloseTutorial", "tap SceneSystemTrade/bodyTop/itemToStarPieceButton", "wait 1",
					"tap SceneSystemTrade/bodyItemToStarPiece/changeItemTypeButton", "wait 2");
				Assert.Contains("sprite=i000301_disp", run.Screen("SceneSystemTrade/bodyItemToStarPiece/itemGrid"));
			}
		}

		[Fact]
		public void ATicketGoneMeanwhileGetsTheErrorPopup()
		{
			using (var run = new GameRun())
			{
				OpenGacha(run);
				OpenTheme(run);
				// The tickets are removed after the menu is built, so the button still shows but
				// the server refuses the draw.
				Wallet(run).gacha_tickets.Clear();
				run.Do("call Gacha/menu/scrollArea/GachaButtonTicketNormal(Clone) _OnClickButton", "wait 1");
				Ok(run);
				// The server's error code 201 is shown in the popup, and the header stays active
				// because no reveal began.
				Assert.Contains("\"チケットが足りません。\\n\\n[error_code=201]\"", run.Screen("Popup(Clone)"));
				Assert.True(View().header.activeSelf);
			}
		}

		[Fact]
		public void HeaderShowsTicketsOpensTheMenuAndGoesBack()
		{
			using (var run = new GameRun())
			{
				OpenGacha(run);
				run.Do("call Gacha OnClickHeaderTicketViewButton", "wait 1");
				// The header's ticket button opens TicketListView, which lists both ticket kinds.
				string tickets = run.Screen("Gacha/TicketListView(Clone)/scrollView");
				Assert.Contains("label1 [UILabel] \"ガチャチケット\"", tickets);
				Assert.Contains("label1 [UILabel] \"★3確定チケット\"", tickets);
				// the header's first right button closes the list
				run.Do("tap Gacha/TicketListView(Clone)/TicketListHeader(Clone)/rightButtonGroup/Button", "wait 1");
				Assert.DoesNotContain("TicketListView", run.Screen("Gacha"));

				OpenTheme(run);
				// BackSean from a theme returns to the banner list and hides the menu, staying in
				// the scene.
				run.Do("call Gacha BackSean", "wait 3");
				Assert.True(View().gachaList.activeSelf);
				Assert.False(View().menu.activeSelf);

				run.Do("call Gacha OnClickHeaderMenuButton", "wait 1");
				Assert.Contains("label [UILabel] \"交易所へ\"", run.Screen("Gacha/MenuPopup(Clone)"));
				// MenuPopupButton0 leads to Closet.
				run.Do("call Gacha/MenuPopup(Clone)/grid/MenuPopupButton0 _OnClickButton", "wait 5");
				Assert.Equal("Closet", run.Scene);
			}
		}
	}
}
