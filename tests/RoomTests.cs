/*
 * Plays the Room scene: the player's own room, reached from Home's footer, and a visit to user
 * 1002's room. The checks cover avatars, interior items, notes, screenshots and the coin wallet.
 * Each test starts from OwnRoom(). Tests that visit call Visit(), which returns to Home and enters
 * the other room through its popup. Assertions read screen dumps, live AvatarController objects
 * and the server store. Some also read static handoff fields of the Note scene after a scene
 * change.
 */
using System.Linq;
using Room;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The Room: the player's own room from Home's footer, and another user's room from a visit.
	/// </summary>
	public class RoomTests
	{
		const string Footer = "Screen_Home(Clone)/Menu(Clone)/containerCB/FooterMenu(Clone)";
		const string Avatar = "SceneRoom/rootAvatar/AvatarController(Clone)";
		const string RightBottom = "SceneRoom/uiRoot/rootMain/Menu(Clone)/containerRB/RightBottomMenu(Clone)";

		/// <summary>
		/// Logs in as user 1001 and opens the Room through the footer's first main button and its
		/// first sub button, then waits five seconds for the load.
		/// </summary>
		static GameRun OwnRoom()
		{
			var run = new GameRun();
			run.LogIn();
			run.Do("tap " + Footer + "/MainButton0", "tap " + Footer + "/SubMenu0/SubButton0", "wait 5");
			return run;
		}

		/// <summary>
		/// Reloads Home and picks the footer's third sub button, then answers the confirmation
		/// popup and its two fade finishes. It waits for the visited room to load and closes the
		/// tutorial.
		/// </summary>
		static void Visit(GameRun run)
		{
			run.Do("scene Home", "wait 3", "tap " + Footer + "/MainButton0", "tap " + Footer + "/SubMenu0/SubButton2", "wait 1",
				"call Popup(Clone) UIButton_OnClickOk", "call Popup(Clone) OnFinishedFade", "call Popup(Clone) OnFinishedFade", "wait 5", "call LoadingManager CloseTutorial");
		}

		[Fact]
		public void VisitSeatsEveryoneThenDanceAndTheMessageBoard()
		{
			using (var run = OwnRoom())
			{
				Visit(run);
				// The avatars are collected once, so the motion checks before and after the dance
				// apply to the same objects.
				var avatars = Object.FindObjectsOfType<AvatarController>();
				// On a visit every avatar starts in motion 32, and choosing the first dance
				// switches all of them to motion 144.
				Assert.All(avatars, a => Assert.Equal(32, a.MotionId));
				run.Do("tap " + RightBottom + "/button1", "wait 2", "tap SceneRoom/uiRoot/DancePopup(Clone)/danceButton1", "tap SceneRoom/uiRoot/DancePopup(Clone)/_okButton", "wait 3");
				Assert.All(avatars, a => Assert.Equal(144, a.MotionId));
				// The dance is registered on the server under user 1001. The main UI is removed
				// while the dance runs, and only a finish button remains.
				Assert.Contains(1001, run.Player.Server.Store.dancers);
				Assert.Null(GameObject.Find("SceneRoom/uiRoot/rootMain"));
				Assert.Contains("danceFinishButton", run.Screen("SceneRoom"));
				run.Do("call SceneRoom OnClickDanceFinishButton", "wait 1");
				// Finishing the dance brings the right-bottom menu back and removes the finish
				// button.
				Assert.Contains("button3", run.Screen(RightBottom));
				Assert.DoesNotContain("danceFinishButton", run.Screen("SceneRoom"));

				// the message board: empty, then too long, get the code's popups; then a post lands on their board
				const string Board = "SceneRoom/uiRoot/rootMain/Menu(Clone)/PopupMessageBoard(Clone)";
				// The three popup-closing steps are kept in one newline-joined constant and split
				// into an array wherever they are used.
				const string ClosePopup = "call Popup(Clone) OnFinishedFade\ncall Popup(Clone) UIButton_OnClickOk\ncall Popup(Clone) OnFinishedFade";
				// Posting with an empty input gets the "please enter text" popup.
				run.Do("tap " + RightBottom + "/button3", "wait 2", "call " + Board + " OnFinishedFade", "call " + Board + " OnclickPost", "wait 1");
				Assert.Contains("文字を入力してください。", run.Screen("Popup(Clone)/label"));
				run.Do(ClosePopup.Split('\n'));
				// A single unbroken line of 161 characters is rejected with the ten-lines message,
				// so the limit is not a count of typed line breaks only.
				run.Do("type " + Board + "/uiInput " + new string('あ', 161), "call " + Board + " OnclickPost", "wait 1");
				Assert.Contains("コメントは10行以内で投稿してください。", run.Screen("Popup(Clone)/label"));
				run.Do(ClosePopup.Split('\n'));
				// A short post passes after its confirmation popup. The store then holds a type-4
				// note from 1001 to 1002 with that text.
				run.Do("type " + Board + "/uiInput またね", "call " + Board + " OnclickPost", "wait 1", "call Popup(Clone) OnFinishedFade", "call Popup(Clone) UIButton_OnClickOk", "call Popup(Clone) OnFinishedFade", "wait 2");
				Assert.Contains("投稿しました。", run.Screen("Popup(Clone)/label"));
				Assert.Contains(run.Player.Server.Store.notes, n => n.note_type == 4 && n.user_id == 1001 && n.counterpart_user_id == 1002 && n.note_description == "またね");
			}
		}

		[Fact]
		public void OwnRoomLoadsItsItemsAndAvatarThenVisitSeatsEveryone()
		{
			using (var run = OwnRoom())
			{
				// The scene's name is "Room". The screen shows the owner's name label, a wall and
				// a floor item, the note icon, the footer and no loading root.
				Assert.Equal("Room", run.Scene);
				string room = run.Screen("SceneRoom");
				Assert.Contains("userNameLabel [UILabel] \"みほん\"", room);
				Assert.Contains("Interior_020101 [BaseInteriorWall", room);
				Assert.Contains("Interior_060101 [BaseInteriorFloor", room);
				Assert.Contains("NoteIcon", room);
				Assert.DoesNotContain("rootLoading", room);
				Assert.Contains("FooterMenu(Clone)", room);
				// The own room shows exactly one avatar, the player's.
				Assert.Equal(1, room.Split('\n').Count(l => l.Contains("AvatarController(Clone)")));
				// the player's own avatar has no AI (it neither wanders nor plays motions by itself); the others' have
				Assert.Contains("AvatarController(Clone) [AvatarController]\n", room);

				// After the visit, the count is the visitor plus every avatar stored in 1002's
				// room. Only those visited avatars carry AvatarAI.
				Visit(run);
				room = run.Screen("SceneRoom");
				Assert.Contains("\"さくら\"", room);
				Assert.Equal(1 + run.Player.Server.Store.RoomOf(1002).avatars.Count, room.Split('\n').Count(l => l.Contains("AvatarController(Clone)")));
				Assert.Equal(run.Player.Server.Store.RoomOf(1002).avatars.Count, room.Split('\n').Count(l => l.Contains("AvatarController(Clone) [AvatarController, AvatarAI]")));
				// On a visit the second right-bottom button waters the garden tree. A second tap
				// the same day is refused with "already watered".
				run.Do("tap " + RightBottom + "/button2", "wait 2");
				Assert.Contains("お庭の木に水やりをしました。", run.Screen("Popup(Clone)/label"));
				run.Do("call Popup(Clone) OnFinishedFade", "call Popup(Clone) UIButton_OnClickOk", "call Popup(Clone) OnFinishedFade", "wait 1", "tap " + RightBottom + "/button2", "wait 2");
				Assert.Contains("既に水やり済みです", run.Screen("Popup(Clone)/label"));

				// every avatar loaded (the visitor and theirs); their note box opens their Note
				Assert.Equal(new[] { "1001/1", "1002/1", "1002/2" }, Object.FindObjectsOfType<AvatarController>().Select(a => a.UserId + "/" + a.AvatarId).OrderBy(x => x));
				// Tapping the note icon on the visited floor opens Note for user 1002.
				// LoadOtherUserID and ToNoteSceneParam carry that id into the Note scene.
				run.Do("call Popup(Clone) OnFinishedFade", "call Popup(Clone) UIButton_OnClickOk", "call Popup(Clone) OnFinishedFade", "wait 1",
					"tap SceneRoom/rootInterior/Interior_130101/New Game Object/NoteIcon", "wait 5");
				Assert.Equal("Note", run.Scene);
				Assert.Equal(new[] { 1002u, 1u }, new[] { Note.LoadOtherUserID.otherUserID, (uint)Note.LoadOtherUserID.otherUserFlag });
				Assert.Equal(1002u, Note.ToNoteSceneParam.data.UserId);
			}
		}

		[Fact]
		public void UsingTheBedPlaysItsMotionWithGoldShowerAndPaysCoinsOnceADay()
		{
			using (var run = OwnRoom())
			{
				// The starting coin count is read first so the reward can be checked as a
				// difference.
				int coins = run.Player.Server.Store.WalletOf(1001).coin_count;
				var avatar = Object.FindObjectOfType<AvatarController>();
				// Tapping the bed makes the avatar use it. After ten seconds its effect sprite and
				// the gold shower are shown, and the wallet has gained 10 coins.
				run.Do("tap SceneRoom/rootInterior/Interior_060101", "wait 10");
				Assert.Contains("ItemSprite [UI2DSprite] sprite=ef_05", run.Screen(Avatar + "/container/SmileAvatar(Clone)/Avatar/effect03"));
				Assert.Contains("_effectGoldShowerPrefab(Clone)", run.Screen(Avatar));
				Assert.Equal(coins + 10, run.Player.Server.Store.WalletOf(1001).coin_count);
				// The currency bar formats coins with N0 group separators, so the expected label
				// is built the same way.
				Assert.Contains(string.Format("\"{0:N0}\"", coins + 10), run.Screen("CurrencyBar(Clone)/Coin"));
				// get up (a step to a floor tile), then lie down again: the second use pays nothing today
				run.Do("touch 320 244", "wait 8");
				Assert.Equal(4, avatar.MotionId);
				// Lying down again plays motion 92 but leaves the wallet at the first reward, so
				// the payout happens only once a day.
				run.Do("tap SceneRoom/rootInterior/Interior_060101", "wait 10");
				Assert.Equal(92, avatar.MotionId);
				Assert.Equal(coins + 10, run.Player.Server.Store.WalletOf(1001).coin_count);
				// The note icon still opens Note after the bed was used.
				run.Do("tap SceneRoom/rootInterior/Interior_130101/New Game Object/NoteIcon", "wait 5");
				Assert.Equal("Note", run.Scene);
			}
		}

		[Fact]
		public void TouchOnAFloorTileWalksThereAndTheDoorLeadsToTheGarden()
		{
			using (var run = OwnRoom())
			{
				// tile (x, y) is at screen (320 + (x - y) * 90, 532 - (x + y) * 36): (4, 4)
				run.Do("touch 320 244", "wait 8");
				// Tile 4,4 is reached with local position y = -(4 + 4) × 36 = -288, the same
				// offset used for the screen point.
				var avatar = Object.FindObjectOfType<AvatarController>();
				Assert.Equal(new[] { 4, 4 }, new[] { avatar.PositionX, avatar.PositionY });
				Assert.Equal(new Vector3(0, -288, 0), avatar.transform.localPosition);
				// A second touch at 320,300, just below that tile's point, brings up ProfileAvatar
				// under uiRoot.
				run.Do("touch 320 300", "wait 2");
				Assert.Contains("ProfileAvatar", run.Screen("SceneRoom/uiRoot"));
				// a touch on the UI (its buttons stand at its centre) is the UI's: the room makes no avatar of it
				run.Do("touch 320 568", "wait 2");
				// A touch at 320,568 falls on the UI, so still only the one avatar exists.
				Assert.Single(Object.FindObjectsOfType<AvatarController>());
				// The wall item Interior_020101 works as the door and loads the Garden scene.
				run.Do("tap SceneRoom/rootInterior/Interior_020101", "wait 3");
				Assert.Equal("Garden", run.Scene);
			}
		}

		[Fact]
		public void AnAnimatedFloorItemFacingBackKeepsItsBackFramesAsItAnimates()
		{
			using (var run = new GameRun())
			{
				run.LogIn();
				// Edits the store before the Room loads: chair 050101 gets two animation frames
				// and the placed copy faces direction 2.
				GameServer.Store store = run.Player.Server.Store;
				store.room_items.Find(i => i.item_id == "050101").frame_count = 2;
				store.RoomOf(1001).items.Find(i => i.item_id == "050101").direction = 2;
				run.Do("tap " + Footer + "/MainButton0", "tap " + Footer + "/SubMenu0/SubButton0", "wait 5");
				string frames = "";
				// Samples the chair six times, 0.1 seconds apart, so the animation passes through
				// both frames.
				for (int i = 0; i < 6; i++)
				{
					run.Do("wait 0.1");
					frames += run.Screen("SceneRoom/rootInterior/Interior_050101");
				}
				// Every sampled sprite must come from the "1_" frame names, never from "0_".
				Assert.Contains("sprite=1_0", frames);
				Assert.DoesNotContain("sprite=0_", frames);
			}
		}

		[Fact]
		public void TheBathMotionFacingSideDrawsWithoutItsFrontOnlyProp()
		{
			using (var run = OwnRoom())
			{
				// Plays motion 96 facing direction 2 on the player's avatar. The test passes only
				// if no exception text reached the run's output.
				run.Do("call " + Avatar + " MotionChange 96 2", "wait 1");
				Assert.DoesNotContain("Exception", run.Output.ToString());
			}
		}

		[Fact]
		public void HideAndShowTheUiThenScreenshotSavesSharesAndPostsToNote()
		{
			using (var run = OwnRoom())
			{
				// The third right-bottom button hides the main UI and the coin bar. The show
				// button of roomMenuHide brings both back.
				run.Do("tap " + RightBottom + "/button3", "wait 1");
				Assert.Null(GameObject.Find("SceneRoom/uiRoot/rootMain"));
				Assert.DoesNotContain("Coin", run.Screen("CurrencyBar(Clone)"));
				run.Do("call SceneRoom/roomMenuHide OnClickShowButton", "wait 1");
				Assert.Contains("button3", run.Screen(RightBottom));
				Assert.Contains("Coin", run.Screen("CurrencyBar(Clone)"));

				// Takes a screenshot through the camera button and saves it from the result popup.
				run.Do("tap " + RightBottom + "/button2", "wait 1", "call SceneRoom OnClickSSCameraButton", "wait 3",
					"tap SceneRoom/uiRoot/ScreenShotResultPopup(Clone)/saveButton", "wait 2");
				Assert.Contains("保存しました。", run.Screen("SceneRoom/uiRoot/Popup(Clone)"));
				// Confirming the save popup shares the shot. SocialConnector records the text and
				// an image file that exists on disk, and the server stores one SNS post.
				run.Do("call SceneRoom/uiRoot/Popup(Clone) UIButton_OnClickOk", "wait 1");
				Assert.StartsWith("模様替えしてみたよ", SocialConnector.SocialConnector.LastText);
				Assert.True(System.IO.File.Exists(SocialConnector.SocialConnector.LastImagePath));
				Assert.Single(run.Player.Server.Store.sns_posts);

				// post the room to Note: the footer's avatar post hands the capture to Note, posted with its picture
				const string RoomFooter = "SceneRoom/uiRoot/rootMain/Menu(Clone)/containerCB/FooterMenu(Clone)";
				const string Input = "Note_Panel_Object/View_Note_Input(Clone)/";
				// Goes back from the screenshot, opens the room footer's post entry to reach
				// Note's input view, types a caption and checks the image before posting.
				run.Do("call SceneRoom OnClickSSBackButton", "tap " + RoomFooter + "/MainButton1", "tap " + RoomFooter + "/SubMenu1/SubButton5", "wait 5", "call LoadingManager CloseTutorial",
					"type " + Input + "ImageInputFrame 模様替えしました", "tap " + Input + "ImageCheckButton", "wait 1", "tap " + Input + "NormalPostButton", "wait 3");
				// The room capture reaches Note as a NoteParamRoom. The stored note carries user
				// 1001, the room category and the caption.
				Assert.IsType<Note.NoteParamRoom>(Note.ToNoteSceneParam.data);
				Assert.Contains("投稿しました。", run.Screen("Popup(Clone)/label"));
				var note = run.Player.Server.Store.notes.Last();
				Assert.Equal(new object[] { 1001, Note.NoteDefine.ID_CATEGORY_ROOM, "模様替えしました" }, new object[] { note.user_id, (uint)note.category_id, note.note_description });
				// The attached image is stored under note/<note_id>.png.
				Assert.EndsWith("note/" + note.note_id + ".png", note.attached_image_url);
				run.Do("call Popup(Clone) UIButton_OnClickOk", "wait 3");
				// Back on the player's Note top, the posted image appears as a 512x400 sprite in
				// the table.
				Assert.Contains("ImageSprite [UI2DSprite] sprite=(512x400)", run.Screen("Note_Panel_Object/View_Note_Top_Self(Clone)/NoteTable"));
			}
		}
	}
}
