using System.Collections.Generic;
using Common.Purchase;
using StepCount;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Home's parts that run before Home itself: the currency bar over the scenes, the pedometer.
	/// </summary>
	public class HomeTests
	{
		[Fact]
		public void CurrencyBarShowsWalletAndKeepsCoinGains()
		{
			using (var run = new GameRun())
			{
				run.LogIn();
				bool? created = null;
				CurrencyBar.Create(BarViewMode.Default, BarViewAnchorType.CenterTop, ok => created = ok);
				run.Do("wait 1");
				Assert.True(created);
				string bar = run.Screen("CurrencyBar(Clone)");
				Assert.Contains("LabelGem [UILabel] \"1,230\"", bar);
				Assert.Contains("LabelCoin [UILabel] \"2,500\"", bar);
				CurrencyBar.SharedInstance.UpdateFrom(new Data.CoinGainData { gain_count = 100 });
				CurrencyBar.SharedInstance.ViewMode = BarViewMode.GemOnly;
				bar = run.Screen("CurrencyBar(Clone)");
				Assert.DoesNotContain("LabelCoin", bar);
				CurrencyBar.SharedInstance.ViewMode = BarViewMode.CoinOnly;
				Assert.Contains("LabelCoin [UILabel] \"2,600\"", run.Screen("CurrencyBar(Clone)"));
				run.Do("scene Title", "wait 1");
				Assert.Contains("LabelCoin", run.Screen("CurrencyBar(Clone)"));
			}
		}

		[Fact]
		public void PedometerReportsTodayForCoinsAndWalkingEventRewards()
		{
			using (var run = new GameRun())
			{
				run.LogIn();
				Plugins.AndroidStep.StepsPerDay = 5200;
				bool? ready = null;
				StepCountRequest.Create(ok => ready = ok);
				run.Do("wait 1");
				Assert.True(ready);
				var request = StepCountRequest.SharedInstance;
				Assert.True(request.IsEvent);
				Assert.Equal(1000, request.NextRewardStepCnt);
				List<WalkRewardItemData> items = null;
				Data.CoinGainData coins = null;
				request.RequestUpdateStepCount((list, gain) => { items = list; coins = gain; });
				run.Do("wait 1");
				Assert.Equal(50u, coins.gain_count);
				Assert.Equal("コイン", Assert.Single(items).Name);
				Assert.Equal(2500 + 50 + 300, run.Player.Server.Store.WalletOf(1001).coin_count);
				request.RequestUpdateStepCount((list, gain) => { items = list; coins = gain; });
				run.Do("wait 1");
				Assert.Null(items);
				Assert.Equal(0u, coins.gain_count);
				request.UpdateStatus(ok => ready = ok);
				run.Do("wait 1");
				Assert.Equal(5200, request.LatestStepCount);
				Assert.Equal(6000, request.NextRewardStepCnt);
			}
		}

		[Fact]
		public void PedometerOffWhenThePhoneHasNoStepSensorUntilItComesBack()
		{
			using (var run = new GameRun())
			{
				Plugins.AndroidStep.StepsPerDay = -1;
				run.LogIn();
				var manager = Valralix.StepCount.StepCountManager.SharedInstance;
				Assert.False(manager.IsPermanentEnable);
				bool? needUpdate = null;
				StepCountRequest.Create(ok => { });
				run.Do("wait 1");
				StepCountRequest.SharedInstance.CheckNeedUpdateInfo(need => needUpdate = need);
				Assert.False(needUpdate);
				Plugins.AndroidStep.StepsPerDay = 1500;
				UnityEngine.Engine.SendApplicationPause(false);
				run.Do("wait 1");
				Assert.True(manager.IsPermanentEnable);
				StepCountRequest.SharedInstance.CheckNeedUpdateInfo(need => needUpdate = need);
				run.Do("wait 1");
				Assert.True(needUpdate);
			}
		}
	}
}
