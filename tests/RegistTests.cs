using Common;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Registration (Regist scene) and the avatar it makes.
	/// </summary>
	public class RegistTests
	{
		static void StartRegist(GameRun run)
		{
			run.Do("wait 3", "call Title OnTouchScreen", "wait 4");
		}

		[Fact]
		public void NewPlayerGetsOwnerIdAndOpeningTypesOut()
		{
			using (var run = new GameRun())
			{
				StartRegist(run);
				Assert.Equal("Regist", run.Scene);
				Assert.Single(run.Player.Server.Store.regist_forms);
				Assert.Contains("openingLabel0 [UILabel, TypewriterEffect]", run.Screen("RegistControlScript"));
				Assert.Contains("SetReceipt[2]", run.Screen("RegistControlScript/setGrid0"));
			}
		}

		[Fact]
		public void BackFromFirstPageGoesToTitleAndStoryPagesStep()
		{
			using (var run = new GameRun())
			{
				StartRegist(run);
				// the scene's texts are not here, so the opening has typed out already and Next goes on
				run.Do("call RegistControlScript NextButtonOnClick");
				Assert.Contains("Balloon0", run.Screen("RegistControlScript/welcomePanel"));
				run.Do("call RegistControlScript BackButtonOnClick");
				Assert.Contains("openingPanel", run.Screen("RegistControlScript"));
				run.Do("call RegistControlScript BackButtonOnClick", "wait 1");
				Assert.Equal("Title", run.Scene);
			}
		}

		[Fact]
		public void TermsLinksPrintUrlsAndDisagreeShowsPopup()
		{
			using (var run = new GameRun())
			{
				StartRegist(run);
				run.Do("call RegistControlScript TermsButtonOnClick", "call RegistControlScript PrivacyPolicyButtonOnClick", "call RegistControlScript DisAgree");
				Assert.Contains("OpenURL: http://app.studio.example/terms/", run.Output.ToString());
				Assert.Contains("OpenURL: http://www.studio.example/privacy/", run.Output.ToString());
				Assert.Contains("同意いただけない場合は", run.Screen("Popup(Clone)"));
			}
		}

		[Fact]
		public void RegisteredPlayerLogsInFromRegist()
		{
			using (var run = new GameRun())
			{
				PlayerPrefs.SetString("PASSWORD", "seedpass0001");
				PlayerPrefs.SetString("OWNERID", Encryption.EncryptString("seedowner0001"));
				run.Do("wait 3", "scene Regist", "wait 3");
				Assert.Equal(1001u, StaticManager.userID);
				Assert.Contains("Scene 'Home' is not in the build", run.Output.ToString());
			}
		}
	}
}
