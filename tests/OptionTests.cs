using System.Linq;
using Common;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The Option scene's settings screens, opened from its menu.
	/// </summary>
	public class OptionTests
	{
		const string R = "OptionMenuHelper/";

		static GameRun Open(string view)
		{
			var run = new GameRun();
			run.LogIn();
			run.Do("scene Option", "wait 2", "tap " + R + "MenuWidget/" + view + "Button", "wait 2");
			return run;
		}

		[Fact]
		public void SoundChangesLiveSaveKeepsBackReverts()
		{
			using (var run = Open("Sound"))
			{
				const string V = R + "View_Option_Sound(Clone)/";
				AudioSource bgm = BgmManager.Instance.GetComponent<AudioSource>();
				run.Do("touch 25 0", "tap " + V + "Button_BGM", "tap " + V + "SaveButton", "wait 1");
				Assert.Equal(0.75f, bgm.volume);
				Assert.Equal(0.75f, PlayerPrefs.GetFloat("BGMVolume"));
				run.Do("call Popup(Clone) UIButton_OnClickOk", "touch -50 0", "tap " + V + "Button_BGM");
				Assert.Equal(0f, bgm.volume);
				run.Do("tap " + V + "BackButton", "wait 1");
				Assert.Equal(0.75f, bgm.volume);
				Assert.Contains("SoundButton", run.Screen(R + "MenuWidget"));
			}
		}

		[Fact]
		public void PushAndRandomVisitSwitchesLoadAndSave()
		{
			using (var run = Open("Push"))
			{
				const string V = R + "View_Option_Push(Clone)/PushWidget/";
				run.Do("tap " + V + "MyNoteAgree/OffToggle", "tap " + V + "AllTalk/OffToggle", "tap " + V + "Water/OnToggle", "wait 1");
				var flags = run.Player.Server.Store.OptionsOf(1001).flags;
				Assert.Equal(0, flags["note.pn_note_agree_flag"]);
				Assert.Equal(1, flags["note.pn_note_comment_flag"]);
				Assert.Equal(0, flags["talk.pn_talk_comment_flag"]);
				Assert.Equal(1, flags["pn_garden_water_flag"]);
				run.Do("tap " + R + "View_Option_Push(Clone)/BackButton", "wait 1", "tap " + R + "MenuWidget/PushButton", "wait 2");
				Assert.Contains("MyNoteAgree\n    OnToggle [UIToggle] (off)", run.Screen(V.TrimEnd('/')).Replace("\r", ""));
				Assert.Contains("Water\n    OnToggle [UIToggle] (on)", run.Screen(V.TrimEnd('/')).Replace("\r", ""));

				run.Do("tap " + R + "View_Option_Push(Clone)/BackButton", "wait 1", "tap " + R + "MenuWidget/RandomVisitButton", "wait 2");
				const string W = R + "View_Option_RandomVisit(Clone)/RandomWidget/";
				run.Do("tap " + W + "Permit/OffToggle", "tap " + W + "Same/OnToggle", "wait 1");
				Assert.Equal(0, flags["allow_random_visit_flag"]);
				Assert.Equal(1, flags["prefer_close_start_flag"]);
				Assert.Equal(1, flags["pn_garden_water_flag"]);   // the other options are sent as they were
			}
		}

		[Fact]
		public void StepCounterOffOnAndDeviceCheck()
		{
			using (var run = Open("StepCount"))
			{
				const string V = R + "View_Option_StepCount(Clone)/";
				run.Do("tap " + V + "OffButton", "wait 1", "call Popup(Clone) OnFinishedFade", "call Popup(Clone) UIButton_OnClickOk", "call Popup(Clone) OnFinishedFade", "wait 1");
				Assert.False(Valralix.StepCount.StepCountManager.SharedInstance.IsPermanentEnable);
				run.Do("tap " + V + "OnButton", "wait 1");
				Assert.True(Valralix.StepCount.StepCountManager.SharedInstance.IsPermanentEnable);
				PlayerPrefs.SetInt("ENABLE_STEP_COUNT_DEVICE", 0);
				run.Do("tap " + V + "OffButton", "wait 1", "call Popup(Clone) OnFinishedFade", "call Popup(Clone) UIButton_OnClickOk", "call Popup(Clone) OnFinishedFade", "wait 1", "tap " + V + "OnButton", "wait 1");
				Assert.Contains("端末側の歩数計がOFFになっています。", run.Screen("Popup(Clone)"));
				Assert.False(Valralix.StepCount.StepCountManager.SharedInstance.IsPermanentEnable);
			}
		}

		[Fact]
		public void EmptyBlockListAndHelp()
		{
			using (var run = Open("BlockList"))
			{
				const string V = R + "View_Option_BlockList(Clone)/";
				Assert.Contains("NoBlockLabel", run.Screen(V + "NoBlockLabel"));
				run.Do("tap " + V + "HelpButton");
				Assert.Contains("BlockListHelp", run.Screen(R + "PopupRootObject"));
			}
		}
	
		[Fact]
		public void GemPassbookInquiryAndRules()
		{
			using (var run = Open("PassbookGem"))
			{
				const string V = R + "View_Option_PassbookGem(Clone)";
				Assert.Contains("nameLabel [UILabel] \"ジェム100個\"", run.Screen(V + "/table"));
				run.Do("tap " + V + "/BackButton", "tap " + R + "MenuWidget/InquiryButton", "tap " + R + "View_Option_Inquiry(Clone)/BugReport", "wait 1");
				Assert.Contains("OpenURL: mailto:support@mail.example?subject=%E4%B8%8D%E5%85%B7%E5%90%88%E5%A0%B1%E5%91%8A", run.Output.ToString());
				run.Do("tap " + R + "View_Option_Inquiry(Clone)/BackButton", "tap " + R + "MenuWidget/RuleButton", "wait 1");
				Assert.Contains("＜チョコッとライフのマナーガイド＞", run.Screen(R + "View_Option_Text(Clone)/TextWidget2"));
			}
		}
	}
}
