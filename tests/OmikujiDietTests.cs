/*
 * Tests the Omikuji and Diet scenes, each opened from the Garden after login so that their back
 * buttons lead there. For Omikuji they check that a draw pays its result's coins onto the starting
 * 2500 and that a second draw is refused without paying again. They also check that the day's
 * result is shown again and that a failed draw keeps the button. For Diet they cover food
 * searches, the coin reward given only once, adding memos, paging and deleting the memo log, and
 * posting a memo to Note.
 */
using Common;
using Common.Purchase;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Omikuji (one draw a day, its coins, help, back to the Garden's fox) and Diet (the calorie
	/// search, memos by pages, delete, a memo posted to the Note).
	/// </summary>
	public class OmikujiDietTests
	{
		/// <summary>
		/// Logs in, puts up the currency bar Home would have made, and opens the scene from the Garden.
		/// </summary>
		static GameRun Open(string scene)
		{
			var run = new GameRun();
			run.LogIn();
			// Loading Garden before the target scene makes the Garden the scene each test returns
			// to with Back.
			run.Do("wait 1", "call Common.CLifeSceneManager LoadScene Garden", "call Common.CLifeSceneManager LoadScene " + scene, "wait 3");
			return run;
		}

		[Fact]
		public void OmikujiDrawsOnceADayWithCoinsAndGoesBackToTheFox()
		{
			using (var run = Open("Omikuji"))
			{
				Assert.Contains("OmikujiButton", run.Screen("Screen_Omikuji"));
				run.Do("call Screen_Omikuji OnClickOmikuji", "wait 5");
				string screen = run.Screen("Screen_Omikuji");
				Assert.DoesNotContain("OmikujiButton", screen);
				Assert.Contains("NoteButton", screen);
				// The draw leaves a NoteParamOmikuji in ToNoteSceneParam.data, which is read here
				// to learn the drawn result.
				uint result = ((Note.NoteParamOmikuji)Note.ToNoteSceneParam.data).Data.result_id;
				Assert.Contains("sprite=omikuji_result_" + result, screen);
				int coin = run.Player.Server.Store.omikuji_results.Find(r => r.result_id == result).coin;
				// Expected wallet is 2500 plus that result's coin; the popup check only runs when
				// the coin is positive.
				Assert.Equal(2500 + coin, run.Player.Server.Store.WalletOf(1001).coin_count);
				if (coin > 0) Assert.Contains("コイン\\n×" + coin, run.Screen("View_GainCoinPopup(Clone)"));
				Data.OmikujiDrawExecuteReceive again = null;
				// Calls the downloader directly for a second draw; the callback captures the
				// reply, which must carry result 401 while the wallet is unchanged.
				UnityEngine.Object.FindObjectOfType<Omikuji.OmikujiDownLoader>().OmikujiDrawExecute(r => again = r);
				run.Do("wait 1");
				Assert.Equal(401u, again.result);
				Assert.Equal(2500 + coin, run.Player.Server.Store.WalletOf(1001).coin_count);
				// Reloading the scene must show the day's earlier result with no draw button.
				run.Do("call Common.CLifeSceneManager LoadScene Garden", "call Common.CLifeSceneManager LoadScene Omikuji", "wait 3");
				screen = run.Screen("Screen_Omikuji");
				Assert.Contains("今日のおみくじはこんな感じでしたよ！", screen);
				Assert.Contains("sprite=omikuji_result_" + result, screen);
				Assert.DoesNotContain("OmikujiButton", screen);
				run.Do("call Screen_Omikuji OnClickHelp");
				Assert.Contains("占いは1日1回です。", run.Screen("Popup(Clone)"));
				run.Do("call Popup(Clone) UIButton_OnClickOk", "call Screen_Omikuji OnClickBack", "wait 2");
				Assert.Contains("InarinBox [UIButton]", run.Screen("Screen_Garden(Clone)"));
			}
		}
	
		[Fact]
		public void OmikujiDrawFailureShowsTheMessageAndKeepsTheButton()
		{
			using (var run = Open("Omikuji"))
			{
				run.Player.Server.Mode = "fail:omikuji_draw/execute";
				run.Do("call Screen_Omikuji OnClickOmikuji", "wait 5");
				Assert.Contains("エラーが発生しました。", run.Screen("Popup(Clone)"));
				// The newline right after "[UIButton]" checks that the button line carries no "
				// (disabled)" marker.
				Assert.Contains("OmikujiButton [UIButton]\n", run.Screen("Screen_Omikuji").Replace("\r", ""));
			}
		}

		[Fact]
		public void DietSearchAddsToMemosWithCoinsAndBack()
		{
			using (var run = Open("Diet"))
			{
				run.Do("call Screen_Diet(Clone) DidTapSearch");
				Assert.Contains("調べたい食べ物の名前を", run.Screen("Popup(Clone)"));
				// The first search runs with empty input and only brings up the prompt, closed
				// here by the three popup steps.
				run.Do("call Popup(Clone) OnFinishedFade", "call Popup(Clone) UIButton_OnClickOk", "call Popup(Clone) OnFinishedFade");
				run.Do("type Screen_Diet(Clone)/Input ラーメン", "call Screen_Diet(Clone) DidTapSearch", "wait 2");
				// Passes if any of the failure texts, with newlines escaped as in the dump,
				// appears in the result lines.
				Assert.Contains(Diet.Diet_Define.TEXT_RESOLVE_FAILD, t => run.Screen("Screen_Diet(Clone)/lines").Contains(t.Replace("\n", "\\n")));
				run.Do("type Screen_Diet(Clone)/Input カレー", "call Screen_Diet(Clone) DidTapSearch", "wait 3");
				Assert.Contains("DietNameLabel [UILabel] \"カレーライス\"", run.Screen("Screen_Diet(Clone)/ListItem_Diet_Memo"));
				Assert.Contains("コイン\\n×10", run.Screen("View_GainCoinPopup(Clone)"));
				// The first resolved search pays 10 coins, taking the wallet from 2500 to 2510.
				Assert.Equal(2510, run.Player.Server.Store.WalletOf(1001).coin_count);
				run.Do("call View_GainCoinPopup(Clone) DidTapClose", "wait 1", "tap Screen_Diet(Clone)/ListItem_Diet_Memo/MemoButton", "wait 2");
				Assert.Contains("メモに追加しました。", run.Screen("Popup(Clone)"));
				// After being added to memos the item's memo button is disabled.
				Assert.Contains("MemoButton [UIButton] (disabled)", run.Screen("Screen_Diet(Clone)/ListItem_Diet_Memo"));
				run.Do("call Popup(Clone) OnFinishedFade", "call Popup(Clone) UIButton_OnClickOk", "call Popup(Clone) OnFinishedFade", "call Screen_Diet(Clone) DidTapHelp", "wait 1");
				Assert.Contains("カロリーチェッカーとは", run.Screen("View_SlideScrollPop(Clone)"));
				run.Do("call View_SlideScrollPop(Clone) DidTapClose", "type Screen_Diet(Clone)/Input ごはん", "call Screen_Diet(Clone) DidTapSearch", "wait 3");
				Assert.Contains("DietNameLabel [UILabel] \"ごはん\"", run.Screen("Screen_Diet(Clone)/ListItem_Diet_Memo"));
				Assert.Equal(1, run.Count("View_GainCoinPopup(Clone)"));
				// The later search pays nothing more; the wallet stays 2510.
				Assert.Equal(2510, run.Player.Server.Store.WalletOf(1001).coin_count);
				run.Do("call Screen_Diet(Clone) DidTapBack", "wait 3");
				Assert.Contains("mircoBox [UIButton]", run.Screen("Screen_Garden(Clone)"));
			}
		}

		[Fact]
		public void DietMemoLogPagesDeletesAndPostsToNote()
		{
			using (var run = Open("Diet"))
			{
				var store = run.Player.Server.Store;
				for (int i = 1; i <= 12; i++)
				{
					store.diet_records.Add(new GameServer.DietRecord { user_id = 1001, id = i.ToString("D8"), diet_name = "ごはん" + i, calorie = 252, text = "", created = 1700000000u + (uint)i * 3600, memo = true });
				}
				run.Do("call Screen_Diet(Clone) DidTapShowLog", "wait 2");
				string log = run.Screen("Screen_Diet(Clone)/View_Diet_Memo(Clone)");
				Assert.Equal(10, log.Split(new[] { "ListItem_Diet_Memo(Clone)" }, System.StringSplitOptions.None).Length - 1);
				Assert.Contains("\"ごはん12\"", log);
				run.Do("call Screen_Diet(Clone)/View_Diet_Memo(Clone) ScrollDown", "wait 2");
				log = run.Screen("Screen_Diet(Clone)/View_Diet_Memo(Clone)");
				Assert.Contains("\"ごはん1\"", log);
				run.Do("call Screen_Diet(Clone)/View_Diet_Memo(Clone)/ScrollView_Diet_Memo/Table1/ListItem_Diet_Memo(Clone) DidTapDelete", "wait 1");
				Assert.Contains("削除しました。", run.Screen("Popup(Clone)"));
				run.Do("call Popup(Clone) OnFinishedFade", "call Popup(Clone) UIButton_OnClickOk", "call Popup(Clone) OnFinishedFade", "wait 2");
				// Deleting from the log removes one memo from the Store, leaving 11 of 12.
				Assert.Equal(11, store.diet_records.FindAll(r => r.memo).Count);
				run.Do("call Screen_Diet(Clone)/View_Diet_Memo(Clone)/ScrollView_Diet_Memo/Table0/ListItem_Diet_Memo(Clone) DidTapNote", "wait 2");
				// The note button on the first table's row opens Note with the newest memo's id;
				// the post then stores that id, and the posted row shows the memo's name.
				Assert.Equal("00000012", ((Note.NoteParamDiet)Note.ToNoteSceneParam.data).Data.diet_memo_id);
				const string Input = "Note_Panel_Object/View_Note_Input(Clone)/";
				run.Do("wait 3", "type " + Input + "ImageInputFrame 食べました", "tap " + Input + "ImageCheckButton", "wait 1", "tap " + Input + "NormalPostButton", "wait 3",
					"call Popup(Clone) OnFinishedFade", "call Popup(Clone) UIButton_OnClickOk", "call Popup(Clone) OnFinishedFade", "wait 3");
				Assert.Equal("00000012", store.notes[store.notes.Count - 1].diet_memo_id);
				Assert.Contains("\"ごはん12\"", run.Screen("Note_Panel_Object/View_Note_Top_Self(Clone)/NoteTable/ListItem_Note_Normal_Self(Clone)/ListItem_Diet_Memo"));
			}
		}
	}
}
