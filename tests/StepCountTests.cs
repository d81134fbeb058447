using System;
using System.Linq;
using Common;
using Common.Purchase;
using StepCount;
using Xunit;

namespace Tests
{
	/// <summary>
	/// StepCount: today's steps from the phone, the monthly history and its graph, the first-time help.
	/// </summary>
	public class StepCountTests
	{
		/// <summary>
		/// Logs in with a day walked last month (and the steps of the days before today, if given),
		/// makes what Home would have made (the pedometer request, the currency bar) and opens the scene.
		/// </summary>
		static GameRun Open(int steps, params int[] daysBefore)
		{
			var run = new GameRun();
			Plugins.AndroidStep.StepsPerDay = steps;
			run.LogIn();
			DateTime lastMonth = DateTime.Today.AddDays(1 - DateTime.Today.Day).AddMonths(-1);
			run.Player.Server.Store.step_days.Add(new GameServer.StepDay { user_id = 1001, date_id = lastMonth.ToString("yyyyMMdd"), step_count = 8100, coin_count = 80 });
			for (int i = 0; i < daysBefore.Length; i++)
				run.Player.Server.Store.step_days.Add(new GameServer.StepDay { user_id = 1001, date_id = DateTime.Today.AddDays(i - daysBefore.Length).ToString("yyyyMMdd"), step_count = daysBefore[i], coin_count = daysBefore[i] / 100 });
			StepCountRequest.Create(ok => { });
			run.Do("wait 1", "call Common.CLifeSceneManager LoadScene StepCount", "wait 3");
			return run;
		}

		[Fact]
		public void TodayHistoryPagesGraphAndFirstHelp()
		{
			using (var run = Open(5200))
			{
				Assert.Contains("歩数計とは？", run.Screen("View_SlideScrollPop(Clone)"));
				string history = run.Screen("Screen_StepCount/View_StepCount_History");
				Assert.Contains(StepCountTimeLabel.HeaderMonth(DateTime.Today), history);
				Assert.Contains("StepCountLabel [UILabel] \"5,200 歩\"", history);
				run.Do("call Screen_StepCount/View_StepCount_History PreviousButton", "wait 2");
				history = run.Screen("Screen_StepCount/View_StepCount_History");
				Assert.Contains(StepCountTimeLabel.HeaderMonth(DateTime.Today.AddDays(1 - DateTime.Today.Day).AddMonths(-1)), history);
				Assert.Contains("StepCountLabel [UILabel] \"8,100 歩\"", history);
				Assert.DoesNotContain("PreviousButton", history);
				run.Do("call Screen_StepCount OnClickGraphTab", "wait 2", "type Screen_StepCount/View_StepCount_Graph/SortButton 獲得コイン", "wait 1");
				string graph = run.Screen("Screen_StepCount/View_StepCount_Graph");
				Assert.Contains("YUnitLabel [UILabel] \"(枚)\"", graph);
				Assert.Contains("ItemName [UILabel] \"獲得コイン\"", graph);
				run.Do("call Screen_StepCount/View_StepCount_Graph/View_Graph OnClickPreviousButton", "wait 2");
				graph = run.Screen("Screen_StepCount/View_StepCount_Graph");
				Assert.Contains(StepCountTimeLabel.HeaderMonth(DateTime.Today.AddDays(1 - DateTime.Today.Day).AddMonths(-1)), graph);
				Assert.Contains("YMaxLabel [UILabel] \"80\"", graph);
				run.Do("scene Title", "wait 1", "call Common.CLifeSceneManager LoadScene StepCount", "wait 3");
				Assert.Equal(0, run.Count("View_SlideScrollPop(Clone)"));
			}
		}
	
		[Fact]
		public void TodaysStepsSentWithRewardPopupsBeforeTheNoteAndTheWalkingEventCountsItsDays()
		{
			// the walking event's first two days: its goal (5000) reached, then passed; today passes it too
			using (var run = Open(5200, 5000, 5001))
			{
				run.Do("tap Screen_StepCount/View_StepCount_History/Table/ListItem_StepCount_History(Clone)/ToNoteButton", "wait 2");
				var store = run.Player.Server.Store;
				Assert.Contains("コイン\\n×50", run.Screen("View_GainCoinPopup(Clone)"));
				run.Do("call View_GainCoinPopup(Clone) DidTapClose", "wait 2");
				Assert.Contains("目標達成1日のごほうび", run.Screen("View_WalkRewardPopup(Clone)"));
				Assert.Equal(new[] { 2500 + 50 + 300, 1200 }, new[] { store.WalletOf(1001).coin_count, store.WalletOf(1001).free_gem_count });
				run.Do("call View_WalkRewardPopup(Clone) DidTapClose", "wait 3");
				Assert.Equal(5200, ((Note.NoteParamStepCount)Note.ToNoteSceneParam.data).Data.step);
				Assert.Equal("Note", run.Scene);
				// two days passed the goal: the first reward (1 day) is stamped, the second (3 days) not yet
				run.Do("scene Home", "wait 3", "tap Screen_Home(Clone)/WalkEventButton", "wait 2");
				Assert.Contains("AchievementCountLabel [UILabel] \"2\"", run.Screen("WalkingEvent_Popup(Clone)"));
				Assert.Contains("AchieveStampSprite", run.Screen("WalkingEvent_Popup(Clone)/Reward[0]"));
				Assert.DoesNotContain("AchieveStampSprite", run.Screen("WalkingEvent_Popup(Clone)/Reward[1]"));
			}
		}
	}
}
