/*
 * Drives the Option scene's settings views through a scripted GameRun and checks what each one
 * changes. Each test logs in and reaches a view in one of two ways: Open taps Home's settings
 * button, or the test loads the scene with "scene Option". It then taps or calls widgets by their
 * hierarchy paths and checks live components, PlayerPrefs, the fake server's store for user 1001,
 * or the rendered screen dump. Some tests seed the store before LogIn so that the views load that
 * data. Every path starts from R, so renaming a prefab or object breaks these tests.
 */
using System.Linq;
using Common;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The Option scene's settings screens, opened from its menu.
	/// </summary>
	public class OptionTests
	{
		/// <summary>
		/// Root of every view path: each view is a "(Clone)" child of it, and MenuWidget holds one
		/// button per view, named after the view plus "Button".
		/// </summary>
		const string R = "OptionMenuHelper/";

		/// <summary>
		/// Logs in, taps Home's settings button, then taps the menu button for the view (for
		/// example "Sound" becomes "MenuWidget/SoundButton"). The two-second waits let the scene
		/// and the view load. The caller owns the returned run and disposes it with using.
		/// </summary>
		static GameRun Open(string view)
		{
			var run = new GameRun();
			run.LogIn();
			run.Do("tap Screen_Home(Clone)/Menu(Clone)/containerCT/RightTopMenu(Clone)/_settingsButton", "wait 2", "tap " + R + "MenuWidget/" + view + "Button", "wait 2");
			return run;
		}

		[Fact]
		public void SoundChangesLiveSaveKeepsBackReverts()
		{
			using (var run = Open("Sound"))
			{
				const string V = R + "View_Option_Sound(Clone)/";
				// The live BGM source and the save button's sound component are what the volume
				// asserts read, so the test can see a change before it is saved.
				AudioSource bgm = BgmManager.Instance.GetComponent<AudioSource>();
				UIPlaySound se = GameObject.Find(V + "SaveButton").GetComponent<UIPlaySound>();
				// A touch offset comes before each slider button tap, and Save then stores both
				// values. The asserts below pin the volumes these offsets give: 0.75 for BGM and
				// 0.2 for SE.
				run.Do("touch 25 0", "tap " + V + "Button_BGM", "touch -30 0", "tap " + V + "Button_SE", "tap " + V + "SaveButton", "wait 1");
				Assert.Equal(0.75f, bgm.volume);
				// SE is compared to 3 decimal places because the stored float need not be exactly
				// 0.2.
				Assert.Equal(0.2f, se.volume, 3);
				Assert.Equal(0.75f, PlayerPrefs.GetFloat("BGMVolume"));
				Assert.Equal(0.2f, PlayerPrefs.GetFloat("SEVolume"), 3);
				// Closes the save confirmation, then drags both controls to zero without saving.
				// The live volumes drop to 0 at once.
				run.Do("call Popup(Clone) UIButton_OnClickOk", "touch -50 0", "tap " + V + "Button_BGM", "tap " + V + "Button_SE");
				Assert.Equal(0f, bgm.volume);
				Assert.Equal(0f, se.volume);
				// Back without Save restores the last saved 0.75 and 0.2, so changes made on this
				// screen are only a preview until Save.
				run.Do("tap " + V + "BackButton", "wait 1");
				Assert.Equal(0.75f, bgm.volume);
				Assert.Equal(0.2f, se.volume, 3);
				// Exit from the menu returns to Home. The three-second wait covers the scene load.
				run.Do("tap " + R + "MenuWidget/ExitButton", "wait 3");
				Assert.Equal("Home", run.Scene);
			}
		}

		[Fact]
		public void PushAndRandomVisitSwitchesLoadAndSave()
		{
			using (var run = Open("Push"))
			{
				const string V = R + "View_Option_Push(Clone)/PushWidget/";
				// Turns the note-agree and all-talk pushes off and garden watering on. Each toggle
				// writes its own key; the note comment flag is left at 1.
				run.Do("tap " + V + "MyNoteAgree/OffToggle", "tap " + V + "AllTalk/OffToggle", "tap " + V + "Water/OnToggle", "wait 1");
				// Captured once and read again after the random visit taps, so the later asserts
				// see new values only if the store updates this same dictionary in place.
				var flags = run.Player.Server.Store.OptionsOf(1001).flags;
				Assert.Equal(0, flags["note.pn_note_agree_flag"]);
				Assert.Equal(1, flags["note.pn_note_comment_flag"]);
				Assert.Equal(0, flags["talk.pn_talk_comment_flag"]);
				Assert.Equal(1, flags["pn_garden_water_flag"]);
				Assert.Equal(1, flags["allow_random_visit_flag"]);   // never set: the push screen keeps random visits allowed
				// Leaving and reopening the view makes it load again, so the toggle states in the
				// dump reflect what was saved.
				run.Do("tap " + R + "View_Option_Push(Clone)/BackButton", "wait 1", "tap " + R + "MenuWidget/PushButton", "wait 2");
				// Carriage returns are removed so the newline plus four-space indent matches a
				// child line under its parent in the dump.
				Assert.Contains("MyNoteAgree\n    OnToggle [UIToggle] (off)", run.Screen(V.TrimEnd('/')).Replace("\r", ""));
				Assert.Contains("Water\n    OnToggle [UIToggle] (on)", run.Screen(V.TrimEnd('/')).Replace("\r", ""));
				Assert.Contains("AllTalk\n    OnToggle [UIToggle] (off)", run.Screen(V.TrimEnd('/')).Replace("\r", ""));

				// The random visit view sends the whole option set, so its taps must not disturb
				// the push flags set above.
				run.Do("tap " + R + "View_Option_Push(Clone)/BackButton", "wait 1", "tap " + R + "MenuWidget/RandomVisitButton", "wait 2");
				const string W = R + "View_Option_RandomVisit(Clone)/RandomWidget/";
				run.Do("tap " + W + "Permit/OnToggle", "tap " + W + "Same/OnToggle", "wait 1");
				Assert.Equal(1, flags["allow_random_visit_flag"]);
				Assert.Equal(1, flags["prefer_close_start_flag"]);
				Assert.Equal(1, flags["pn_garden_water_flag"]);   // the other options are sent as they were
			}
		}

		[Fact]
		public void RandomVisitRejectedUpdateIsShownAndUndone()
		{
			// The failure mode makes the server fail the user_option_update/execute call.
			using (var run = new GameRun("fail:user_option_update/execute"))
			{
				run.LogIn();
				run.Do("scene Option", "wait 2", "tap " + R + "MenuWidget/RandomVisitButton", "wait 2");
				const string W = R + "View_Option_RandomVisit(Clone)/RandomWidget";
				run.Do("tap " + W + "/Same/OnToggle", "wait 1");
				// The error popup is shown.
				Assert.Contains("エラーが発生しました。", run.Screen("Popup(Clone)"));
				// The tapped toggle is back to off, so a rejected update is undone on screen.
				Assert.Contains("Same\n    OnToggle [UIToggle] (off)", run.Screen(W).Replace("\r", ""));
			}
		}

		[Fact]
		public void PassbookGemTabBeforeHistoryArrives()
		{
			using (var run = new GameRun())
			{
				run.LogIn();
				const string V = R + "View_Option_PassbookGem(Clone)";
				// Use is tapped with no wait after opening the view, so the tab switches before
				// the history response arrives.
				run.Do("scene Option", "wait 2", "tap " + R + "MenuWidget/PassbookGemButton", "tap " + V + "/Tab/Use", "wait 2");
				// Tapping the tab that early must not log a null reference.
				Assert.DoesNotContain("NullReferenceException", run.Output.ToString());
				// After the wait, the table still lists the 100-gem purchase entry.
				Assert.Contains("nameLabel [UILabel] \"ジェム100個\"", run.Screen(V + "/table"));
			}
		}

		[Fact]
		public void StepCounterOffOnAndDeviceCheck()
		{
			using (var run = Open("StepCount"))
			{
				const string V = R + "View_Option_StepCount(Clone)/";
				// Off asks for confirmation. The popup's fade-in end, OK and fade-out end are
				// called by hand in that order, because they are inspector-wired.
				run.Do("tap " + V + "OffButton", "wait 1", "call Popup(Clone) OnFinishedFade", "call Popup(Clone) UIButton_OnClickOk", "call Popup(Clone) OnFinishedFade", "wait 1");
				Assert.False(Valralix.StepCount.StepCountManager.SharedInstance.IsPermanentEnable);
				run.Do("tap " + V + "OnButton", "wait 1");
				Assert.True(Valralix.StepCount.StepCountManager.SharedInstance.IsPermanentEnable);
				// A device-side value of 0 marks the handset's pedometer as off, so turning the
				// counter back on has to be refused.
				PlayerPrefs.SetInt("ENABLE_STEP_COUNT_DEVICE", 0);
				run.Do("tap " + V + "OffButton", "wait 1", "call Popup(Clone) OnFinishedFade", "call Popup(Clone) UIButton_OnClickOk", "call Popup(Clone) OnFinishedFade", "wait 1", "tap " + V + "OnButton", "wait 1");
				// The refusal appears as a popup, and the permanent enable flag stays false.
				Assert.Contains("端末側の歩数計がOFFになっています。", run.Screen("Popup(Clone)"));
				Assert.False(Valralix.StepCount.StepCountManager.SharedInstance.IsPermanentEnable);
			}
		}

		[Fact]
		public void EmptyBlockListAndHelp()
		{
			using (var run = Open("BlockList"))
			{
				const string V = R + "View_Option_BlockList(Clone)/";
				// With no blocked users, the view shows its empty label.
				Assert.Contains("NoBlockLabel", run.Screen(V + "NoBlockLabel"));
				run.Do("tap " + V + "HelpButton");
				// Help opens its popup under PopupRootObject.
				Assert.Contains("BlockListHelp", run.Screen(R + "PopupRootObject"));
			}
		}
	
		[Fact]
		public void ReceivedHistoryListsTheLoginStampAndTheBannerOpensTheCard()
		{
			using (var run = new GameRun())
			{
				const string Bonus = "Screen_Home(Clone)/PopUpRoot/BonusPopup(Clone)/";
				run.LogIn();
				// After login the apology popup is on top and must be closed first. The stamp
				// button then claims the daily stamp, which gives the coin entry checked below.
				run.Do("tap " + Bonus + "apologyPopup/closeButton", "wait 1", "tap " + Bonus + "dailyPopup/stampButton", "wait 1");
				run.Do("scene Option", "wait 2", "tap " + R + "MenuWidget/HistoryButton", "wait 2");
				const string V = R + "View_Option_History(Clone)/";
				string list = run.Screen(V + "Grid").Replace("\r", "");
				// A name line directly followed by its count line, so the two belong to the same
				// row.
				Assert.Contains("nameLabel [UILabel] \"メンテナンス延長のおわび\"\n    countLabel [UILabel] \"×1\"", list);
				Assert.Contains("nameLabel [UILabel] \"コイン\"\n    countLabel [UILabel] \"×100\"", list);
				// The banner shows the countdown to the next stamp, and tapping it opens the daily
				// stamp popup inside the history view.
				Assert.Contains("次のスタンプまであと", run.Screen(V + "Bannar"));
				run.Do("tap " + V + "Bannar", "wait 2");
				Assert.Contains("textLabel [UILabel] \"まいにちスタンプ\"", run.Screen(V + "BonusPopup(Clone)/dailyPopup"));
			}
		}

		[Fact]
		public void PassbooksLoginInfoInquiryAndRules()
		{
			using (var run = new GameRun())
			{
				var store = run.Player.Server.Store;
				// The account is created 9 days before today, so the inclusive count from that day
				// through today is 10, as the AllDayCount assert expects.
				System.DateTime first = System.DateTime.Today.AddDays(-9);
				store.users.Find(u => u.user_id == 1001).profile.created = (uint)new System.DateTimeOffset(first).ToUnixTimeSeconds();
				// a purchase the shop recorded after its receipt was verified
				store.payments.Add(new GameServer.Payment { user_id = 1001, product_id = "gem_pack_120", price = 120, date = System.DateTimeOffset.Now.ToUnixTimeSeconds() });
				System.DateTime gift = System.DateTime.Now.AddDays(-40);
				// A ticket-book incoming gift dated 40 days back, placed in an earlier month and
				// reached through the date filter.
				store.passbook.Add(new GameServer.PassbookRecord { user_id = 1001, book = "ticket", list = "in", date = new System.DateTimeOffset(gift).ToUnixTimeSeconds(), name = "イベント報酬", amount = 2 });
				run.LogIn();
				run.Do("scene Option", "wait 2", "tap " + R + "MenuWidget/PassbookGemButton", "wait 2");
				const string V = R + "View_Option_PassbookGem(Clone)";
				string buy = run.Screen(V + "/table");
				Assert.Contains("nameLabel [UILabel] \"ジェム120個\"", buy);
				Assert.Contains("priceLabel [UILabel] \"¥120\"", buy);
				Assert.Contains("nameLabel [UILabel] \"ジェム100個\"", buy);
				GameServer.Wallet wallet = store.WalletOf(1001);
				// Total is paid plus free gems, and paid is shown separately. Both use "N0"
				// formatting, so they carry the same group separators as the labels.
				Assert.Contains("TotalGemLabel [UILabel] \"" + (wallet.paid_gem_count + wallet.free_gem_count).ToString("N0") + "\"\n  PaidGemLabel [UILabel] \"" + wallet.paid_gem_count.ToString("N0") + "\"", run.Screen(V).Replace("\r", ""));
				run.Do("tap " + V + "/Tab/Use");
				Assert.Contains("Label_Gem [UILabel] \"消費ジェム\"", run.Screen(V));
				Assert.Contains("NoHistoryPanel", run.Screen(V + "/NoHistoryPanel"));
				// the seeded gift of 40 days ago shows under its month
				int back = (System.DateTime.Now.Year - gift.Year) * 12 + System.DateTime.Now.Month - gift.Month;
				// The filter button at index back is the gift's month, counting the current month
				// as 0. The Date label assert below confirms the choice.
				run.Do("tap " + V + "/DateFilterButton", "wait 1", "tap " + R + "PopupRootObject/MenuPopup(Clone)/grid/MenuPopupButton" + back + "/button", "wait 1", "tap " + V + "/Tab/Gift");
				Assert.Contains("Label_Date [UILabel] \"" + gift.Year + "年 " + gift.Month + "月\"", run.Screen(V));
				Assert.Contains("nameLabel [UILabel] \"ログインボーナス\"", run.Screen(V + "/table"));

				// Back to the menu and on to the ticket passbook, which has the same tabs and date
				// filter.
				run.Do("tap " + V + "/BackButton", "tap " + R + "MenuWidget/PassbookTicketButton", "wait 2");
				const string T = R + "View_Option_PassbookTicket(Clone)";
				Assert.Contains("nameLabel [UILabel] \"ガチャチケット10枚セット\"", run.Screen(T + "/table"));
				run.Do("tap " + T + "/Tab/Use");
				Assert.Contains("NoHistoryPanel", run.Screen(T + "/NoHistoryPanel"));
				// The same month offset picks the gift's month in the ticket view, where the
				// seeded 2-ticket gift appears under Gift.
				run.Do("tap " + T + "/DateFilterButton", "wait 1", "tap " + R + "PopupRootObject/MenuPopup(Clone)/grid/MenuPopupButton" + back + "/button", "wait 1", "tap " + T + "/Tab/Gift");
				Assert.Contains("nameLabel [UILabel] \"イベント報酬\"", run.Screen(T + "/table"));

				run.Do("tap " + T + "/BackButton", "tap " + R + "MenuWidget/LoginInfoButton", "wait 2");
				string info = run.Screen(R + "View_Option_LoginInfo(Clone)");
				Assert.Contains("FirstDayLabel [UILabel] \"" + first.Year + "年" + first.Month + "月" + first.Day + "日\"", info);
				// Logged-in days is 1, because this run logs in only once.
				Assert.Contains("LoginDayCountLabel [UILabel] \"1日\"", info);
				Assert.Contains("AllDayCountLabel [UILabel] \"10日\"", info);
				Assert.Contains("LoginInfoAvatarSprite [UI2DSprite] sprite=", info);

				const string Q = R + "View_Option_Inquiry(Clone)/";
				// Each inquiry button opens a mail link with its own subject. The output is
				// unescaped so the subjects and body can be matched as plain text.
				run.Do("tap " + R + "View_Option_LoginInfo(Clone)/BackButton", "tap " + R + "MenuWidget/InquiryButton", "tap " + Q + "Opinion", "wait 1", "tap " + Q + "BugReport", "wait 1", "tap " + Q + "Inquiry", "wait 1");
				string mails = System.Uri.UnescapeDataString(run.Output.ToString());
				foreach (string subject in new[] { "ご要望について", "不具合報告", "お問い合わせ" })
					Assert.Contains("OpenURL: mailto:support@mail.example?subject=" + subject + "&body=", mails);
				// Split gives n+1 pieces for n matches, so Length - 1 == 3 means each of the three
				// mails carried the id, nickname, version and user agent block exactly once.
				Assert.Equal(3, mails.Split(new[] { "お客様ID：SEED1001\nニックネーム:みほん\nアプリバージョン:" + StaticManager.versionName + "\nUserAgent:" + StaticManager.userAgent }, System.StringSplitOptions.None).Length - 1);
				run.Do("tap " + Q + "BackButton", "tap " + R + "MenuWidget/RuleButton", "wait 1");
				// Rules opens the text view, and its own Exit returns to Home.
				Assert.Contains("のマナーガイド＞", run.Screen(R + "View_Option_Text(Clone)/TextWidget2"));
				run.Do("tap " + R + "View_Option_Text(Clone)/TextWidget2/ExitButton", "wait 3");
				Assert.Equal("Home", run.Scene);
			}
		}
	}
}
