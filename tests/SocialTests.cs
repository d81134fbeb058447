using GameServer;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Talk, FriendList and InviteFriend, opened from Home after logging in.
	/// </summary>
	public class SocialTests
	{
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

		[Fact]
		public void FriendRowMemoFavouriteAndWater()
		{
			using (var run = Open("FriendList"))
			{
				Assert.Contains("labelMemo0 [UILabel] \"幼なじみ\"", run.Screen("FriendList/grid/0"));
				run.Do("call FriendList/grid/0 SetFav", "wait 1", "call FriendList/grid/0 ShowMemo", "wait 1",
					"type FriendList/panelMemo/uiInput 同級生", "call FriendList/panelMemo SaveExec", "wait 2", "call FriendList/grid/0 SetWater", "wait 1");
				Assert.Contains("labelMemo0 [UILabel] \"同級生\"", run.Screen("FriendList/grid/0"));
				Assert.Contains("ゆうきさんのお庭の木に\\n水やりをしました。", run.Screen("Popup(Clone)"));
				FriendNoteRecord note = run.Player.Server.Store.FriendNote(1001, 2002);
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
				run.Do("call FriendList ChangeMenu 1 false", "wait 2", "call FriendList/grid/0 ShowApply", "call FriendList/applyComponent ApplyAccept", "wait 2");
				Assert.Contains("はるかさんと友だちになりました。", run.Screen("Popup(Clone)"));
				Assert.True(store.AreFriends(1001, 2001));
				run.Do("call Popup(Clone) OnFinishedFade", "call Popup(Clone) UIButton_OnClickOk", "call Popup(Clone) OnFinishedFade", "call FriendList ChangeMenu 2 false", "wait 2");
				Assert.Contains("labelName2 [UILabel] \"みなみ\"", run.Screen("FriendList/grid/0"));
				run.Do("call FriendList/grid/0 CancelApply", "call Popup(Clone) OnFinishedFade", "call Popup(Clone) UIButton_OnClickOk", "call Popup(Clone) OnFinishedFade", "wait 1");
				Assert.Empty(store.friend_requests);
				run.Do("call Popup(Clone) OnFinishedFade", "call Popup(Clone) UIButton_OnClickOk", "call Popup(Clone) OnFinishedFade", "call FriendList/panelSort btnClick1", "wait 2", "call FriendList ChangeMenu 3 false", "wait 2");
				Assert.Contains("labelName4 [UILabel] \"ゆうき\"", run.Screen("FriendList/grid/0"));
				run.Do("call FriendList/grid/0 CheckDelete", "call FriendList FriendDeleteExec", "call Popup(Clone) OnFinishedFade", "call Popup(Clone) UIButton_OnClickOk", "call Popup(Clone) OnFinishedFade", "wait 1");
				Assert.False(store.AreFriends(1001, 2002));
				Assert.True(store.AreFriends(1001, 2001));
			}
		}

		[Fact]
		public void FriendSearchByNameOrCode()
		{
			using (var run = Open("FriendList"))
			{
				run.Do("type FriendList/panelNameId/targetInput うき", "call FriendList SearchExec", "wait 2");
				Assert.Contains("labelName0 [UILabel] \"ゆうき\"", run.Screen("FriendList/grid/0"));
				run.Do("call FriendList/panelNameId btnClick1", "type FriendList/panelNameId/targetInput HARU2001", "call FriendList SearchExec", "wait 2");
				Assert.Contains("labelName [UILabel] \"はるか\"", run.Screen("FriendList/ProfileAvatar(Clone)"));
			}
		}
	}
}
