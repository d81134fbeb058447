/*
 * Drives the room layout scene through a GameRun and checks the editor's screen text, popups and
 * the stored room of user 1001. Each test opens the scene with Open() and issues its taps and
 * calls in order, with waits between them. Every popup is answered before the next step. Counters
 * on item buttons read remaining over owned: the chair starts at "1 / 2", and placing one drops it
 * to "0 / 2". Saving writes to the server store, and the tests read the result back from
 * RoomOf(1001).
 */
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The room layout editor: open, place, save.
	/// </summary>
	public class RoomLayoutTests
	{
		const string Footer = "SceneRoomLayout/footerView";
		/// <summary>
		/// Tab and button paths end in a slash so that a child name, such as "Category6" or
		/// "Item050101", can be appended directly.
		/// </summary>
		const string Tabs = Footer + "/_categoryScrollView/_scrollView/";
		const string Buttons = Footer + "/_buttonGrid/";

		/// <summary>
		/// Logs in, loads RoomLayout, waits five seconds for it to load, then closes the tutorial
		/// through LoadingManager before any test taps the footer.
		/// </summary>
		static GameRun Open()
		{
			var run = new GameRun();
			run.LogIn();
			run.Do("scene RoomLayout", "wait 5", "call LoadingManager CloseTutorial");
			return run;
		}

		[Fact]
		public void OpensWithRoomItemsByCategoryAndAvatars()
		{
			using (var run = Open())
			{
				// The interior root lists each placed item with its component. The wall and floor
				// appear, and Interior_010101 must not be placed in this room.
				string room = run.Screen("SceneRoomLayout/interiorRoot");
				Assert.Contains("Interior_020101 [BaseInteriorWall", room);
				Assert.Contains("Interior_130101 [BaseInteriorFloor", room);
				Assert.DoesNotContain("Interior_010101", room);
				// A red frame on Avatar1 marks that avatar as placed in the room.
				Assert.Contains("spriteRedFrame", run.Screen(Buttons + "Avatar1"));
				run.Do("tap " + Tabs + "Category6", "wait 1");
				string chairs = run.Screen(Buttons);
				Assert.Contains("Item050101", chairs);
				// Two counters are expected in the chair tab: "1 / 2" for the chair, of which one
				// copy is already placed, and "1 / 1" for another item.
				Assert.Contains("\"1 / 2\"", chairs);
				Assert.Contains("\"1 / 1\"", chairs);
			}
		}

		[Fact]
		public void PlacedItemIsSavedAndRoomGetAnswersIt()
		{
			using (var run = Open())
			{
				// Tapping the chair's button places one more copy, so its counter drops from "1 /
				// 2" to "0 / 2".
				run.Do("tap " + Tabs + "Category6", "wait 1", "tap " + Buttons + "Item050101/button", "wait 1");
				Assert.Contains("\"0 / 2\"", run.Screen(Buttons + "Item050101"));
				run.Do("call " + Footer + " OnClickSaveButton", "wait 1");
				Assert.Contains("保存しました。", run.Screen("Popup(Clone)"));
				// The save must reach the store: user 1001's room now holds both copies of 050101.
				RoomRecord saved = run.Player.Server.Store.RoomOf(1001);
				Assert.Equal(2, saved.items.Count(i => i.item_id == "050101"));
				// Reloading the scene rebuilds it from the stored room, so two Interior_050101
				// lines confirm the save rather than the editor's own state.
				run.Do("call Popup(Clone) UIButton_OnClickOk", "wait 1", "scene RoomLayout", "wait 5");
				Assert.Equal(2, run.Screen("SceneRoomLayout/interiorRoot").Split('\n').Count(l => l.Contains("Interior_050101")));
			}
		}
	
		[Fact]
		public void SaveIsRefusedUnchangedAndClearAsksFirst()
		{
			using (var run = Open())
			{
				// Saving with nothing changed gets the "no changes" popup rather than a save.
				run.Do("call " + Footer + " OnClickSaveButton", "wait 1");
				Assert.Contains("変更がありません。", run.Screen("Popup(Clone)"));
				// The clear button does not empty the room at once; it first shows a confirmation
				// question.
				run.Do("call Popup(Clone) UIButton_OnClickOk", "wait 3", "call SceneRoomLayout OnClickClearButton", "wait 1");
				Assert.Contains("部屋を空にしますか？", run.Screen());
			}
		}

		[Fact]
		public void WallpaperSwapsAndABoughtItemShows()
		{
			using (var run = new GameRun())
			{
				run.LogIn();
				Store store = run.Player.Server.Store;
				// Gives user 1001 a second copy of 050201 before the scene loads, so the chair tab
				// shows it as "2 / 2".
				store.GiveItem(1001, store.room_items.Find(i => i.item_id == "050201"));
				run.Do("scene RoomLayout", "wait 5", "call LoadingManager CloseTutorial", "tap " + Tabs + "Category6", "wait 1");
				Assert.Contains("\"2 / 2\"", run.Screen(Buttons + "Item050201"));
				// Choosing wallpaper 010102 takes its only copy ("0 / 1") and puts 010101 back in
				// stock ("1 / 1"), so one wallpaper replaces the other.
				run.Do("tap " + Tabs + "Category2", "wait 1", "tap " + Buttons + "Item010102/button", "wait 1");
				Assert.Contains("\"0 / 1\"", run.Screen(Buttons + "Item010102"));
				Assert.Contains("\"1 / 1\"", run.Screen(Buttons + "Item010101"));
			}
		}

		[Fact]
		public void MovedRotatedItemSavesAndAnOverlapIsRefusedThenUndone()
		{
			using (var run = Open())
			{
				// Places a second chair, rotates it and drags it to tile 3,3, where the chair
				// already in the room stands. The floor grid then shows a green mark.
				run.Do("tap " + Tabs + "Category6", "wait 1", "tap " + Buttons + "Item050101/button", "wait 1",
					"call SceneRoomLayout/gridObjectController OnClickRotateButton", "call RoomLayoutSceneData DragTo 3 3", "wait 1");
				Assert.Contains("(green)", run.Screen("SceneRoomLayout/interiorGrid_Floor"));
				run.Do("call " + Footer + " OnClickSaveButton", "wait 1");
				// While that overlap stands, saving is refused with the "cannot be placed"
				// message.
				Assert.Contains("配置できない組み合わせがあります。", run.Screen("Popup(Clone)"));
				// Each popup is closed in three steps: its fade-in finish, OK, then its fade-out
				// finish. Moving the chair to 7,2 clears the overlap and lets the save go through.
				run.Do("call Popup(Clone) OnFinishedFade", "call Popup(Clone) UIButton_OnClickOk", "wait 1", "call Popup(Clone) OnFinishedFade",
					"call RoomLayoutSceneData DragTo 7 2", "call " + Footer + " OnClickSaveButton", "wait 1");
				Assert.Contains("保存しました。", run.Screen("Popup(Clone)"));
				// The store holds x, y and direction for both chairs: the first at 3,3 facing 0,
				// and the rotated one at 7,2 facing 1.
				Assert.Equal("3,3,0 7,2,1", string.Join(" ", run.Player.Server.Store.RoomOf(1001).items.Where(i => i.item_id == "050101").Select(i => i.position_x + "," + i.position_y + "," + i.direction)));
				// Drags the chair back onto 3,3, then touches elsewhere so the editor settles the
				// overlapping placement.
				run.Do("call Popup(Clone) OnFinishedFade", "call Popup(Clone) UIButton_OnClickOk", "wait 1", "call Popup(Clone) OnFinishedFade",
					"call RoomLayoutSceneData DragTo 3 3", "touch 5 5", "wait 1");
				Assert.DoesNotContain("(green)", run.Screen("SceneRoomLayout/interiorGrid_Floor"));
				run.Do("call " + Footer + " OnClickSaveButton", "wait 1");
				Assert.Contains("保存しました。", run.Screen("Popup(Clone)"));
				// After that touch the moved chair is stored as 0,0,0, beside the first at 3,3,0.
				Assert.Equal("3,3,0 0,0,0", string.Join(" ", run.Player.Server.Store.RoomOf(1001).items.Where(i => i.item_id == "050101").Select(i => i.position_x + "," + i.position_y + "," + i.direction)));

				// back to Home, then its footer's room button: the Room shows the saved chairs
				const string HomeFooter = "Screen_Home(Clone)/Menu(Clone)/containerCB/FooterMenu(Clone)";
				// Leaves through the back button and opens the player's Room from Home's footer,
				// so the Room scene reads the stored layout.
				run.Do("call Popup(Clone) OnFinishedFade", "call Popup(Clone) UIButton_OnClickOk", "wait 1", "call Popup(Clone) OnFinishedFade",
					"call SceneRoomLayout OnClickBackButton", "wait 5", "tap " + HomeFooter + "/MainButton0", "tap " + HomeFooter + "/SubMenu0/SubButton0", "wait 5");
				// Positions are sorted before joining, so the check does not depend on the order
				// in which the Room creates its grid objects.
				Assert.Equal("0,0,0 3,3,0", string.Join(" ", GameObject.Find("SceneRoom/rootInterior").GetComponentsInChildren<Room.GridObject>().Where(g => g.name == "Interior_050101")
					.Select(g => g.PositionX + "," + g.PositionY + "," + g.Direction).OrderBy(p => p)));
			}
		}

		[Fact]
		public void ClearedRoomIsRefusedWithoutADoorAndTheAvatarIsPlacedAgain()
		{
			using (var run = Open())
			{
				// Clears the room and confirms, answering the popup's fades around the OK.
				run.Do("call SceneRoomLayout OnClickClearButton", "wait 1", "call Popup(Clone) OnFinishedFade", "call Popup(Clone) UIButton_OnClickOk",
					"wait 1", "call Popup(Clone) OnFinishedFade", "wait 1");
				// Clearing also removes the avatar, so Avatar1 loses its red frame.
				Assert.DoesNotContain("spriteRedFrame", run.Screen(Buttons + "Avatar1"));
				run.Do("call " + Footer + " OnClickSaveButton", "wait 1");
				// A room without a door cannot be saved, and the save button reports it.
				Assert.Contains("ドアがないため保存できません。", run.Screen("Popup(Clone)"));
				run.Do("call Popup(Clone) OnFinishedFade", "call Popup(Clone) UIButton_OnClickOk", "wait 1", "call Popup(Clone) OnFinishedFade",
					"tap " + Buttons + "Avatar1/button", "wait 1");
				Assert.Contains("spriteRedFrame", run.Screen(Buttons + "Avatar1"));
				// Unsaved edits stop the back button with a warning popup instead of leaving.
				run.Do("call SceneRoomLayout OnClickBackButton", "wait 1");
				Assert.Contains("変更内容が保存されていません。", run.Screen("Popup(Clone)"));
			}
		}

		[Fact]
		public void ComboSaveCapturesAndTheListShowsThumbnailsToChoose()
		{
			using (var run = Open())
			{
				const string Combo = Footer + "/_comboView/_scrollView/Page/ComboButton(Clone)";
				// Saving a combo captures the room as a 270x120 sprite and shows a completion
				// label under the scene root.
				run.Do("call " + Footer + " OnClickComboSaveButton", "wait 1");
				string root = run.Screen("SceneRoomLayout/root");
				Assert.Contains("スクショ結果 [UI2DSprite] sprite=(270x120)", root);
				Assert.Contains("\"おわりました\"", root);
				// Opens the combo list and taps the same combo button twice. Afterwards the list
				// shows two 8x8 thumbnails and no loading rings, and that button keeps its red
				// selection frame.
				run.Do("call " + Footer + " OnClickComboLoadButton", "wait 1", "call " + Combo + " _OnClickButton", "call " + Combo + " _OnClickButton");
				string list = run.Screen(Footer + "/_comboView");
				Assert.Equal(2, list.Split('\n').Count(l => l.Contains("_dispSprite [UI2DSprite] sprite=(8x8)")));
				Assert.DoesNotContain("LoadingRings", list);
				Assert.Contains("_redFrameSprite", run.Screen(Combo));
				// Closes the list and reopens it in delete mode, which shows its own title sprite.
				// The same two taps there leave no red frame.
				run.Do("call " + Footer + "/_comboView _OnClickCloseButton", "call " + Footer + " OnClickComboDeleteButton", "wait 1",
					"call " + Combo + " _OnClickButton", "call " + Combo + " _OnClickButton");
				Assert.Contains("sprite=txt_title_layoutd", run.Screen(Footer + "/_comboView"));
				Assert.DoesNotContain("_redFrameSprite", run.Screen(Combo));
			}
		}
	}
}
