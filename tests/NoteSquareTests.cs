/*
 * Checks the note square scene, always entered the way a player enters it: log in, then tap Home's
 * footer note button and one of its sub buttons. Open builds the run, can change the server Store
 * after login, and can make one server call fail. Do splits each command on '|', which lets a
 * popup close sequence such as Ok travel as one argument. The tests cover the top page, category
 * paging and search, note detail with agrees, visits and profiles, posting to events, comment
 * actions and reports, backing out through the panels, and error handling. Results are read from
 * screen dumps, the Store's notes and reports, and the control script's nowStatus.
 */
using System.Linq;
using Common;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The note square (scene NoteSquare), opened from Home's footer as a player opens it.
	/// </summary>
	public class NoteSquareTests
	{
		/// <summary>
		/// C is the root object of the square in every path. Footer is Home's footer menu, the
		/// square's entry point.
		/// </summary>
		const string C = "NoteSQControlScript", Footer = "Screen_Home(Clone)/Menu(Clone)/containerCB/FooterMenu(Clone)";
		/// <summary>
		/// Ok expands to three commands: fade finished, OK, fade finished. It is only usable
		/// through the local Do helper, which splits on '|'.
		/// </summary>
		const string Pop = C + "/popupPanel/Popup(Clone)", Ok = "call " + Pop + " OnFinishedFade|call " + Pop + " UIButton_OnClickOk|call " + Pop + " OnFinishedFade";
		const string Pancake = C + "/newNoteListWidget/listGrid/NoteHeading[3]";     // あおい's note with an NPC's comment

		/// <summary>
		/// The setup action runs after login but before the footer tap, so changes to the Store are
		/// seen by the square's first requests. serverMode is passed to GameRun to make a named
		/// call fail.
		/// </summary>
		static GameRun Open(int sub = 0, System.Action<GameServer.Store> setup = null, string serverMode = "")
		{
			var run = new GameRun(serverMode);
			run.LogIn();
			if (setup != null) setup(run.Player.Server.Store);
			Do(run, "tap " + Footer + "/MainButton2", "tap " + Footer + "/SubMenu2/SubButton" + sub, "wait 6");
			return run;
		}

		/// <summary>
		/// Flattens every argument on '|' before handing the list to run.Do, keeping each command's
		/// order.
		/// </summary>
		static void Do(GameRun run, params string[] lines) { run.Do(lines.SelectMany(l => l.Split('|')).ToArray()); }

		[Fact]
		public void TopShowsEventsStripsAndTilesAndMenuParamOpensACategory()
		{
			using (var run = Open())
			{
				Assert.Equal("NoteSquare", run.Scene);
				string top = run.Screen(C);
				Assert.Contains("dailyLabel [UILabel] \"好きな食べ物\"", top);
				Assert.Contains("noteLabel [UILabel] \"パンケーキを焼いたよ\"", run.Screen(Pancake));
				Assert.Contains("noteLabel [UILabel] \"お部屋を模様替えしました\"", run.Screen(C + "/roomInteriorListWidger"));
				Assert.Contains("countLabel [UILabel] \"55件\"", run.Screen(C + "/categoryGrid/category[0]"));
				Do(run, "call " + C + "/topPanel/miniCategory[2] MiniButtonOnClick", "wait 2");
				Assert.Contains("\"お部屋\"", run.Screen(C + "/listHeaderLabel"));
			}
			// Sub button 2 opens the square straight on the room category. The menu parameter is
			// reset to 0 once the square has used it.
			using (var run = Open(2))
			{
				Assert.Contains("\"お部屋\"", run.Screen(C + "/listHeaderLabel"));
				Assert.Equal(0, StaticManager.menuNoteSquareParam);
			}
		}

		[Fact]
		public void CategoryPagingNewNotesAndSearch()
		{
			using (var run = Open())
			{
				Do(run, "call " + C + "/categoryGrid/category[0] viewButtonOnClick", "wait 2");
				// Category 0 holds 55 notes, newest first. Page 1 starts at "日記 55" and page 2 at
				// "日記 5", so a page holds 50. The last page has no right page button.
				Assert.Contains("\"1/2\"", run.Screen(C + "/listPageLabel"));
				Assert.Contains("\"日記 55\"", run.Screen(C + "/listGrid/NoteHeading[0]"));
				Do(run, "call " + C + " RightListPageButtonOnClick", "wait 2");
				Assert.Contains("\"2/2\"", run.Screen(C + "/listPageLabel"));
				Assert.Contains("\"日記 5\"", run.Screen(C + "/listGrid/NoteHeading[0]"));
				Assert.DoesNotContain("rightPageButton", run.Screen(C));
				// Leaves the category and asks for the new-note list sorted by created descending.
				// That list also spans two pages.
				Do(run, "call " + C + " HeaderBackButtonOnClick", "call " + C + " RequestNoteMarketplaceGetNewNoteList created desc", "wait 2");
				Assert.Contains("\"新着ノート\"", run.Screen(C + "/listHeaderLabel"));
				Assert.Contains("\"1/2\"", run.Screen(C + "/listPageLabel"));
				Do(run, "type " + C + "/topSearchInput コーデ", "wait 2");
				string list = run.Screen(C + "/listGrid");
				Assert.Contains("春色コーデ", list);
				Assert.DoesNotContain("日記", list);
				// Clearing the input and typing an empty search sends no request, so the earlier
				// search results stay in the list.
				Do(run, "call " + C + " SearchInputResetButtonOnClick", "type " + C + "/listSearchInput ", "wait 2");
				Assert.Contains("value=\"\"", run.Screen(C + "/listSearchInput"));
				Assert.Contains("春色コーデ", run.Screen(C + "/listGrid"));     // an empty search asks nothing
			}
		}

		[Fact]
		public void DetailAgreeListVisitAndProfiles()
		{
			using (var run = Open())
			{
				Do(run, "call " + Pancake + " HeadingOnClick", "wait 3");
				Assert.Contains("あおいさんのノート", run.Screen(C + "/detailHeaderLabel"));
				string columns = run.Screen(C + "/columnGridDetail");
				Assert.Contains("おいしそうだね！", columns);
				Assert.Contains("[u]1人が共感しています", columns);
				// Agreeing raises the count from 1 to 2 on note 34 in the Store. Agreeing again
				// takes it back to 1.
				Do(run, "call " + C + "/noteDetail AgreeButtonOnClick", "wait 2");
				Assert.Contains("共感(2)", run.Screen(C + "/noteDetail/agreeCountLabel"));
				Assert.Equal(2, run.Player.Server.Store.notes.Find(n => n.note_id == 34).agrees.Count);
				Do(run, "call " + C + "/noteDetail AgreeButtonOnClick", "wait 2");
				Assert.Contains("共感(1)", run.Screen(C + "/noteDetail/agreeCountLabel"));
				Assert.Single(run.Player.Server.Store.notes.Find(n => n.note_id == 34).agrees);
				Do(run, "call " + C + "/columnGridDetail/agreeColumn AgreeListOpenButtonOnClick");
				Assert.Equal(NoteSquare.NoteSQStatus.Agree, UnityEngine.Object.FindObjectOfType<NoteSquare.NoteSQControlScript>().nowStatus);
				// Comment[1]'s avatar opens a profile inside the square. Comment[0]'s avatar asks
				// to go to an island instead, and confirming that loads Garden.
				Do(run, "call " + C + "/columnGridDetail/thisGrid/Comment[1] AvatarButtonOnClick", "wait 2");
				Assert.Contains("ProfileAvatar", run.Screen(C + "/uiRoot"));
				Do(run, "call " + C + "/columnGridDetail/thisGrid/Comment[0] AvatarButtonOnClick", "wait 1");
				Assert.Contains("ミケオの島に行きますか？", run.Screen("Popup(Clone)"));
				Do(run, "call Popup(Clone) OnFinishedFade", "call Popup(Clone) UIButton_OnClickOk", "wait 3");
				Assert.Equal("Garden", run.Scene);
			}
			using (var run = Open())
			{
				// The first entry in the agree list visits the room of user 1002.
				Do(run, "call " + Pancake + " HeadingOnClick", "wait 3", "call " + C + "/agreeGrid/Agree[0] VisitButtonOnClick", "wait 3");
				Assert.Equal("Room", run.Scene);
				Assert.Equal(1002u, StaticManager.roomUserId);
			}
		}
			[Fact]
		public void PostToWeeklyEventGivesCoinsThenOpensNote()
		{
			using (var run = Open())
			{
				// The weekly banner picks the post's category. The following calls set access type
				// 3 and turn comments off before the text is typed.
				Do(run, "call " + C + "/weeklyNoteEventBanner WeeklyBannerOnClick", "call " + C + " AccessTypeButtonOnClick",
					"call " + C + "/accessTypePopupPanel/accessType[3] AccessTypeOnCLick", "call " + C + " CommentFlagOffButtonOnClick");
				Assert.Contains("\"友だちのみ\"", run.Screen(C + "/inputAccessTypeLabel"));
				Do(run, "call " + C + " CheckNoteButtonOnClick", "type " + C + "/noteInput 公園に行きました", "call " + C + " CheckNoteButtonOnClick");
				Assert.Contains("noteLabel [UILabel] \"公園に行きました\"", run.Screen(C + "/notePreview"));
				Do(run, "call " + C + " PostNoteButtonOnClick", "wait 2", Ok, "wait 3");
				GameServer.NoteRecord note = run.Player.Server.Store.notes.Last();
				// The post is stored with category 19, access type 3 and comment flag 0. It earns
				// 30 coins, taking the wallet from 2,500 to 2,530.
				Assert.Equal(new[] { 19, 3, 0 }, new[] { note.category_id, note.access_type, note.comment_flag });
				Assert.Contains("コイン\\n×30", run.Screen("View_GainCoinPopup(Clone)"));
				Assert.Equal(2530, run.Player.Server.Store.WalletOf(1001).coin_count);
				Do(run, "call View_GainCoinPopup(Clone) DidTapClose", "wait 5");
				Assert.Equal("Note", run.Scene);
			}
			using (var run = Open())
			{
				// the daily theme earns no coins: "投稿しました" leads straight to the Note scene
				Do(run, "call " + C + "/dailyNoteEventBanner DailyBannerOnClick", "type " + C + "/noteInput カレー", "call " + C + " CheckNoteButtonOnClick", "call " + C + " PostNoteButtonOnClick", "wait 2", Ok, "wait 5");
				// The daily theme stores its post under category 24.
				Assert.Equal(24, run.Player.Server.Store.notes.Last().category_id);
				Assert.Equal("Note", run.Scene);
				Assert.Equal(0, run.Count("View_GainCoinPopup(Clone)"));
			}
		}

		[Fact]
		public void CommentReplyEditDeleteAndReport()
		{
			const string Grid = C + "/columnGridDetail/thisGrid/";
			using (var run = Open())
			{
				// Note 34 starts with two comments. The new comment and the reply become indices 2
				// and 3, and the reply's parent is comment[1].
				Do(run, "call " + Pancake + " HeadingOnClick", "wait 3", "type " + C + "/commentInput いいね", "call " + C + " PostCommentButtonOnClick", "wait 3");
				Assert.Contains("コメントを投稿しました", run.Screen(Pop));
				Do(run, Ok, "call " + Grid + "Comment[1] ReplyButtonOnClick");
				Assert.Contains("value=\"to:あおいさん", run.Screen(C + "/replyInput"));
				Do(run, "type " + C + "/replyInput ありがとう！", "call " + C + " CheckCommentButtonOnClick", "call " + C + " PostCommentButtonOnClick", "wait 3", Ok);
				var comments = run.Player.Server.Store.notes.Find(n => n.note_id == 34).comments;
				Assert.Equal(new[] { "いいね", "ありがとう！" }, comments.Skip(2).Select(c => c.comment));
				Assert.Equal(comments[1].comment_id, comments[3].parent_comment_id);
				Assert.Contains("ありがとう！", run.Screen(Grid + "Comment[3]"));
				Do(run, "call " + Grid + "Comment[2] MenuButtonOnClick", "call " + C + " CommentEditButtonOnClick", "type " + C + "/replyInput すてき",
					"call " + C + " CheckCommentButtonOnClick", "call " + C + " PostCommentButtonOnClick", "wait 3");
				Assert.Contains("コメントを編集しました", run.Screen(Pop));
				Do(run, Ok);
				Assert.Equal("すてき", comments[2].comment);
				// Deleting the reply needs a confirm and a result popup, hence the two Ok
				// sequences. Three comments remain afterwards.
				Do(run, "call " + Grid + "Comment[3] MenuButtonOnClick", "call " + C + " CommentDeleteButtonOnClick", Ok, "wait 3", Ok);
				Assert.Equal(3, comments.Count);
				Assert.DoesNotContain("ありがとう！", run.Screen(C + "/columnGridDetail"));

				const string Report = C + "/popupPanel/Report(Clone)";
				Do(run, "call " + Grid + "Comment[1] MenuButtonOnClick", "call " + C + " CommentReportButtonOnCLick", "wait 2",
					"call " + Report + " UIButton_OnClickReason", "wait 2", "tap " + Report + "/reasonGrid/Reason1", "wait 2", "call " + Report + " UIButton_OnClickOk", "wait 2");
				Do(run, "call " + C + "/noteDetail MenuButtonOnClick", "call " + C + " NoteReportButtonOnCLick", "wait 2",
					"call " + Report + " UIButton_OnClickReason", "wait 2", "tap " + Report + "/reasonGrid/Reason1", "wait 2", "call " + Report + " UIButton_OnClickOk", "wait 2");
				var reports = run.Player.Server.Store.reports;
				Assert.Equal(2, reports.Count);
				// The comment report names the commenter 1901 and carries 1, the note id 34 and
				// the comment id. The note report carries 1, 34 and 0 in the same fields.
				Assert.Equal(new uint[] { 1901, 1, 34, (uint)comments[1].comment_id }, new[] { reports[0].target_user_id, reports[0].primary_id, reports[0].secondary_id, reports[0].tertiary_id });
				Assert.Equal(new uint[] { 1, 34, 0 }, new[] { reports[1].primary_id, reports[1].secondary_id, reports[1].tertiary_id });
			}
		}

		[Fact]
		public void BackThroughPanelsThenExit()
		{
			using (var run = Open())
			{
				var square = UnityEngine.Object.FindObjectOfType<NoteSquare.NoteSQControlScript>();
				Do(run, "call " + C + " ViewAllCategoryButtonOnClick", "call " + C + "/categoryGrid/category[1] viewButtonOnClick", "wait 2",
					"call " + C + "/listGrid/NoteHeading[0] HeadingOnClick", "wait 3", "call " + C + "/columnGridDetail/agreeColumn AgreeListOpenButtonOnClick");
				// Each back press moves one panel up, from Agree to Detail, List, Category and
				// Top. The list panel is then gone, and exit returns to Home.
				foreach (var status in new[] { NoteSquare.NoteSQStatus.Detail, NoteSquare.NoteSQStatus.List, NoteSquare.NoteSQStatus.Category, NoteSquare.NoteSQStatus.Top })
				{
					Do(run, "call " + C + " HeaderBackButtonOnClick");
					Assert.Equal(status, square.nowStatus);
				}
				Assert.DoesNotContain("listPanel", run.Screen(C));
				Do(run, "call " + C + " HeaderExitButtonOnClick", "wait 3");
				Assert.Equal("Home", run.Scene);
			}
		}

		[Fact]
		public void FullPagesShowNoEmptyNextPage()
		{
			// Descriptions read "日記 " followed by a number, so Substring(3) takes the number.
			// Removing notes 1 to 5 leaves 50, exactly one full page, so the label must read "1/1"
			// with no empty second page.
			using (var run = Open(0, store => store.notes.RemoveAll(n => n.category_id == 1 && int.Parse(n.note_description.Substring(3)) <= 5)))
			{
				Do(run, "call " + C + "/categoryGrid/category[0] viewButtonOnClick", "wait 2");
				Assert.Contains("\"1/1\"", run.Screen(C + "/listPageLabel"));
				Assert.DoesNotContain("rightPageButton", run.Screen(C));
				Do(run, "type " + C + "/listSearchInput 見つからない言葉", "wait 2");
				Assert.Contains("\"1/1\"", run.Screen(C + "/listPageLabel"));
			}
		}

		[Fact]
		public void FailedCategoryListStillFadesTheScreenIn()
		{
			// With the category list failing, the error popup shows. Neither the shared loading
			// panel nor the square's own panel may stay on screen.
			using (var run = Open(0, null, "fail:note/get_category_list"))
			{
				Assert.Contains("エラーが発生しました。", run.Screen(Pop));
				Assert.DoesNotContain("LoadingPanel", run.Screen("LoadingManager"));
				Assert.DoesNotContain("loadingPanel", run.Screen(C));
			}
		}
	}
}
