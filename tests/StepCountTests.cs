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
		/// Logs in with a day walked last month, makes what Home would have made (the pedometer
		/// request, the currency bar) and opens the scene.
		/// </summary>
		static GameRun Open(int steps)
		{
			var run = new GameRun();
			Plugins.AndroidStep.StepsPerDay = steps;
			run.LogIn();
			DateTime lastMonth = DateTime.Today.AddDays(1 - DateTime.Today.Day).AddMonths(-1);
			run.Player.Server.Store.step_days.Add(new GameServer.StepDay { user_id = 1001, date_id = lastMonth.ToString("yyyyMMdd"), step_count = 8100, coin_count = 80 });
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
		public void TodaysStepsSentWithRewardPopupsBeforeTheNote()
		{
			using (var run = Open(5200))
			{
				run.Do("tap Screen_StepCount/View_StepCount_History/Table/ListItem_StepCount_History(Clone)/ToNoteButton", "wait 2");
				var store = run.Player.Server.Store;
				int gain = store.step_days.FindAll(d => d.user_id == 1001).ConvertAll(d => d.coin_count).Sum() - 80;
				Assert.Contains("コイン\\n×" + gain, run.Screen("View_GainCoinPopup(Clone)"));
				run.Do("call View_GainCoinPopup(Clone) DidTapClose", "wait 2");
				Assert.Contains("5000歩のごほうび", run.Screen("View_WalkRewardPopup(Clone)"));
				Assert.Equal(2500 + gain + 300, store.WalletOf(1001).coin_count);
				run.Do("call View_WalkRewardPopup(Clone) DidTapClose", "wait 3");
				Assert.Equal(5200, ((Note.NoteParamStepCount)Note.ToNoteSceneParam.data).Data.step);
				Assert.Equal("Note", run.Scene);
			}
		}
	}
}
