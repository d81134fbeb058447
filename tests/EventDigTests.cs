using Common;
using Common.Purchase;
using Xunit;

namespace Tests
{
	/// <summary>
	/// EventDig: the portal and its pages, score rewards, synthesis and exchange of crops.
	/// </summary>
	public class EventDigTests
	{
		const string Banner = "Screen_Home(Clone)/Menu(Clone)/containerCT/LeftMenu(Clone)/_specialMenuContainer/SpecialMenu(Clone)/SpecialMenuButton_3_RunningEvent";

		/// <summary>
		/// Logs in with the event running and opens it from Home's event banner.
		/// </summary>
		static GameRun Open(string eventId)
		{
			var run = new GameRun();
			run.Player.Server.Store.menu_state.running_event_state.event_id = eventId;
			run.LogIn();
			run.Do("wait 1", "tap " + Banner, "wait 3");
			Assert.Equal("EventDig", run.Scene);
			return run;
		}

		/// <summary>
		/// Back from the portal returns to Home, close to the top scene; Gacha, Garden (one's own) and the trade button leave for theirs.
		/// </summary>
		[Fact]
		public void BackCloseAndTheScenesItLeadsTo()
		{
			using (var run = Open("000001"))
			{
				foreach (var (call, scene) in new[] { ("call EventDig BackSean", "Home"), ("call EventDig CloseSean", "Home"), ("call EventDig GachaSean", "Gacha"), ("call EventDig GardenSean", "Garden"), ("tap EventDig/bt_trade", "SystemTrade") })
				{
					if (run.Scene != "EventDig") run.Do("scene Home", "wait 3", "tap " + Banner, "wait 3");
					run.Do(call, "wait 3");
					Assert.Equal(scene, run.Scene);
				}
				Assert.Equal(StaticManager.userID, StaticManager.roomUserId);
			}
		}

		[Fact]
		public void PortalPagesAndScoreReward()
		{
			using (var run = Open("000001"))
			{
				Assert.Contains("labelSum [UILabel] \"350\"", run.Screen("EventDig"));
				run.Do("call EventDig Change1");
				Assert.Contains("howTo", run.Screen("EventDig"));
				run.Do("call EventDig BackSean", "call EventDig Change2");
				Assert.DoesNotContain("howTo", run.Screen("EventDig"));
				run.Do("call EventDig/gridReward/rewardItem(Clone) OnClickEvent", "wait 1");
				Assert.Contains("報酬を受け取りました\\n\\nジェム\\n×5", run.Screen("Popup(Clone)"));
				Assert.Contains("受取済み", run.Screen("EventDig/gridReward"));
				// the loading modal went once the reward came
				Assert.DoesNotContain("\n  modal\n", run.Screen("EventDig"));
			}
		}

		[Fact]
		public void SynthesisSpendsCropsAndShowsResult()
		{
			using (var run = Open("000002"))
			{
				run.Do("call EventDig/gridSynthesis/synthesisItem(Clone) OnClickEvent", "wait 1", "call Popup(Clone) UIButton_OnClickOk", "wait 8");
				string screen = run.Screen("EventDig");
				Assert.Contains("label [UILabel] \"星のつぶができました♪\"", screen);
				Assert.Contains("label [UILabel] \"×3\"", screen);
				run.Do("call EventDig/panelPop ClosePop", "wait 2");
				screen = run.Screen("EventDig");
				Assert.DoesNotContain("panelPop", screen);
				Assert.Contains("labelCount0 [UILabel] \"7 個\"", screen);
				// a second synthesis in the same visit fills the popup, hidden since its close, and shows it again
				run.Do("call EventDig/gridSynthesis/synthesisItem(Clone) OnClickEvent", "wait 1", "call Popup(Clone) UIButton_OnClickOk", "wait 8");
				Assert.Contains("label [UILabel] \"×3\"", run.Screen("EventDig/panelPop"));
				run.Do("call EventDig/panelPop ClosePop", "wait 2");
				screen = run.Screen("EventDig");
				Assert.Contains("labelCount0 [UILabel] \"2 個\"", screen);
				// the grains are the trade house's: 250 and the 3 made twice, shown there too
				Assert.Contains("label_star_count [UILabel] \"256\"", screen);
				run.Do("tap EventDig/bt_trade", "wait 3");
				Assert.Contains("starGrainCountLabel [CountLabel]\n    _label [UILabel] \"256\"", run.Screen("SceneSystemTrade"));
			}
		}

		[Fact]
		public void ExchangeSpendsCropsAndTooFewDisablesTheButton()
		{
			using (var run = Open("000002"))
			{
				Assert.Contains("btn [CommonButton, UIPlaySound] (disabled)", run.Screen("EventDig/gridSynthesis2"));
				int coins = run.Player.Server.Store.WalletOf(1001).coin_count;
				run.Do("call EventDig/gridSynthesis2/exchangeItem(Clone) OnClickEvent", "wait 1", "call Popup(Clone) OnFinishedFade", "call Popup(Clone) UIButton_OnClickOk", "call Popup(Clone) OnFinishedFade", "wait 2");
				Assert.Contains("交換しました", run.Screen("Popup(Clone)"));
				run.Do("call Popup(Clone) OnFinishedFade", "call Popup(Clone) UIButton_OnClickOk", "wait 2");
				Assert.Contains("labelCount0 [UILabel] \"10 個\"", run.Screen("EventDig"));
				Assert.Equal(coins + 100, run.Player.Server.Store.WalletOf(1001).coin_count);
			}
		}
	}
}
