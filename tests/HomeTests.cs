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
		const string Home = "Screen_Home(Clone)";
		const string Bonus = Home + "/PopUpRoot/BonusPopup(Clone)";
		const string Footer = Home + "/Menu(Clone)/containerCB/FooterMenu(Clone)";
		const string Left = Home + "/Menu(Clone)/containerCT/LeftMenu(Clone)";
		const string Special = Left + "/_specialMenuContainer/SpecialMenu(Clone)";
		const string Notice = Home + "/PopUpRoot/Notice(Clone)";
		const string RightTop = Home + "/Menu(Clone)/containerCT/RightTopMenu(Clone)";

		static readonly string[] ClosePopup = { "call Popup(Clone) UIButton_OnClickOk", "call Popup(Clone) OnFinishedFade", "call Popup(Clone) OnFinishedFade" };

		/// <summary>
		/// The load the tap asked for.
		/// </summary>
		static void AssertReached(GameRun run, string scene)
		{
			Assert.Equal(scene, run.Scene);
		}

		static void BackHome(GameRun run)
		{
			run.Do("scene Home", "wait 3");
		}

		[Fact]
		public void HomeOpensWithNameBackgroundAvatarAndWallet()
		{
			using (var run = new GameRun())
			{
				string tz = Environment.GetEnvironmentVariable("TZ");
				try
				{
					GameRun.AtLocalHour(21);
					run.LogIn();
					Assert.Contains("BG [UISprite] sprite=bg_home_night", run.Screen(Home));
					GameRun.AtLocalHour(10);
					BackHome(run);
				}
				finally
				{
					Environment.SetEnvironmentVariable("TZ", tz);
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
				CurrencyBar.SharedInstance.UpdateFrom(new Data.CoinGainData { gain_count = 100 });
				CurrencyBar.SharedInstance.ViewMode = BarViewMode.GemOnly;
				Assert.DoesNotContain("LabelCoin", run.Screen("CurrencyBar(Clone)"));
				CurrencyBar.SharedInstance.ViewMode = BarViewMode.CoinOnly;
				Assert.Contains("LabelCoin [UILabel] \"2,600\"", run.Screen("CurrencyBar(Clone)"));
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
				uint soon = (uint)DateTimeOffset.Now.AddHours(3).ToUnixTimeSeconds();
				store.WalletOf(1001).gacha_tickets.Add(new Data.GachaTicketData { gacha_ticket_id = "t1", name = "ガチャチケット", expire_date = soon });
				run.LogIn();
				Assert.Contains("textLabel [UILabel] \"メンテナンス延長のおわび\"", run.Screen(Bonus + "/apologyPopup"));
				Assert.Equal(1, store.CountOf(1001, "i000901"));
				run.Do("tap " + Bonus + "/apologyPopup/closeButton", "wait 1", "tap " + Bonus + "/dailyPopup/stampButton", "wait 1");
				Assert.Contains("Item0 [UI2DSprite]\n    Stamp", run.Screen(Bonus + "/dailyPopup/stampGrid").Replace("\r", ""));
				Assert.Equal(2500 + 100, store.WalletOf(1001).coin_count);
				run.Do("tap " + Bonus + "/dailyPopup/closeButton", "wait 2");
				Assert.Contains("新しいきせかえアイテムが登場！", run.Screen(Notice));
				run.Do("call " + Notice + " OnClickExit", "wait 1", "call " + Notice + " OnClickExit", "wait 1");
				Assert.Contains("SpritePopup(Clone)", run.Screen(Bonus));
				run.Do("tap " + Bonus + "/SpritePopup(Clone)/buttonCancel", "wait 1");
				Assert.DoesNotContain("BonusPopup(Clone)", run.Screen(Home));
				run.Do("scene Home", "wait 3");
				Assert.DoesNotContain("apologyPopup", run.Screen(Home));
				Assert.DoesNotContain("dailyPopup", run.Screen(Home));
				Assert.Equal(2500 + 100, store.WalletOf(1001).coin_count);
			}
		}

		[Fact]
		public void FooterReachesEveryScene()
		{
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
				Assert.Equal(1001u, StaticManager.roomUserId);
				Assert.Equal(0, StaticManager.menuNoteSquareParam);     // NoteSquare opened its list and cleared it
				Assert.Equal(Note.NoteTabType.Greeting, Note.ToNoteSceneParam.data.Tab);
			}
		}

		[Fact]
		public void VisitsGoToTheServersPickOrSayNobodyIsThere()
		{
			using (var run = new GameRun())
			{
				run.LogIn();
				run.Do("tap " + Footer + "/MainButton0", "tap " + Footer + "/SubMenu0/SubButton2", "wait 1");
				Assert.Contains("同時期に始めた人の家への", run.Screen("Popup(Clone)"));
				run.Do(ClosePopup);
				run.Do("wait 2");
				AssertReached(run, "Room");
				Assert.Equal(1002u, StaticManager.roomUserId);
				Assert.Equal(1, run.Player.Server.Store.OptionsOf(1001).flags["prefer_close_start_flag"]);
				foreach (int sub in new[] { 3, 4 })
				{
					StaticManager.roomUserId = 0;
					BackHome(run);
					run.Do("tap " + Footer + "/MainButton0", "tap " + Footer + "/SubMenu0/SubButton" + sub, "wait 2");
					Assert.Equal(1002u, StaticManager.roomUserId);
				}
				BackHome(run);
				run.Player.Server.Store.users.RemoveAll(u => u.user_id != 1001);
				var nobody = new[] { Tuple.Create(2, "訪問できるお部屋がありません。"), Tuple.Create(3, "訪問できる友だちがいません"), Tuple.Create(4, "該当するユーザーがいません") };
				foreach (var entry in nobody)
				{
					run.Do("tap " + Footer + "/MainButton0", "tap " + Footer + "/SubMenu0/SubButton" + entry.Item1, "wait 2");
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
				run.LogIn();
				string left = run.Screen(Left);
				Assert.Contains("_questBadge [UILabel] \"1\"", left);
				Assert.Contains("_panelQuestLabel [UILabel] \"お部屋に家具を置こう\"", left);
				Assert.DoesNotContain("PastEvent", left);
				Assert.Contains("RunningEventCountButton(Clone)", run.Screen(RightTop));
				run.Player.Server.Store.menu_state.badge_state.talk_unread_count = 3;
				run.Do("call " + Home + "/Menu(Clone) UpdateBatch", "wait 1");
				Assert.Contains("Badge [UILabel] \"3\"", run.Screen(Footer + "/MainButton1"));
				// The event banner is made when its picture has loaded: its badge comes with the next state.
				Assert.Contains("_badgeLabel [UILabel] \"2\"", run.Screen(Special + "/SpecialMenuButton_3_RunningEvent"));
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
				Assert.Equal("000001", StaticManager.eventDigId);
			}
		}

		[Fact]
		public void TopRightGoesToOptionAndNoticeWhoseBadgeShowsUnread()
		{
			using (var run = new GameRun())
			{
				run.LogIn();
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
				Assert.Equal(0, run.Count("WalkingEvent_Popup(Clone)"));
			}
		}

		[Fact]
		public void UserRecordFailingShowsTheErrorAndGoesToTitle()
		{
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
				StepCountRequest.Create(ok => ready = ok);
				run.Do("wait 1");
				Assert.True(ready);
				var request = StepCountRequest.SharedInstance;
				Assert.True(request.IsEvent);
				Assert.Equal(1000, request.NextRewardStepCnt);
				List<WalkRewardItemData> items = null;
				Data.CoinGainData coins = null;
				request.RequestUpdateStepCount((list, gain) => { items = list; coins = gain; });
				run.Do("wait 1");
				Assert.Equal(50u, coins.gain_count);
				Assert.Equal("コイン", Assert.Single(items).Name);
				Assert.Equal(2500 + 50 + 300, run.Player.Server.Store.WalletOf(1001).coin_count);
				request.RequestUpdateStepCount((list, gain) => { items = list; coins = gain; });
				run.Do("wait 1");
				Assert.Null(items);
				Assert.Equal(0u, coins.gain_count);
				request.UpdateStatus(ok => ready = ok);
				run.Do("wait 1");
				Assert.Equal(5200, request.LatestStepCount);
				Assert.Equal(6000, request.NextRewardStepCnt);
			}
		}

		[Fact]
		public void PedometerOffWhenThePhoneHasNoStepSensorUntilItComesBack()
		{
			using (var run = new GameRun())
			{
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
