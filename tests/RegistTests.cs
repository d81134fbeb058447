/*
 * Walks the Regist scene's sign-up flow with helpers that chain its steps. StartRegist leaves
 * Title, MakeAvatar reaches the avatar maker, and Register confirms the avatar, agrees to the
 * terms and submits a name. The tests check the server store's user and avatar records, the
 * credentials saved to PlayerPrefs, SmileAvatarManager's item ids and part settings, the avatar
 * image host and the slides after sign-up. Popup fade ends are called by hand in Ok, because a
 * prefab would wire them.
 */
using System.IO;
using System.Linq;
using Common;
using GameServer;
using Regist;
using Room;
using SmileAvatar;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Registration (Regist scene) and the avatar it makes.
	/// </summary>
	public class RegistTests
	{
		/// <summary>
		/// Footer menu path, used to go from Home to the player's own room.
		/// </summary>
		const string Footer = "Screen_Home(Clone)/Menu(Clone)/containerCB/FooterMenu(Clone)";

		static void StartRegist(GameRun run)
		{
			// Waits for Title to load, touches it to start registration, then waits for Regist.
			run.Do("wait 3", "call Title OnTouchScreen", "wait 4");
		}

		/// <summary>
		/// A popup's OK, with the fade-in and fade-out ends its prefab would wire.
		/// </summary>
		static void Ok(GameRun run)
		{
			run.Do("call Popup(Clone) OnFinishedFade", "call Popup(Clone) UIButton_OnClickOk", "call Popup(Clone) OnFinishedFade");
		}

		/// <summary>
		/// From Title through the story pages to the avatar maker, with the first set on.
		/// </summary>
		static void MakeAvatar(GameRun run)
		{
			StartRegist(run);
			// Two Next taps pass the opening and welcome pages; the wait lets the avatar maker
			// load.
			run.Do("call RegistControlScript NextButtonOnClick", "call RegistControlScript NextButtonOnClick", "wait 3");
		}

		/// <summary>
		/// Confirms the avatar, agrees to the terms and registers under the name.
		/// </summary>
		static void Register(GameRun run, string name)
		{
			run.Do("call RegistControlScript SaveAvatar");
			Ok(run);
			// Next on the terms page agrees, then the name is typed and Next submits it.
			run.Do("wait 1", "call RegistControlScript NextButtonOnClick", "wait 1", "type RegistControlScript/inputUserName " + name, "call RegistControlScript NextButtonOnClick");
			Ok(run);
			run.Do("wait 2");
		}

		static bool WentHome(GameRun run)
		{
			return run.Scene == "Home";
		}

		[Fact]
		public void NewPlayerGetsOwnerIdAndOpeningTypesOut()
		{
			using (var run = new GameRun())
			{
				StartRegist(run);
				Assert.Equal("Regist", run.Scene);
				// Entering Regist requests exactly one registration form.
				Assert.Single(run.Player.Server.Store.regist_forms);
				Assert.Contains("openingLabel0 [UILabel, TypewriterEffect]", run.Screen("RegistControlScript"));
				// The set grid has at least three entries.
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
				// A second Back, on the opening page, returns to Title.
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
				// The terms and privacy buttons print their OpenURL lines to the output, and
				// disagreeing shows a popup.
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
				// The owner id is stored encrypted, as the game reads it. With both values
				// present, Regist logs in as 1001 and goes straight to Home.
				PlayerPrefs.SetString("OWNERID", Encryption.EncryptString("seedowner0001"));
				run.Do("wait 3", "scene Regist", "wait 3");
				Assert.Equal(1001u, StaticManager.userID);
				Assert.Equal("Home", run.Scene);
			}
		}
	

		[Fact]
		public void AvatarShowsPickedSetPartsColourHeightAndAngleThenIsConfirmed()
		{
			using (var run = new GameRun())
			{
				MakeAvatar(run);
				var avatar = Object.FindObjectOfType<SmileAvatarManager>();
				// The first set is on by default, and picking another set replaces its items.
				Assert.Contains("010101", avatar.itemIds);
				run.Do("call RegistControlScript/setGrid0/SetReceipt[1] ButtonOnClick", "wait 1");
				Assert.Contains("ガーリー", run.Screen("RegistControlScript/itemNameLabel"));
				Assert.Contains("010102", avatar.itemIds);
				Assert.DoesNotContain("010101", avatar.itemIds);
				// Category 2's item, then eye colour 3, height 1 and one angle step, which the
				// assert reads back as 3, 1, 1.
				run.Do("call RegistControlScript CoordinateCategoryPanelSet 2", "call RegistControlScript/itemGrid0/ItemReceipt[2] ButtonOnClick", "wait 1",
					"call RegistControlScript PartsColorChange 3", "call RegistControlScript PartsHeightSet 1", "tap RegistControlScript/makeAvatarPanel/angleButton");
				Assert.Contains("め3", run.Screen("RegistControlScript/itemNameLabel"));
				Assert.Contains("700203", avatar.itemIds);
				Assert.Equal(new[] { 3, 1, 1 }, new[] { avatar.PartsColor.Eye, avatar.PartsPosition.Eye, avatar.AngleIdx });
				// a mole is put on and, tapped again, taken off
				run.Do("call RegistControlScript CoordinateCategoryPanelSet 9", "call RegistControlScript/itemGrid0/ItemReceipt[0] ButtonOnClick", "wait 1");
				Assert.Contains("700901", avatar.itemIds);
				run.Do("call RegistControlScript/itemGrid0/ItemReceipt[0] ButtonOnClick", "wait 1");
				Assert.DoesNotContain("700901", avatar.itemIds);

				run.Do("call RegistControlScript SaveAvatar");
				Assert.Contains("このアバターで始めます。", run.Screen("Popup(Clone)"));
				Ok(run);
				run.Do("wait 1");
				Assert.Contains("Balloon1", run.Screen("RegistControlScript/termsPanel"));
			}
		}

		[Fact]
		public void RegisteringStoresAccountAndKeepsPicturesOrAsksForAName()
		{
			using (var run = new GameRun())
			{
				MakeAvatar(run);
				// An empty name is rejected with a prompt, and registration waits for one.
				Register(run, "");
				Assert.Contains("ニックネームを入力してください。", run.Screen("Popup(Clone)"));
				Ok(run);
				run.Do("type RegistControlScript/inputUserName たろう", "call RegistControlScript NextButtonOnClick");
				Ok(run);
				run.Do("wait 2");
				Store store = run.Player.Server.Store;
				// The newest user is the one just registered.
				User user = store.users.Last();
				Assert.Equal("たろう", user.name);
				// The saved credentials match the stored account: the owner id decrypted, the
				// password as is.
				Assert.Equal(user.owner_id, Encryption.DecryptString(PlayerPrefs.GetString("OWNERID")));
				Assert.Equal(user.password, PlayerPrefs.GetString("PASSWORD"));
				AvatarRecord avatar = store.FindAvatar(user.user_id, 1);
				Assert.Contains("030201", avatar.item_ids);
				// The right-facing picture is named after the new user id.
				Assert.Equal(user.user_id + "_right.png", avatar.right_image_filename);
				Assert.Contains("Balloon3", run.Screen("RegistControlScript/completePanel"));

				// the download host gives back the picture the game uploaded, and a placeholder for the seed's
				var mine = new WWW(StaticManager.GetAvatarImageURL(avatar.right_image_filename, 0));
				var seeded = new WWW(StaticManager.GetAvatarImageURL("1001_right.png", 0));
				run.Do("wait 1");
				Assert.Equal(File.ReadAllBytes(Path.Combine(run.Data, avatar.right_image_filename)), mine.bytes);
				Assert.NotEqual(mine.bytes, seeded.bytes);
				// an upload without its pictures is refused, and the game's answer to it shows why
				var upload = new WWWClient(Object.FindObjectOfType<RegistControlScript>(), StaticManager.URL_AVATAR_IMAGE_UPLOAD_EXECUTE);
				upload.AddData("verify_code", WWWEncryption.EncryptSSK());
				upload.OnDone = new RegistAvatarThumbnail().AvatarImageUploadOnDOne;
				upload.Request();
				run.Do("wait 1");
				Assert.Contains("画像が送られていません。", run.Screen("Popup(Clone)"));
			}
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void SlidesWaterOrGoStraightHomeThenCodeAndOwnRoomShow(bool candidates)
		{
			using (var run = new GameRun())
			{
				// With no seeded avatar pictures there are no watering candidates, so the slides
				// go straight to Home.
				if (!candidates) run.Player.Server.Store.avatars.ForEach(a => a.right_image_filename = null);
				MakeAvatar(run);
				Register(run, "はなこ");
				run.Do("call RegistControlScript NextButtonOnClick", "wait 2", "call RegistControlScript NextButtonOnClick", "wait 3");
				Assert.Contains("bg_signup04", run.Screen("RegistControlScript/completeUISprite"));
				// Seven Next taps pass the remaining slides.
				for (int i = 0; i < 7; i++) run.Do("call RegistControlScript NextButtonOnClick");
				run.Do("wait 3");
				if (candidates)
				{
					Assert.Contains("UserImage0", run.Screen("RegistControlScript/userImageGridForWater0"));
					Assert.False(WentHome(run));
					run.Do("call RegistControlScript NextButtonOnClick", "wait 1");
					// Watering the first candidate records a water from the new user to 1001.
					Assert.Equal(1001, run.Player.Server.Store.waters.Single(w => w.user_id == StaticManager.userID).target_user_id);
					Assert.Contains("次へ", run.Screen("RegistControlScript/waterButtonLabel"));
					run.Do("call RegistControlScript NextButtonOnClick", "wait 3");
				}
				Assert.True(WentHome(run));
				User user = run.Player.Server.Store.users.Last();
				Assert.Equal((uint)user.user_id, StaticManager.userID);
				// the profile shows the new player's own friend code
				run.Do("tap Screen_Home(Clone)/ProfileButton", "wait 2");
				// The friend code is four capital letters followed by the user id.
				Assert.Matches("^[A-Z]{4}" + user.user_id + "$", user.profile.uid);
				Assert.Contains("labelUID [UILabel] \"友だちコード  " + user.profile.uid + "\"", run.Screen("ProfileAvatar(Clone)"));
				// their own room loads: their avatar, the door and the note box
				run.Do("call ProfileAvatar(Clone) Close", "wait 2", "tap " + Footer + "/MainButton0", "tap " + Footer + "/SubMenu0/SubButton0", "wait 5");
				Assert.Equal("Room", run.Scene);
				string room = run.Screen("SceneRoom");
				Assert.DoesNotContain("rootLoading", room);
				Assert.Contains("Interior_020101", room);
				Assert.Contains("NoteIcon", room);
				Assert.Single(Object.FindObjectsOfType<AvatarController>());
			}
		}
	}
}
