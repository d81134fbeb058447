using Common.Purchase;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Home's parts that run before Home itself: the currency bar over the scenes.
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
	}
}
