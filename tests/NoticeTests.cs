/*
 * Tests the Notice scene list, its maintenance filter and reading one notice, plus the home notice
 * popup, by calling handlers by object path and reading Screen dumps. Read and popup state persist
 * in the PlayerPrefs keys "NoticeReadData" and "NoticeShowData", which tests inspect, clear or
 * preset. Count counts the occurrences of a marker in a dump.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The Notice scene (list, filters, reading one) and the home screen's notice popup.
	/// </summary>
	public class NoticeTests
	{
		/// <summary>
		/// Path of the grid that holds one NoticeN row per listed notice.
		/// </summary>
		const string Grid = "NoticeControlScript/noticeListGrid";

		static GameRun Open()
		{
			var run = new GameRun();
			run.LogIn();
			run.Do("scene Notice", "wait 2");
			return run;
		}

		[Fact]
		public void ListFiltersAndReadOne()
		{
			using (var run = Open())
			{
				string list = run.Screen(Grid);
				// Removing '\r' makes the two-line expected dump match regardless of line endings.
				Assert.Contains("Notice0 [NoticeScript]\n    title [UILabel] \"新しいきせかえアイテムが登場！\"", list.Replace("\r", ""));
				Assert.Equal(3, Count(list, "newIcon"));
				Assert.Equal(3, Count(list, "readSprite"));
				run.Do("call " + Grid + "/Notice0 OnClickOpenButton", "wait 1");
				Assert.Contains("descriptionLabel [UILabel] \"[383c3c]きせかえに春のアイテムが入荷しました。[-]\"", run.Screen("Notice(Clone)"));
				// Opening Notice0 leaves two readSprite markers and records its id in
				// NoticeReadData.
				Assert.Equal(2, Count(run.Screen(Grid), "readSprite"));
				Assert.Contains("0000001:", PlayerPrefs.GetString("NoticeReadData"));
				run.Do("call Notice(Clone) OnClickBack", "wait 1", "call NoticeControlScript MaintenanceButtonOnClick");
				list = run.Screen(Grid);
				Assert.Contains("定期メンテナンスのお知らせ", list);
				Assert.Equal(1, Count(list, "[NoticeScript]"));
				Assert.Equal(0, Count(list, "newIcon"));   // seen in the list before
				// The second filter tap clears the filter, as the three rows counted afterwards
				// show; Notice2 is an image notice with no text widget.
				run.Do("call NoticeControlScript MaintenanceButtonOnClick", "call " + Grid + "/Notice2 OnClickOpenButton", "wait 1");
				Assert.Contains("imageWidget", run.Screen("Notice(Clone)"));
				Assert.DoesNotContain("textWidget", run.Screen("Notice(Clone)"));
				Assert.Equal(3, Count(run.Screen(Grid), "[NoticeScript]"));
				// back goes one scene back, exit to the top (Home)
				run.Do("call NoticeControlScript BackButtonOnClick", "wait 4", "scene Option", "wait 3", "scene Notice", "wait 3", "call NoticeControlScript BackButtonOnClick", "wait 4");
				Assert.Equal("Option", run.Scene);
				run.Do("scene Notice", "wait 3", "call NoticeControlScript ExitButtonOnClick", "wait 4");
				Assert.Equal("Home", run.Scene);
			}
		}

		[Fact]
		public void MoreThanAHundredNoticesAllList()
		{
			using (var run = new GameRun())
			{
				run.LogIn();
				Data.InfoData first = run.Player.Server.Store.infos[0];
				for (int i = 0; i < 100; i++)
					run.Player.Server.Store.infos.Add(new Data.InfoData { info_id = "1" + i.ToString("000000"), category_id = first.category_id, category_name = first.category_name, title = "お知らせ" + i, start_date = first.start_date, end_date = first.end_date });
				run.Do("scene Notice", "wait 2");
				Assert.Contains("Notice102 [NoticeScript]", run.Screen(Grid));
				Assert.DoesNotContain("LoadingPanel", run.Screen("NoticeControlScript"));
			}
		}

		[Fact]
		public void HomePopupNeverShowAgainAndVisit()
		{
			using (var run = Open())
			{
				// Clearing the stored popup state makes every popup notice eligible again.
				PlayerPrefs.DeleteKey("NoticeShowData");
				run.Do("call NoticeControlScript RequestInfoGetPopupList", "wait 1");
				Assert.Contains("neverShowBG", run.Screen("Notice(Clone)"));
				// Toggling "never show" before exit marks the first popup; the second one is
				// exited without it, and the two stored entries differ in the flag after the first
				// comma.
				run.Do("call Notice(Clone) OnClickToggle", "call Notice(Clone) OnClickExit", "wait 1");
				Assert.Contains("imageWidget", run.Screen("Notice(Clone)"));   // the next one, an image
				run.Do("call Notice(Clone) OnClickExit", "wait 1");
				Assert.Equal(0, run.Count("Notice(Clone)"));
				Assert.Contains("0000001:4102444800,1,", PlayerPrefs.GetString("NoticeShowData"));
				Assert.Contains("0000003:4102444800,0,", PlayerPrefs.GetString("NoticeShowData"));
				PlayerPrefs.DeleteKey("NoticeShowData");
				run.Do("call NoticeControlScript RequestInfoGetPopupList", "wait 1", "call Notice(Clone) OnClickVisit", "wait 2");
				Assert.Equal("Closet", run.Scene);   // the link "closet" in title case
			}
		}

		[Fact]
		public void HomePopupSeenTodayIsOnlySkipped()
		{
			using (var run = Open())
			{
				long now = System.DateTimeOffset.Now.ToUnixTimeSeconds();
				PlayerPrefs.SetString("NoticeShowData", "0000001:4102444800,0," + now + "/");
				run.Do("call NoticeControlScript RequestInfoGetPopupList", "wait 1", "call Notice(Clone) OnClickExit", "wait 1");
				Assert.Equal(0, run.Count("Notice(Clone)"));
				Assert.Contains("0000001:4102444800,0,", PlayerPrefs.GetString("NoticeShowData"));
			}
		}

		[Fact]
		public void ListErrorIsShownAndFreesTheScreen()
		{
			using (var run = new GameRun("fail:info/get_list"))
			{
				run.LogIn();
				run.Do("scene Notice", "wait 2");
				Assert.Contains("エラーが発生しました。", run.Screen("Popup(Clone)"));
				Assert.DoesNotContain("LoadingPanel", run.Screen("NoticeControlScript"));
			}
		}

		[Fact]
		public void OpenErrorIsShownAndFreesTheScreen()
		{
			using (var run = new GameRun("fail:info/get"))
			{
				run.LogIn();
				run.Do("scene Notice", "wait 2", "call " + Grid + "/Notice0 OnClickOpenButton", "wait 1");
				Assert.Contains("エラーが発生しました。", run.Screen("Popup(Clone)"));
				Assert.DoesNotContain("LoadingPanel", run.Screen("NoticeControlScript"));
			}
		}

		/// <summary>
		/// Splitting on part yields one more piece than there are matches. For example, "a,b,a"
		/// split on "a" gives three pieces, so the count is 2.
		/// </summary>
		static int Count(string text, string part)
		{
			return text.Split(new[] { part }, System.StringSplitOptions.None).Length - 1;
		}
	}
}
