/*
 * Exercises the profile popups by calling ProfileAvatar.Show or ProfileRobo.Show with a user id,
 * as their callers do. The test then invokes popup methods with "call" commands. It checks screen
 * dumps, scene changes, the static fields that hand data to the next scene, and the fake server's
 * store. The logged-in player is 1001. Between steps the tests change the store directly
 * (friendships, blocks, failure modes) and reopen the popup so it fetches again. Popup fade ends
 * are inspector-wired, so the Ok sequence calls them explicitly.
 */
using System.Linq;
using GameServer;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The profile popups and the report popup, opened as their callers do (ProfileAvatar.Show).
	/// </summary>
	public class ProfileTests
	{
		/// <summary>
		/// Path of the avatar profile popup for any user shown, not just for user 1002.
		/// </summary>
		const string Sakura = "ProfileAvatar(Clone)";
		// OK on the oldest popup, then its fades in and out end (their On Finished is inspector wiring)
		static readonly string[] Ok = { "call Popup(Clone) UIButton_OnClickOk", "call Popup(Clone) OnFinishedFade", "call Popup(Clone) OnFinishedFade", "wait 1" };

		/// <summary>
		/// Logs in and shows the profile of userId. The caller disposes the run.
		/// </summary>
		static GameRun Open(uint userId)
		{
			var run = new GameRun();
			run.LogIn();
			run.Do("call Profile.ProfileAvatar Show " + userId, "wait 2");
			return run;
		}

		[Fact]
		public void OtherProfileMasksFieldsByVisibility()
		{
			using (var run = Open(1002))
			{
				string screen = run.Screen(Sakura);
				Assert.Contains("labelName [UILabel] \"さくら\"", screen);
				Assert.Contains("labelBirthdayData [UILabel] \"ひみつ\"", screen);   // friends only
				Assert.Contains("labelAgeData [UILabel] \"ひみつ\"", screen);        // hidden
				Assert.Contains("labelJobData [UILabel] \"会社員\"", screen);        // public
				Assert.Contains("labelBtn1 [UILabel] \"友だち申請\"", screen);
				// No error code appears anywhere on screen, which means the profile fetch
				// succeeded.
				Assert.DoesNotContain("error_code", run.Screen());
				// A friendship added straight into the store. Reopening the popup shows
				// friends-only fields, and the first button becomes talk instead of friend
				// request.
				run.Player.Server.Store.friends.Add(new PairRecord { user_id = 1001, target_user_id = 1002 });
				run.Do("call " + Sakura + " Close", "wait 2", "call Profile.ProfileAvatar Show 1002", "wait 2");
				screen = run.Screen(Sakura);
				Assert.Contains("labelBirthdayData [UILabel] \"4月3日\"", screen);
				Assert.Contains("labelBtn1 [UILabel] \"１：１トーク\"", screen);
			}
		}

		[Fact]
		public void ButtonsLeadToRoomGardenFriendsTalkAndNote()
		{
			const string Friend = "FriendList/ProfileAvatar(Clone)";
			using (var run = new GameRun())
			{
				run.LogIn();
				// On the player's own profile, Btn1 opens the friend list scene.
				run.Do("tap Screen_Home(Clone)/ProfileButton", "wait 2", "call " + Sakura + " OnClickBtn1", "wait 5");
				Assert.Equal("FriendList", run.Scene);
				// a friend whose profile never set a hobby or introduction
				run.Do("call FriendList/grid/0 ProfileOpen", "wait 2", "call " + Friend + " OnClickBtn1", "wait 5");
				// The talk scene reads these static fields to learn which talk to open, here flag
				// 1 with friend 2002.
				Assert.Equal(new uint[] { 1, 2002 }, new[] { (uint)Talk.TalkFlag.talkFlag, Talk.TalkFlag.userId });
				Assert.Equal("Talk", run.Scene);
				Assert.DoesNotContain("Exception", run.Output.ToString());
				// Back from Talk to the friend list, then the friend's Btn3 goes to Note.
				run.Do("call TalkControlScript LoadPrevSceneButtonOnClick", "wait 3", "call FriendList/grid/0 ProfileOpen", "wait 2", "call " + Friend + " OnClickBtn3", "wait 5");
				Assert.Equal("Note", run.Scene);
				Assert.Equal(new[] { 2002, 1 }, new[] { (int)Note.LoadOtherUserID.otherUserID, Note.LoadOtherUserID.otherUserTab });   // its greeting board
				// Btn0 on another player's profile enters their room and sets roomUserId for the
				// Room scene.
				run.Do("call Profile.ProfileAvatar Show 2002", "wait 2", "call " + Sakura + " OnClickBtn0", "wait 5");
				Assert.Equal("Room", run.Scene);
				Assert.Equal(2002, (int)Common.StaticManager.roomUserId);
				// Shown again while already in that room, Btn0 becomes the garden button and leads
				// to Garden.
				run.Do("call Profile.ProfileAvatar Show 2002", "wait 2");
				Assert.Contains("labelBtn0 [UILabel] \"お庭へ\"", run.Screen(Sakura));
				run.Do("call " + Sakura + " OnClickBtn0", "wait 5");
				Assert.Equal("Garden", run.Scene);
			}
		}

		[Fact]
		public void WaterOncePerDayAndBlockLimit()
		{
			using (var run = Open(1002))
			{
				run.Do("call " + Sakura + " OnClickWater", "wait 1");
				Assert.Contains("さくらさんのお庭の木に\\n水やりをしました。", run.Screen());
				// Running the water execute again on the same day is refused with the
				// already-watered message.
				run.Do("call " + Sakura + " GardenWaterExecute", "wait 1");
				Assert.Contains("既に水やり済みです。", run.Screen());
				Store store = run.Player.Server.Store;
				// Fills the block list to BLOCKLIST_MAX with made-up ids from 5000 up, so the next
				// block is refused and no record for 1002 is made.
				for (int i = 0; i < Server.BLOCKLIST_MAX; i++) store.blocks.Add(new PairRecord { user_id = 1001, target_user_id = 5000 + i });
				run.Do("call " + Sakura + " BlockExec", "wait 1");
				Assert.Contains("ブロックリストが上限に達しているため", run.Screen());
				Assert.False(store.Has(store.blocks, 1001, 1002));
			}
		}

		[Fact]
		public void CopyCodeFriendRequestAndTwoStepBlock()
		{
			const string Edit = Sakura + "/PanelEdit(Clone)";
			using (var run = Open(1002))
			{
				// Copies the shown player's friend code to the system clipboard and confirms with
				// a popup.
				run.Do("call " + Sakura + " SetClipoard", "wait 1");
				Assert.Equal("SAKU1002", UnityEngine.GUIUtility.systemCopyBuffer);
				run.Do(Ok);
				run.Do("call " + Sakura + " OnClickFriendRequest", "type " + Edit + "/uiInputFriendApply よろしくね", "call " + Edit + " FriendApplyExecute", "wait 1");
				// The count label is message length over limit: the five-character message against
				// 22.
				Assert.Contains("labelFriendApplyCnt [UILabel] \"5 / 22\"", run.Screen(Edit));
				run.Do(Ok);
				Assert.Contains("友だち申請しました", run.Screen("Popup(Clone)"));
				Store store = run.Player.Server.Store;
				// Single also proves that exactly one request from 1001 to 1002 was stored.
				Assert.Equal("よろしくね", store.friend_requests.Single(r => r.user_id == 1001 && r.target_user_id == 1002).text);
				run.Do(Ok);
				store.friends.Add(new PairRecord { user_id = 1001, target_user_id = 1002 });
				// With a friendship in place, blocking takes two popups. The second one warns that
				// the friendship is removed at the same time.
				run.Do("call " + Sakura + " Close", "wait 2", "call Profile.ProfileAvatar Show 1002", "wait 2", "call " + Sakura + " BlockAlert", "wait 1");
				run.Do(Ok);
				Assert.Contains("同時に友だち解除も行います。", run.Screen("Popup(Clone)"));
				// Nothing is blocked until the second popup's OK.
				Assert.False(store.Has(store.blocks, 1001, 1002));
				run.Do(Ok);
				Assert.True(store.Has(store.blocks, 1001, 1002));
				Assert.False(store.AreFriends(1001, 1002));
				run.Do(Ok);
				run.Do("wait 2");
				// After the final OK the game moves to the Option scene's block list, and the
				// block list flag reads 0 once it is there.
				Assert.Equal("Option", run.Scene);   // its block list, with the one just blocked
				Assert.Contains("nameLabel [UILabel] \"さくら\"", run.Screen("OptionMenuHelper/View_Option_BlockList(Clone)/Grid"));
				Assert.Equal(0, Option.BlocklistFlag.blockFlag);
			}
		}

		[Fact]
		public void OwnEditsNameLockAndBirthdayOnce()
		{
			const string Edit = "ProfileAvatar(Clone)/PanelEdit(Clone)";
			using (var run = Open(1001))
			{
				run.Do("call " + Sakura + " ShowEditTweet", "type " + Edit + "/uiInputTweet はじめまして");
				// The count label is tweet length over limit: the six-character tweet against 45.
				Assert.Contains("\"6 / 45\"", run.Screen(Edit + "/labelTweetCnt"));
				run.Do("call " + Edit + " SaveTweet", "wait 1");
				run.Do(Ok);
				run.Do("call " + Sakura + " ShowEditName", "type " + Edit + "/uiInputName はなこ", "call " + Edit + " SaveName", "wait 1");
				run.Do(Ok);
				User me = run.Player.Server.Store.users.Find(u => u.user_id == 1001);
				Assert.Equal(new[] { "はじめまして", "はなこ" }, new[] { me.profile.tweet, me.name });
				run.Do("call " + Sakura + " Close", "wait 2", "call Profile.ProfileAvatar Show 1001", "wait 2", "call " + Sakura + " ShowEditName");
				// Reopening the name editor shows the last change date, which marks the name as
				// locked for now.
				Assert.Contains("前回変更日時：", run.Screen(Edit + "/labelCaution2"));
				// The list indexes 3 and 9 select month 4 and day 10, so both lists count from
				// zero.
				run.Do("call " + Edit + " Close", "wait 1", "call " + Sakura + " OnClickBtn3", "wait 1",
					"call " + Edit + "/profileBirthManager CheckSelect 0 3", "call " + Edit + "/profileBirthManager CheckSelect 1 9",
					"call " + Edit + " SetBirthText", "call " + Edit + " OnClickSaveProfile", "wait 1");
				Assert.Contains("この誕生日でよろしいですか？", run.Screen("Popup(Clone)"));
				run.Do("call Popup(Clone) UIButton_OnClickOk", "wait 2");
				Assert.Equal(4, (int)me.profile.birth_month);
				Assert.Contains("labelBirthdayData [UILabel] \"4月10日\"", run.Screen(Sakura));
				// Once a birthday is saved, its button is gone: it can be set only once.
				Assert.DoesNotContain("btnBirthDay", run.Screen(Edit));
				// the birthday hidden: others' user/get no longer has it
				run.Do("call " + Edit + " ShowBirthdayFriendOpen", "call " + Edit + " SetOpenType 3", "call " + Edit + " OnClickSaveProfile", "wait 2");
				Server server = run.Player.Server;
				Assert.Equal(0u, server.UserDataFor(me, server.Store.FindUser(1002)).birth_month);
			}
		}

		[Fact]
		public void OwnEditFailuresKeepEditsUnsavedAndShowTheError()
		{
			const string Edit = Sakura + "/PanelEdit(Clone)";
			using (var run = Open(1001))
			{
				User me = run.Player.Server.Store.users.Find(u => u.user_id == 1001);
				// A birthday is seeded, so the edit panel opens on a player who already has one.
				me.profile.birth_month = 4;
				me.profile.birth_day = 10;
				// Profile updates fail from here on.
				run.Player.Server.Mode = "fail:user_profile_update/execute";
				run.Do("call " + Sakura + " OnClickBtn3", "wait 1", "type " + Edit + "/uiInputIntroduction よろしく", "call " + Edit + " ChangeIntroductionValue",
					"call " + Edit + " OnClickSaveProfile", "wait 1");
				Assert.Contains("labelAgeOpen [UILabel] \"全体に公開\"", run.Screen(Edit));   // never set: sent as public
				Assert.Contains("エラーが発生しました。", run.Screen(Edit + "/Popup(Clone)"));
				// This error popup sits under the edit panel, so the Ok paths are rewritten to
				// reach it.
				run.Do(Ok.Select(line => line.Replace("Popup(Clone)", Edit + "/Popup(Clone)")).ToArray());
				run.Do("call " + Edit + " Close", "wait 1");
				// Closing the panel with the failed edit still pending warns that the changes are
				// not saved.
				Assert.Contains("変更内容が保存されていません。", run.Screen("Popup(Clone)"));
				run.Do(Ok);
				// With user/get failing, reopening the editor shows error_code 1 in a popup and
				// must log no exception.
				run.Player.Server.Mode = "fail:user/get";
				run.Do("call " + Sakura + " OnClickBtn3", "wait 1");
				Assert.Contains("[error_code=1]", run.Screen("Popup(Clone)"));
				Assert.DoesNotContain("Exception", run.Output.ToString());
			}
		}

		[Fact]
		public void RobotOwnerEditsOthersReport()
		{
			const string Robo = "ProfileRobo(Clone)", Edit = Robo + "/PanelEdit(Clone)";
			using (var run = Open(1001))
			{
				// Shows owner 1001's avatar number 2, the same record FindAvatar(1001, 2) reads
				// below.
				run.Do("call " + Sakura + " Close", "wait 2", "call Profile.ProfileRobo Show 1001 2", "wait 2");
				Assert.Contains("labelTweet [UILabel] \"おそうじ中\"", run.Screen(Robo));
				// The text typed after the path is blank, and saving it is refused with a request
				// for a name.
				run.Do("call " + Robo + " ShowEditName", "type " + Edit + "/roboNameInput  ", "call " + Edit + " SaveName", "wait 1");
				Assert.Contains("名前を入力してください。", run.Screen("Popup(Clone)"));
				run.Do(Ok);
				run.Do("type " + Edit + "/roboNameInput ロボたろう", "call " + Edit + " SaveName", "wait 1",
					"call " + Robo + " ShowEditIntroduction", "type " + Edit + "/editRoboIntroductionInput よろしくね", "call " + Edit + " SaveIntroduction", "wait 1");
				AvatarRecord robo = run.Player.Server.Store.FindAvatar(1001, 2);
				Assert.Equal(new[] { "ロボたろう", "よろしくね" }, new[] { robo.name, robo.introduction });
				Assert.Contains("labelName [UILabel] \"ロボたろう\"", run.Screen(Robo));
				// The owner sees edit buttons but no report button.
				Assert.DoesNotContain("btnSqueal", run.Screen(Robo));
				Assert.Contains("btnEditName", run.Screen(Robo));
				// a visitor gets no edit buttons on another player's robot
				run.Do("call " + Robo + " Close", "wait 2", "call Profile.ProfileRobo Show 1002 2", "wait 2");
				// A visitor sees no edit buttons; the report button opens the report popup for
				// that robot.
				Assert.DoesNotContain("btnEdit", run.Screen(Robo));
				run.Do("call " + Robo + " Squeal", "wait 2");
				Assert.Contains("btnSqueal", run.Screen(Robo));
				Assert.Contains("さくらロボ", run.Screen(Robo));
				// Cancel destroys the report popup and sends nothing.
				run.Do("call Report(Clone) UIButton_OnClickCancel", "wait 2");
				Assert.Equal(0, run.Count("Report(Clone)"));
				Assert.Empty(run.Player.Server.Store.reports);
			}
		}

		[Fact]
		public void ReportNeedsReasonThenSends()
		{
			using (var run = Open(1002))
			{
				// OK with no reason picked asks for one and stores no report.
				run.Do("call " + Sakura + " Squeal", "wait 2", "call Report(Clone) UIButton_OnClickOk", "wait 1");
				Assert.Contains("申告理由を選んでください", run.Screen());
				Assert.Empty(run.Player.Server.Store.reports);
				run.Do("call Report(Clone) UIButton_OnClickReason", "wait 2", "tap Report(Clone)/reasonGrid/Reason1", "wait 2");
				Assert.Contains("reportReasonLabel [UILabel] \"迷惑行為・嫌がらせ\"", run.Screen("Report(Clone)"));
				// the first OK's popup cleared the double-tap guard
				run.Do("call Popup(Clone) UIButton_OnClickOk", "call Report(Clone) UIButton_OnClickOk", "wait 2");
				Assert.Contains("申告が完了しました。", run.Screen());
				ReportRecord report = run.Player.Server.Store.reports.Single();
				// Reason1 is sent as reason_id 2. A profile report has target_type 1 and
				// primary_id 1.
				Assert.Equal(new uint[] { 1002, 2, 1, 1 }, new[] { report.target_user_id, report.reason_id, report.target_type, report.primary_id });
			}
		}
	}
}
