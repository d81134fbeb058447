using System.Linq;
using GameServer;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The room layout editor: open, place, save.
	/// </summary>
	public class RoomLayoutTests
	{
		const string Footer = "SceneRoomLayout/footerView";
		const string Tabs = Footer + "/_categoryScrollView/_scrollView/";
		const string Buttons = Footer + "/_buttonGrid/";

		static GameRun Open()
		{
			var run = new GameRun();
			run.LogIn();
			run.Do("scene RoomLayout", "wait 5");
			return run;
		}

		[Fact]
		public void OpensWithRoomItemsByCategoryAndAvatars()
		{
			using (var run = Open())
			{
				string room = run.Screen("SceneRoomLayout/interiorRoot");
				Assert.Contains("Interior_020101 [BaseInteriorWall", room);
				Assert.Contains("Interior_130101 [BaseInteriorFloor", room);
				Assert.DoesNotContain("Interior_010101", room);
				Assert.Contains("spriteRedFrame", run.Screen(Buttons + "Avatar1"));
				run.Do("tap " + Tabs + "Category6", "wait 1");
				string chairs = run.Screen(Buttons);
				Assert.Contains("Item050101", chairs);
				Assert.Contains("\"1 / 2\"", chairs);
				Assert.Contains("\"1 / 1\"", chairs);
			}
		}

		[Fact]
		public void PlacedItemIsSavedAndRoomGetAnswersIt()
		{
			using (var run = Open())
			{
				run.Do("tap " + Tabs + "Category6", "wait 1", "tap " + Buttons + "Item050101/button", "wait 1");
				Assert.Contains("\"0 / 2\"", run.Screen(Buttons + "Item050101"));
				run.Do("call " + Footer + " OnClickSaveButton", "wait 1");
				Assert.Contains("保存しました。", run.Screen("Popup(Clone)"));
				RoomRecord saved = run.Player.Server.Store.RoomOf(1001);
				Assert.Equal(2, saved.items.Count(i => i.item_id == "050101"));
				run.Do("call Popup(Clone) UIButton_OnClickOk", "wait 1", "scene RoomLayout", "wait 5");
				Assert.Equal(2, run.Screen("SceneRoomLayout/interiorRoot").Split('\n').Count(l => l.Contains("Interior_050101")));
			}
		}
	
		[Fact]
		public void SaveIsRefusedUnchangedAndClearAsksFirst()
		{
			using (var run = Open())
			{
				run.Do("call " + Footer + " OnClickSaveButton", "wait 1");
				Assert.Contains("変更がありません。", run.Screen("Popup(Clone)"));
				run.Do("call Popup(Clone) UIButton_OnClickOk", "wait 3", "call SceneRoomLayout OnClickClearButton", "wait 1");
				Assert.Contains("部屋を空にしますか？", run.Screen());
			}
		}
	}
}
