/*
 * Drives the Note scene end to end through a scripted GameRun. Each test logs in, may seed the
 * server Store, sets ToNoteSceneParam.data and loads "Note", then replays taps, typing, calls and
 * waits. It checks both the dumped object tree from run.Screen and the Store records that the
 * requests changed. Step strings are flattened by Do, so a string containing '|' stands for
 * several steps; this lets Ok and similar sequences be shared. Several tests set
 * run.Player.Server.Mode to "fail:<request>" so the named request errors, and clear it again
 * before retrying.
 */
using System;
using System.Linq;
using Data;
using GameServer;
using Note;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The Note scene (Screen_Note flow), opened as its callers open it (ToNoteSceneParam, then "Note").
	/// </summary>
	public class NoteTests
	{
		/// <summary>
		/// Path prefixes for the panel's top view of the player's own notes and for the note detail
		/// view; tests append child names to build tap and Screen paths.
		/// </summary>
		const string Top = "Note_Panel_Object/View_Note_Top_Self(Clone)/", Detail = "Note_Panel_Object/View_Note_Detail(Clone)/";

		/// <summary>
		/// friendBirthday links users 1001 and 1002 as friends and gives 1002 today's month and day
		/// from GameTime, so the timeline gets a birthday card. setup runs after that and before
		/// the scene loads, so it can change any seeded record. serverMode goes to GameRun, where
		/// tests pass a "fail:" value.
		/// </summary>
		static GameRun Open(INoteParam param, bool friendBirthday = false, Action<Store> setup = null, string serverMode = "")
		{
			var run = new GameRun(serverMode);
			run.LogIn();
			Store store = run.Player.Server.Store;
			if (friendBirthday)
			{
				// 1001 is the id these tests use for the logged-in player, as the OptionsOf(1001)
				// checks show, and 1002 is the friend.
				store.friends.Add(new PairRecord { user_id = 1001, target_user_id = 1002 });
				UserData sakura = store.FindUser(1002).profile;
				sakura.birth_month = (uint)GameTime.SharedInstance.Now.Month;
				sakura.birth_day = (uint)GameTime.SharedInstance.Now.Day;
			}
			// Runs after the birthday seeding, so a setup can still change or remove what it
			// added.
			if (setup != null) setup(store);
			// Assigned before the load starts so the scene finds its parameter when it starts up.
			ToNoteSceneParam.data = param;
			// as the callers do: fade in, then load the scene
			Common.LoadingManager.Instance.FadeIn(() => Common.CLifeSceneManager.LoadScene("Note"));
			// Five seconds of game time let the fade and the scene's first requests finish before
			// any assertion reads the screen.
			run.Do("wait 5");
			return run;
		}

		/// <summary>
		/// Fade-in end, OK press and fade-out end on the global popup. For the popup that lives
		/// under the panel, tests use Ok.Replace("Popup(Clone)", PanelPopup), which rewrites all
		/// three steps.
		/// </summary>
		const string Ok = "call Popup(Clone) OnFinishedFade|call Popup(Clone) UIButton_OnClickOk|call Popup(Clone) OnFinishedFade";

		const string PanelPopup = "Note_Panel_Object/View_Note_Popup/Popup(Clone)";

		/// <summary>
		/// Splits every argument on '|' and runs the pieces in order. Example: Do(run, Ok, "wait
		/// 1") runs three popup calls and then one wait, four steps in total.
		/// </summary>
		static void Do(GameRun run, params string[] lines) { run.Do(lines.SelectMany(l => l.Split('|')).ToArray()); }

		/// <summary>
		/// Dump of the own top view's NoteTable; most list assertions search this text for labels
		/// or row names.
		/// </summary>
		static string Table(GameRun run) { return run.Screen(Top + "NoteTable"); }

		[Fact]
		public void OwnNoteTimelineWithBirthdayCardTabsAndFilters()
		{
			using (var run = Open(new NoteParamUser(0, NoteTabType.Timeline), true))
			{
				string table = Table(run);
				Assert.Contains("ListItem_Note_Birthday_New(Clone)", table);
				Assert.Contains("今日のお昼はオムライス。", table);          // a friend's note
				Assert.Contains("はじめまして！よろしくね。", table);
				// Opens the timeline filter popup and picks ShowSelf; the three-second wait lets
				// the list reload before Table is read again.
				Do(run, "tap " + Top + "TimelineSelectButton", "wait 1", "tap Note_Panel_Object/View_Note_Popup/View_Note_Popup_Timeline(Clone)/ShowSelf", "wait 3");
				table = Table(run);
				Assert.DoesNotContain("今日のお昼はオムライス。", table);
				Assert.Contains("はじめまして！よろしくね。", table);
				Do(run, "tap " + Top + "GreetingTab", "wait 3");
				Assert.Contains("遊びに来たよ！", Table(run));
				Do(run, "tap " + Top + "NoticeTab", "wait 3");
				// Notices are in NoteNoticeGrid, not NoteTable, so they are read from that grid.
				string notices = run.Screen(Top + "NoteNoticeGrid");
				Assert.Contains("伝言板に投稿しました。", notices);
				Assert.Contains("共感しました。", notices);
				Assert.Contains("コメントしました。", notices);
			}
		}

		[Fact]
		public void PostNoteShowsInTimelineAndEmptyTextIsRefused()
		{
			const string Input = "Note_Panel_Object/View_Note_Input(Clone)/";
			using (var run = Open(new NoteParamUser(0, NoteTabType.Timeline)))
			{
				Do(run, "tap " + Top + "NotePosting/InputButton", "wait 2", "tap " + Input + "NoteCheckButton", "wait 1");
				Assert.Contains("文字を入力してください。", run.Screen("Popup(Clone)"));
				// One sentence plus six repeats of another, long enough that the row's description
				// must be cut.
				Do(run, Ok, "wait 1", "type " + Input + "NoteInputFrame 新しいノートです。" + string.Concat(Enumerable.Repeat("今日はいい天気でした。", 6)),
					"tap " + Input + "NoteCommentOff", "tap " + Input + "NoteCheckButton", "wait 1");
				Assert.Contains("新しいノートです", run.Screen(Input + "NormalPreview"));
				Do(run, "tap " + Input + "NormalPostButton", "wait 2");
				Assert.Contains("投稿しました。", run.Screen("Popup(Clone)"));
				Do(run, Ok, "wait 3");
				Assert.Contains("新しいノートです", Table(run));
				NoteRecord note = run.Player.Server.Store.notes.Last();
				// comment_flag 0 comes from the NoteCommentOff tap before the check.
				Assert.Equal(new[] { 1, 0 }, new[] { note.note_type, note.comment_flag });
				// five lines: cut at three with "read more", which opens it all; the detail shows it all
				Transform posted = Engine.RootObjects().First(g => g.name == "Note_Panel_Object").transform.Find("View_Note_Top_Self(Clone)/NoteTable/ListItem_Note_Normal_Self(Clone)");
				UILabel description = posted.Find("DescriptionLabel").GetComponent<UILabel>();
				// Collapsed state: the ReadAll label offers "read more" and the description is 100
				// high. After the tap it switches to "close" at 170.
				Assert.Equal(new object[] { "[u]…続きを読む", 100 }, new object[] { posted.Find("ReadAll").GetComponent<UILabel>().text, description.height });
				Do(run, "tap " + Top + "NoteTable/ListItem_Note_Normal_Self(Clone)/ReadAll", "wait 1");
				Assert.Equal(new object[] { "[u]閉じる", 170 }, new object[] { posted.Find("ReadAll").GetComponent<UILabel>().text, description.height });
				// The comment icon opens the detail view, where the full text must appear without
				// any read-more link.
				Do(run, "tap " + Top + "NoteTable/ListItem_Note_Normal_Self(Clone)/CommentIcon", "wait 2");
				string detail = run.Screen(Detail + "DetailTable");
				Assert.Contains("今日はいい天気でした。", detail);
				Assert.DoesNotContain("続きを読む", detail);
			}
		}

		[Fact]
		public void BirthdayMessageCommentsOnTheFriendsBirthdayNote()
		{
			using (var run = Open(new NoteParamUser(0, NoteTabType.Timeline), true))
			{
				Do(run, "tap " + Top + "NoteTable/ListItem_Note_Birthday_New(Clone)/SendButton", "wait 3");
				Assert.Contains("投稿しました。", run.Screen("Popup(Clone)"));
				Do(run, Ok, "wait 3");
				NoteRecord birthday = run.Player.Server.Store.notes.Single(n => n.note_type == Server.NOTE_BIRTHDAY);
				Assert.Equal("お誕生日おめでとうございます！これからも仲良くしてね☆", birthday.comments.Single().comment);
				Assert.DoesNotContain("ListItem_Note_Birthday_New(Clone)", Table(run));
			}
		}

		[Fact]
		public void AgreeAndUnagreeInTimelineAndDetail()
		{
			const string Sakura = Top + "NoteTable/ListItem_Note_Normal_Other(Clone)/";
			using (var run = Open(new NoteParamUser(0, NoteTabType.Timeline), true))
			{
				Do(run, "tap " + Sakura + "AgreeIcon", "wait 2");
				Assert.Contains("共感(1)", run.Screen(Sakura + "AgreeLabel"));
				Do(run, "tap " + Sakura + "AgreeIcon", "wait 2");
				Assert.Contains("共感(0)", run.Screen(Sakura + "AgreeLabel"));
				Do(run, "tap " + Sakura + "AgreeIcon", "wait 2", "tap " + Sakura + "CommentIcon", "wait 2");
				Assert.Contains("1人が共感しています", run.Screen(Detail + "DetailTable"));
				// The same note is reached through the detail table's row here, so this tap
				// exercises the detail's own agree icon.
				Do(run, "tap " + Detail + "DetailTable/ListItem_Note_Normal_Other(Clone)/AgreeIcon", "wait 2");
				Assert.Contains("共感(0)", run.Screen(Detail + "DetailTable"));
				Assert.Contains("共感(0)", run.Screen(Sakura + "AgreeLabel"));
				Assert.Empty(run.Player.Server.Store.notes.Single(n => n.note_id == 2).agrees);
			}
		}

		[Fact]
		public void DetailCommentReplyEditAndDelete()
		{
			const string Input = "Note_Panel_Object/View_Note_Input(Clone)/", Mine = Detail + "DetailTable/ListItem_Note_Comment_Self(Clone)/";
			const string Menu = "Note_Panel_Object/View_Note_Popup/View_Note_Popup_CommentEdit(Clone)/";
			using (var run = Open(new NoteParamUser(0, NoteTabType.Timeline)))
			{
				Do(run, "tap " + Top + "NoteTable/ListItem_Note_Normal_Self(Clone)/CommentIcon", "wait 2");
				Assert.Contains("よろしくね！", run.Screen(Detail + "DetailTable"));
				Do(run, "type " + Detail + "InputFrame ありがとう", "tap " + Detail + "SendButton", "wait 2");
				Assert.Contains("コメントを投稿しました。", run.Screen("Popup(Clone)"));
				Do(run, Ok, "wait 2", "tap " + Detail + "DetailTable/ListItem_Note_Comment_Other(Clone)/ReplyButton", "wait 2");
				Assert.Contains("to:さくらさん", run.Screen(Input + "CommentInputFrame"));
				Do(run, "type " + Input + "CommentInputFrame to:さくらさん 返信です", "tap " + Input + "CommentCheckButton", "wait 1", "tap " + Input + "CommentPostButton", "wait 2", Ok, "wait 2");
				Assert.Contains("3件のコメントがあります", run.Screen(Detail + "DetailTable"));
				NoteRecord note = run.Player.Server.Store.notes.Single(n => n.note_id == 1);
				// The reply is stored with parent_comment_id 1, tying it to the comment it
				// answered.
				Assert.Equal(1, note.comments.Last().parent_comment_id);
				Do(run, "tap " + Mine + "CommentMenuButton", "wait 1", "tap " + Menu + "EditButton", "wait 2",
					"type " + Input + "CommentInputFrame 直しました", "tap " + Input + "CommentCheckButton", "wait 1", "tap " + Input + "CommentPostButton", "wait 2", Ok, "wait 2");
				Assert.Contains("直しました", run.Screen(Mine + "CommentLabel"));
				Do(run, "tap " + Mine + "CommentMenuButton", "wait 1", "tap " + Menu + "DeleteButton", "wait 1", Ok, "wait 2");
				Assert.Contains("削除しました。", run.Screen("Popup(Clone)"));
				Assert.Equal(new[] { "よろしくね！", "to:さくらさん 返信です" }, note.comments.Select(c => c.comment));
			}
		}

		[Fact]
		public void OtherUsersNoteAndWritingOnTheirGreetingBoard()
		{
			const string Other = "Note_Panel_Object/View_Note_Top_Other(Clone)/", Input = "Note_Panel_Object/View_Note_Input(Clone)/";
			using (var run = Open(new NoteParamUser(1002, NoteTabType.Timeline)))
			{
				Assert.Contains("今日のお昼はオムライス。", run.Screen(Other + "NoteTable"));
				Assert.DoesNotContain("はじめまして", run.Screen(Other + "NoteTable"));
				Do(run, "tap " + Other + "UserGreetingTab", "wait 3");
				Assert.Contains("さくらさん", run.Screen(Other + "GreetingPosting"));
				Do(run, "tap " + Other + "GreetingPosting/InputButton", "wait 2",
					"type " + Input + "GreetingInputFrame こんにちは", "tap " + Input + "GreetingCheckButton", "wait 1", "tap " + Input + "GreetingPostButton", "wait 2", Ok, "wait 3");
				Assert.Contains("さくらさんへ", run.Screen(Other + "NoteTable/ListItem_Note_Greeting_Self(Clone)/CounterPartNameLabel"));
				run.Player.Server.Store.OptionsOf(1002).flags["note.allow_note_post_flag"] = 0;
				Do(run, "tap " + Other + "GreetingPosting/InputButton", "wait 2",
					"type " + Input + "GreetingInputFrame もう一度", "tap " + Input + "GreetingCheckButton", "wait 1", "tap " + Input + "GreetingPostButton", "wait 2");
				Assert.Contains("この伝言板には投稿できません。", run.Screen(PanelPopup));
			}
		}

		[Fact]
		public void EditAndDeleteOwnNote()
		{
			const string Input = "Note_Panel_Object/View_Note_Input(Clone)/", Mine = Top + "NoteTable/ListItem_Note_Normal_Self(Clone)/";
			using (var run = Open(new NoteParamUser(0, NoteTabType.Timeline)))
			{
				Do(run, "tap " + Mine + "EditIcon", "wait 2", "type " + Input + "NoteInputFrame 書き直しました", "tap " + Input + "NoteCheckButton", "wait 1", "tap " + Input + "NormalPostButton", "wait 2", Ok, "wait 3");
				Assert.Contains("書き直しました", run.Screen(Mine + "DescriptionLabel"));
				Do(run, "tap " + Mine + "EditIcon", "wait 2", "tap " + Input + "NoteDeleteButton", "wait 1", Ok, "wait 2", Ok, "wait 3");
				Assert.DoesNotContain(run.Player.Server.Store.notes, n => n.note_id == 1);
				Assert.Contains("まだ投稿はありません", run.Screen(Top + "TopNoPostYet"));
			}
		}

		[Fact]
		public void SettingsPermissionsAndBulkVisibility()
		{
			const string Option = "Note_Panel_Object/View_Note_Option(Clone)/";
			using (var run = Open(new NoteParamUser(0, NoteTabType.Timeline)))
			{
				Do(run, "tap " + Top + "NoteOptionButton", "wait 2", "tap " + Option + "ToPermitButton", "tap " + Option + "GreetingOffButton", "wait 1", "tap " + Option + "CommentOffButton", "wait 1");
				var flags = run.Player.Server.Store.OptionsOf(1001).flags;
				Assert.Equal(new[] { 0, 0 }, new[] { flags["note.allow_note_post_flag"], flags["note.allow_comment_post_flag"] });
				Do(run, "tap " + Option + "BackButton", "tap " + Option + "ToAccessTypeButton", "tap " + Option + "AccessTypeButton3", "wait 1");
				Assert.Contains("非公開", run.Screen(PanelPopup));
				Do(run, Ok.Replace("Popup(Clone)", PanelPopup), "wait 2");
				// The Screen dump writes a label's newline as backslash-n, hence the escaped "\\n"
				// in the expected text.
				Assert.Contains("非公開\\nに変更しました。", run.Screen(PanelPopup));
				Assert.Equal(4, run.Player.Server.Store.notes.Single(n => n.note_id == 1).access_type);
			}
		}

		[Fact]
		public void NotificationOpensTheNoteDetail()
		{
			using (var run = Open(new NoteParamUser(0, NoteTabType.Timeline)))
			{
				Do(run, "tap " + Top + "NoticeTab", "wait 3", "tap " + Top + "NoteNoticeGrid/ListItem_Note_Notice(Clone)/VisitButton", "wait 3");
				string detail = run.Screen(Detail);
				Assert.Contains("ListItem_Note_Greeting_Other(Clone)", detail);
				Assert.Contains("遊びに来たよ！", detail);
			}
		}

		[Fact]
		public void AgreeListOpensProfileAndVisitsRoom()
		{
			const string Agree = "Note_Panel_Object/View_Note_Agree(Clone)/AgreeGrid/ListItem_Note_Agree(Clone)/";
			using (var run = Open(new NoteParamUser(0, NoteTabType.Timeline)))
			{
				Do(run, "tap " + Top + "NoteTable/ListItem_Note_Normal_Self(Clone)/CommentIcon", "wait 2", "tap " + Detail + "DetailTable/Bar_Detail_Agree(Clone)/AgreeLabel", "wait 2");
				Assert.Contains("さくら", run.Screen(Agree + "NameLabel"));
				Do(run, "tap " + Agree + "AvatarButton", "wait 2");
				Assert.Contains("\"さくら\"", run.Screen("Note_Panel_Object/View_Note_Popup/ProfileAvatar(Clone)"));
				Do(run, "tap " + Agree + "VisitButton", "wait 3");
				Assert.Equal(new object[] { "Room", 1002u }, new object[] { run.Scene, Common.StaticManager.roomUserId });
			}
		}

		[Fact]
		public void NpcCommentAvatarGoesToItsIsland()
		{
			// Adds user 1 with npc_flag 1 and puts its comment first in note 1's comments, so the
			// first "Other" comment row in the detail view is the NPC's.
			Action<Store> npcComment = store =>
			{
				store.users.Add(new User { user_id = 1, name = "ミケオ", profile = new UserData { npc_flag = 1 } });
				store.notes.Single(n => n.note_id == 1).comments.Insert(0, new NoteCommentRecord { comment_id = 50, user_id = 1, comment = "にゃ", created = 1767228000 });
			};
			using (var run = Open(new NoteParamUser(0, NoteTabType.Timeline), false, npcComment))
			{
				Do(run, "tap " + Top + "NoteTable/ListItem_Note_Normal_Self(Clone)/CommentIcon", "wait 2", "tap " + Detail + "DetailTable/ListItem_Note_Comment_Other(Clone)/CommentAvatarButton", "wait 1");
				Assert.Contains("ミケオの島に行きますか？", run.Screen("Popup(Clone)"));
				Do(run, Ok, "wait 3");
				// Confirming the island question leaves Note for the Garden scene.
				Assert.Equal("Garden", run.Scene);
			}
		}

		[Fact]
		public void ReportAnotherUsersNote()
		{
			using (var run = Open(new NoteParamUser(1002, NoteTabType.Timeline)))
			{
				Do(run, "tap Note_Panel_Object/View_Note_Top_Other(Clone)/NoteTable/ListItem_Note_Normal_Other(Clone)/MenuIcon", "wait 1",
					"tap Note_Panel_Object/View_Note_Popup/View_Note_Popup_Report(Clone)/ReportButton", "wait 2",
					"call Report(Clone) UIButton_OnClickReason", "wait 2", "tap Report(Clone)/reasonGrid/Reason1", "wait 2", "call Report(Clone) UIButton_OnClickOk", "wait 2");
				ReportRecord report = run.Player.Server.Store.reports.Single();
				Assert.Equal(new uint[] { 1002, 2, 1, 2 }, new[] { report.target_user_id, report.target_type, report.primary_id, report.secondary_id });
			}
		}

		[Fact]
		public void PostFromOmikujiCarriesThatDaysDrawThenShareItAsAnImage()
		{
			const string Input = "Note_Panel_Object/View_Note_Input(Clone)/", Posted = Top + "NoteTable/ListItem_Note_Normal_Self(Clone)/";
			// One string with '|' separators, so Do turns it into four steps.
			const string Post = "tap " + Input + "ImageCheckButton|wait 1|tap " + Input + "NormalPostButton|wait 2";
			// one result left (末吉, 4), so a note that does not take the draw shows another
			using (var run = Open(new NoteParamOmikuji(new OmikujiData { result_id = 1, date_id = "20261218" }), false, store => store.omikuji_results.RemoveAll(r => r.result_id != 4)))
			{
				Assert.Contains("占い", run.Screen(Input + "ImageCategoryLabel"));
				Do(run, "type " + Input + "ImageInputFrame 大吉でした", Post);
				Assert.Contains("この日のおみくじはありません。", run.Screen(PanelPopup));
				// Loading the Garden first makes it the scene Omikuji was opened from; the exit
				// checked at the end depends on that.
				Do(run, "call Common.CLifeSceneManager LoadScene Garden", "call Common.CLifeSceneManager LoadScene Omikuji", "wait 3", "call Screen_Omikuji OnClickOmikuji", "wait 5", "tap Screen_Omikuji/NoteButton", "wait 5");
				Assert.Contains("omikuji_result_4", run.Screen(Input + "Input_Omikuji_Result"));
				Do(run, "type " + Input + "ImageInputFrame 末吉でした", Post, Ok, "wait 3");
				Assert.Contains("omikuji_result_4", run.Screen(Posted + "View_Omikuji_Result"));
				NoteRecord note = run.Player.Server.Store.notes.Single(n => n.omikuji_date_id != null);
				Assert.Equal(new object[] { DateTime.Today.ToString("yyyyMMdd"), 4 }, new object[] { note.omikuji_date_id, note.omikuji_result_id });
				Do(run, "tap " + Posted + "SNS", "wait 3");
				Assert.Contains("画像をSNSへ投稿しますか？", run.Screen("Popup(Clone)"));
				Do(run, "wait 25", Ok, "wait 2");   // the screenshot stays while the question is open
				Assert.True(System.IO.File.Exists(SocialConnector.SocialConnector.LastImagePath));
				// After more time passes with the question answered, the exported file must be
				// deleted.
				Do(run, "wait 20");
				Assert.False(System.IO.File.Exists(SocialConnector.SocialConnector.LastImagePath));
				Do(run, "tap " + Top + "TopExitButton", "wait 3");
				Assert.Equal("Garden", run.Scene);     // the Omikuji was opened from the Garden
			}
		}

		[Fact]
		public void DraggingPagesInTheNextTenAndPullingReloads()
		{
			Action<Store> elevenMore = store => { for (int i = 0; i < 11; i++) store.notes.Add(new NoteRecord { note_id = 200 + i, note_type = 1, user_id = 1001, access_type = 2, note_description = "ページ" + i, created = 1767400000u + (uint)i }); };
			using (var run = Open(new NoteParamUser(0, NoteTabType.Timeline), false, elevenMore))
			{
				Transform top = Engine.RootObjects().First(g => g.name == "Note_Panel_Object").transform.Find("View_Note_Top_Self(Clone)");
				// Counts own rows in the dump; splitting on the row name yields one more piece
				// than there are matches, hence the minus one.
				Func<int> shown = () => Table(run).Split(new[] { "ListItem_Note_Normal_Self(Clone)" }, StringSplitOptions.None).Length - 1;
				Assert.Equal(10, shown());
				top.Find("ReloadAnchor").position = new Vector3(0, 10, 0);     // dragged up to the bottom: the next page
				// Found with includeInactive true at any depth, since Find only looks at direct
				// paths.
				top.GetComponentsInChildren<Transform>(true).First(t => t.name == "RequestAnchor").position = Vector3.zero;
				// The drag end is raised by hand because no real drag happens; the anchor
				// positions decide between paging and reloading.
				top.Find("TopScrollView").GetComponent<UIScrollView>().onDragFinished();
				Do(run, "wait 3");
				Assert.Equal(12, shown());
				run.Player.Server.Store.notes.RemoveAll(n => n.note_id >= 200);
				top.Find("ReloadAnchor").position = Vector3.zero;              // pulled down past the top: reload
				top.Find("TopScrollView").GetComponent<UIScrollView>().onDragFinished();
				Do(run, "wait 3");
				Assert.Equal(1, shown());
			}
		}

		[Fact]
		public void PostRoomScreenshotUploadsItsImage()
		{
			const string Input = "Note_Panel_Object/View_Note_Input(Clone)/";
			var shot = new Texture2D(1136, 1136);
			Common.StaticManager.roomNoteScreenShot = shot;     // as the Room scene sets both before loading Note
			using (var run = Open(new NoteParamRoom(shot)))
			{
				Assert.Contains("お部屋", run.Screen(Input + "ImageCategoryLabel"));
				Do(run, "type " + Input + "ImageInputFrame お部屋です", "tap " + Input + "ImageCheckButton", "wait 1", "tap " + Input + "NormalPostButton", "wait 3", Ok, "wait 3");
				NoteRecord note = run.Player.Server.Store.notes.Last();
				Assert.Equal(new object[] { "お部屋です", 3 }, new object[] { note.note_description, note.category_id });
				Assert.EndsWith("note/" + note.note_id + ".png", note.attached_image_url);
				Assert.Contains("ImageSprite [UI2DSprite]", run.Screen(Top + "NoteTable/ListItem_Note_Normal_Self(Clone)"));
				Assert.Null(Common.StaticManager.roomNoteScreenShot);
			}
		}

		[Fact]
		public void PostStepCountShowsThatDaysSteps()
		{
			Action<Store> walked = store => store.step_days.Add(new StepDay { user_id = 1001, date_id = "20261217", step_count = 8000, coin_count = 80 });
			using (var run = Open(new NoteParamStepCount(new Valralix.StepCount.DateAndStepCount { date = new DateTime(2026, 12, 17), step = 8000, coin = 80 }), false, walked))
			{
				const string Input = "Note_Panel_Object/View_Note_Input(Clone)/";
				Assert.Contains("8,000 歩", run.Screen(Input + "Input_StepCount"));
				Do(run, "type " + Input + "ImageInputFrame 歩きました", "tap " + Input + "ImageCheckButton", "wait 1", "tap " + Input + "NormalPostButton", "wait 3", Ok, "wait 3");
				Assert.Equal("20261217", run.Player.Server.Store.notes.Last().pedometer_date_id);
				Assert.Contains("8,000 歩", run.Screen(Top + "NoteTable/ListItem_Note_Normal_Self(Clone)/View_StepCount_Note"));
			}
		}

		[Fact]
		public void PostClosetOutfitAfterTheTutorialUploadsItsThumbnail()
		{
			const string Input = "Note_Panel_Object/View_Note_Input(Clone)/";
			using (var run = Open(new NoteParamCloset(true, 1)))
			{
				Assert.Contains("コーデ", run.Screen(Input + "ImageCategoryLabel"));
				// the thumbnail is made when the fade-out ends, after the first-time tutorial is closed
				Do(run, "call LoadingManager CloseTutorial", "wait 3", "type " + Input + "ImageInputFrame コーデです", "tap " + Input + "ImageCheckButton", "wait 1", "tap " + Input + "NormalPostButton", "wait 3", Ok, "wait 3");
				NoteRecord note = run.Player.Server.Store.notes.Last();
				Assert.Equal(new object[] { "コーデです", 2 }, new object[] { note.note_description, note.category_id });
				Assert.EndsWith("note/" + note.note_id + ".png", note.attached_image_url);
			}
		}

		[Fact]
		public void FailedCategoryListStillFadesTheScreenIn()
		{
			using (var run = Open(new NoteParamUser(0, NoteTabType.Timeline), false, null, "fail:note/get_category_list"))
			{
				Assert.Contains("エラーが発生しました。", run.Screen(PanelPopup));
				Do(run, Ok.Replace("Popup(Clone)", PanelPopup), "wait 2");
				Assert.DoesNotContain("LoadingPanel", run.Screen("LoadingManager"));
			}
		}

		[Fact]
		public void FailedAgreeCanBeTriedAgain()
		{
			const string Sakura = Top + "NoteTable/ListItem_Note_Normal_Other(Clone)/", InDetail = Detail + "DetailTable/ListItem_Note_Normal_Other(Clone)/";
			using (var run = Open(new NoteParamUser(0, NoteTabType.Timeline), true))
			{
				run.Player.Server.Mode = "fail:note_agree_add/execute";
				Do(run, "tap " + Sakura + "AgreeIcon", "wait 2", Ok.Replace("Popup(Clone)", PanelPopup));
				run.Player.Server.Mode = "";
				Do(run, "tap " + Sakura + "AgreeIcon", "wait 2");
				Assert.Contains("共感(1)", run.Screen(Sakura + "AgreeLabel"));
				run.Player.Server.Mode = "fail:note_agree_cancel/execute";
				Do(run, "tap " + Sakura + "CommentIcon", "wait 2", "tap " + InDetail + "AgreeIcon", "wait 2", Ok.Replace("Popup(Clone)", PanelPopup));
				run.Player.Server.Mode = "";
				Do(run, "tap " + InDetail + "AgreeIcon", "wait 2");
				Assert.Contains("共感(0)", run.Screen(InDetail + "AgreeLabel"));
			}
		}
	}
}
