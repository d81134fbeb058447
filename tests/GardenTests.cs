/*
 * Drives the garden and water history scenes through GameRun, checking screen dumps, the active
 * scene and the server store. OpenOwnGarden logs in and reaches the player's own garden through
 * Home's footer menu. StaticManager.roomUserId picks whose garden or room a scene load shows, and
 * Server.Mode forces a named server call to fail. Tests that depend on the local hour or day set
 * the TZ variable and restore it in a finally block, clearing TimeZoneInfo's cache each time so
 * the change takes effect. Waterings adds four watering records placed around local day boundaries
 * for the history tests.
 */
using System;
using Common;
using GameServer;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The garden (own and visited, the event's tree; a blocked visit) and the watering histories.
	/// </summary>
	public class GardenTests
	{
		const string Garden = "Screen_Garden(Clone)";
		/// <summary>
		/// Footer is a tap prefix, so each button name appended to it forms a whole command.
		/// </summary>
		const string Footer = "tap Screen_Home(Clone)/Menu(Clone)/containerCB/FooterMenu(Clone)/";

		static void OpenOwnGarden(GameRun run)
		{
			run.LogIn();
			// MainButton0, then SubButton1 of SubMenu0, opens the garden of the logged-in player.
			run.Do(Footer + "MainButton0", Footer + "SubMenu0/SubButton1", "wait 5");
		}

		[Fact]
		public void OwnAndVisitedGardenAndBlockedVisitGoesToOwnRoom()
		{
			using (var run = new GameRun())
			{
				// TZ is saved here and restored in finally, so later tests in the process run in
				// its usual zone.
				string tz = System.Environment.GetEnvironmentVariable("TZ");
				try
				{
					// At 21 local time the event tree shows its night sprite. The scene is then
					// reloaded at 10, and the asserts after the finally block read the day sprite
					// from that load.
					GameRun.AtLocalHour(21);
					OpenOwnGarden(run);
					Assert.Contains("SpriteEventTree [UI2DSprite] sprite=tree_000002_night", run.Screen(Garden));
					GameRun.AtLocalHour(10);
					run.Do("scene Garden", "wait 5");
				}
				finally
				{
					System.Environment.SetEnvironmentVariable("TZ", tz);
					System.TimeZoneInfo.ClearCachedData();
				}
				string screen = run.Screen(Garden);
				Assert.Contains("UserNameLabel [UserNameLabel, UILabel] \"みほん\"", screen);
				Assert.Contains("SpriteEventTree [UI2DSprite] sprite=tree_000002_day", screen);
				Assert.Contains("BtnWater [UISprite, UIButton]", screen);
				Assert.Contains("SpriteGift", screen);
				Assert.Contains("SpriteDig [UIButton]", screen);
				Assert.Contains("npc_000010_01_disp", screen);
				// With roomUserId 1002 the scene shows another player's garden, where the water
				// button still appears.
				StaticManager.roomUserId = 1002;
				run.Do("scene Garden", "wait 5");
				Assert.Contains("BtnWater [UISprite, UIButton]", run.Screen(Garden));
				// A block from 1002 on 1001 turns the visit into the player's own room and resets
				// roomUserId to 1001.
				run.Player.Server.Store.blocks.Add(new GameServer.PairRecord { user_id = 1002, target_user_id = 1001 });
				run.Do("scene Garden", "wait 5");
				Assert.Equal("Room", run.Scene);
				Assert.Equal(1001u, StaticManager.roomUserId);
				// any other failure: its popup, then Title
				run.Player.Server.Mode = "fail:garden/get";
				run.Do("scene Garden", "wait 5");
				Assert.Contains("[error_code=1]", run.Screen("Popup(Clone)"));
				// Ok on the error popup leads back to Title.
				run.Do("call Popup(Clone) OnFinishedFade", "call Popup(Clone) UIButton_OnClickOk", "wait 3");
				Assert.Equal("Title", run.Scene);
			}
		}

		[Fact]
		public void AnimalListHelpVisitRewardAndSpeech()
		{
			using (var run = new GameRun())
			{
				OpenOwnGarden(run);
				// BtnAnimal lists the garden's animals with name, relation and a gift mark, and
				// the help panel opens on this first visit.
				run.Do("tap " + Garden + "/BtnAnimal", "wait 4");
				string list = run.Screen(Garden + "/ContainerCenter");
				Assert.Contains("LabelName [UILabel] \"じむうさ\"\n        LabelRelation [UILabel] \"[関係] まじめなうさぎ\"\n        SpriteGift", list);
				Assert.Contains("PanelHelp [UIWidget]", list);
				// BtnVisit on the first animal loads its garden, whose balloon offers a ten-gem
				// reward. Closing the reward leaves one of the three speech lines the pattern
				// allows, and the gift mark is gone.
				run.Do("tap " + Garden + "/ContainerCenter/View_GardenAnimalList(Clone)/grid/ListItem_GardenAnimalList(Clone)/BtnVisit", "wait 15");
				Assert.Contains("UserNameLabel [UserNameLabel, UILabel] \"じむうさ\"", run.Screen(Garden));
				Assert.Contains("LabelItemName [UILabel] \"ジェム×10\"", run.Screen(Garden + "/Balloon"));
				run.Do("tap " + Garden + "/Balloon/View_GardenAnimalRewardPop(Clone)/BtnClose", "wait 15");
				Assert.Matches("LabelBalloon \\[UILabel\\] \"(きょうも いい天気だね|お庭の木 大きくなったね|また来てね)\"", run.Screen(Garden + "/Balloon"));
				Assert.DoesNotContain("SpriteGift", run.Screen(Garden));
				// received_count for NPC 000001 counts the gifts taken, which is one after this
				// visit.
				Assert.Equal(1, run.Player.Server.Store.npc_relations.Find(r => r.user_id == 1001 && r.npc_id == "000001").received_count);
				// the help opens by itself only the first time
				run.Do("tap " + Garden + "/BtnHomeIcon", "wait 6", "tap " + Garden + "/BtnAnimal", "wait 4");
				Assert.DoesNotContain("PanelHelp [UIWidget]", run.Screen(Garden + "/ContainerCenter"));
			}
		}

		[Fact]
		public void WaterTheTreeOnceADay()
		{
			using (var run = new GameRun())
			{
				OpenOwnGarden(run);
				// After watering, the button disappears and exactly one watering from 1001 to
				// itself is stored. Reloading on the same day keeps the button hidden.
				run.Do("tap " + Garden + "/BtnWater", "wait 8");
				Assert.DoesNotContain("BtnWater", run.Screen(Garden));
				Assert.Single(run.Player.Server.Store.waters, r => r.user_id == 1001 && r.target_user_id == 1001);
				run.Do("scene Garden", "wait 5");
				Assert.DoesNotContain("BtnWater", run.Screen(Garden));
			}
		}

		[Fact]
		public void HarvestFreeThenPaidAndAFailedHarvestUnlocksItsErrorPopup()
		{
			using (var run = new GameRun())
			{
				OpenOwnGarden(run);
				const string pops = Garden + "/UI Root/";
				// The first dig costs nothing and yields one crop.
				run.Do("tap " + Garden + "/PanelCropEffect/SpriteDig", "wait 10");
				Assert.Contains("LabelCount [UILabel] \"×1\"", run.Screen(pops + "View_GardenHarvestPop(Clone)"));
				run.Do("tap " + pops + "View_GardenHarvestPop(Clone)/BtnClose", "wait 3", "tap " + Garden + "/BtnPurchase", "wait 2");
				// BtnPurchase prices an instant harvest at 30 gems, shown as the wallet going from
				// 1230 to 1200.
				Assert.Contains("label_cost [UILabel] \"1230 → 1200\"", run.Screen(pops + "View_GardenHarvestPurchasePop(Clone)"));
				run.Do("tap " + pops + "View_GardenHarvestPurchasePop(Clone)/ok", "wait 12");
				string harvest = run.Screen(pops + "View_GardenHarvestPop(Clone)");
				// The paid harvest yields three crops plus a bonus of five star grains, and the
				// gem bar reads 1,200.
				Assert.Contains("LabelCount [UILabel] \"×3\"", harvest);
				Assert.Contains("StarLabel [UILabel] \"+星のつぶ5個ボーナスGET！\"", harvest);
				Assert.Contains("label [UILabel] \"1,200\"", run.Screen(Garden + "/GemBar"));
				// a harvest that fails: its error popup must take taps (the harvest held the input lock)
				run.Player.Server.Store.garden_event_states.Clear();
				run.Player.Server.Mode = "fail:event_crop_harvest/execute";
				run.Do("scene Garden", "wait 5", "tap " + Garden + "/PanelCropEffect/SpriteDig", "wait 10");
				Assert.Contains("[error_code=1]", run.Screen("Popup(Clone)"));
				// IsLock reads false: the failed harvest released the shared input lock.
				Assert.False(LockInputManager.SharedInstance.IsLock);
			}
		}

		[Fact]
		public void InstantHarvestWithTooFewGemsGoesToTheGemShop()
		{
			using (var run = new GameRun())
			{
				// the synthesis event's tree, harvested just now; a wallet short of the price
				var store = run.Player.Server.Store;
				// Status 0 on event 000001 leaves event 000002's tree in the garden, and a
				// harvested_at of now marks its crop as just taken.
				store.events.Find(e => e.event_id == "000001").event_status = 0;
				store.garden_event_states.Add(new GameServer.GardenEventState { user_id = 1001, event_id = "000002", harvested_at = (uint)System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() });
				var wallet = store.WalletOf(1001);
				// With both gem counts at zero the price is out of reach, so Ok on the popup opens
				// PopGemBirth.
				wallet.paid_gem_count = wallet.free_gem_count = 0;
				OpenOwnGarden(run);
				run.Do("tap " + Garden + "/BtnPurchase", "wait 1");
				Assert.Contains("ジェム", run.Screen("Popup(Clone)"));
				run.Do("call Popup(Clone) OnFinishedFade", "call Popup(Clone) UIButton_OnClickOk", "wait 1");
				Assert.Contains("PopGemBirth", run.Screen(Garden));
			}
		}

		[Fact]
		public void EventNpcBoxesAndWalkHome()
		{
			using (var run = new GameRun())
			{
				OpenOwnGarden(run);
				// The event NPC leads to EventDig with eventDigId set to 000002.
				run.Do("tap " + Garden + "/SpriteNPC", "wait 6");
				Assert.Equal("EventDig", run.Scene);
				Assert.Equal("000002", StaticManager.eventDigId);
				// Inarin's island: its box to Omikuji, whose back leads to the island again
				StaticManager.gardenBoot = global::Garden.BootMode.Inarin;
				run.Do("scene Garden", "wait 6", "tap " + Garden + "/InarinBox", "wait 6");
				Assert.Equal("Omikuji", run.Scene);
				// Omikuji's BackButton returns to the garden still in Inarin mode.
				run.Do("tap Screen_Omikuji/BackButton", "wait 6");
				Assert.Contains("UserNameLabel [UserNameLabel, UILabel] \"イナリン\"", run.Screen(Garden));
				// BtnHomeIcon returns to the player's own garden, where DietIcon opens Diet. In a
				// visited garden, BtnHome leads to Room.
				run.Do("tap " + Garden + "/BtnHomeIcon", "wait 6", "tap " + Garden + "/DietIcon", "wait 6");
				Assert.Equal("Diet", run.Scene);
				StaticManager.roomUserId = 1002;
				run.Do("scene Garden", "wait 5", "tap " + Garden + "/BtnHome", "wait 6");
				Assert.Equal("Room", run.Scene);
			}
		}

		/// <summary>
		/// さくら watered me at the start of yesterday (I watered back at its end: mutual) and at the
		/// start of 6 days ago (I had watered her a minute before, the day before: past the 7 days).
		/// </summary>
		static void Waterings(GameRun run)
		{
			// at(days, minutes) is local midnight moved by that many days and minutes, as Unix
			// seconds. For example, at(-1, 1) is 00:01 yesterday and at(0, -1) is 23:59 yesterday.
			Func<int, int, uint> at = (days, minutes) => (uint)new DateTimeOffset(DateTime.Today.AddDays(days).AddMinutes(minutes)).ToUnixTimeSeconds();
			// First pair: 1002 waters 1001 at 00:01 yesterday and 1001 waters back at 23:59 the
			// same day. Second pair: 1002 waters at 00:01 six days ago, while 1001's watering is
			// at 23:59 seven days ago.
			run.Player.Server.Store.waters.AddRange(new[] {
				new PairRecord { user_id = 1002, target_user_id = 1001, created = at(-1, 1) }, new PairRecord { user_id = 1001, target_user_id = 1002, created = at(0, -1) },
				new PairRecord { user_id = 1002, target_user_id = 1001, created = at(-6, 1) }, new PairRecord { user_id = 1001, target_user_id = 1002, created = at(-6, -1) } });
		}

		[Fact]
		public void WaterHistoryListsThePast7DaysMutualOnTheSameLocalDayWaterBackAndAlready()
		{
			string tz = Environment.GetEnvironmentVariable("TZ");
			try
			{
				// UTC+9: yesterday's two waterings fall on two days of UTC, the two a minute either side of 6 days ago on one
				Environment.SetEnvironmentVariable("TZ", "Etc/GMT-9");
				// The cache is cleared so the new zone applies to DateTime.Today in this process.
				TimeZoneInfo.ClearCachedData();
				// The run is created after the zone change, so the records and the scene both
				// count days in UTC+9.
				using (var run = new GameRun())
				{
					Waterings(run);
					run.LogIn();
					run.Do("scene WaterHistory", "wait 3");
					// grid0 holds waterings received. Entry 500, yesterday's, has the mutual mark;
					// 501, six days ago, has none because the back watering fell on an earlier
					// local day.
					Assert.Contains("spriteWater", run.Screen("WaterHistory/grid0/500"));
					Assert.DoesNotContain("spriteWater", run.Screen("WaterHistory/grid0/501"));
					Assert.Contains("labelDate [UILabel] \"6日前\"", run.Screen("WaterHistory/grid0/501"));
					// grid1 holds the player's own waterings: yesterday's to 1002 is marked, and
					// the one seven days back is not listed at all.
					Assert.Contains("spriteWater", run.Screen("WaterHistory/grid1/500"));
					Assert.DoesNotContain("501", run.Screen("WaterHistory/grid1"));
					// OnClickWater on 500 waters 1002 back, making three records and disabling the
					// button in grid1. A second try gets the already-watered popup and adds
					// nothing.
					run.Do("call WaterHistory/grid0/500 OnClickWater", "wait 2");
					Assert.Contains("btnWater [CommonButton, UIPlaySound] (disabled)", run.Screen("WaterHistory/grid1/500"));
					Assert.Equal(3, run.Player.Server.Store.waters.FindAll(r => r.user_id == 1001 && r.target_user_id == 1002).Count);
					run.Do("call Popup(Clone) OnFinishedFade", "call Popup(Clone) UIButton_OnClickOk", "call Popup(Clone) OnFinishedFade", "call WaterHistory/grid0/500 OnClickWater", "wait 2");
					Assert.Contains("既に水やり済みです。", run.Screen("Popup(Clone)"));
					Assert.Equal(3, run.Player.Server.Store.waters.FindAll(r => r.user_id == 1001 && r.target_user_id == 1002).Count);
				}
			}
			finally
			{
				Environment.SetEnvironmentVariable("TZ", tz);
				TimeZoneInfo.ClearCachedData();
			}
		}

		[Fact]
		public void WaterHistoryFiltersVisitProfileHelpAndBack()
		{
			using (var run = new GameRun())
			{
				Waterings(run);
				run.LogIn();
				// The friend record makes 1002 count for the friend filter.
				run.Player.Server.Store.friends.Add(new GameServer.PairRecord { user_id = 1001, target_user_id = 1002 });
				run.Do(Footer + "MainButton1", Footer + "SubMenu1/SubButton3", "wait 4");
				Assert.Equal("WaterHistory", run.Scene);
				// さくら waters back and forth (mutual) and is a friend
				run.Do("call WaterHistory OnClickCheck");
				Assert.DoesNotContain("500", run.Screen("WaterHistory/grid0"));
				run.Do("call WaterHistory OnClickCheck", "call WaterHistory OnClickCheckFriend");
				Assert.Contains("500 [ListContent]", run.Screen("WaterHistory/grid0"));
				run.Do("call WaterHistory OnClickCheck");
				Assert.DoesNotContain("500", run.Screen("WaterHistory/grid1"));
				run.Do("call WaterHistory OnClickCheck", "call WaterHistory OnClickCheckFriend", "call WaterHistory OnClickHelp");
				Assert.Contains("最大50件まで表示されます", run.Screen("Popup(Clone)"));
				// After the help popup closes, the thumbnail of 500 opens 1002's profile with its
				// friend code.
				run.Do("call Popup(Clone) OnFinishedFade", "call Popup(Clone) UIButton_OnClickOk", "call Popup(Clone) OnFinishedFade", "call WaterHistory/grid0/500 OnClickThumbnail", "wait 3");
				Assert.Contains("labelUID [UILabel] \"友だちコード  SAKU1002\"", run.Screen("ProfileAvatar(Clone)"));
				run.Do("call WaterHistory BackSean", "wait 4");
				Assert.Equal("Home", run.Scene);
				// BackSean goes Home. OnClickVisit from grid1 then leads to Room with roomUserId
				// set to 1002.
				run.Do("scene WaterHistory", "wait 3", "call WaterHistory/grid1/500 OnClickVisit", "wait 5");
				Assert.Equal("Room", run.Scene);
				Assert.Equal(1002u, StaticManager.roomUserId);
			}
		}
	}
}
