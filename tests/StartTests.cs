/*
 * Runs the app from launch through the title screen with GameRun: the caution screen, Title's
 * version and loading, account transfer, login, cache clearing and the Error scene.
 * TakeOverSeedAccount fills both transfer inputs and submits them, and the last four tests start
 * GameRun with a mode string and follow the answer to its popup or to the Error scene. PlayerPrefs
 * holds the account keys PASSWORD and OWNERID, which transfer writes and the touch login reads.
 */
using Common;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The start: TitleCaution, Title (login, transfer, cache) and the Error scene.
	/// </summary>
	public class StartTests
	{
		/// <summary>
		/// Opens the transfer inputs once Title shows, fills code and password, validates and
		/// executes; the last wait lets the reply arrive before the caller asserts.
		/// </summary>
		static void TakeOverSeedAccount(GameRun run)
		{
			run.Do("wait 3", "call Title ShowTransfer",
				"type Title/uiInputTransfer0 TRANSFER01", "type Title/uiInputTransfer1 pass1234",
				"call Title CheckInputTransfer", "call Title UserTransferExecute", "wait 1");
		}

		[Fact]
		public void StartShowsTitleWithVersion()
		{
			using (var run = new GameRun())
			{
				// The caution scene comes first and turns into Title by itself after the wait.
				Assert.Equal("TitleCaution", run.Scene);
				run.Do("wait 3");
				Assert.Equal("Title", run.Scene);
				Assert.Contains("\"version: 1.0.0\"", run.Screen("Title"));
				Assert.DoesNotContain("LoadingPanel", run.Screen("LoadingManager"));
			}
		}

		[Fact]
		public void TouchWithoutAccountAsksForRegist()
		{
			using (var run = new GameRun())
			{
				// With no stored account, touching Title shows the loading text and tips, and then
				// leads to Regist.
				run.Do("wait 3", "call Title OnTouchScreen");
				Assert.Contains("lb [UILabel] \"Loading\"", run.Screen("Title"));
				Assert.Contains("LabelTipsText [UILabel] \"", run.Screen("LoadingManager"));
				run.Do("wait 3");
				Assert.Equal("Regist", run.Scene);
			}
		}

		[Fact]
		public void TransferThenLoginAsksForHome()
		{
			using (var run = new GameRun())
			{
				TakeOverSeedAccount(run);
				Assert.Contains("データ引き継ぎが\\n完了しました。", run.Screen("Popup(Clone)"));
				// Transfer stores the account's password under PASSWORD, before the touch below
				// logs in as user 1001.
				Assert.Equal("seedpass0001", PlayerPrefs.GetString("PASSWORD"));
				run.Do("call Popup(Clone) UIButton_OnClickOk", "call Title OnTouchScreen", "wait 3");
				Assert.Equal(1001u, StaticManager.userID);
				Assert.Equal("Home", run.Scene);
			}
		}

		[Fact]
		public void TransferButtonWaitsForBothInputsAndWrongCodeShowsMessage()
		{
			using (var run = new GameRun())
			{
				// With only the first input filled, btnTransferExec stays disabled; it enables
				// once both hold text and CheckInputTransfer runs again.
				run.Do("wait 3", "call Title ShowTransfer", "type Title/uiInputTransfer0 WRONG", "call Title CheckInputTransfer");
				Assert.Contains("btnTransferExec [CommonButton", run.Screen("Title"));
				Assert.Contains("(disabled)", run.Screen("Title/btnTransferExec"));
				run.Do("type Title/uiInputTransfer1 nope", "call Title CheckInputTransfer");
				Assert.DoesNotContain("(disabled)", run.Screen("Title/btnTransferExec"));
				run.Do("call Title UserTransferExecute", "wait 1");
				Assert.Contains("引き継ぎコードまたはパスワードが正しくありません。", run.Screen("Popup(Clone)"));
				// A refused transfer stores no OWNERID.
				Assert.False(PlayerPrefs.HasKey("OWNERID"));
			}
		}

		[Fact]
		public void LoginRefusedShowsErrorCodeAndOkReloadsTitle()
		{
			using (var run = new GameRun())
			{
				// OWNERID is kept encrypted with Encryption.EncryptString; this unknown pair makes
				// the server refuse login with error_code 2.
				PlayerPrefs.SetString("PASSWORD", "unknown");
				PlayerPrefs.SetString("OWNERID", Encryption.EncryptString("nobody"));
				run.Do("wait 3", "call Title OnTouchScreen", "wait 1");
				Assert.Contains("[error_code=2]", run.Screen("Popup(Clone)"));
				run.Do("call Popup(Clone) UIButton_OnClickOk", "wait 1");
				Assert.Equal("Title", run.Scene);
				// OK reloads Title and leaves no popup behind.
				Assert.Equal(0, run.Count("Popup(Clone)"));
			}
		}

		[Fact]
		public void CleanCacheAsksThenConfirms()
		{
			using (var run = new GameRun())
			{
				run.Do("wait 3", "call Title OnClickCleanCache");
				Assert.Contains("キャッシュを削除しますか？", run.Screen("Title/Popup(Clone)"));
				run.Do("call Title/Popup(Clone) UIButton_OnClickOk");
				Assert.Contains("キャッシュを削除しました。", run.Screen());
			}
		}

		[Fact]
		public void MaintenanceGoesToErrorSceneAndBackToTitle()
		{
			using (var run = new GameRun("maintenance"))
			{
				TakeOverSeedAccount(run);
				run.Do("wait 3");
				Assert.Equal("Error", run.Scene);
				Assert.Contains("ただいまメンテナンス中です。", run.Screen("Error"));
				Assert.Contains("sprite=txt_maintenance", run.Screen("Error"));
				run.Do("call Error OnClickEvent", "wait 3");
				Assert.Equal("Title", run.Scene);
			}
		}

		[Fact]
		public void BanShowsStopPanel()
		{
			using (var run = new GameRun("tempban"))
			{
				TakeOverSeedAccount(run);
				run.Do("wait 3");
				Assert.Equal("Error", run.Scene);
				// The ban shows its stop message and no Err0 element.
				Assert.DoesNotContain("Err0", run.Screen("Error"));
				Assert.Contains("このアカウントは一時停止されています。", run.Screen("Error"));
			}
		}

		[Fact]
		public void VersionErrorReopensItsPopupAfterStoreLink()
		{
			using (var run = new GameRun("version"))
			{
				TakeOverSeedAccount(run);
				Assert.Contains("新しいバージョンがあります。", run.Screen("Popup(Clone)"));
				run.Do("call Popup(Clone) UIButton_OnClickOk");
				Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.example.app", run.Output.ToString());
				// After OK opens the store link, two popups are present because the version popup
				// is shown again.
				Assert.Equal(2, run.Count("Popup(Clone)"));
			}
		}

		[Fact]
		public void UnreadableReplyOffersTheWayBackToTitle()
		{
			using (var run = new GameRun("broken"))
			{
				TakeOverSeedAccount(run);
				Assert.Contains("エラーが発生しました。\\nタイトル画面に戻ります。", run.Screen("Popup(Clone)"));
				run.Do("call Popup(Clone) UIButton_OnClickOk", "wait 3");
				Assert.Equal("Title", run.Scene);
			}
		}
	}
}
