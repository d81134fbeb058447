using Common.Purchase;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The trade house: items for star pieces, grains to pieces, spare items to pieces, the filter.
	/// </summary>
	public class SystemTradeTests
	{
		static GameRun Enter()
		{
			var run = new GameRun();
			run.LogIn();
			CurrencyBar.Create(BarViewMode.Default, BarViewAnchorType.CenterTop, null);
			run.Do("scene SystemTrade", "wait 3");
			return run;
		}

		[Fact]
		public void Scratch()
		{
			using (var run = Enter())
			{
				System.IO.File.WriteAllText("/tmp/st/screen.txt", run.Screen() + "\n----\n" + run.Output.ToString());
			}
		}
	}
}
