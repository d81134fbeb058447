/*
 * Drives the game through a GameRun harness to check Home after login: the day and night screen
 * with its currency bar, the login bonus chain, the footer, left and top-right menus with their
 * badges, the home buttons, a failed user record, and the pedometer request Home starts. Each test
 * builds its own GameRun, often changes the server Store or a plugin value first, then calls
 * LogIn. After that it sends text commands through Do ("tap", "call", "scene", "wait") and checks
 * scene names, screen dumps, Store records and static fields. BackHome reloads Home between steps
 * so that every tap starts from the same screen.
 */
using System;
using System.Collections.Generic;
using Common;
using Common.Purchase;
using StepCount;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Home after login: the screen and currency bar, the login bonus, the menus and their state,
	/// the home buttons and the failed user record; then the pedometer Home starts.
	/// </summary>
	public class HomeTests
	{
		/// <summary>
		/// Root path of the Home screen in screen dumps. The other paths below are built from it,
		/// so a change here carries through to all of them.
		/// </summary>
		const string Home = "Screen_Home(Clone)";
		const string Bonus = Home + "/PopUpRoot/BonusPopup(Clone)";
		const string Footer = Home + "/Menu(Clone)/containerCB/FooterMenu(Clone)";
		const string Left = Home + "/Menu(Clone)/containerCT/LeftMenu(Clone)";
		const string Special = Left + "/_specialMenuContainer/SpecialMenu(Clone)";
		const string Notice = Home + "/PopUpRoot/Notice(Clone)";
		const string RightTop = Home + "/Menu(Clone)/containerCT/RightTopMenu(Clone)";

		/// <summary>
		/// Closes a one-button popup as three commands: the OK handler, then two fade-finished
		/// calls. Most popup checks in this class end with this sequence before they look at the
		/// scene.
		/// </summary>
		static readonly string[] ClosePopup = { "call Popup(Clone) UIButton_OnClickOk", "call Popup(Clone) OnFinishedFade", "call Popup(Clone) OnFinishedFade" };

		/// <summary>
		/// The load the tap asked for.
		/// </summary>
		static void AssertReached(GameRun run, string scene)
		{
			Assert.Equal(scene, run.Scene);
		}

		/// <summary>
		/// Reloads Home and waits three ticks, so the next footer or button tap starts from a
		/// freshly built Home rather than the scene just visited.
		/// </summary>
		static void BackHome(GameRun run)
		{
			run.Do("scene Home", "wait 3");
		}

		[Fact]
		public void HomeOpensWithNameBackgroundAvatarAndWallet()
		{
			using (var run = new GameRun())
			{
				// Saves TZ before GameRun.AtLocalHour changes the local hour. The finally block
				// puts it back even if an assertion fails, so later tests keep the machine's own
				// zone.
				string tz = Environment.GetEnvironmentVariable("TZ");
				try
				{
					// At 21:00 local time Home shows the night background. Reloading at 10:00
					// through BackHome must switch it to the day sprite.
					GameRun.AtLocalHour(21);
					run.LogIn();
					Assert.Contains("BG [UISprite] sprite=bg_home_night", run.Screen(Home));
					GameRun.AtLocalHour(10);
					BackHome(run);
				}
				finally
				{
					Environment.SetEnvironmentVariable("TZ", tz);
					// TimeZoneInfo caches the local zone. Clearing the cache makes the restored TZ
					// take effect rather than the zone this test set.
					TimeZoneInfo.ClearCachedData();
				}
				Assert.Equal("Home", run.Scene);
				string home = run.Screen(Home);
				Assert.Contains("UserNameLabel [UILabel] \"みほん\"", home);
				Assert.Contains("BG [UISprite] sprite=bg_home_day", home);
				Assert.Contains("View [SmileAvatarManager]", home);
				string bar = run.Screen("CurrencyBar(Clone)");
				Assert.Contains("LabelGem [UILabel] \"1,230\"", bar);
				Assert.Contains("LabelCoin [UILabel] \"2,500\"", bar);
				// A gain of 100 on the seeded 2,500 coins must show as "2,600" once the bar is
				// back in CoinOnly mode. GemOnly in between hides the coin label entirely.
				CurrencyBar.SharedInstance.UpdateFrom(new Data.CoinGainData { gain_count = 100 });
				CurrencyBar.SharedInstance.ViewMode = BarViewMode.GemOnly;
				Assert.DoesNotContain("LabelCoin", run.Screen("CurrencyBar(Clone)"));
				CurrencyBar.SharedInstance.ViewMode = BarViewMode.CoinOnly;
				Assert.Contains("LabelCoin [UILabel] \"2,600\"", run.Screen("CurrencyBar(Clone)"));
				// CoinShop turns the bar's gem button off; the next scene has it back
				run.Do("scene CoinShop", "wait 3", "scene Home", "wait 3", "tap CurrencyBar(Clone)/BtnGem", "wait 1");
				Assert.Equal(1, run.Count("View_GemBuyPop(Clone)"));
				// After a scene change to Title the coin label is present again, even though the
				// bar was last set to CoinOnly in Home.
				run.Do("scene Title", "wait 1");
				Assert.Contains("LabelCoin", run.Screen("CurrencyBar(Clone)"));
			}
		}

		[Fact]
		public void LoginBonusStampsApologiesNoticesAndTicketExpiry()
		{
			using (var run = new GameRun())
			{
				var store = run.Player.Server.Store;
				// A gacha ticket that expires three hours from now. It is what brings up the
				// SpritePopup at the end of the bonus chain.
				uint soon = (uint)DateTimeOffset.Now.AddHours(3).ToUnixTimeSeconds();
				store.WalletOf(1001).gacha_tickets.Add(new Data.GachaTicketData { gacha_ticket_id = "t1", name = "ガチャチケット", expire_date = soon });
				run.LogIn();
				// The chain runs as follows: the apology popup, which grants one item i000201;
				// then the daily stamp; then two notices; then the ticket-expiry popup. Each step
				// is closed before the next one is checked.
				Assert.Contains("textLabel [UILabel] \"メンテナンス延長のおわび\"", run.Screen(Bonus + "/apologyPopup"));
				Assert.Equal(1, store.CountOf(1001, "i000201"));
				run.Do("tap " + Bonus + "/apologyPopup/closeButton", "wait 1", "tap " + Bonus + "/dailyPopup/stampButton", "wait 1");
				Assert.Contains("Item0 [UI2DSprite]\n    Stamp", run.Screen(Bonus + "/dailyPopup/stampGrid").Replace("\r", ""));
				// Stamping the first cell adds 100 coins to the seeded 2,500.
				Assert.Equal(2500 + 100, store.WalletOf(1001).coin_count);
				run.Do("tap " + Bonus + "/dailyPopup/closeButton", "wait 2");
				Assert.Contains("新しいきせかえアイテムが登場！", run.Screen(Notice));
				run.Do("call " + Notice + " OnClickExit", "wait 1", "call " + Notice + " OnClickExit", "wait 1");
				Assert.Contains("SpritePopup(Clone)", run.Screen(Bonus));
				run.Do("tap " + Bonus + "/SpritePopup(Clone)/buttonCancel", "wait 1");
				Assert.DoesNotContain("BonusPopup(Clone)", run.Screen(Home));
				// Reloading Home must not show the bonus again, and the wallet stays at 2,600, so
				// the day's stamp is paid only once.
				run.Do("scene Home", "wait 3");
				Assert.DoesNotContain("apologyPopup", run.Screen(Home));
				Assert.DoesNotContain("dailyPopup", run.Screen(Home));
				Assert.Equal(2500 + 100, store.WalletOf(1001).coin_count);
			}
		}

		[Fact]
		public void BonusListsFailingCloseTheBonusOrGoOnToTheStamps()
		{
			// If the stamp list fails, no bonus popup is shown at all. If the apology list fails
			// instead, the chain skips it and opens the daily stamp.
			using (var run = new GameRun("fail:login_stamp/get_list"))
			{
				run.LogIn();
				Assert.DoesNotContain("BonusPopup(Clone)", run.Screen(Home));
			}
			using (var run = new GameRun("fail:mandatory_dist/get_list"))
			{
				run.LogIn();
				Assert.Contains("textLabel [UILabel] \"まいにちスタンプ\"", run.Screen(Bonus + "/dailyPopup"));
			}
		}

		[Fact]
		public void FooterReachesEveryScene()
		{
			// Each entry is (main button, sub button, expected scene). A sub value of -1 means the
			// main button alone loads the scene, so no submenu tap is sent.
			var map = new[]
			{
				Tuple.Create(0, 0, "Room"), Tuple.Create(0, 1, "Garden"), Tuple.Create(1, 0, "Note"), Tuple.Create(1, 1, "Note"),
				Tuple.Create(1, 2, "FriendList"), Tuple.Create(1, 3, "WaterHistory"), Tuple.Create(1, 4, "Talk"),
				Tuple.Create(2, 0, "NoteSquare"), Tuple.Create(2, 2, "NoteSquare"), Tuple.Create(3, 0, "Closet"),
				Tuple.Create(3, 1, "RoomLayout"), Tuple.Create(4, -1, "ShopPortal"),
			};
			using (var run = new GameRun())
			{
				run.LogIn();
				foreach (var entry in map)
				{
					run.Do("tap " + Footer + "/MainButton" + entry.Item1);
					if (entry.Item2 >= 0) run.Do("tap " + Footer + "/SubMenu" + entry.Item1 + "/SubButton" + entry.Item2);
					run.Do("wait 2");
					AssertReached(run, entry.Item3);
					BackHome(run);
				}
				// These static values are what the footer visits left behind. The player's own id
				// is the room id, and the NoteSquare parameter is back at 0 after the square read
				// it.
				Assert.Equal(1001u, StaticManager.roomUserId);
				Assert.Equal(0, StaticManager.menuNoteSquareParam);     // NoteSquare opened its list and cleared it
				Assert.Equal(Note.NoteTabType.Greeting, Note.ToNoteSceneParam.data.Tab);
			}
		}

		/// <summary>
		/// A footer visit from Home: 2 random visit, 3 friend cruise, 4 watering cruise.
		/// </summary>
		static void Visit(GameRun run, int sub)
		{
			run.Do("tap " + Footer + "/MainButton0", "tap " + Footer + "/SubMenu0/SubButton" + sub, "wait 2");
		}

		[Fact]
		public void VisitsGoRoundTheUsersTheyNameOrSayNobodyIsThere()
		{
			using (var run = new GameRun())
			{
				var store = run.Player.Server.Store;
				uint now = (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
				// 1002, who started nearest the player, blocks the player; the player watered 1900 today
				store.blocks.Add(new GameServer.PairRecord { user_id = 1002, target_user_id = 1001, created = now });
				// 1900 is already watered today. The watering cruise below must therefore pass
				// over it.
				store.waters.Add(new GameServer.PairRecord { user_id = 1001, target_user_id = 1900, created = now });
				run.LogIn();
				Visit(run, 2);
				Assert.Contains("同時期に始めた人の家への", run.Screen("Popup(Clone)"));
				// Closing the popup turns prefer_close_start_flag on in the player's options. The
				// first random visit then lands in 1900's room.
				run.Do(ClosePopup);
				run.Do("wait 2");
				Assert.Equal("Room", run.Scene);
				Assert.Equal(1900u, StaticManager.roomUserId);
				Assert.Equal(1, store.OptionsOf(1001).flags["prefer_close_start_flag"]);
				// the friend cruise goes round the one friend; the watering cruise round those not watered today
				foreach (var entry in new[] { Tuple.Create(3, 2002u), Tuple.Create(3, 2002u), Tuple.Create(4, 1901u), Tuple.Create(4, 2001u) })
				{
					BackHome(run);
					Visit(run, entry.Item1);
					Assert.Equal("Room", run.Scene);
					Assert.Equal(entry.Item2, StaticManager.roomUserId);
				}
				BackHome(run);
				store.friends.Clear();
				// With no friends and every user watered, the friend and watering cruises find
				// nobody. Each shows its own message and leaves the player on Home.
				foreach (var user in store.users) store.waters.Add(new GameServer.PairRecord { user_id = 1001, target_user_id = user.user_id, created = now });
				var nobody = new[] { Tuple.Create(3, "訪問できる友だちがいません"), Tuple.Create(4, "該当するユーザーがいません"), Tuple.Create(2, "訪問できるお部屋がありません。") };
				foreach (var entry in nobody)
				{
					// last, the player blocks every other user
					if (entry.Item1 == 2) foreach (var user in store.users) store.blocks.Add(new GameServer.PairRecord { user_id = 1001, target_user_id = user.user_id, created = now });
					Visit(run, entry.Item1);
					Assert.Contains(entry.Item2, run.Screen("Popup(Clone)"));
					run.Do(ClosePopup);
					Assert.Equal("Home", run.Scene);
				}
			}
		}

		[Fact]
		public void MenuStateSetsBadgesQuestBannersAndEventButton()
		{
			using (var run = new GameRun())
			{
				// a note another player put on the square a minute ago
				run.Player.Server.Store.notes.Add(new GameServer.NoteRecord { note_id = 99, note_type = 1, user_id = 1901, access_type = 1, created = (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 60 });
				run.LogIn();
				string left = run.Screen(Left);
				Assert.Contains("_questBadge [UILabel] \"11\"", left);
				Assert.Contains("_panelQuestLabel [UILabel] \"クローゼットで着替えよう\"", left);
				Assert.DoesNotContain("PastEvent", left);
				Assert.Contains("RunningEventCountButton(Clone)", run.Screen(RightTop));
				// the seed's received friend request and unread talk message
				run.Do("tap " + Footer + "/MainButton1");
				string footer = run.Screen(Footer).Replace("\r", "");
				// Main button 1 counts 2: one for the friend request on sub button 2 and one for
				// the unread talk on sub button 4. Main button 2 counts the note added above.
				Assert.Contains("MainButton1 [UIButton]\n    Badge [UILabel] \"2\"", footer);
				Assert.Contains("SubButton2 [UIButton]\n      Badge [UILabel] \"1\"", footer);
				Assert.Contains("SubButton4 [UIButton]\n      Badge [UILabel] \"1\"", footer);
				Assert.Contains("MainButton2 [UIButton]\n    Badge [UILabel] \"1\"", footer);
				Assert.Contains("Batchomikuji", run.Screen(Home));
				// Drawing the fortune in Omikuji clears the Batchomikuji badge on the next Home.
				run.Do("scene Omikuji", "wait 3", "call Screen_Omikuji OnClickOmikuji", "wait 5");
				BackHome(run);
				Assert.DoesNotContain("Batchomikuji", run.Screen(Home));
				// The event banner is made when its picture has loaded: its badge comes with the next
				// state, which counts the rewards the player's score reached (100, 300, 1000)
				run.Player.Server.Store.event_progress.Find(p => p.user_id == 1001).score = 1000;
				// Score 1000 reaches all three reward thresholds (100, 300, 1000), so the banner
				// badge reads 3 after UpdateBatch is called.
				run.Do("call " + Home + "/Menu(Clone) UpdateBatch", "wait 1");
				Assert.Contains("_badgeLabel [UILabel] \"3\"", run.Screen(Special + "/SpecialMenuButton_3_RunningEvent"));
				run.Do("tap " + Special + "/SpecialMenuButton_1_Gacha", "wait 2");
				AssertReached(run, "Gacha");
				BackHome(run);
				run.Do("tap " + Special + "/SpecialMenuButton_0_Push", "wait 1");
				Assert.Contains("新しいきせかえアイテムが登場！", run.Screen("Notice(Clone)"));
				run.Do("call Notice(Clone) OnClickExit", "wait 1", "tap " + Special + "/SpecialMenuButton_2_Campaign", "wait 1");
				Assert.Equal(1, run.Count("View_GemBuyPop(Clone)"));
				BackHome(run);
				run.Do("tap " + RightTop + "/_runningEventCountButtonContainer/RunningEventCountButton(Clone)", "wait 2");
				Assert.Equal("EventDig", run.Scene);
				// The running-event button opens EventDig and records the event id in
				// StaticManager for that scene.
				Assert.Equal("000001", StaticManager.eventDigId);
			}
		}

		[Fact]
		public void FirstRandomVisitWhoseOptionFailsEndsTheFade()
		{
			// The server fails the option update sent on the first random visit. The player must
			// see the error popup with error_code=1, and no loading panel may stay on screen.
			using (var run = new GameRun("fail:user_option_update/execute"))
			{
				run.LogIn();
				Visit(run, 2);
				run.Do(ClosePopup);
				run.Do("wait 2");
				Assert.Contains("[error_code=1]", run.Screen("Popup(Clone)"));
				Assert.DoesNotContain("LoadingPanel", run.Screen("LoadingManager"));
			}
		}

		[Fact]
		public void EventBannerShowsItsBadgeOnTheFirstHome()
		{
			using (var run = new GameRun())
			{
				// The score is set before login, so the badge has to be there on the first Home,
				// not only after a later UpdateBatch.
				run.Player.Server.Store.event_progress.Find(p => p.user_id == 1001).score = 1000;
				run.LogIn();
				Assert.Contains("_badgeLabel [UILabel] \"3\"", run.Screen(Special + "/SpecialMenuButton_3_RunningEvent"));
			}
		}

		[Fact]
		public void TopRightGoesToOptionAndNoticeWhoseBadgeShowsUnread()
		{
			using (var run = new GameRun())
			{
				run.LogIn();
				// The unread notice shows the "N" badge. Visiting the Notice scene and returning
				// to Home removes it.
				Assert.Contains("_informationBadge [UILabel] \"N\"", run.Screen(RightTop));
				run.Do("tap " + RightTop + "/_settingsButton", "wait 2");
				AssertReached(run, "Option");
				BackHome(run);
				run.Do("tap " + RightTop + "/_informationButton", "wait 3");
				Assert.Equal("Notice", run.Scene);
				run.Do("scene Home", "wait 3");
				Assert.DoesNotContain("_informationBadge", run.Screen(RightTop));
			}
		}

		[Fact]
		public void HomeButtonsOpenProfileScenesAndWalkingEventToStepCount()
		{
			using (var run = new GameRun())
			{
				// The step count per day is set before login, so the walking-event popup opened
				// below has step data behind it.
				Plugins.AndroidStep.StepsPerDay = 5200;
				run.LogIn();
				foreach (var entry in new[] { Tuple.Create("OmikujiButton", "Omikuji"), Tuple.Create("DietButton", "Diet"), Tuple.Create("StepCntButton", "StepCount") })
				{
					run.Do("tap " + Home + "/" + entry.Item1, "wait 2");
					AssertReached(run, entry.Item2);
					BackHome(run);
				}
				run.Do("tap " + Home + "/ProfileButton", "wait 2");
				Assert.Equal(1, run.Count("ProfileAvatar(Clone)"));
				run.Do("scene Home", "wait 3", "tap " + Home + "/WalkEventButton", "wait 2");
				string walk = run.Screen("WalkingEvent_Popup(Clone)");
				Assert.Contains("ItemNameLabel [UILabel] \"ジェム\"", walk);
				Assert.Contains("Reward2DSprite [UI2DSprite] sprite=item02", walk);
				run.Do("tap WalkingEvent_Popup(Clone)/ToStepCountSceneButton", "wait 3");
				Assert.Equal("StepCount", run.Scene);
				// Going on to StepCount removes the popup, so none is left in the new scene.
				Assert.Equal(0, run.Count("WalkingEvent_Popup(Clone)"));
			}
		}

		[Fact]
		public void UserRecordFailingShowsTheErrorAndGoesToTitle()
		{
			// A failing user record shows the error popup. Closing it and waiting three ticks ends
			// on the Title scene.
			using (var run = new GameRun("fail:user/get"))
			{
				run.LogIn();
				Assert.Contains("エラーが発生しました。タイトル画面に戻ります。", run.Screen("Popup(Clone)"));
				run.Do(ClosePopup);
				run.Do("wait 3");
				Assert.Equal("Title", run.Scene);
			}
		}

		[Fact]
		public void PedometerReportsTodayForCoinsAndWalkingEventRewards()
		{
			using (var run = new GameRun())
			{
				run.LogIn();
				Plugins.AndroidStep.StepsPerDay = 5200;
				bool? ready = null;
				// Create reports through its callback once the request is ready. ready stays null
				// until then, so the assert after one tick checks that the callback actually ran.
				StepCountRequest.Create(ok => ready = ok);
				run.Do("wait 1");
				Assert.True(ready);
				var request = StepCountRequest.SharedInstance;
				Assert.True(request.IsEvent);
				// With the event running, the first reward threshold is 1000 steps.
				Assert.Equal(1000, request.NextRewardStepCnt);
				List<WalkRewardItemData> items = null;
				Data.CoinGainData coins = null;
				request.RequestUpdateStepCount((list, gain) => { items = list; coins = gain; });
				run.Do("wait 1");
				Assert.Equal(50u, coins.gain_count);
				Assert.Equal("コイン", Assert.Single(items).Name);
				// The 5200 steps give 50 coins directly. The single coin reward item adds the
				// other 300 on top of the seeded 2,500.
				Assert.Equal(2500 + 50 + 300, run.Player.Server.Store.WalletOf(1001).coin_count);
				request.RequestUpdateStepCount((list, gain) => { items = list; coins = gain; });
				run.Do("wait 1");
				// A second report of the same day's steps gains nothing: the item list is null and
				// the coin gain is 0.
				Assert.Null(items);
				Assert.Equal(0u, coins.gain_count);
				request.UpdateStatus(ok => ready = ok);
				run.Do("wait 1");
				Assert.Equal(5200, request.LatestStepCount);
				// After UpdateStatus, 5200 steps are recorded and the next threshold is 6000.
				Assert.Equal(6000, request.NextRewardStepCnt);
			}
		}

		[Fact]
		public void PedometerOffWhenThePhoneHasNoStepSensorUntilItComesBack()
		{
			using (var run = new GameRun())
			{
				// -1 steps stands for a phone without a step sensor. The manager turns itself off,
				// and CheckNeedUpdateInfo answers false without a wait.
				Plugins.AndroidStep.StepsPerDay = -1;
				run.LogIn();
				var manager = Valralix.StepCount.StepCountManager.SharedInstance;
				Assert.False(manager.IsPermanentEnable);
				bool? needUpdate = null;
				StepCountRequest.Create(ok => { });
				run.Do("wait 1");
				StepCountRequest.SharedInstance.CheckNeedUpdateInfo(need => needUpdate = need);
				Assert.False(needUpdate);
				Plugins.AndroidStep.StepsPerDay = 1500;
				// Resuming the app with 1500 steps available turns the pedometer back on. An
				// update is then needed again.
				UnityEngine.Engine.SendApplicationPause(false);
				run.Do("wait 1");
				Assert.True(manager.IsPermanentEnable);
				StepCountRequest.SharedInstance.CheckNeedUpdateInfo(need => needUpdate = need);
				run.Do("wait 1");
				Assert.True(needUpdate);
			}
		}
	}
}
