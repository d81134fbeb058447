using Common;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The garden (own and visited, the event's tree; a blocked visit) and the watering histories.
	/// </summary>
	public class GardenTests
	{
		const string Garden = "Screen_Garden(Clone)";

		[Fact]
		public void OwnAndVisitedGardenAndBlockedVisitGoesToOwnRoom()
		{
			using (var run = new GameRun())
			{
				run.LogIn();
				run.Do("tap Screen_Home(Clone)/Menu(Clone)/containerCB/FooterMenu(Clone)/MainButton0", "tap Screen_Home(Clone)/Menu(Clone)/containerCB/FooterMenu(Clone)/SubMenu0/SubButton1", "wait 5");
				string screen = run.Screen(Garden);
				Assert.Contains("UserNameLabel [UserNameLabel, UILabel] \"みほん\"", screen);
				Assert.Contains("SpriteEventTree [UI2DSprite] sprite=tree_000002_", screen);
				Assert.Contains("BtnWater [UISprite, UIButton]", screen);
				Assert.Contains("SpriteGift", screen);
				Assert.Contains("SpriteDig [UIButton]", screen);
				Assert.Contains("npc_000010_01_disp", screen);
				StaticManager.roomUserId = 1002;
				run.Do("scene Garden", "wait 5");
				Assert.Contains("BtnWater [UISprite, UIButton]", run.Screen(Garden));
				run.Player.Server.Store.blocks.Add(new GameServer.PairRecord { user_id = 1002, target_user_id = 1001 });
				run.Do("scene Garden", "wait 5");
				Assert.True(run.Scene == "Room" || run.Output.ToString().Contains("Scene 'Room' is not in the build"));
				Assert.Equal(1001u, StaticManager.roomUserId);
			}
		}

		[Fact]
		public void WaterHistoryListsWaterBackAndAlready()
		{
			using (var run = new GameRun())
			{
				run.LogIn();
				run.Do("scene WaterHistory", "wait 3");
				string screen = run.Screen("WaterHistory");
				Assert.Contains("grid0 [UIGrid]\n    500 [ListContent]", screen);
				Assert.Contains("labelName [UILabel] \"さくら\"", run.Screen("WaterHistory/grid0/500"));
				Assert.Contains("labelName [UILabel] \"さくら\"", run.Screen("WaterHistory/grid1/500"));
				run.Do("call WaterHistory/grid0/500 OnClickWater", "wait 2");
				Assert.Contains("btnWater [CommonButton, UIPlaySound] (disabled)", run.Screen("WaterHistory/grid1/500"));
				Assert.Equal(2, run.Player.Server.Store.waters.FindAll(r => r.user_id == 1001 && r.target_user_id == 1002).Count);
				run.Do("call WaterHistory/grid0/500 OnClickWater", "wait 2");
				Assert.Equal(2, run.Player.Server.Store.waters.FindAll(r => r.user_id == 1001 && r.target_user_id == 1002).Count);
			}
		}
	}
}
