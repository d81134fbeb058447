using Common.Purchase;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The closet (Closet scene): the seed player's avatars and owned avatar items.
	/// </summary>
	public class ClosetTests
	{
		static void OpenCloset(GameRun run)
		{
			run.LogIn();
			// Home makes the currency bar; until Home is in the build the test makes it as Home would
			if (CurrencyBar.SharedInstance == null) CurrencyBar.Create(BarViewMode.Default, BarViewAnchorType.CenterTop, ok => { });
			run.Do("scene Closet", "wait 5");
		}

		[Fact]
		public void OpeningShowsNameAndWornItemsWithCountsAndNewBadges()
		{
			using (var run = new GameRun())
			{
				OpenCloset(run);
				Assert.Contains("labelAvatarName [UILabel] \"みほん\"", run.Screen("Closet"));
				string items = run.Screen("Closet/ItemScroll0");
				Assert.Contains("sprite=010102_disp", items);
				Assert.Contains("sprite=020102_disp", items);
				Assert.Contains("labelCnt [UILabel] \"0 / 1\"", items);
				Assert.Contains("newSp [UISprite]", items);
			}
		}

		[Fact]
		public void CategoryListsOwnedItemsNewestFirstAndSortFlips()
		{
			using (var run = new GameRun())
			{
				OpenCloset(run);
				run.Do("call Closet/ItemCategoryPanel/BtnCategory0601 OnTouchEvent", "wait 2");
				string items = run.Screen("Closet/ItemScroll0");
				Assert.True(items.IndexOf("060103_disp") < items.IndexOf("060101_disp"));
				Assert.Contains("labelCnt [UILabel] \"1 / 1\"", items);
				run.Do("call Closet/btnSort/BtnSortExec1 OnClickEvent", "wait 2");
				Assert.Contains("labelSort [UILabel] \"古い順\"", run.Screen("Closet"));
				items = run.Screen("Closet/ItemScroll0");
				Assert.True(items.IndexOf("060101_disp") < items.IndexOf("060103_disp"));
			}
		}
	
		[Fact]
		public void TakingOffTheDressLeavesNothingToSaveWith()
		{
			using (var run = new GameRun())
			{
				OpenCloset(run);
				run.Do("call Closet/ItemCategoryPanel/BtnCategory0201 OnTouchEvent", "wait 2", "call Closet/ItemScroll0/0/dispGrid/disp(Clone) OnClickEvent", "wait 2");
				Assert.Contains("labelCnt [UILabel] \"1 / 1\"", run.Screen("Closet/ItemScroll0"));
				run.Do("call Closet/btnSave OnClickEvent", "wait 2");
				Assert.Contains("セット服／スカート／ボトムス", run.Screen("Popup(Clone)"));
			}
		}
	}
}
