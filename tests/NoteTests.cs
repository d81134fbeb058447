using System;
using System.Linq;
using Common.Purchase;
using GameServer;
using Note;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The Note scene (Screen_Note flow), opened as its callers open it (ToNoteSceneParam, then "Note").
	/// </summary>
	public class NoteTests
	{
		static GameRun Open(INoteParam param)
		{
			var run = new GameRun();
			run.LogIn();
			// Home makes the currency bar; until Home is in the build the test makes it as Home would
			if (CurrencyBar.SharedInstance == null) CurrencyBar.Create(BarViewMode.Default, BarViewAnchorType.CenterTop, ok => { });
			ToNoteSceneParam.data = param;
			run.Do("scene Note", "wait 5");
			return run;
		}

		[Fact]
		public void Explore()
		{
			using (var run = Open(new NoteParamUser(0, NoteTabType.Timeline)))
			{
				Console.Error.WriteLine(run.Screen());
				Console.Error.WriteLine(run.Output.ToString().Substring(Math.Max(0, run.Output.ToString().Length - 6000)));
			}
		}
	}
}
