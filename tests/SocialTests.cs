using Common.Purchase;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Talk, FriendList and InviteFriend, opened from a logged-in run with the currency bar Home makes.
	/// </summary>
	public class SocialTests
	{
		static GameRun Open(string scene)
		{
			var run = new GameRun();
			run.LogIn();
			CurrencyBar.Create(BarViewMode.Default, BarViewAnchorType.CenterTop, ok => { });
			run.Do("wait 1", "scene " + scene, "wait 3");
			return run;
		}

		[Fact]
		public void InviteTextsCarryFriendCode()
		{
			using (var run = Open("InviteFriend"))
			{
				run.Do("call InviteFriendControlScript OnClickTwitter", "call InviteFriendControlScript OnClickLINE", "call InviteFriendControlScript OnClickMail");
				string output = run.Output.ToString();
				Assert.Contains("OpenURL: http://twitter.com/intent/tweet?text=", output);
				Assert.Contains("SEED1001", output);
				Assert.Contains("OpenURL: http://line.naver.jp/R/msg/text/?", output);
				Assert.Contains("OpenURL: mailto:?subject=", output);
			}
		}
	}
}
