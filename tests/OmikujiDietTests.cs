using Common;
using Common.Purchase;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Omikuji (one draw a day, its coins, help, back to the Garden's fox) and Diet (the calorie
	/// search, memos by pages, delete).
	/// </summary>
	public class OmikujiDietTests
	{
		/// <summary>
		/// Logs in, puts up the currency bar Home would have made, and opens the scene from the Garden.
		/// </summary>
		static GameRun Open(string scene)
		{
			var run = new GameRun();
			run.LogIn();
			CurrencyBar.Create(BarViewMode.Default, BarViewAnchorType.CenterTop, ok => { });
			run.Do("wait 1", "call Common.CLifeSceneManager LoadScene Garden", "call Common.CLifeSceneManager LoadScene " + scene, "wait 3");
			return run;
		}

		[Fact]
		public void OmikujiDrawsOnceADayWithCoinsAndGoesBackToTheFox()
		{
			using (var run = Open("Omikuji"))
			{
				Assert.Contains("OmikujiButton", run.Screen("Screen_Omikuji"));
				run.Do("call Screen_Omikuji OnClickOmikuji", "wait 5");
				string screen = run.Screen("Screen_Omikuji");
				Assert.DoesNotContain("OmikujiButton", screen);
				Assert.Contains("NoteButton", screen);
				uint result = ((Note.NoteParamOmikuji)Note.ToNoteSceneParam.data).Data.result_id;
				Assert.Contains("sprite=omikuji_result_" + result, screen);
				int coin = run.Player.Server.Store.omikuji_results.Find(r => r.result_id == result).coin;
				Assert.Equal(2500 + coin, run.Player.Server.Store.WalletOf(1001).coin_count);
				if (coin > 0) Assert.Contains("コイン\\n×" + coin, run.Screen("View_GainCoinPopup(Clone)"));
				run.Do("call Common.CLifeSceneManager LoadScene Garden", "call Common.CLifeSceneManager LoadScene Omikuji", "wait 3");
				screen = run.Screen("Screen_Omikuji");
				Assert.Contains("今日のおみくじはこんな感じでしたよ！", screen);
				Assert.Contains("sprite=omikuji_result_" + result, screen);
				Assert.DoesNotContain("OmikujiButton", screen);
				run.Do("call Screen_Omikuji OnClickHelp");
				Assert.Contains("占いは1日1回です。", run.Screen("Popup(Clone)"));
				run.Do("call Popup(Clone) UIButton_OnClickOk", "call Screen_Omikuji OnClickBack", "wait 2");
				Assert.Equal(Garden.BootMode.Inarin, StaticManager.gardenBoot);
				Assert.Contains("Scene 'Garden' is not in the build", run.Output.ToString());
			}
		}
	}
}
