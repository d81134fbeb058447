/*
 * Drives the Closet scene through a GameRun and checks what it shows: the screen dumps, the avatar
 * manager components and the server store. Each test opens the closet fresh with OpenCloset, which
 * resets a leftover static flag, logs in and loads the scene. The tests then send command strings,
 * several joined with '|', which the local Do helper splits into separate commands. Tap builds the
 * sequence that picks an item category and clicks the first item shown, and Ok closes a popup.
 * Avatar(i) finds the i-th avatar's manager by its path in the scene.
 */
using System.Linq;
using SmileAvatar;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The closet (Closet scene): the seed player's four avatars and owned avatar items.
	/// </summary>
	public class ClosetTests
	{
		/// <summary>
		/// Items is the first item scroll, which most list asserts read. First is the first item
		/// cell of that scroll's page 0, together with the click handler to call on it.
		/// </summary>
		const string Items = "Closet/ItemScroll0", First = "Closet/ItemScroll0/0/dispGrid/disp(Clone) OnClickEvent";
		/// <summary>
		/// Ok calls the popup's fade end, then its OK handler, then the fade end again, in that
		/// order, and waits two steps. Each of these strings is one '|'-joined sequence meant for
		/// Do.
		/// </summary>
		const string Ok = "call Popup(Clone) OnFinishedFade|call Popup(Clone) UIButton_OnClickOk|call Popup(Clone) OnFinishedFade|wait 2";

		static GameRun OpenCloset()
		{
			var run = new GameRun();
			Common.StaticManager.closetNoteFlag = 0; // a static a previous run's "to My Note" left set
			run.LogIn();
			// The closet is entered by scene name after Title's login, and five waits give all
			// four avatars time to load, which the first test checks.
			run.Do("scene Closet", "wait 5");
			return run;
		}

		static void Do(GameRun run, params string[] lines)
		{
			// Each argument is one sequence, so Do(run, Ok, Tap("0501")) first closes the popup
			// and then runs the whole category tap, in argument order.
			foreach (string line in lines) run.Do(line.Split('|'));
		}

		static SmileAvatarManager Avatar(int i)
		{
			// Panel and manager share the index, so Avatar(3) reads
			// avatarPanel3/smileAvatarManager3.
			return GameObject.Find("Closet/avatarTweenManager/avatarPanel" + i + "/smileAvatarManager" + i).GetComponent<SmileAvatarManager>();
		}

		static string Tap(string category)
		{
			// category is the button suffix. For example, "0501" touches BtnCategory0501, waits,
			// then clicks the first cell of ItemScroll0's page 0, which puts that item on or takes
			// it off avatar 0, as the tests read back from Avatar(0).itemIds.
			return "call Closet/ItemCategoryPanel/BtnCategory" + category + " OnTouchEvent|wait 2|call " + First + "|wait 2";
		}

		[Fact]
		public void OpeningLoadsFourAvatarsAndListsWornItemsWithCountsAndNewBadges()
		{
			using (var run = OpenCloset())
			{
				Assert.Contains("labelAvatarName [UILabel] \"みほん\"", run.Screen("Closet"));
				// All four avatars must report loaded, not only the one in front.
				Assert.All(Enumerable.Range(0, 4), i => Assert.True(Avatar(i).IsLoadAvatar));
				string items = run.Screen(Items);
				Assert.Contains("sprite=010102_disp", items);
				Assert.Contains("sprite=020102_disp", items);
				// labelCnt reads free / owned. A worn item with one copy shows 0 / 1, and taking
				// it off, as the dress test does, makes it 1 / 1.
				Assert.Contains("labelCnt [UILabel] \"0 / 1\"", items);
				Assert.Contains("newSp [UISprite]", items);
			}
		}

		[Fact]
		public void CategoryListsOwnedItemsNewestFirstSortFlipsPagesAndFaceModeShowsPalette()
		{
			using (var run = OpenCloset())
			{
				run.Do("call Closet/ItemCategoryPanel/BtnCategory0601 OnTouchEvent", "wait 2");
				string items = run.Screen(Items);
				// Position in the dump stands for display order, so newest first puts 060103 ahead
				// of 060101.
				Assert.True(items.IndexOf("060103_disp") < items.IndexOf("060101_disp"));
				Assert.Contains("labelCnt [UILabel] \"1 / 1\"", items);
				// BtnSortExec1 switches to oldest first: the sort label changes and the two items
				// swap places.
				run.Do("call Closet/btnSort/BtnSortExec1 OnClickEvent", "wait 2");
				Assert.Contains("labelSort [UILabel] \"古い順\"", run.Screen("Closet"));
				items = run.Screen(Items);
				Assert.True(items.IndexOf("060101_disp") < items.IndexOf("060103_disp"));
				// five skirts come four a page: the second page loads when the first is dragged on
				run.Do("call Closet/ItemCategoryPanel/BtnCategory0301 OnTouchEvent", "wait 2");
				// From here the skirts list in ItemScroll2 rather than ItemScroll0, so the paths
				// change. Its fifth skirt, 030205, is absent until page 1 loads.
				Assert.DoesNotContain("030205_disp", run.Screen("Closet/ItemScroll2"));
				// A drag of -50 on page 0's scroll control moves on to page 1, which then holds
				// 030205.
				run.Do("call Closet/ItemScroll2/0/itemScrollControl OnDrag -50,0", "wait 2");
				Assert.Contains("030205_disp", run.Screen("Closet/ItemScroll2/1"));
				// Face mode swaps the category bar: face categories such as 7001 replace item ones
				// like 0601, the colour palette appears, and Items lists face parts.
				run.Do("call Closet/btnModeChange OnTouchEvent", "wait 2");
				string screen = run.Screen("Closet");
				Assert.Contains("BtnCategory7001", screen);
				Assert.DoesNotContain("BtnCategory0601", screen);
				Assert.Contains("pallet0 [BtnColorChange]", screen);
				Assert.Contains("sprite=700101_disp", run.Screen(Items));
			}
		}

		[Fact]
		public void TryingOnTakesOneAndTheLimitsOfAccessoriesAndAnimatedItemsRefuse()
		{
			using (var run = OpenCloset())
			{
				// the seed avatar wears five accessories: a sixth is refused
				Do(run, Tap("0601"));
				Assert.Contains("最大５つまで", run.Screen("Popup(Clone)"));
				// Ok closes the refusal before the next tap. Wearing 0501 takes its only copy, so
				// its name shows and labelCnt drops to 0 / 1.
				Do(run, Ok, Tap("0501"));
				Assert.Contains("labelItemName [UILabel] \"ひかるスニーカー\"", run.Screen("Closet"));
				Assert.Contains("labelCnt [UILabel] \"0 / 1\"", run.Screen(Items));
				// Items from 0901 and 1101 go on first. Then the first item of 0401, whose list
				// sits in ItemScroll2, is refused with the limit-of-three popup, so 110101 is worn
				// and 040201 is not.
				Do(run, Tap("0901"), Tap("1101"), "call Closet/ItemCategoryPanel/BtnCategory0401 OnTouchEvent|wait 2|call Closet/ItemScroll2/0/dispGrid/disp(Clone) OnClickEvent|wait 2");
				Assert.Contains("最大３つまで", run.Screen("Popup(Clone)"));
				Assert.Contains("110101", Avatar(0).itemIds);
				Assert.DoesNotContain("040201", Avatar(0).itemIds);
			}
		}

		[Fact]
		public void TakingOffTheDressLeavesNothingToSaveWith()
		{
			using (var run = OpenCloset())
			{
				// Tapping the worn dress in 0201 takes it off and frees its copy (1 / 1). Save
				// then refuses, and its popup names the dress, skirt and bottoms categories.
				Do(run, Tap("0201"));
				Assert.Contains("labelCnt [UILabel] \"1 / 1\"", run.Screen(Items));
				run.Do("call Closet/btnSave OnClickEvent", "wait 2");
				Assert.Contains("セット服／スカート／ボトムス", run.Screen("Popup(Clone)"));
			}
		}

		[Fact]
		public void FaceColourAndPositionAreSavedThenThePostAreaOffersNote()
		{
			using (var run = OpenCloset())
			{
				// Pallet 5 in grid0 sets avatar 0's skin colour to 5.
				run.Do("call Closet/btnModeChange OnTouchEvent", "wait 2", "call Closet/colorPalletManager/uIScrollView/uICenterOnChild/grid0/pallet5 onClickEvent", "wait 1");
				Assert.Equal(5, Avatar(0).PartsColor.Skin);
				// Category 7002 shows the face move buttons. One step up leaves faceMoveUp
				// disabled, and the eye position is then saved as 1.
				run.Do("call Closet/FaceCategoryPanel/BtnCategory7002 OnTouchEvent", "wait 2", "call Closet/faceMove/faceMoveUp OnClickEvent", "wait 1");
				Assert.Contains("faceMoveUp [CommonButton, UIPlaySound, BtnFaceMove] (disabled)", run.Screen("Closet/faceMove"));
				run.Do("call Closet/btnSave OnClickEvent", "wait 3");
				var saved = run.Player.Server.Store.FindAvatar(1001, 1);
				// The stored avatar for user 1001 carries both edits: skin 5 and eye position 1.
				Assert.Equal(new uint[] { 5, 1 }, new[] { saved.color_data.skin, saved.position_data.eye });
				Assert.Contains("投稿しますか", run.Screen("Popup(Clone)"));
				// The post question is accepted, so the bottom post area offers BtnMoveNote.
				// BtnPostBack then returns to the top bar with its back button.
				Do(run, Ok);
				Assert.Contains("BtnMoveNote", run.Screen("Closet/ContainerBottom2"));
				run.Do("call Closet/ContainerBottom2/BtnPostBack OnClickEvent", "wait 1");
				Assert.Contains("BtnBack", run.Screen("Closet/ContainerTop"));
				// ShowCodePostArea reopens the area directly. BtnMoveNote goes to Note, and after
				// re-entering the closet, BtnPostClose goes to Room.
				run.Do("call Closet ShowCodePostArea", "call Closet/ContainerBottom2/BtnMoveNote OnClickEvent", "wait 3");
				Assert.Equal("Note", run.Scene);
				run.Do("scene Closet", "wait 5", "call Closet ShowCodePostArea", "call Closet/ContainerBottom2/BtnPostClose OnClickEvent", "wait 3");
				Assert.Equal("Room", run.Scene);
			}
		}
	

		[Fact]
		public void SwipingPicksTheNextAvatarAndATapTurnsIt()
		{
			using (var run = OpenCloset())
			{
				// Dragcontrol 100 swipes to the next avatar, and the name label changes to that of
				// panel 3.
				run.Do("call Closet/avatarTweenManager Dragcontrol 100", "wait 1");
				Assert.Contains("\"よにんめ\"", run.Screen("Closet/labelAvatarName"));
				// A click on the front avatar turns it, so its AngleIdx reads 1.
				run.Do("call Closet/avatarTweenManager/avatarPanel3/smileAvatarManager3 OnClick");
				Assert.Equal(1, Avatar(3).AngleIdx);
				// the carousel is free again once the swipe's tweens end
				run.Do("call Closet/avatarTweenManager Dragcontrol -100", "wait 1");
				Assert.Contains("\"みほん\"", run.Screen("Closet/labelAvatarName"));
			}
		}

		[Fact]
		public void ASavedCoordinateIsListedAppliedAndDeleted()
		{
			using (var run = OpenCloset())
			{
				// Code clicks the first saved coordinate in the code list and waits for it to
				// apply.
				const string Code = "call Closet/uiScrollViewCode/dispAreaCode(Clone)/dispGrid/dispCode(Clone) OnClickEvent|wait 3";
				// btnCode opens code mode and two popups are closed. The dress is then taken off,
				// and menu 1 with Code applies the stored coordinate, so 020102 is back on avatar
				// 0.
				Do(run, "call Closet/btnCode OnClickEvent|wait 1", Ok, Ok, Tap("0201"), "call Closet/CodeBar/BtnCodeMenu1 OnClickEvent|wait 5", Code);
				Assert.Contains("020102", Avatar(0).itemIds);
				// Menu 2 marks the coordinate for deletion, so the batch label counts 1. Save and
				// Ok then remove it, leaving avatar_combos empty.
				Do(run, "call Closet/CodeBar/BtnCodeMenu2 OnClickEvent|wait 5", Code);
				Assert.Contains("labelBatch [UILabel] \"1\"", run.Screen("Closet"));
				Do(run, "call Closet/btnSave OnClickEvent|wait 1", Ok);
				Assert.Contains("削除しました", run.Screen("Popup(Clone)"));
				Assert.Empty(run.Player.Server.Store.avatar_combos);
			}
		}

		[Fact]
		public void BackWarnsOfUnsavedChangesAndTheMenuGoesToGachaShopOrSystemTrade()
		{
			using (var run = OpenCloset())
			{
				// Wearing 0501 is an unsaved change, so Back warns. Ok on the warning stays in
				// Closet, while Cancel leaves for Home.
				Do(run, Tap("0501"), "call Closet/ContainerTop/BtnBack OnClickEvent|wait 1");
				Assert.Contains("保存されていません", run.Screen("Popup(Clone)"));
				Do(run, Ok);
				Assert.Equal("Closet", run.Scene);
				Do(run, "call Closet/ContainerTop/BtnBack OnClickEvent|wait 1|call Popup(Clone) OnFinishedFade|call Popup(Clone) UIButton_OnClickCancel|wait 3");
				Assert.Equal("Home", run.Scene);
				// the menu opens over its modal and closes with it
				Do(run, "scene Closet|wait 5|call Closet/ContainerTop/BtnWindowOpen OnClickEvent|wait 1");
				// The two-space indent and the bare line match panelModal only as a direct child
				// of Closet, and both it and popList go once BtnClose is clicked.
				Assert.Contains("\n  panelModal\n", run.Screen("Closet"));
				Do(run, "call Closet/popList/BtnClose OnClickEvent|wait 2");
				Assert.DoesNotContain("popList", run.Screen("Closet"));
				Assert.DoesNotContain("panelModal", run.Screen("Closet"));
				// Menu 1 goes to Shop. The loop then reopens the closet for each "index|scene"
				// entry, so menu 0 leads to Gacha and menu 2 to SystemTrade.
				Do(run, "call Closet/ContainerTop/BtnWindowOpen OnClickEvent|wait 1|call Closet/popList/BtnMenu1 OnClickEvent|wait 3");
				Assert.Equal("Shop", run.Scene);
				foreach (var entry in new[] { "0|Gacha", "2|SystemTrade" })
				{
					string[] menu = entry.Split('|');
					Do(run, "scene Closet|wait 5|call Closet/ContainerTop/BtnWindowOpen OnClickEvent|wait 1|call Closet/popList/BtnMenu" + menu[0] + " OnClickEvent|wait 3");
					Assert.Equal(menu[1], run.Scene);
				}
			}
		}
	}
}
