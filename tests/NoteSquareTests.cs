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
		const string C = "NoteSQControlScript", Footer = "Screen_Home(Clone)/Menu(Clone)/containerCB/FooterMenu(Clone)";
		const string Pop = C + "/popupPanel/Popup(Clone)", Ok = "call " + Pop + " OnFinishedFade|call " + Pop + " UIButton_OnClickOk|call " + Pop + " OnFinishedFade";
		const string Pancake = C + "/newNoteListWidget/listGrid/NoteHeading[3]";     // さくら's note with an NPC's comment

		static GameRun Open(int sub = 0)
		{
			var run = new GameRun();
			run.LogIn();
			Do(run, "tap " + Footer + "/MainButton2", "tap " + Footer + "/SubMenu2/SubButton" + sub, "wait 6");
			return run;
		}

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
				Assert.Contains("\"1/2\"", run.Screen(C + "/listPageLabel"));
				Assert.Contains("\"日記 55\"", run.Screen(C + "/listGrid/NoteHeading[0]"));
				Do(run, "call " + C + " RightListPageButtonOnClick", "wait 2");
				Assert.Contains("\"2/2\"", run.Screen(C + "/listPageLabel"));
				Assert.Contains("\"日記 5\"", run.Screen(C + "/listGrid/NoteHeading[0]"));
				Assert.DoesNotContain("rightPageButton", run.Screen(C));
				Do(run, "call " + C + " HeaderBackButtonOnClick", "call " + C + " RequestNoteMarketplaceGetNewNoteList created desc", "wait 2");
				Assert.Contains("\"新着ノート\"", run.Screen(C + "/listHeaderLabel"));
				Assert.Contains("\"1/2\"", run.Screen(C + "/listPageLabel"));
				Do(run, "type " + C + "/topSearchInput コーデ", "wait 2");
				string list = run.Screen(C + "/listGrid");
				Assert.Contains("春色コーデ", list);
				Assert.DoesNotContain("日記", list);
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
				Assert.Contains("さくらさんのノート", run.Screen(C + "/detailHeaderLabel"));
				string columns = run.Screen(C + "/columnGridDetail");
				Assert.Contains("おいしそうだね！", columns);
				Assert.Contains("[u]1人が共感しています", columns);
				Do(run, "call " + C + "/noteDetail AgreeButtonOnClick", "wait 2");
				Assert.Contains("共感(2)", run.Screen(C + "/noteDetail/agreeCountLabel"));
				Assert.Equal(2, run.Player.Server.Store.notes.Find(n => n.note_id == 34).agrees.Count);
				Do(run, "call " + C + "/noteDetail AgreeButtonOnClick", "wait 2");
				Assert.Contains("共感(1)", run.Screen(C + "/noteDetail/agreeCountLabel"));
				Assert.Single(run.Player.Server.Store.notes.Find(n => n.note_id == 34).agrees);
				Do(run, "call " + C + "/columnGridDetail/agreeColumn AgreeListOpenButtonOnClick");
				Assert.Equal(NoteSquare.NoteSQStatus.Agree, UnityEngine.Object.FindObjectOfType<NoteSquare.NoteSQControlScript>().nowStatus);
				Do(run, "call " + C + "/columnGridDetail/thisGrid/Comment[1] AvatarButtonOnClick", "wait 2");
				Assert.Contains("ProfileAvatar", run.Screen(C + "/uiRoot"));
				Do(run, "call " + C + "/columnGridDetail/thisGrid/Comment[0] AvatarButtonOnClick", "wait 1");
				Assert.Contains("ミケオの島に行きますか？", run.Screen("Popup(Clone)"));
				Do(run, "call Popup(Clone) OnFinishedFade", "call Popup(Clone) UIButton_OnClickOk", "wait 3");
				Assert.Equal("Garden", run.Scene);
			}
			using (var run = Open())
			{
				Do(run, "call " + Pancake + " HeadingOnClick", "wait 3", "call " + C + "/agreeGrid/Agree[0] VisitButtonOnClick", "wait 3");
				Assert.Equal("Room", run.Scene);
				Assert.Equal(1002u, StaticManager.roomUserId);
			}
		}
	}
}
