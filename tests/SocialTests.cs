/*
 * Drives the social scenes through a scripted GameRun and checks both the rendered screen dumps
 * and the server Store behind them. Each test logs in, loads a scene, and issues command strings
 * ("scene", "call", "type", "tap", "wait"). The invite test searches the OpenURL lines written to
 * run.Output, the friend-list tests change memos, favourites, requests and friendships and read
 * them back from Store, and the Talk tests cover the first-use caution, long friend lists, paging,
 * sending, stamps, copy, delete, report and device-side deletion. Popups are dismissed explicitly
 * through their OK and fade-finished callbacks before the next step.
 */
using System.Linq;
using GameServer;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Talk, FriendList and InviteFriend, opened from Home after logging in.
	/// </summary>
	public class SocialTests
	{
		/// <summary>
		/// Logs in and loads the named scene, then runs "wait 3" so the scene's start-up requests
		/// have answered before a test reads its screen.
		/// </summary>
		static GameRun Open(string scene)
		{
			var run = new GameRun();
			run.LogIn();
			run.Do("scene " + scene, "wait 3");
			return run;
		}

		[Fact]
		public void InviteTextsCarryFriendCode()
		{
			using (var run = Open("FriendList"))
			{
				// Each share button writes an OpenURL line to run.Output, and the asserts below
				// search that one text; the code string SEED1001 must appear somewhere among the
				// shared texts.
				run.Do("scene InviteFriend", "wait 3", "call InviteFriendControlScript OnClickTwitter", "call InviteFriendControlScript OnClickLINE", "call InviteFriendControlScript OnClickMail");
				string output = run.Output.ToString();
				Assert.Contains("OpenURL: http://twitter.com/intent/tweet?text=", output);
				Assert.Contains("SEED1001", output);
				Assert.Contains("OpenURL: http://line.naver.jp/R/msg/text/?", output);
				Assert.Contains("OpenURL: mailto:?subject=", output);
				// back returns to the screen it came from, exit to the top
				run.Do("call InviteFriendControlScript OnClickBack", "wait 3");
				Assert.Equal("FriendList", run.Scene);
				// InviteFriend is opened again because back has just left it; exit then lands on
				// Home, not on the FriendList it was opened from.
				run.Do("scene InviteFriend", "wait 3", "call InviteFriendControlScript OnClickExit", "wait 3");
				Assert.Equal("Home", run.Scene);
			}
		}

		[Fact]
		public void FriendRowMemoFavouriteAndWater()
		{
			using (var run = Open("FriendList"))
			{
				// Row 0 starts with its stored memo, and the memo and favourite set on it below
				// are read back as the note that user 1001 keeps about user 2002.
				Assert.Contains("labelMemo0 [UILabel] \"幼なじみ\"", run.Screen("FriendList/grid/0"));
				// ShowMemo must open panelMemo before its uiInput can be typed into; the waits
				// after SaveExec and SetWater let the requests answer before the row and the
				// watering popup are read.
				run.Do("call FriendList/grid/0 SetFav", "wait 1", "call FriendList/grid/0 ShowMemo", "wait 1",
					"type FriendList/panelMemo/uiInput 同級生", "call FriendList/panelMemo SaveExec", "wait 2", "call FriendList/grid/0 SetWater", "wait 1");
				Assert.Contains("labelMemo0 [UILabel] \"同級生\"", run.Screen("FriendList/grid/0"));
				Assert.Contains("ゆうきさんのお庭の木に\\n水やりをしました。", run.Screen("Popup(Clone)"));
				FriendNoteRecord note = run.Player.Server.Store.FriendNote(1001, 2002);
				// SetFav stores 1 in favorite_flag; the literal is a uint to match the field's
				// type.
				Assert.Equal(1u, note.favorite_flag);
				// the memo panel opens again after its first close
				run.Do("call FriendList/grid/0 ShowMemo", "wait 1");
				Assert.Contains("uiInput [UIInput] value=\"同級生\"", run.Screen("FriendList/panelMemo"));
			}
		}

		[Fact]
		public void FriendRequestsAcceptCancelAndDelete()
		{
			using (var run = Open("FriendList"))
			{
				Store store = run.Player.Server.Store;
				// Menu 1 lists a request that, once accepted, makes 1001 and 2001 friends;
				// ShowApply opens applyComponent for row 0 before ApplyAccept can run.
				run.Do("call FriendList ChangeMenu 1 false", "wait 2", "call FriendList/grid/0 ShowApply", "call FriendList/applyComponent ApplyAccept", "wait 2");
				Assert.Contains("はるかさんと友だちになりました。", run.Screen("Popup(Clone)"));
				Assert.True(store.AreFriends(1001, 2001));
				// The friendship popup is dismissed by fade, OK and fade in that sequence before
				// menu 2 is shown.
				run.Do("call Popup(Clone) OnFinishedFade", "call Popup(Clone) UIButton_OnClickOk", "call Popup(Clone) OnFinishedFade", "call FriendList ChangeMenu 2 false", "wait 2");
				Assert.Contains("labelName2 [UILabel] \"みなみ\"", run.Screen("FriendList/grid/0"));
				// After the accept above and this cancel, friend_requests is left empty.
				run.Do("call FriendList/grid/0 CancelApply", "call Popup(Clone) OnFinishedFade", "call Popup(Clone) UIButton_OnClickOk", "call Popup(Clone) OnFinishedFade", "wait 1");
				Assert.Empty(store.friend_requests);
				// The cancel-result popup is closed the same way; panelSort's btnClick1 changes
				// the order before menu 3 lists the friends that can be deleted.
				run.Do("call Popup(Clone) OnFinishedFade", "call Popup(Clone) UIButton_OnClickOk", "call Popup(Clone) OnFinishedFade", "call FriendList/panelSort btnClick1", "wait 2", "call FriendList ChangeMenu 3 false", "wait 2");
				Assert.Contains("labelName4 [UILabel] \"ゆうき\"", run.Screen("FriendList/grid/0"));
				// CheckDelete selects row 0 and FriendDeleteExec removes it, ending the friendship
				// with 2002.
				run.Do("call FriendList/grid/0 CheckDelete", "call FriendList FriendDeleteExec", "call Popup(Clone) OnFinishedFade", "call Popup(Clone) UIButton_OnClickOk", "call Popup(Clone) OnFinishedFade", "wait 1");
				Assert.False(store.AreFriends(1001, 2002));
				// The friendship accepted earlier survives the deletion of the other one.
				Assert.True(store.AreFriends(1001, 2001));
			}
		}

		[Fact]
		public void FriendSearchByNameOrCode()
		{
			using (var run = Open("FriendList"))
			{
				// A part of a name is enough to find the friend as a grid row.
				run.Do("type FriendList/panelNameId/targetInput うき", "call FriendList SearchExec", "wait 2");
				Assert.Contains("labelName0 [UILabel] \"ゆうき\"", run.Screen("FriendList/grid/0"));
				// btnClick1 switches panelNameId to code search; an exact code opens a
				// ProfileAvatar instead of filling the grid.
				run.Do("call FriendList/panelNameId btnClick1", "type FriendList/panelNameId/targetInput HARU2001", "call FriendList SearchExec", "wait 2");
				Assert.Contains("labelName [UILabel] \"はるか\"", run.Screen("FriendList/ProfileAvatar(Clone)"));
			}
		}

		/// <summary>
		/// Name of the Talk scene's controller object, also the prefix of every Talk path used in
		/// calls and screen reads.
		/// </summary>
		const string Talk = "TalkControlScript";
		/// <summary>
		/// Closes a popup by OK first, then two fade-finished callbacks; FriendList tests instead
		/// run fade, OK, fade.
		/// </summary>
		static readonly string[] ClosePopup = { "call Popup(Clone) UIButton_OnClickOk", "call Popup(Clone) OnFinishedFade", "call Popup(Clone) OnFinishedFade" };

		/// <summary>
		/// Opens Talk and closes LoadingManager's tutorial before any Talk call is made.
		/// </summary>
		static GameRun OpenTalk()
		{
			GameRun run = Open("Talk");
			run.Do("call LoadingManager CloseTutorial");
			return run;
		}

		[Fact]
		public void TalkHistoryFriendsAndSearch()
		{
			using (GameRun run = OpenTalk())
			{
				// The caution panel stays on screen until FirstCautionAgreeButtonOnClick is
				// called.
				Assert.Contains("firstCautionPanel", run.Screen(Talk));
				run.Do("call " + Talk + " FirstCautionAgreeButtonOnClick");
				Assert.DoesNotContain("firstCautionPanel", run.Screen(Talk));
				string row = run.Screen(Talk + "/talkHistoryGrid/TalkHistory0");
				Assert.Contains("latestCommentLabel [UILabel] \"お庭見に行くね\"", row);
				Assert.Contains("commentCount [UILabel] \"1\"", row);
				// A friendship added to Store after the scene loaded; ListTabFriend fetches the
				// list again, and the first row's tweet is compared before and after the ascending
				// sort.
				run.Player.Server.Store.friends.Add(new PairRecord { user_id = 2003, target_user_id = 1001, created = 1700005000 });
				run.Do("call " + Talk + " ListTabFriend", "wait 2");
				Assert.Contains("tweetLabel [UILabel] \"よろしく\"", run.Screen(Talk + "/talkFriendGrid/TalkFriend0"));
				run.Do("call " + Talk + " FriendSortButtonAsc", "wait 2");
				Assert.Contains("tweetLabel [UILabel] \"はじめました\"", run.Screen(Talk + "/talkFriendGrid/TalkFriend0"));
				// Searching for this name is expected to show noSearchTips.
				run.Do("type " + Talk + "/searchInput はるか", "wait 2");
				Assert.Contains("noSearchTips", run.Screen(Talk));
				// agreed once, the caution stays away on the next visit
				run.Do("scene Talk", "wait 3");
				Assert.Contains("TalkHistory0", run.Screen(Talk + "/talkHistoryGrid"));
				Assert.DoesNotContain("firstCautionPanel", run.Screen(Talk));
			}
		}

		[Fact]
		public void TalkFriendsPastTheFirstPageAllShow()
		{
			using (GameRun run = OpenTalk())
			{
				Store store = run.Player.Server.Store;
				// 120 friends created one second apart counting down from 1600000000, so F119 is
				// the oldest; the asserts need row TalkFriend100 and F119, which lie beyond the
				// first hundred rows.
				for (int i = 0; i < 120; i++)
				{
					store.users.Add(new User { user_id = 6000 + i, name = "F" + i, profile = new Data.UserData() });
					store.friends.Add(new PairRecord { user_id = 6000 + i, target_user_id = 1001, created = 1600000000 - (uint)i });
				}
				run.Do("call " + Talk + " ListTabFriend", "wait 3");
				string grid = run.Screen(Talk + "/talkFriendGrid");
				Assert.Contains("TalkFriend100", grid);
				Assert.Contains("\"F119\"", grid);
			}
		}

		[Fact]
		public void TalkStampListAndCommentEditLeaveTheScreenFree()
		{
			using (GameRun run = OpenTalk())
			{
				Store store = run.Player.Server.Store;
				// Opens the first conversation and then the stamp list; loadingPanel must be gone
				// afterwards, and again after the comment edit below, so neither request leaves
				// the screen blocked.
				run.Do("call " + Talk + "/talkHistoryGrid/TalkHistory0 TalkButtonOnClick", "wait 3", "call " + Talk + " RequestItemStampGetList", "wait 2");
				Assert.DoesNotContain("loadingPanel", run.Screen(Talk));
				// MyTalkBaloonOnClick on TalkComment0 selects the message just sent before
				// PostTalkCommentUpdateExecute edits it.
				run.Do("type " + Talk + "/sendCommentInput またね", "wait 3",
					"call " + Talk + "/talkUIScrollView/TalkDragScrollViewObject/TalkComment0 MyTalkBaloonOnClick", "call " + Talk + " PostTalkCommentUpdateExecute", "wait 2");
				Assert.DoesNotContain("loadingPanel", run.Screen(Talk));
				run.Do("call " + Talk + " StampClick03", "wait 3");
				// A stamp is stored as the last message, with stamp_flag 1.
				Assert.Equal(1u, store.talk_messages.Last().stamp_flag);
			}
		}

		[Fact]
		public void TalkOpensFromListAndProfileAndSends()
		{
			using (GameRun run = OpenTalk())
			{
				Store store = run.Player.Server.Store;
				// twenty newer messages fill the first page: the seeded ones come with the scroll
				store.talk_messages.AddRange(Enumerable.Range(4, 20).Select(i => new TalkMessageRecord { comment_id = (uint)i, user_id = 2002, target_user_id = 1001, comment = "#" + i, created = 1700090000 }));
				run.Do("call " + Talk + "/talkHistoryGrid/TalkHistory0 TalkButtonOnClick", "wait 3");
				// Range(4, 20) made comment ids 4 to 23, so the top row shows "#23"; TalkComment20
				// is absent because the first page holds rows 0 to 19.
				Assert.Contains("friendCommentLabel [UILabel] \"#23\"", run.Screen(Talk + "/talkUIScrollView/TalkDragScrollViewObject/TalkComment0"));
				Assert.DoesNotContain("TalkComment20", run.Screen(Talk + "/talkUIScrollView/TalkDragScrollViewObject"));
				// Opening the conversation marks every stored message read, including those not
				// yet on screen.
				Assert.True(store.talk_messages.TrueForAll(m => m.read));
				// The drag upward followed by ScrollViewOnDrag loads the older page, which places
				// the seeded greeting at TalkComment22.
				run.Do("call " + Talk + "/talkUIScrollView Drag 0,-100", "call " + Talk + " ScrollViewOnDrag", "wait 3");
				Assert.Contains("friendCommentLabel [UILabel] \"こんにちは！\"", run.Screen(Talk + "/talkUIScrollView/TalkDragScrollViewObject/TalkComment22"));
				// Typing nothing submits an empty message, which is refused with a popup.
				run.Do("type " + Talk + "/sendCommentInput");
				Assert.Contains("メッセージが入力されていません。", run.Screen("Popup(Clone)"));
				run.Do(ClosePopup);
				// A text matching the forbidden-word check brings a warning popup, yet it is still
				// stored, as the talk_messages check below shows.
				run.Do("type " + Talk + "/sendCommentInput LINEおしえて", "wait 2");
				Assert.Contains("禁止行為の可能性があります", run.Screen("Popup(Clone)"));
				run.Do(ClosePopup);
				run.Do("wait 2", "type " + Talk + "/sendCommentInput またね", "wait 3", "call " + Talk + " StampClick03", "wait 3");
				// Skip(23) passes the 3 messages present at the start and the 20 added above,
				// leaving the three sent here; the stamp is stored with the comment "000001-03".
				Assert.Equal(new[] { "LINEおしえて", "またね", "000001-03" }, store.talk_messages.Skip(23).Select(m => m.comment));
				Assert.Equal(1u, store.talk_messages.Last().stamp_flag);
				// The sent text sits at TalkComment1 because the stamp sent after it takes row 0.
				Assert.Contains("myCommentLabel [UILabel] \"またね\"", run.Screen(Talk + "/talkUIScrollView/TalkDragScrollViewObject/TalkComment1"));
				// The static TalkFlag is set before Talk is loaded again, and the scene then opens
				// with 2002's conversation; ReSet clears it afterwards because a static value
				// outlives the test.
				global::Talk.TalkFlag.talkFlag = 1;
				global::Talk.TalkFlag.userId = 2002;
				run.Do("scene Talk", "wait 3");
				Assert.Contains("talkHeaderLabel [UILabel] \"ゆうき\"", run.Screen(Talk));
				Assert.Contains("myCommentLabel [UILabel] \"またね\"", run.Screen(Talk + "/talkUIScrollView/TalkDragScrollViewObject/TalkComment1"));
				global::Talk.TalkFlag.ReSet();
			}
		}

		[Fact]
		public void TalkMessageCopyDeleteAndReport()
		{
			using (GameRun run = OpenTalk())
			{
				// Top row of the open conversation: the newest message.
				const string Row = Talk + "/talkUIScrollView/TalkDragScrollViewObject/TalkComment0";
				// Sends a message and selects it; CopyMessageButtonOnClick puts its text on
				// UniClipboard.
				run.Do("call " + Talk + "/talkHistoryGrid/TalkHistory0 TalkButtonOnClick", "wait 3", "type " + Talk + "/sendCommentInput またね", "wait 3",
					"call " + Row + " MyTalkBaloonOnClick", "call " + Talk + " CopyMessageButtonOnClick");
				Assert.Equal("またね", UniClipboard.GetText());
				run.Do(ClosePopup);
				// Selecting the message again and deleting it opens a confirmation, which the next
				// ClosePopup answers; the result popup stays open until a later ClosePopup.
				run.Do("call " + Row + " MyTalkBaloonOnClick", "call " + Talk + " TalkDeleteButtonOnClick");
				run.Do(ClosePopup);
				run.Do("wait 3");
				Assert.DoesNotContain(run.Player.Server.Store.talk_messages, m => m.comment == "またね");
				// the "deleted" popup's OK reloads the conversation: the friend's message is the first row again
				run.Do(ClosePopup);
				// Row 0 now holds the friend's message, which is reported from the one-to-one
				// talk.
				run.Do("wait 3", "call " + Row + " FriendTalkBaloonOnClick", "call " + Talk + " ReportButtonOnClick", "wait 2");
				Assert.Contains("reportSceneLabel [UILabel] \"１：１トーク\"", run.Screen("Report(Clone)"));
				run.Do("call Report(Clone) UIButton_OnClickReason", "wait 2", "tap Report(Clone)/reasonGrid/Reason1", "wait 2", "call Report(Clone) UIButton_OnClickOk", "wait 2");
				// The report must name 2002 and the highest comment_id that 2002 sent, the message
				// that was at row 0.
				uint friends = run.Player.Server.Store.talk_messages.Where(m => m.user_id == 2002).Max(m => m.comment_id);
				ReportRecord report = run.Player.Server.Store.reports.Single();
				Assert.Equal(new uint[] { 2002, friends }, new[] { report.target_user_id, report.primary_id });
			}
		}

		[Fact]
		public void TalkPushDeleteOnDeviceAndSettings()
		{
			using (GameRun run = OpenTalk())
			{
				Store store = run.Player.Server.Store;
				// PostTalkMemberOptionUpdateExecute leaves pn_talk_comment_flag at 0 for the
				// option of 1001 toward 2002.
				run.Do("call " + Talk + "/talkHistoryGrid/TalkHistory0 TalkButtonOnClick", "wait 3", "call " + Talk + " PostTalkMemberOptionUpdateExecute", "wait 2");
				Assert.Equal(0u, store.TalkOption(1001, 2002).pn_talk_comment_flag);
				// Deleting the conversation on the device takes two popups; it writes an entry for
				// 2002 to PlayerPrefs key TalkEditData and removes the history row.
				run.Do("call " + Talk + " TalkDeleteOptionButtonOnClick");
				run.Do(ClosePopup);
				run.Do(ClosePopup);
				run.Do("wait 3");
				Assert.Equal("2002:3,0/", UnityEngine.PlayerPrefs.GetString("TalkEditData"));
				Assert.DoesNotContain("TalkHistory0", run.Screen(Talk + "/talkHistoryGrid"));
				// The permit-off switch is saved on the server as talk.allow_comment_post_flag 0
				// in the options of user 1001.
				run.Do("call " + Talk + " OptionButtonOnClick", "wait 2", "call " + Talk + " ToPermitButtonOnClick", "call " + Talk + " TalkPermitOffButtonOnClick", "wait 2");
				Assert.Equal(0, store.OptionsOf(1001).flags["talk.allow_comment_post_flag"]);
				run.Do("call " + Talk + " ToEditListButtonOnClick", "wait 2");
				// the conversation deleted on this device stays out of the edit list too
				Assert.Contains("noEditTips", run.Screen(Talk));
			}
		}
	}
}
