/*
 * Drives the Quest board, which is opened from Home's quest button. Open sets the static step
 * count plugin value before LogIn, so each run starts from a known pedometer state; -1 is used to
 * mean the pedometer is off. The tests page through tabs, claim rewards one at a time and all at
 * once against the popup text, the wallet and the closet, and follow a quest's button to its
 * scene.
 */
using System.Linq;
using Common;
using Common.Purchase;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Quest: the board's tabs and pages, claiming rewards one and all, jumping to a quest's scene.
	/// </summary>
	public class QuestTests
	{
		/// <summary>
		/// Fade-in end, OK, fade-out end, then a wait: the order these inspector-wired callbacks
		/// would fire in.
		/// </summary>
		static readonly string[] PopupOk = { "call Popup(Clone) OnFinishedFade", "call Popup(Clone) UIButton_OnClickOk", "call Popup(Clone) OnFinishedFade", "wait 2" };

		const string QuestButton = "Screen_Home(Clone)/Menu(Clone)/containerCT/LeftMenu(Clone)/_questButton";

		/// <summary>
		/// Logs in and opens the board from Home's quest button.
		/// </summary>
		static GameRun Open(int stepsPerDay = 0)
		{
			var run = new GameRun();
			// Static, so it is set again for every run. The default of 0 keeps the pedometer on
			// with no steps.
			Plugins.AndroidStep.StepsPerDay = stepsPerDay;
			run.LogIn();
			run.Do("wait 1", "tap " + QuestButton, "wait 3");
			Assert.Equal("Quest", run.Scene);
			return run;
		}

		[Fact]
		public void TabsAndPages()
		{
			using (var run = Open())
			{
				// The default tab shows two pages. Item 11 opens page 2, and the right arrow is
				// gone on the last page, so a page holds ten.
				Assert.Contains("labelPage [UILabel] \"1/2\"", run.Screen("Quest"));
				Assert.Contains("お庭に水をあげよう 1\"", run.Screen("Quest/uiTable1"));
				run.Do("call Quest OnClickBtnPageRight", "wait 2");
				Assert.Contains("お庭に水をあげよう 11\"", run.Screen("Quest/uiTable1"));
				Assert.DoesNotContain("btnPageRight", run.Screen("Quest"));
				run.Do("call Quest/btnMenu0 OnClickEvent", "wait 2", "call Quest OnClickBtnPageRight", "wait 2");
				string screen = run.Screen("Quest/uiTable0");
				Assert.Contains("sprite=img_quest_category02", screen);
				// A step quest's progress shows as done over goal.
				Assert.Contains("labelCompleteRate [UILabel] \"0/1000\"", screen);
				run.Do("call Quest/btnMenu2 OnClickEvent", "wait 2");
				Assert.Contains("ガチャを回そう\"", run.Screen("Quest/uiTable0"));
				Assert.Contains("spriteGetOff", run.Screen("Quest/uiTable0"));
				// each page's loading modal went once its list came
				Assert.DoesNotContain("\n  modal\n", run.Screen("Quest"));
			}
		}

		/// <summary>
		/// Eleven rewards wait on two pages: claiming all takes the page's ten (only their keys go
		/// out), then the one left is claimed alone.
		/// </summary>
		[Fact]
		public void ClaimAllOnThePageThenOne()
		{
			using (var run = Open())
			{
				int coins = run.Player.Server.Store.WalletOf(1001).coin_count;
				// The avatar reward of q03 is raised to two copies so the closet count below can
				// tell it apart.
				run.Player.Server.Store.quests.Find(q => q.quest_id == "q03").reward.count = 2;
				run.Do("call Quest RewardAllGet", "wait 1");
				Assert.Contains("報酬をまとめて\\n受け取りました。\\n\\nポシェット\\nジェム×5\\nコイン×800", run.Screen("Popup(Clone)"));
				run.Do(PopupOk);
				// Claiming all takes the first page's ten, leaving one page.
				Assert.Contains("labelPage [UILabel] \"1/1\"", run.Screen("Quest"));
				run.Do("call Quest/uiTable1/questContents(Clone) OnClickRewardGet", "wait 1");
				Assert.Contains("報酬を受け取りました\\n\\nコイン×100", run.Screen("Popup(Clone)"));
				run.Do(PopupOk);
				Assert.Contains("受け取り可能な報酬がありません", run.Screen("Quest/labelNotFound"));
				// 800 coins from the page's claim plus 100 from the single one.
				Assert.Equal(coins + 900, run.Player.Server.Store.WalletOf(1001).coin_count);
				// the avatar reward's two copies join the closet's one
				run.Do("scene Closet", "wait 5", "call Closet/ItemCategoryPanel/BtnCategory1001 OnTouchEvent", "wait 2");
				Assert.Contains("labelCnt [UILabel] \"3 / 3\"", run.Screen("Closet/ItemScroll1"));
			}
		}

		[Fact]
		public void HelpBackAndJumpToTheQuestScene()
		{
			using (var run = Open())
			{
				run.Do("call Quest OnClickHelp");
				Assert.Contains("30日間", run.Screen("Popup(Clone)"));
				run.Do(PopupOk);
				// Help shows a popup here; Back returns to Home.
				run.Do("call Quest BackSean", "wait 3");
				Assert.Equal("Home", run.Scene);
				run.Do("tap " + QuestButton, "wait 3");
				// On tab 0, help is a panel in the scene rather than a popup.
				run.Do("call Quest/btnMenu0 OnClickEvent", "wait 2", "call Quest OnClickHelp");
				Assert.Contains("panelHelp", run.Screen("Quest"));
				// The quest's NPC button names its task in a popup, and OK moves to that quest's
				// scene.
				run.Do("call Quest OnClickCloseHelp", "call Quest/uiTable0/questContents(Clone) OnClickNPC");
				Assert.Contains("クローゼットで着替えよう", run.Screen("Popup(Clone)"));
				run.Do(PopupOk);
				run.Do("wait 2");
				Assert.Equal("Closet", run.Scene);
			}
		}

		[Fact]
		public void StepCountQuestRefusedWhilePedometerIsOff()
		{
			using (var run = Open(-1))
			{
				// The first quest on tab 0's second page needs the pedometer.
				run.Do("call Quest/btnMenu0 OnClickEvent", "wait 2", "call Quest OnClickBtnPageRight", "wait 2", "call Quest/uiTable0/questContents(Clone) OnClickNPC");
				run.Do(PopupOk);
				// With the pedometer off, the quest is refused and the game stays on Quest.
				Assert.Contains("歩数計が有効になっていません。", run.Screen("Popup(Clone)"));
				Assert.Equal("Quest", run.Scene);
			}
		}
	}
}
