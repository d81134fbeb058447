using System.Linq;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The Room: the player's own room from Home's footer, and another user's room from a visit.
	/// </summary>
	public class RoomTests
	{
		const string Footer = "Screen_Home(Clone)/Menu(Clone)/containerCB/FooterMenu(Clone)";

		[Fact]
		public void OwnRoomLoadsItsItemsAndAvatarThenVisitSeatsEveryone()
		{
			using (var run = new GameRun())
			{
				run.LogIn();
				run.Do("tap " + Footer + "/MainButton0", "tap " + Footer + "/SubMenu0/SubButton0", "wait 5");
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
			}
		}
	}
}
