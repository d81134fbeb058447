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

		static GameRun OwnRoom()
		{
			var run = new GameRun();
			run.LogIn();
			run.Do("tap " + Footer + "/MainButton0", "tap " + Footer + "/SubMenu0/SubButton0", "wait 5");
			return run;
		}

		[Fact]
		public void OwnRoomLoadsItsItemsAndAvatarThenVisitSeatsEveryone()
		{
			using (var run = OwnRoom())
			{
				Assert.Equal("Room", run.Scene);
				string room = run.Screen("SceneRoom");
				Assert.Contains("userNameLabel [UILabel] \"みほん\"", room);
				Assert.Contains("Interior_020101 [BaseInteriorWall", room);
				Assert.Contains("Interior_060101 [BaseInteriorFloor", room);
				Assert.Contains("NoteIcon", room);
				Assert.DoesNotContain("rootLoading", room);
				Assert.Contains("FooterMenu(Clone)", room);
				Assert.Equal(1, room.Split('\n').Count(l => l.Contains("AvatarController(Clone)")));

				run.Do("scene Home", "wait 3", "tap " + Footer + "/MainButton0", "tap " + Footer + "/SubMenu0/SubButton2", "wait 1",
					"call Popup(Clone) UIButton_OnClickOk", "call Popup(Clone) OnFinishedFade", "call Popup(Clone) OnFinishedFade", "wait 5");
				room = run.Screen("SceneRoom");
				Assert.Contains("\"さくら\"", room);
				Assert.Equal(1 + run.Player.Server.Store.RoomOf(1002).avatars.Count, room.Split('\n').Count(l => l.Contains("AvatarController(Clone)")));
				run.Do("tap " + RightBottom + "/button2", "wait 2");
				Assert.Contains("お庭の木に水やりをしました。", run.Screen("Popup(Clone)/label"));
				run.Do("call Popup(Clone) OnFinishedFade", "call Popup(Clone) UIButton_OnClickOk", "call Popup(Clone) OnFinishedFade", "wait 1", "tap " + RightBottom + "/button2", "wait 2");
				Assert.Contains("既に水やり済みです", run.Screen("Popup(Clone)/label"));
			}
		}

		[Fact]
		public void UsingTheBedPlaysItsMotionWithGoldShowerAndPaysCoinsOnceADay()
		{
			using (var run = OwnRoom())
			{
				int coins = run.Player.Server.Store.WalletOf(1001).coin_count;
				run.Do("tap SceneRoom/rootInterior/Interior_060101", "wait 10");
				Assert.Contains("ItemSprite [UI2DSprite] sprite=ef_05", run.Screen(Avatar + "/container/SmileAvatar(Clone)/Avatar/effect03"));
				Assert.Contains("_effectGoldShowerPrefab(Clone)", run.Screen(Avatar));
				Assert.Equal(coins + 10, run.Player.Server.Store.WalletOf(1001).coin_count);
				Assert.Contains(string.Format("\"{0:N0}\"", coins + 10), run.Screen("CurrencyBar(Clone)/Coin"));
				run.Do("tap SceneRoom/rootInterior/Interior_060101", "wait 10");
				Assert.Equal(coins + 10, run.Player.Server.Store.WalletOf(1001).coin_count);
			}
		}

		[Fact]
		public void TouchOnAFloorTileWalksThereAndTheDoorLeadsToTheGarden()
		{
			using (var run = OwnRoom())
			{
				// tile (x, y) is at screen (320 + (x - y) * 90, 532 - (x + y) * 36): (4, 4)
				run.Do("touch 320 244", "wait 8");
				var avatar = Object.FindObjectOfType<AvatarController>();
				Assert.Equal(new[] { 4, 4 }, new[] { avatar.PositionX, avatar.PositionY });
				Assert.Equal(new Vector3(0, -288, 0), avatar.transform.localPosition);
				run.Do("touch 320 300", "wait 2");
				Assert.Contains("ProfileAvatar", run.Screen("SceneRoom/uiRoot"));
				run.Do("tap SceneRoom/rootInterior/Interior_020101", "wait 3");
				Assert.Equal("Garden", run.Scene);
			}
		}

		[Fact]
		public void HideAndShowTheUiThenScreenshotSavesAndShares()
		{
			using (var run = OwnRoom())
			{
				run.Do("tap " + RightBottom + "/button3", "wait 1");
				Assert.Null(GameObject.Find("SceneRoom/uiRoot/rootMain"));
				Assert.DoesNotContain("Coin", run.Screen("CurrencyBar(Clone)"));
				run.Do("call SceneRoom/roomMenuHide OnClickShowButton", "wait 1");
				Assert.Contains("button3", run.Screen(RightBottom));
				Assert.Contains("Coin", run.Screen("CurrencyBar(Clone)"));

				run.Do("tap " + RightBottom + "/button2", "wait 1", "call SceneRoom OnClickSSCameraButton", "wait 3",
					"tap SceneRoom/uiRoot/ScreenShotResultPopup(Clone)/saveButton", "wait 2");
				Assert.Contains("保存しました。", run.Screen("SceneRoom/uiRoot/Popup(Clone)"));
				run.Do("call SceneRoom/uiRoot/Popup(Clone) UIButton_OnClickOk", "wait 1");
				Assert.StartsWith("模様替えしてみたよ", SocialConnector.SocialConnector.LastText);
				Assert.True(System.IO.File.Exists(SocialConnector.SocialConnector.LastImagePath));
				Assert.Single(run.Player.Server.Store.sns_posts);
			}
		}
	}
}
