/*
 * Drives the profile editing screen. It covers a nickname, a short tweet and an introduction for
 * either the user (avatarID 0) or an avatar (nonzero avatarID), plus the user's birthday, age,
 * job, blood type, hobbies, visibility settings and a friend request comment. Each Show method
 * hides `parent`, activates one editing section and fills it from the given values. Save methods
 * encrypt a request, send it through WWWClient and handle the reply in a matching Done callback.
 * Those callbacks update the target labels or ProfileAvatar and set `savedEditFlag`. `Close`
 * compares the change flags with that flag to decide whether to ask before discarding edits.
 */
using System;
using UnityEngine;
using Common;
using Data;

namespace Profile
{
	/// <summary>
	/// One component serves several editors; which section is active depends on the last Show
	/// method called, and `avatarID` picks between user and avatar endpoints.
	/// </summary>
	public class ProfileEdit : MonoBehaviour
	{
		/// <summary>
		/// Base panel; initData sets every other panel's depth relative to this one, and popups are
		/// shown at root.depth + 50.
		/// </summary>
		public UIPanel root;

		/// <summary>
		/// Panel holding the dimming modal; it sits above the scroll views so it blocks them while
		/// a request or picker is open.
		/// </summary>
		public UIPanel modalPanel;

		/// <summary>
		/// Backdrop shown during requests and pickers; initData attaches the loading rings as a
		/// child drawn one depth above it.
		/// </summary>
		public UISprite modal;

		public TweenAlpha tweenAlphaModal;

		/// <summary>
		/// Profile view that each Show method deactivates and Close reactivates.
		/// </summary>
		public GameObject parent;

		public GameObject parentRoot;

		public GameObject editName;

		public UILabel labelName;

		public UILabel labelNameCnt;

		public UIInput uiInputName;

		public UISprite uiSpriteInputName;

		public CommonButton btnSaveName;

		public UILabel labelCaution;

		public UILabel labelCaution2;

		/// <summary>
		/// Label on the profile view that receives the saved name after a successful name request.
		/// </summary>
		public UILabel targetLabelName;

		public UIWidget editRoboNameWidget;

		public UIInput roboNameInput;

		public UIButton roboSaveNameButton;

		public UILabel roboNameCountLabel;

		public GameObject editTweet;

		public UILabel labelTweet;

		public UILabel labelTweetCnt;

		public UIInput uiInputTweet;

		/// <summary>
		/// Profile-view label updated after a tweet save, with placeholder text when the tweet is
		/// empty.
		/// </summary>
		public UILabel targetLabelTweet;

		public GameObject editIntroduction;

		public UILabel labelIntroduction;

		public UILabel labelIntroductionCnt;

		public UIScrollView uIScrollViewEdit;

		public UIScrollView uIScrollViewIntroduction;

		public UIInput uiInputIntroduction;

		/// <summary>
		/// Profile-view introduction label; it is resized after saves and on Close so its scroll
		/// view fits the new text.
		/// </summary>
		public UILabel targetLabelIntroduction;

		public UIScrollView targetUIScrollViewIntroduction;

		public UIWidget editRoboIntroductionWidget;

		public UIInput editRoboIntroductionInput;

		public UIScrollView editRoboIntroductionUIScrollView;

		public UILabel editRoboIntroductionCountLabel;

		public UIButton roboSaveIntroductionButton;

		public GameObject editDisp;

		public GameObject btnBirthDay;

		public UIPanel panelBirthDay;

		public UISprite panelBirthDayBg;

		public UIPanel panelBirthDayMonth;

		public UIPanel panelBirthDayDay;

		public TweenAlpha tweenAlphaBirth;

		public TweenScale tweenScaleBirth;

		public UIPanel panelFriendOpen;

		public UISprite panelFriendOpenBg;

		public TweenAlpha tweenAlphaFriendOpen;

		public TweenScale tweenScaleFriendOpen;

		public ProfileBirthManager profileBirthManager;

		public ProfileFriendOpenManager profileFriendOpenManager;

		/// <summary>
		/// Shows the birthday either from the server or from the picker; it reads as unset when
		/// birthMonth is 0.
		/// </summary>
		public UILabel labelBirthDay;

		public UILabel labelFriendOpen;

		public UILabel labelConstellation;

		public UILabel labelConstellationOpen;

		/// <summary>
		/// Birthday state: 0 means no birthday is set (saving is refused), -1 means the server
		/// already holds one (the picker is not preselected), and 1 to 12 means a locally picked
		/// month awaiting the confirmation and birthday request.
		/// </summary>
		private int birthMonth;

		/// <summary>
		/// Day paired with birthMonth; it follows the same 0 / -1 / picked-value states.
		/// </summary>
		private int birthDay;

		/// <summary>
		/// The six open types hold 1, 2 or 3 as shown by FriendOpenSetString. A value of 0 from the
		/// server is stored as 1, and ResetData sets them all back to 0.
		/// </summary>
		private uint birthdayOpenType;

		private uint constellationOpenType;

		private uint ageOpenType;

		private uint jobOpenType;

		private uint bloodTypeOpenType;

		private uint hobbyOpenType;

		/// <summary>
		/// 1 when the user is listed as seeking friends, 0 otherwise; it is sent only through
		/// SendUserOptionUpdateExecute.
		/// </summary>
		private uint seekFriendFlag;

		/// <summary>
		/// Ten hobby checkboxes indexed 0 to 9 in the same order as the bits of savedCheckBox and
		/// the names in CheckBoxSet.
		/// </summary>
		public UIButton[] btnHobbyList;

		public CommonButton btnFriendListOFF;

		public CommonButton btnFriendListON;

		public ProfileAvatar profileAvatar;

		public UILabel labelAge;

		public UILabel labelAgeOpen;

		public UILabel labelJob;

		public UILabel labelJobOpen;

		public UILabel labelBloodType;

		public UILabel labelBloodTypeOpen;

		public UILabel labelHobbyOpen;

		public GameObject friendApply;

		public UILabel labelFriendName;

		public UILabel labelFriendApply;

		public UILabel labelFriendApplyCnt;

		public UIInput uiInputFriendApply;

		/// <summary>
		/// Default friend request comment; ShowFriendApply writes the same text into the input.
		/// </summary>
		private const string FRIEND_APPLY_DEF = "友達になってください。よろしくお願いします。";

		public UILabel labelHeader;

		/// <summary>
		/// 0 edits the signed-in user's profile; any other value is sent as avatar_id to the avatar
		/// profile endpoint.
		/// </summary>
		public int avatarID;

		/// <summary>
		/// Created once in initData; EnablePopModal hides it so pickers get a plain backdrop, and
		/// DisablePopModal shows it again.
		/// </summary>
		private GameObject loadingRings;

		public UIPlaySound commonBtnSE;

		public ProfileBloodTypeManager profileBloodTypeManager;

		public UIPanel panelBloodType;

		public ProfileAgeManager profileAgeManager;

		public UIPanel panelAge;

		public ProfileJobManager profileJobManager;

		public UIPanel panelJob;

		/// <summary>
		/// Set by text and hobby edits and cleared on successful saves; together with the other two
		/// change flags it makes Close ask for confirmation.
		/// </summary>
		public bool profileChangedFlag;

		/// <summary>
		/// Set by visibility and seek-friend changes; when it is set, a profile save is followed by
		/// the option update request.
		/// </summary>
		private bool openTypeChangedFlag;

		/// <summary>
		/// True only between picking a birthday and the server accepting it; while true,
		/// OnClickSaveProfile asks for confirmation and sends the birthday first.
		/// </summary>
		private bool birthdayChangedFlag;

		/// <summary>
		/// True after the last request succeeded and no edit has happened since; every edit handler
		/// clears it.
		/// </summary>
		public bool savedEditFlag;

		/// <summary>
		/// Bitmask of selected hobbies, where bit i (value 1 &lt;&lt; i) is checkbox i; for
		/// example, Pet and Sports give 2 | 8 = 10.
		/// </summary>
		private int savedCheckBox;

		/// <summary>
		/// Index 0 to 5 of the visibility row whose picker is open (birthday, zodiac, age, job,
		/// blood type, hobby); SetOpenType uses it to know which field to write.
		/// </summary>
		private int selectedMenu;

		/// <summary>
		/// Name captured when a profile save is built; it becomes savedName only once the save
		/// succeeds, so a failed save leaves savedName as the last confirmed name.
		/// </summary>
		private string oneTimeName = string.Empty;

		/// <summary>
		/// Last name known to be on the server; OnClickSaveProfile compares the input against it to
		/// decide whether the name is sent.
		/// </summary>
		private string savedName = string.Empty;

		public uint savedAge;

		public uint savedJob;

		public uint savedBloodType;

		/// <summary>
		/// Zodiac index 1 to 12 set as a side effect of SetConstellation and passed to
		/// UpdateUserProfile; March 21 gives 1 and January 19 gives 10.
		/// </summary>
		public uint savedZodiac;

		private string savedIntroduction = string.Empty;

		/// <summary>
		/// Comma-joined hobby names built by CheckBoxGet; it is cleared after every profile
		/// response so the next build starts empty.
		/// </summary>
		private string savedHobby = string.Empty;

		/// <summary>
		/// Must run before any Show or save call, because it creates loadingRings and sets panel
		/// depths.
		/// </summary>
		public void initData(int depth, int aID)
		{
			// The depths stack root, then the edit scroll view, then the introduction scroll
			// views, then the modal, then the pickers. With depth 10, root is 11, the modal is 14,
			// the birthday panel is 15 and the day column is 17, so pickers always draw over the
			// modal.
			this.root.depth = depth + 1;
			this.uIScrollViewEdit.GetComponent<UIPanel>().depth = depth + 2;
			this.uIScrollViewIntroduction.GetComponent<UIPanel>().depth = depth + 3;
			this.editRoboIntroductionUIScrollView.GetComponent<UIPanel>().depth = depth + 3;
			this.modalPanel.depth = depth + 4;
			this.panelBirthDay.depth = depth + 5;
			this.panelBirthDayMonth.depth = depth + 6;
			this.panelBirthDayDay.depth = depth + 7;
			this.panelFriendOpen.depth = depth + 5;
			this.panelBloodType.depth = depth + 5;
			this.panelAge.depth = depth + 5;
			this.panelJob.depth = depth + 5;
			this.avatarID = aID;
			// Loads the ring prefab and parents it under the modal, so it shows and hides together
			// with the modal.
			this.loadingRings = NGUITools.AddChild(this.modal.gameObject, Resources.Load("Prefabs/Common/LoadingRings") as GameObject);
			this.loadingRings.GetComponent<UISprite>().depth = this.modal.depth + 1;
		}

		/// <summary>
		/// nameEditable 0 locks the user's name field and shows the last change time; for an avatar
		/// the robo name widget is used, and both cautions are hidden.
		/// </summary>
		public void ShowEditName(string name, int nameEditable = 1, int nameModified = 0)
		{
			base.gameObject.SetActive(true);
			this.parent.SetActive(false);
			this.labelHeader.text = "ニックネーム編集";
			this.labelName.text = name;
			this.uiInputName.value = name;
			// Running the counter once on entry strips newlines and surrogate characters from the
			// passed name and sets the save button state before any typing.
			this.ChangeNameCnt();
			if (this.avatarID == 0)
			{
				if (nameEditable == 0)
				{
					this.uiInputName.enabled = false;
					this.uiInputName.gameObject.GetComponent<BoxCollider>().enabled = false;
					this.labelName.color = "C0C6C9".ToColor();
					// nameModified is taken as Unix seconds in UTC and converted to local time;
					// for example, 0 shows as 1970.01.01 00:00 shifted by the device's offset.
					DateTime dateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds((double)nameModified).ToLocalTime();
					this.labelCaution2.text = "前回変更日時：" + dateTime.ToString("yyyy.MM.dd HH:mm");
					// A locked name gets a disabled save button and the alternate input frame
					// sprite, so nothing can be submitted.
					this.btnSaveName.isEnabled = false;
					this.uiSpriteInputName.spriteName = "fra_input02";
				}
				else
				{
					this.labelCaution2.gameObject.SetActive(false);
				}
			}
			else
			{
				this.roboNameInput.value = name;
				this.labelCaution.gameObject.SetActive(false);
				this.labelCaution2.gameObject.SetActive(false);
				this.editRoboNameWidget.gameObject.SetActive(true);
			}
			this.editName.SetActive(true);
			// Opening the editor starts with no pending changes, so Close will not ask unless
			// ChangeNameValue runs.
			this.profileChangedFlag = false;
			this.savedEditFlag = false;
		}

		/// <summary>
		/// Normalizes the name input on each change. It removes CR and LF, then drops every UTF-16
		/// surrogate char, which removes any character outside the Basic Multilingual Plane
		/// entirely (both halves of a pair). It then updates the "n / 10" counter and the save
		/// button state.
		/// </summary>
		public void ChangeNameCnt()
		{
			this.uiInputName.value = this.uiInputName.value.Replace("\n", string.Empty).Replace("\r", string.Empty);
			string text = string.Empty;
			char[] array = this.uiInputName.value.ToCharArray();
			// The loop runs over the same string that ToCharArray copied, so the index always
			// stays within `array`.
			for (int i = 0; i < this.uiInputName.value.Length; i++)
			{
				if (!char.IsSurrogate(array[i]))
				{
					text += array[i];
				}
			}
			this.uiInputName.value = text;
			// The count is read from labelName's text, and the limit of 10 matches the check in
			// InputCountSetButtonSprite.
			this.labelNameCnt.text = this.labelName.text.Length + " / " + 10;
			this.InputCountSetButtonSprite();
		}

		/// <summary>
		/// Same filtering as ChangeNameCnt applied to the robo name input, with the count taken
		/// from the input value itself and the button state set through
		/// RoboInputCountSetButtonSprite.
		/// </summary>
		public void ChangeRoboNameCnt()
		{
			this.roboNameInput.value = this.roboNameInput.value.Replace("\n", string.Empty).Replace("\r", string.Empty);
			string text = string.Empty;
			char[] array = this.roboNameInput.value.ToCharArray();
			for (int i = 0; i < this.roboNameInput.value.Length; i++)
			{
				if (!char.IsSurrogate(array[i]))
				{
					text += array[i];
				}
			}
			this.roboNameInput.value = text;
			this.roboNameCountLabel.text = this.roboNameInput.value.Length + " / " + 10;
			this.RoboInputCountSetButtonSprite();
		}

		/// <summary>
		/// Marks the name as edited so Close asks before discarding, and clears any earlier saved
		/// state.
		/// </summary>
		public void ChangeNameValue()
		{
			this.profileChangedFlag = true;
			this.savedEditFlag = false;
		}

		/// <summary>
		/// Shows the modal before the request; every Done handler either fades it out on success or
		/// routes errors through CheckStringSetResult.
		/// </summary>
		public void SaveName()
		{
			this.EnableModal();
			if (this.avatarID == 0)
			{
				this.SaveAvatarName();
			}
			else
			{
				this.SaveRoboName();
			}
		}

		public void SaveAvatarName()
		{
			WWWClient wWWClient = new WWWClient(this, StaticManager.URL_USER_PROFILE_UPDATE_EXECUTE, false);
			UserProfileUpdateExecuteSendName userProfileUpdateExecuteSendName = new UserProfileUpdateExecuteSendName();
			userProfileUpdateExecuteSendName.update_list = new UpdateListName();
			// Newlines are removed again here so the sent name matches what the counter showed.
			userProfileUpdateExecuteSendName.update_list.name = this.labelName.text.Replace("\n", string.Empty).Replace("\r", string.Empty);
			wWWClient.AddData("crypt", WWWEncryption.EncryptWWW(userProfileUpdateExecuteSendName));
			wWWClient.OnDone = new WWWClient.FinishedDelegate(this.UserProfileUpdateExecuteNameDone);
			wWWClient.Request();
		}

		public void SaveRoboName()
		{
			// Input stays locked until AvatarProfileUpdateExecuteSendNameDone clears it, whatever
			// the result.
			LockInputManager.SharedInstance.IsLock = true;
			WWWClient wWWClient = new WWWClient(this, StaticManager.URL_AVATAR_PROFILE_UPDATE_EXECUTE, false);
			AvatarProfileUpdateExecuteSendName avatarProfileUpdateExecuteSendName = new AvatarProfileUpdateExecuteSendName();
			avatarProfileUpdateExecuteSendName.update_list = new UpdateListAvatarName();
			avatarProfileUpdateExecuteSendName.update_list.avatar_name = this.roboNameInput.value.Replace("\n", string.Empty).Replace("\r", string.Empty);
			avatarProfileUpdateExecuteSendName.avatar_id = (uint)this.avatarID;
			wWWClient.AddData("crypt", WWWEncryption.EncryptWWW(avatarProfileUpdateExecuteSendName));
			wWWClient.OnDone = new WWWClient.FinishedDelegate(this.AvatarProfileUpdateExecuteSendNameDone);
			wWWClient.Request();
		}

		/// <summary>
		/// On success it disables the name input and its collider, so the name cannot be edited
		/// again in this session. It then copies the name to the profile view and notifies
		/// ProfileAvatar through EditNameComp when that callback is set.
		/// </summary>
		public void UserProfileUpdateExecuteNameDone(WWW www)
		{
			UserProfileUpdateExecuteReceive userProfileUpdateExecuteReceive = WWWEncryption.DecryptWWW<UserProfileUpdateExecuteReceive>(www.text, true);
			if (userProfileUpdateExecuteReceive.result == StaticManager.WWW_STATUS_SUCCESS)
			{
				this.DisableModal();
				Popup.Show("保存しました", PopupType.OK, this.root.depth + 50, this.root.transform.localPosition.z - 1f);
				this.uiInputName.enabled = false;
				this.uiInputName.gameObject.GetComponent<BoxCollider>().enabled = false;
				this.labelName.color = "A0AAAA".ToColor();
				this.targetLabelName.text = this.labelName.text;
				this.savedEditFlag = true;
				if (this.profileAvatar != null && this.profileAvatar.EditNameComp != null)
				{
					this.profileAvatar.EditNameComp(this.labelName.text);
				}
			}
			else
			{
				this.CheckStringSetResult(userProfileUpdateExecuteReceive.result, userProfileUpdateExecuteReceive.message);
			}
		}

		public void AvatarProfileUpdateExecuteSendNameDone(WWW www)
		{
			AvatarProfileUpdateExecuteReceive avatarProfileUpdateExecuteReceive = WWWEncryption.DecryptWWW<AvatarProfileUpdateExecuteReceive>(www.text, true);
			// Unlock happens before the result check, so both success and error leave input
			// usable.
			LockInputManager.SharedInstance.IsLock = false;
			if (avatarProfileUpdateExecuteReceive.result == StaticManager.WWW_STATUS_SUCCESS)
			{
				this.DisableModal();
				Popup.Show("保存しました", PopupType.OK, this.root.depth + 50, this.root.transform.localPosition.z - 1f);
				this.savedEditFlag = true;
				this.targetLabelName.text = this.roboNameInput.value;
			}
			else
			{
				this.CheckStringSetResult(avatarProfileUpdateExecuteReceive.result, avatarProfileUpdateExecuteReceive.message);
			}
		}

		/// <summary>
		/// The tweet editor does not reset the change flags; closing it depends on flags left by
		/// earlier edits.
		/// </summary>
		public void ShowEditTweet(string tweet)
		{
			base.gameObject.SetActive(true);
			this.parent.SetActive(false);
			this.labelHeader.text = "ひとこと編集";
			this.uiInputTweet.value = tweet;
			this.editTweet.SetActive(true);
			this.ChangeTweetCnt();
		}

		/// <summary>
		/// Strips line breaks from the tweet and shows "n / 45" using the length of labelTweet's
		/// text.
		/// </summary>
		public void ChangeTweetCnt()
		{
			this.uiInputTweet.value = this.uiInputTweet.value.Replace("\n", string.Empty).Replace("\r", string.Empty);
			this.labelTweetCnt.text = this.labelTweet.text.Length + " / " + 45;
		}

		/// <summary>
		/// Both branches reply to UserProfileUpdateExecuteTweetDone, so the user and avatar tweet
		/// saves share one result handler.
		/// </summary>
		public void SaveTweet()
		{
			this.EnableModal();
			if (this.avatarID == 0)
			{
				this.SaveAvatarTweet();
			}
			else
			{
				this.SaveRoboTweet();
			}
		}

		public void SaveAvatarTweet()
		{
			LockInputManager.SharedInstance.IsLock = true;
			WWWClient wWWClient = new WWWClient(this, StaticManager.URL_USER_PROFILE_UPDATE_EXECUTE, false);
			UserProfileUpdateExecuteSendTweet userProfileUpdateExecuteSendTweet = new UserProfileUpdateExecuteSendTweet();
			userProfileUpdateExecuteSendTweet.update_list = new UpdateListTweet();
			userProfileUpdateExecuteSendTweet.update_list.tweet = this.labelTweet.text.Replace("\n", string.Empty).Replace("\r", string.Empty);
			wWWClient.AddData("crypt", WWWEncryption.EncryptWWW(userProfileUpdateExecuteSendTweet));
			wWWClient.OnDone = new WWWClient.FinishedDelegate(this.UserProfileUpdateExecuteTweetDone);
			wWWClient.Request();
		}

		public void SaveRoboTweet()
		{
			LockInputManager.SharedInstance.IsLock = true;
			WWWClient wWWClient = new WWWClient(this, StaticManager.URL_AVATAR_PROFILE_UPDATE_EXECUTE, false);
			AvatarProfileUpdateExecuteSendTweet avatarProfileUpdateExecuteSendTweet = new AvatarProfileUpdateExecuteSendTweet();
			avatarProfileUpdateExecuteSendTweet.update_list = new UpdateListAvatarTweet();
			// The avatar tweet is sent from labelTweet as-is, without the newline stripping the
			// user branch applies.
			avatarProfileUpdateExecuteSendTweet.update_list.avatar_tweet = this.labelTweet.text;
			avatarProfileUpdateExecuteSendTweet.avatar_id = (uint)this.avatarID;
			wWWClient.AddData("crypt", WWWEncryption.EncryptWWW(avatarProfileUpdateExecuteSendTweet));
			wWWClient.OnDone = new WWWClient.FinishedDelegate(this.UserProfileUpdateExecuteTweetDone);
			wWWClient.Request();
		}

		/// <summary>
		/// An empty saved tweet puts placeholder text and a muted color on the profile label;
		/// otherwise the label shows the tweet in the normal text color.
		/// </summary>
		public void UserProfileUpdateExecuteTweetDone(WWW www)
		{
			UserProfileUpdateExecuteReceive userProfileUpdateExecuteReceive = WWWEncryption.DecryptWWW<UserProfileUpdateExecuteReceive>(www.text, true);
			LockInputManager.SharedInstance.IsLock = false;
			if (userProfileUpdateExecuteReceive.result == StaticManager.WWW_STATUS_SUCCESS)
			{
				this.DisableModal();
				Popup.Show("保存しました", PopupType.OK, this.root.depth + 50, this.root.transform.localPosition.z - 1f);
				if (this.labelTweet.text == string.Empty)
				{
					this.targetLabelTweet.color = "A8ADB0".ToColor();
					this.targetLabelTweet.text = "ひとことを書いてみよう。";
				}
				else
				{
					this.targetLabelTweet.color = "383C3C".ToColor();
					this.targetLabelTweet.text = this.labelTweet.text;
				}
			}
			else
			{
				this.CheckStringSetResult(userProfileUpdateExecuteReceive.result, userProfileUpdateExecuteReceive.message);
			}
		}

		/// <summary>
		/// Fills the user introduction input and refreshes the counter, collider and scroll
		/// position for the new text.
		/// </summary>
		public void ShowEditIntroduction(string introduction)
		{
			base.gameObject.SetActive(true);
			this.parent.SetActive(false);
			this.labelHeader.text = "自己紹介編集";
			this.uiInputIntroduction.value = introduction;
			this.editIntroduction.SetActive(true);
			this.ChangeIntroductionCnt();
		}

		/// <summary>
		/// Same as ShowEditRoboIntroduction's user counterpart but on the robo widget, and it also
		/// clears the change flags so a fresh open does not trigger the unsaved prompt.
		/// </summary>
		public void ShowEditRoboIntroduction(string introduction)
		{
			base.gameObject.SetActive(true);
			this.parent.SetActive(false);
			this.labelHeader.text = "自己紹介編集";
			this.editRoboIntroductionInput.value = introduction;
			this.editRoboIntroductionWidget.gameObject.SetActive(true);
			this.ChangeRoboIntroductionCnt();
			this.profileChangedFlag = false;
			this.savedEditFlag = false;
		}

		/// <summary>
		/// The counter reads labelIntroduction, and after a text change the collider and scroll
		/// view are resized so long text stays scrollable. The shared save button then reflects
		/// both the 280 and 10 limits.
		/// </summary>
		public void ChangeIntroductionCnt()
		{
			this.labelIntroductionCnt.text = this.labelIntroduction.text.Length + " / " + 280;
			this.labelIntroduction.ResizeCollider();
			this.uIScrollViewIntroduction.ResetPosition();
			this.InputCountSetButtonSprite();
		}

		/// <summary>
		/// Limit 280 as for the user; the robo name and robo introduction buttons are updated
		/// together, so either field being over its limit disables both.
		/// </summary>
		public void ChangeRoboIntroductionCnt()
		{
			this.editRoboIntroductionCountLabel.text = this.editRoboIntroductionInput.value.Length + " / " + 280;
			this.editRoboIntroductionInput.label.ResizeCollider();
			this.editRoboIntroductionUIScrollView.ResetPosition();
			this.RoboInputCountSetButtonSprite();
		}

		public void ChangeIntroductionValue()
		{
			this.profileChangedFlag = true;
			this.savedEditFlag = false;
		}

		/// <summary>
		/// Both branches reply to UserProfileUpdateExecuteIntroductionDone, which uses avatarID to
		/// choose which input to copy to the profile view.
		/// </summary>
		public void SaveIntroduction()
		{
			this.EnableModal();
			if (this.avatarID == 0)
			{
				this.SaveAvatarIntroduction();
			}
			else
			{
				this.SaveRoboIntroduction();
			}
		}

		public void SaveAvatarIntroduction()
		{
			WWWClient wWWClient = new WWWClient(this, StaticManager.URL_USER_PROFILE_UPDATE_EXECUTE, false);
			UserProfileUpdateExecuteSendIntroduction userProfileUpdateExecuteSendIntroduction = new UserProfileUpdateExecuteSendIntroduction();
			userProfileUpdateExecuteSendIntroduction.update_list = new UpdateListIntroduction();
			// The introduction is sent with line breaks kept, unlike the name and tweet.
			userProfileUpdateExecuteSendIntroduction.update_list.introduction = this.labelIntroduction.text;
			wWWClient.AddData("crypt", WWWEncryption.EncryptWWW(userProfileUpdateExecuteSendIntroduction));
			wWWClient.OnDone = new WWWClient.FinishedDelegate(this.UserProfileUpdateExecuteIntroductionDone);
			wWWClient.Request();
		}

		public void SaveRoboIntroduction()
		{
			LockInputManager.SharedInstance.IsLock = true;
			WWWClient wWWClient = new WWWClient(this, StaticManager.URL_AVATAR_PROFILE_UPDATE_EXECUTE, false);
			AvatarProfileUpdateExecuteSendIntroduction avatarProfileUpdateExecuteSendIntroduction = new AvatarProfileUpdateExecuteSendIntroduction();
			avatarProfileUpdateExecuteSendIntroduction.update_list = new UpdateListAvatarIntroduction();
			avatarProfileUpdateExecuteSendIntroduction.update_list.avatar_introduction = this.editRoboIntroductionInput.value;
			avatarProfileUpdateExecuteSendIntroduction.avatar_id = (uint)this.avatarID;
			wWWClient.AddData("crypt", WWWEncryption.EncryptWWW(avatarProfileUpdateExecuteSendIntroduction));
			wWWClient.OnDone = new WWWClient.FinishedDelegate(this.UserProfileUpdateExecuteIntroductionDone);
			wWWClient.Request();
		}

		/// <summary>
		/// On success it copies the matching input into the profile label and resizes it with its
		/// scroll view so the new length displays correctly.
		/// </summary>
		public void UserProfileUpdateExecuteIntroductionDone(WWW www)
		{
			UserProfileUpdateExecuteReceive userProfileUpdateExecuteReceive = WWWEncryption.DecryptWWW<UserProfileUpdateExecuteReceive>(www.text, true);
			LockInputManager.SharedInstance.IsLock = false;
			if (userProfileUpdateExecuteReceive.result == StaticManager.WWW_STATUS_SUCCESS)
			{
				this.DisableModal();
				Popup.Show("保存しました", PopupType.OK, this.root.depth + 50, this.root.transform.localPosition.z - 1f);
				this.savedEditFlag = true;
				if (this.avatarID == 0)
				{
					this.targetLabelIntroduction.text = this.uiInputIntroduction.value;
				}
				else
				{
					this.targetLabelIntroduction.text = this.editRoboIntroductionInput.value;
				}
				this.targetLabelIntroduction.color = "383C3C".ToColor();
				this.targetLabelIntroduction.ResizeCollider();
				this.targetUIScrollViewIntroduction.ResetPosition();
			}
			else
			{
				this.CheckStringSetResult(userProfileUpdateExecuteReceive.result, userProfileUpdateExecuteReceive.message);
			}
		}

		/// <summary>
		/// Loads the whole profile form from UserData: name and lock state, birthday and zodiac,
		/// age, job and blood type labels, hobby checkboxes, six visibility settings, the
		/// seek-friend toggle and the introduction. It finishes with no pending changes.
		/// </summary>
		public void ShowEditDisp(UserData userData)
		{
			base.gameObject.SetActive(true);
			this.parent.SetActive(false);
			this.labelHeader.text = "プロフィール編集";
			this.savedName = userData.name;
			this.oneTimeName = userData.name;
			this.uiInputName.value = userData.name;
			this.ChangeNameCnt();
			// name_editable_flag 1 allows editing; any other value disables the input and collider
			// and shows the last change time.
			bool flag = userData.name_editable_flag == 1u;
			this.labelName.color = ((!flag) ? "c0c6c9".ToColor() : "383c3c".ToColor());
			DateTime dateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds((double)userData.name_modified).ToLocalTime();
			this.labelCaution2.text = "前回変更日時：" + dateTime.ToString("yyyy.MM.dd HH:mm");
			this.uiInputName.enabled = flag;
			this.uiInputName.gameObject.GetComponent<BoxCollider>().enabled = flag;
			this.labelCaution2.gameObject.SetActive(!flag);
			// birth_month 0 means no birthday, so the picker resets and saving will demand one. A
			// stored birthday sets the -1 state and hides btnBirthDay, so it cannot be changed
			// from here.
			if (userData.birth_month == 0u)
			{
				this.birthMonth = 0;
				this.birthDay = 0;
				this.profileBirthManager.initSelect();
				this.labelBirthDay.text = "未設定";
				this.labelConstellation.text = "未設定";
			}
			else
			{
				this.btnBirthDay.SetActive(false);
				this.labelBirthDay.text = string.Concat(new object[]
				{
					userData.birth_month,
					"月",
					userData.birth_day,
					"日"
				});
				// SetConstellation also sets savedZodiac, which later goes to UpdateUserProfile.
				this.labelConstellation.text = this.SetConstellation(userData.birth_month, userData.birth_day);
				this.birthMonth = -1;
				this.birthDay = -1;
			}
			this.savedAge = userData.generation;
			this.savedJob = userData.job;
			this.savedBloodType = userData.blood_type;
			this.SetAge();
			this.SetJob();
			this.SetBloodType();
			// CheckBoxSet ORs bits into savedCheckBox; this relies on the mask having been zeroed
			// by ResetData on the previous Close.
			this.CheckBoxSet(userData);
			// Each open type of 0 is replaced by 1 in both this class and
			// ProfileFriendOpenManager, so the picker and the labels start from the same value.
			if (userData.birthday_open_type == 0u)
			{
				this.birthdayOpenType = 1u;
				this.profileFriendOpenManager.BirthdayOpenType = 1u;
			}
			else
			{
				this.birthdayOpenType = userData.birthday_open_type;
				this.profileFriendOpenManager.BirthdayOpenType = userData.birthday_open_type;
			}
			if (userData.zodiac_open_type == 0u)
			{
				this.constellationOpenType = 1u;
				this.profileFriendOpenManager.ConstellationOpenType = 1u;
			}
			else
			{
				this.constellationOpenType = userData.zodiac_open_type;
				this.profileFriendOpenManager.ConstellationOpenType = userData.zodiac_open_type;
			}
			if (userData.generation_open_type == 0u)
			{
				this.ageOpenType = 1u;
				this.profileFriendOpenManager.AgeOpenType = 1u;
			}
			else
			{
				this.ageOpenType = userData.generation_open_type;
				this.profileFriendOpenManager.AgeOpenType = userData.generation_open_type;
			}
			if (userData.job_open_type == 0u)
			{
				this.jobOpenType = 1u;
				this.profileFriendOpenManager.JobOpenType = 1u;
			}
			else
			{
				this.jobOpenType = userData.job_open_type;
				this.profileFriendOpenManager.JobOpenType = userData.job_open_type;
			}
			if (userData.blood_type_open_type == 0u)
			{
				this.bloodTypeOpenType = 1u;
				this.profileFriendOpenManager.BloodTypeOpenType = 1u;
			}
			else
			{
				this.bloodTypeOpenType = userData.blood_type_open_type;
				this.profileFriendOpenManager.BloodTypeOpenType = userData.blood_type_open_type;
			}
			if (userData.hobby_open_type == 0u)
			{
				this.hobbyOpenType = 1u;
				this.profileFriendOpenManager.HobbyOpenType = 1u;
			}
			else
			{
				this.hobbyOpenType = userData.hobby_open_type;
				this.profileFriendOpenManager.HobbyOpenType = userData.hobby_open_type;
			}
			this.labelFriendOpen.text = this.FriendOpenSetString(this.birthdayOpenType);
			this.labelConstellationOpen.text = this.FriendOpenSetString(this.constellationOpenType);
			this.labelAgeOpen.text = this.FriendOpenSetString(this.ageOpenType);
			this.labelJobOpen.text = this.FriendOpenSetString(this.jobOpenType);
			this.labelBloodTypeOpen.text = this.FriendOpenSetString(this.bloodTypeOpenType);
			this.labelHobbyOpen.text = this.FriendOpenSetString(this.hobbyOpenType);
			this.seekFriendFlag = userData.seek_friend_flag;
			// The button for the current state is disabled and the other enabled: flag 0 leaves
			// only ON clickable.
			if (this.seekFriendFlag == 0u)
			{
				this.btnFriendListON.isEnabled = true;
				this.btnFriendListOFF.isEnabled = false;
			}
			else
			{
				this.btnFriendListON.isEnabled = false;
				this.btnFriendListOFF.isEnabled = true;
			}
			// savedIntroduction keeps the server text, so OnClickSaveProfile can refuse to clear
			// an introduction that was previously non-empty.
			this.savedIntroduction = userData.introduction;
			this.uiInputIntroduction.value = userData.introduction;
			// Cleared before ChangeIntroductionCnt so the initial fill is not counted as an edit.
			this.profileChangedFlag = false;
			this.ChangeIntroductionCnt();
			this.editDisp.SetActive(true);
		}

		/// <summary>
		/// Preselects the picker only for a locally picked date (birthMonth &gt; 0); the 0 and -1
		/// states leave the current selection, converting 1-based month and day to 0-based indexes.
		/// </summary>
		public void ShowBirth()
		{
			this.EnablePopModal();
			this.panelBirthDay.gameObject.SetActive(true);
			if (this.birthMonth > 0)
			{
				this.profileBirthManager.CheckSelect(0, this.birthMonth - 1);
				this.profileBirthManager.CheckSelect(1, this.birthDay - 1);
			}
			this.tweenAlphaBirth.PlayForward();
			this.tweenScaleBirth.PlayForward();
		}

		public void CloseBirth()
		{
			this.DisablePopModal();
			this.tweenAlphaBirth.PlayReverse();
			this.tweenScaleBirth.PlayReverse();
		}

		/// <summary>
		/// Converts the picker's 0-based selection to 1-based values; selectM 2 and selectD 20 give
		/// 3月21日 and zodiac index 1. The birthday is then pending until OnClickSaveProfile sends
		/// it.
		/// </summary>
		public void SetBirthText()
		{
			this.labelBirthDay.text = string.Concat(new object[]
			{
				this.profileBirthManager.selectM + 1,
				"月",
				this.profileBirthManager.selectD + 1,
				"日"
			});
			this.birthMonth = this.profileBirthManager.selectM + 1;
			this.birthDay = this.profileBirthManager.selectD + 1;
			this.birthdayChangedFlag = true;
			this.savedEditFlag = false;
			this.labelConstellation.text = this.SetConstellation((uint)this.birthMonth, (uint)this.birthDay);
		}

		/// <summary>
		/// Deactivates the panel only when its background alpha is below 1, so a call at the end of
		/// the reverse tween hides it while a call at the end of the forward tween leaves it
		/// visible.
		/// </summary>
		public void OnFinishedBirth()
		{
			if (this.panelBirthDayBg.alpha < 1f)
			{
				this.panelBirthDay.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// The six Show*FriendOpen methods share one picker panel; each seeds it with its current
		/// value, points it at its own label and records selectedMenu so SetOpenType writes the
		/// right field.
		/// </summary>
		public void ShowBirthdayFriendOpen()
		{
			this.EnablePopModal();
			this.panelFriendOpen.gameObject.SetActive(true);
			this.profileFriendOpenManager.InitSelect(this.birthdayOpenType);
			this.profileFriendOpenManager.TargetUILabel = this.labelFriendOpen;
			this.selectedMenu = 0;
			this.tweenAlphaFriendOpen.PlayForward();
			this.tweenScaleFriendOpen.PlayForward();
		}

		public void ShowConstellationFriendOpen()
		{
			this.EnablePopModal();
			this.panelFriendOpen.gameObject.SetActive(true);
			this.profileFriendOpenManager.InitSelect(this.constellationOpenType);
			this.profileFriendOpenManager.TargetUILabel = this.labelConstellationOpen;
			this.selectedMenu = 1;
			this.tweenAlphaFriendOpen.PlayForward();
			this.tweenScaleFriendOpen.PlayForward();
		}

		public void ShowAgeFriendOpen()
		{
			this.EnablePopModal();
			this.panelFriendOpen.gameObject.SetActive(true);
			this.profileFriendOpenManager.InitSelect(this.ageOpenType);
			this.profileFriendOpenManager.TargetUILabel = this.labelAgeOpen;
			this.selectedMenu = 2;
			this.tweenAlphaFriendOpen.PlayForward();
			this.tweenScaleFriendOpen.PlayForward();
		}

		public void ShowJobFriendOpen()
		{
			this.EnablePopModal();
			this.panelFriendOpen.gameObject.SetActive(true);
			this.profileFriendOpenManager.InitSelect(this.jobOpenType);
			this.profileFriendOpenManager.TargetUILabel = this.labelJobOpen;
			this.selectedMenu = 3;
			this.tweenAlphaFriendOpen.PlayForward();
			this.tweenScaleFriendOpen.PlayForward();
		}

		public void ShowBloodTypeFriendOpen()
		{
			this.EnablePopModal();
			this.panelFriendOpen.gameObject.SetActive(true);
			this.profileFriendOpenManager.InitSelect(this.bloodTypeOpenType);
			this.profileFriendOpenManager.TargetUILabel = this.labelBloodTypeOpen;
			this.selectedMenu = 4;
			this.tweenAlphaFriendOpen.PlayForward();
			this.tweenScaleFriendOpen.PlayForward();
		}

		public void ShowHobbyFriendOpen()
		{
			this.EnablePopModal();
			this.panelFriendOpen.gameObject.SetActive(true);
			this.profileFriendOpenManager.InitSelect(this.hobbyOpenType);
			this.profileFriendOpenManager.TargetUILabel = this.labelHobbyOpen;
			this.selectedMenu = 5;
			this.tweenAlphaFriendOpen.PlayForward();
			this.tweenScaleFriendOpen.PlayForward();
		}

		/// <summary>
		/// Stores the chosen value in the field named by selectedMenu; values outside 0 to 5 change
		/// no field but still mark visibility as changed.
		/// </summary>
		public void SetOpenType(uint type)
		{
			switch (this.selectedMenu)
			{
			case 0:
				this.birthdayOpenType = type;
				break;
			case 1:
				this.constellationOpenType = type;
				break;
			case 2:
				this.ageOpenType = type;
				break;
			case 3:
				this.jobOpenType = type;
				break;
			case 4:
				this.bloodTypeOpenType = type;
				break;
			case 5:
				this.hobbyOpenType = type;
				break;
			}
			this.openTypeChangedFlag = true;
			this.savedEditFlag = false;
			Debug.Log("SelectedMenu:" + this.selectedMenu + " , OpenType:" + type);
		}

		public void ClosepanelFriendOpen()
		{
			this.DisablePopModal();
			this.tweenAlphaFriendOpen.PlayReverse();
			this.tweenScaleFriendOpen.PlayReverse();
		}

		public void OnFinishedFriendOpen()
		{
			if (this.panelFriendOpenBg.alpha < 1f)
			{
				this.panelFriendOpen.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Turns seeking on and swaps the enabled buttons; it is saved later through the option
		/// update request, not immediately.
		/// </summary>
		public void seekFriendFlagON()
		{
			this.openTypeChangedFlag = true;
			this.savedEditFlag = false;
			this.seekFriendFlag = 1u;
			this.btnFriendListOFF.isEnabled = true;
			this.btnFriendListON.isEnabled = false;
			this.commonBtnSE.Play();
		}

		public void seekFriendFlagOFF()
		{
			this.openTypeChangedFlag = true;
			this.savedEditFlag = false;
			this.seekFriendFlag = 0u;
			this.btnFriendListOFF.isEnabled = false;
			this.btnFriendListON.isEnabled = true;
			this.commonBtnSE.Play();
		}

		/// <summary>
		/// Birthday request result. On success it updates ProfileAvatar with the picked date before
		/// switching birthMonth/birthDay to -1, since that order is what passes the real date. It
		/// clears birthdayChangedFlag and calls OnClickSaveProfile again, which now skips the
		/// birthday branch and sends the remaining profile data.
		/// </summary>
		public void UserBirthdaySetExecuteSendDone(WWW www)
		{
			UserBirthdaySetExecuteReceive userBirthdaySetExecuteReceive = WWWEncryption.DecryptWWW<UserBirthdaySetExecuteReceive>(www.text, true);
			LockInputManager.SharedInstance.IsLock = false;
			if (userBirthdaySetExecuteReceive.result == StaticManager.WWW_STATUS_SUCCESS)
			{
				this.profileAvatar.ShowBirth(this.birthMonth, this.birthDay);
				this.btnBirthDay.SetActive(false);
				this.labelBirthDay.text = string.Concat(new object[]
				{
					this.birthMonth,
					"月",
					this.birthDay,
					"日"
				});
				this.birthMonth = -1;
				this.birthDay = -1;
				this.btnBirthDay.SetActive(false);
				this.birthdayChangedFlag = false;
				this.savedEditFlag = true;
				this.OnClickSaveProfile();
			}
			else
			{
				// Birthday errors have no recoverable codes here; every failure goes to GoToTitle.
				this.GoToTitle(userBirthdaySetExecuteReceive.result, userBirthdaySetExecuteReceive.message);
			}
		}

		/// <summary>
		/// Prepares the friend request editor for the named user with the default comment and its
		/// counter.
		/// </summary>
		public void ShowFriendApply(string name)
		{
			base.gameObject.SetActive(true);
			this.parent.SetActive(false);
			this.labelHeader.text = "友だち申請";
			this.labelFriendName.text = name;
			this.uiInputFriendApply.value = "友達になってください。よろしくお願いします。";
			this.ChangeFriendApplyCnt();
			this.friendApply.SetActive(true);
		}

		/// <summary>
		/// Sends nothing until the confirmation popup's OK; the target is
		/// savedUserDataReceive.user_id from ProfileAvatar.
		/// </summary>
		public void FriendApplyExecute()
		{
			Popup popup = Popup.Show("この内容で\n友だち申請します。\nよろしいですか？", PopupType.OK_Cancel, this.root.depth + 50, this.root.transform.localPosition.z - 1f);
			popup.OnClickOk += delegate
			{
				this.EnableModal();
				WWWClient wWWClient = new WWWClient(this, StaticManager.URL_FRIEND_REQUEST_ADD_EXECUTE, false);
				FriendRequestAddExecuteSend friendRequestAddExecuteSend = new FriendRequestAddExecuteSend();
				friendRequestAddExecuteSend.user_id = this.profileAvatar.savedUserDataReceive.user_id;
				friendRequestAddExecuteSend.request_comment = this.uiInputFriendApply.value;
				wWWClient.AddData("crypt", WWWEncryption.EncryptWWW(friendRequestAddExecuteSend));
				wWWClient.OnDone = new WWWClient.FinishedDelegate(this.FriendRequestAddExecuteDone);
				wWWClient.Request();
			};
		}

		/// <summary>
		/// On success it marks the request button used and shows a notice, and its OK sets
		/// request_sent_flag and closes. Codes 202, 203 and 209 show the server message and keep
		/// the editor open; other codes go to GoToTitle.
		/// </summary>
		public void FriendRequestAddExecuteDone(WWW www)
		{
			FriendRequestAddExecuteReceive friendRequestAddExecuteReceive = WWWEncryption.DecryptWWW<FriendRequestAddExecuteReceive>(www.text, true);
			if (friendRequestAddExecuteReceive.result == StaticManager.WWW_STATUS_SUCCESS)
			{
				this.DisableModal();
				this.profileAvatar.BtnFriendRequest.normalSprite = "bt_pro_friend02";
				this.profileAvatar.BtnFriendRequest.enabled = false;
				Popup popup = Popup.Show("友だち申請しました", PopupType.OK, this.root.depth + 50, this.root.transform.localPosition.z - 1f);
				popup.OnClickOk += delegate
				{
					this.profileAvatar.savedUserDataReceive.user_data.request_sent_flag = 1u;
					this.Close();
				};
			}
			else
			{
				switch (friendRequestAddExecuteReceive.result)
				{
				case 202u:
				case 203u:
				case 209u:
					this.DisableModal();
					Popup.Show(friendRequestAddExecuteReceive.message, PopupType.OK, this.root.depth + 50, this.root.transform.localPosition.z - 1f);
					break;
				default:
					this.GoToTitle(friendRequestAddExecuteReceive.result, friendRequestAddExecuteReceive.message);
					break;
				}
			}
		}

		/// <summary>
		/// Strips line breaks and shows "n / 22" based on the input label's text length.
		/// </summary>
		public void ChangeFriendApplyCnt()
		{
			this.uiInputFriendApply.value = this.uiInputFriendApply.value.Replace("\n", string.Empty).Replace("\r", string.Empty);
			this.labelFriendApplyCnt.text = this.uiInputFriendApply.label.text.Length + " / " + 22;
		}

		/// <summary>
		/// The modal fades in through tweenAlphaModal; DisableModal only reverses the tween, and
		/// OnFinishedModal does the deactivation.
		/// </summary>
		private void EnableModal()
		{
			this.modal.gameObject.SetActive(true);
			this.tweenAlphaModal.PlayForward();
		}

		private void DisableModal()
		{
			this.tweenAlphaModal.PlayReverse();
		}

		/// <summary>
		/// Used for pickers: the same backdrop as EnableModal but without the loading rings.
		/// </summary>
		private void EnablePopModal()
		{
			this.loadingRings.SetActive(false);
			this.modal.gameObject.SetActive(true);
			this.tweenAlphaModal.PlayForward();
		}

		/// <summary>
		/// Hides the modal at once instead of fading it and restores the rings for the next
		/// request.
		/// </summary>
		public void DisablePopModal()
		{
			this.loadingRings.SetActive(true);
			this.modal.gameObject.SetActive(false);
		}

		/// <summary>
		/// Deactivates the modal once its alpha is below 0.5, so it turns off after a fade out and
		/// stays on after a fade in.
		/// </summary>
		public void OnFinishedModal()
		{
			if (0.5f > this.modal.alpha)
			{
				this.modal.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Result codes 11, 12 and 13 show the server message and leave the editor open for another
		/// try; any other code goes to GoToTitle.
		/// </summary>
		private void CheckStringSetResult(uint result, string message)
		{
			uint num = result;
			switch (num)
			{
			case 11u:
			case 12u:
			case 13u:
				this.DisableModal();
				Popup.Show(message, PopupType.OK, this.root.depth + 50, this.root.transform.localPosition.z - 1f);
				return;
			}
			this.GoToTitle(result, message);
		}

		/// <summary>
		/// Shows the message with the result code appended; on OK it fades, loads the Title scene
		/// and destroys both this object and the ProfileAvatar object.
		/// </summary>
		private void GoToTitle(uint result, string message)
		{
			Popup popup = Popup.Show(message + "\n\n[error_code=" + result + "]", PopupType.OK, this.root.depth + 50, this.root.transform.localPosition.z - 1f);
			popup.OnClickOk += delegate
			{
				LoadingManager.Instance.FadeIn(delegate
				{
					CLifeSceneManager.LoadScene("Title");
				});
				UnityEngine.Object.Destroy(base.gameObject);
				UnityEngine.Object.Destroy(this.profileAvatar.gameObject);
			};
		}

		/// <summary>
		/// Asks before leaving only when some change flag is set and the last save did not succeed;
		/// either way the same teardown runs: reset state, hide every section, show `parent` and
		/// reset scroll positions.
		/// </summary>
		public void Close()
		{
			if (this.birthdayChangedFlag || this.openTypeChangedFlag || this.profileChangedFlag)
			{
				if (!this.savedEditFlag)
				{
					Debug.Log("BirthdayFlag:" + this.birthdayChangedFlag);
					Debug.Log("OpenTypeFlag:" + this.openTypeChangedFlag);
					Debug.Log("ProfileTypeFlag:" + this.profileChangedFlag);
					Debug.Log("SavedEditFlag:" + this.savedEditFlag);
					Popup popup = Popup.Show("変更内容が保存されていません。\n\nこのままプロフィールに戻っても\nよろしいですか？", PopupType.OK_Cancel, this.root.depth + 50, -5f);
					popup.OnClickOk += delegate
					{
						this.ResetData();
						this.targetLabelIntroduction.ResizeCollider();
						this.editTweet.SetActive(false);
						this.editDisp.SetActive(false);
						this.friendApply.SetActive(false);
						this.editRoboNameWidget.gameObject.SetActive(false);
						this.editRoboIntroductionWidget.gameObject.SetActive(false);
						base.gameObject.SetActive(false);
						this.parent.SetActive(true);
						this.uIScrollViewEdit.ResetPosition();
						this.targetUIScrollViewIntroduction.ResetPosition();
					};
					return;
				}
			}
			this.ResetData();
			this.targetLabelIntroduction.ResizeCollider();
			this.editTweet.SetActive(false);
			this.editDisp.SetActive(false);
			this.friendApply.SetActive(false);
			this.editRoboNameWidget.gameObject.SetActive(false);
			this.editRoboIntroductionWidget.gameObject.SetActive(false);
			base.gameObject.SetActive(false);
			this.parent.SetActive(true);
			this.uIScrollViewEdit.ResetPosition();
			this.targetUIScrollViewIntroduction.ResetPosition();
		}

		/// <summary>
		/// Returns the editing state to empty between sessions; zeroing savedCheckBox and the hobby
		/// sprites is needed because CheckBoxSet only adds bits. It leaves birthMonth, birthDay and
		/// savedZodiac as they are.
		/// </summary>
		private void ResetData()
		{
			this.profileChangedFlag = false;
			this.openTypeChangedFlag = false;
			this.birthdayChangedFlag = false;
			this.savedEditFlag = false;
			this.savedAge = 0u;
			this.savedBloodType = 0u;
			this.savedCheckBox = 0;
			this.savedHobby = string.Empty;
			this.savedName = string.Empty;
			this.savedIntroduction = string.Empty;
			this.savedJob = 0u;
			this.bloodTypeOpenType = 0u;
			this.jobOpenType = 0u;
			this.ageOpenType = 0u;
			this.constellationOpenType = 0u;
			this.hobbyOpenType = 0u;
			this.birthdayOpenType = 0u;
			this.seekFriendFlag = 0u;
			for (int i = 0; i < this.btnHobbyList.Length; i++)
			{
				this.btnHobbyList[i].normalSprite = "img_check02";
			}
		}

		/// <summary>
		/// The three menu openers put up the picker backdrop and open the matching manager panel;
		/// the choices reach savedAge, savedJob and savedBloodType outside this class.
		/// </summary>
		public void OnClickShowBloodTypeMenu()
		{
			this.EnablePopModal();
			this.profileBloodTypeManager.OpenPanel();
		}

		public void OnClickShowAgeMenu()
		{
			this.EnablePopModal();
			this.profileAgeManager.OpenPanel();
		}

		public void OnClickShowJobMenu()
		{
			this.EnablePopModal();
			this.profileJobManager.OpenPanel();
		}

		/// <summary>
		/// Maps savedAge 0 to 3 to its label; other values leave the label unchanged.
		/// </summary>
		private void SetAge()
		{
			uint num = this.savedAge;
			switch (num)
			{
			case 0u:
				this.labelAge.text = "未設定";
				return;
			case 1u:
				this.labelAge.text = "10代";
				return;
			case 2u:
				this.labelAge.text = "20代";
				return;
			case 3u:
				this.labelAge.text = "30代以上";
				return;
			default:
				return;
			}
		}

		/// <summary>
		/// Maps savedJob 0 to 7 to its label; other values leave the label unchanged.
		/// </summary>
		private void SetJob()
		{
			uint num = this.savedJob;
			switch (num)
			{
			case 0u:
				this.labelJob.text = "未設定";
				return;
			case 1u:
				this.labelJob.text = "学生";
				return;
			case 2u:
				this.labelJob.text = "フリーター";
				return;
			case 3u:
				this.labelJob.text = "会社員";
				return;
			case 4u:
				this.labelJob.text = "自営業";
				return;
			case 5u:
				this.labelJob.text = "主婦・主夫";
				return;
			case 6u:
				this.labelJob.text = "専門職";
				return;
			case 7u:
				this.labelJob.text = "その他";
				return;
			default:
				return;
			}
		}

		/// <summary>
		/// Maps savedBloodType 0 to 5 to its label; other values leave the label unchanged.
		/// </summary>
		private void SetBloodType()
		{
			uint num = this.savedBloodType;
			switch (num)
			{
			case 0u:
				this.labelBloodType.text = "未設定";
				return;
			case 1u:
				this.labelBloodType.text = "A型";
				return;
			case 2u:
				this.labelBloodType.text = "B型";
				return;
			case 3u:
				this.labelBloodType.text = "O型";
				return;
			case 4u:
				this.labelBloodType.text = "AB型";
				return;
			case 5u:
				this.labelBloodType.text = "わからない";
				return;
			default:
				return;
			}
		}

		/// <summary>
		/// Returns the zodiac name for a month and day and sets savedZodiac as a side effect. Each
		/// month has one cutoff day: a day below it gives the earlier sign, and the cutoff day or
		/// later gives the next. For example, 2/18 gives index 11 and 2/19 gives index 12. A month
		/// outside 1 to 12 returns an empty string and leaves savedZodiac unchanged.
		/// </summary>
		private string SetConstellation(uint month, uint day)
		{
			string result = string.Empty;
			switch (month)
			{
			case 1u:
				if (day < 20u)
				{
					result = "やぎ座";
					this.savedZodiac = 10u;
				}
				else
				{
					result = "みずがめ座";
					this.savedZodiac = 11u;
				}
				break;
			case 2u:
				if (day < 19u)
				{
					result = "みずがめ座";
					this.savedZodiac = 11u;
				}
				else
				{
					result = "うお座";
					this.savedZodiac = 12u;
				}
				break;
			case 3u:
				if (day < 21u)
				{
					result = "うお座";
					this.savedZodiac = 12u;
				}
				else
				{
					result = "おひつじ座";
					this.savedZodiac = 1u;
				}
				break;
			case 4u:
				if (day < 20u)
				{
					result = "おひつじ座";
					this.savedZodiac = 1u;
				}
				else
				{
					result = "おうし座";
					this.savedZodiac = 2u;
				}
				break;
			case 5u:
				if (day < 21u)
				{
					result = "おうし座";
					this.savedZodiac = 2u;
				}
				else
				{
					result = "ふたご座";
					this.savedZodiac = 3u;
				}
				break;
			case 6u:
				if (day < 22u)
				{
					result = "ふたご座";
					this.savedZodiac = 3u;
				}
				else
				{
					result = "かに座";
					this.savedZodiac = 4u;
				}
				break;
			case 7u:
				if (day < 23u)
				{
					result = "かに座";
					this.savedZodiac = 4u;
				}
				else
				{
					result = "しし座";
					this.savedZodiac = 5u;
				}
				break;
			case 8u:
				if (day < 23u)
				{
					result = "しし座";
					this.savedZodiac = 5u;
				}
				else
				{
					result = "おとめ座";
					this.savedZodiac = 6u;
				}
				break;
			case 9u:
				if (day < 23u)
				{
					result = "おとめ座";
					this.savedZodiac = 6u;
				}
				else
				{
					result = "てんびん座";
					this.savedZodiac = 7u;
				}
				break;
			case 10u:
				if (day < 24u)
				{
					result = "てんびん座";
					this.savedZodiac = 7u;
				}
				else
				{
					result = "さそり座";
					this.savedZodiac = 8u;
				}
				break;
			case 11u:
				if (day < 23u)
				{
					result = "さそり座";
					this.savedZodiac = 8u;
				}
				else
				{
					result = "いて座";
					this.savedZodiac = 9u;
				}
				break;
			case 12u:
				if (day < 22u)
				{
					result = "いて座";
					this.savedZodiac = 9u;
				}
				else
				{
					result = "やぎ座";
					this.savedZodiac = 10u;
				}
				break;
			}
			return result;
		}

		/// <summary>
		/// 1 and 2 have their own text; 3 and any other value, including 0, give the same text as
		/// 3.
		/// </summary>
		public string FriendOpenSetString(uint openType)
		{
			string result = "非公開";
			switch (openType)
			{
			case 1u:
				result = "全体に公開";
				break;
			case 2u:
				result = "友だちのみ公開";
				break;
			case 3u:
				result = "非公開";
				break;
			}
			return result;
		}

		/// <summary>
		/// Shared by the name and introduction editors: if either input is over its limit (280 or
		/// 10), the one save button turns gray and is disabled.
		/// </summary>
		private void InputCountSetButtonSprite()
		{
			if (this.uiInputIntroduction.value.Length > 280 || this.uiInputName.value.Length > 10)
			{
				this.btnSaveName.normalSprite = "bt_gray";
				this.btnSaveName.enabled = false;
			}
			else
			{
				this.btnSaveName.normalSprite = "bt_red";
				this.btnSaveName.enabled = true;
			}
		}

		/// <summary>
		/// The two robo save buttons always share the same state.
		/// </summary>
		private void RoboInputCountSetButtonSprite()
		{
			if (this.editRoboIntroductionInput.value.Length > 280 || this.roboNameInput.value.Length > 10)
			{
				this.roboSaveNameButton.normalSprite = "bt_gray";
				this.roboSaveNameButton.enabled = false;
				this.roboSaveIntroductionButton.normalSprite = "bt_gray";
				this.roboSaveIntroductionButton.enabled = false;
			}
			else
			{
				this.roboSaveNameButton.normalSprite = "bt_red";
				this.roboSaveNameButton.enabled = true;
				this.roboSaveIntroductionButton.normalSprite = "bt_red";
				this.roboSaveIntroductionButton.enabled = true;
			}
		}

		/// <summary>
		/// Toggles a hobby checkbox by swapping its sprite and updates savedCheckBox. The digit at
		/// index 8 of the button's name picks the bit; for example, a '4' there sets or clears bit
		/// 16. XOR clears the bit because the sprite was checked, so the bit was set.
		/// </summary>
		public void CheckBox(UIButton button)
		{
			this.profileChangedFlag = true;
			this.savedEditFlag = false;
			bool flag = false;
			if (button.normalSprite == "img_check02")
			{
				button.normalSprite = "img_check01";
				flag = true;
			}
			else
			{
				button.normalSprite = "img_check02";
				flag = false;
			}
			// Button names must be at least nine characters long with a digit 0 to 9 at index 8;
			// another character matches no case, so only the sprite changes.
			string text = button.name.Substring(8, 1);
			switch (text)
			{
			case "0":
				Debug.Log("グルメ");
				if (flag)
				{
					this.savedCheckBox |= 1;
				}
				else
				{
					this.savedCheckBox ^= 1;
				}
				break;
			case "1":
				Debug.Log("ペット");
				if (flag)
				{
					this.savedCheckBox |= 2;
				}
				else
				{
					this.savedCheckBox ^= 2;
				}
				break;
			case "2":
				Debug.Log("ファッション");
				if (flag)
				{
					this.savedCheckBox |= 4;
				}
				else
				{
					this.savedCheckBox ^= 4;
				}
				break;
			case "3":
				Debug.Log("スポーツ");
				if (flag)
				{
					this.savedCheckBox |= 8;
				}
				else
				{
					this.savedCheckBox ^= 8;
				}
				break;
			case "4":
				Debug.Log("テレビ");
				if (flag)
				{
					this.savedCheckBox |= 16;
				}
				else
				{
					this.savedCheckBox ^= 16;
				}
				break;
			case "5":
				Debug.Log("読書");
				if (flag)
				{
					this.savedCheckBox |= 32;
				}
				else
				{
					this.savedCheckBox ^= 32;
				}
				break;
			case "6":
				Debug.Log("音楽");
				if (flag)
				{
					this.savedCheckBox |= 64;
				}
				else
				{
					this.savedCheckBox ^= 64;
				}
				break;
			case "7":
				Debug.Log("映画");
				if (flag)
				{
					this.savedCheckBox |= 128;
				}
				else
				{
					this.savedCheckBox ^= 128;
				}
				break;
			case "8":
				Debug.Log("ゲーム");
				if (flag)
				{
					this.savedCheckBox |= 256;
				}
				else
				{
					this.savedCheckBox ^= 256;
				}
				break;
			case "9":
				Debug.Log("旅行");
				if (flag)
				{
					this.savedCheckBox |= 512;
				}
				else
				{
					this.savedCheckBox ^= 512;
				}
				break;
			}
		}

		/// <summary>
		/// Appends the names of the set bits to savedHobby, comma-separated in bit order; mask 5
		/// gives "グルメ・料理,ファッション". savedHobby must be empty beforehand, and each response handler
		/// clears it after use.
		/// </summary>
		private void CheckBoxGet()
		{
			for (int i = 0; i < 10; i++)
			{
				if ((this.savedCheckBox >> i & 1) == 1)
				{
					if (this.savedHobby != string.Empty)
					{
						this.savedHobby += ",";
					}
					int num = i;
					switch (num)
					{
					case 0:
						this.savedHobby += "グルメ・料理";
						break;
					case 1:
						this.savedHobby += "ペット";
						break;
					case 2:
						this.savedHobby += "ファッション";
						break;
					case 3:
						this.savedHobby += "スポーツ・健康";
						break;
					case 4:
						this.savedHobby += "テレビ";
						break;
					case 5:
						this.savedHobby += "読書・マンガ";
						break;
					case 6:
						this.savedHobby += "音楽";
						break;
					case 7:
						this.savedHobby += "映画";
						break;
					case 8:
						this.savedHobby += "ゲーム";
						break;
					case 9:
						this.savedHobby += "旅行";
						break;
					}
				}
			}
		}

		/// <summary>
		/// Splits the server's comma-separated hobby string and checks each known name's box and
		/// bit; unknown names and an empty string match nothing.
		/// </summary>
		private void CheckBoxSet(UserData userData)
		{
			string[] array = userData.hobby.Split(new char[]
			{
				','
			});
			foreach (string text in array)
			{
				string text2 = text;
				switch (text2)
				{
				case "グルメ・料理":
					this.btnHobbyList[0].normalSprite = "img_check01";
					this.savedCheckBox |= 1;
					break;
				case "ペット":
					this.btnHobbyList[1].normalSprite = "img_check01";
					this.savedCheckBox |= 2;
					break;
				case "ファッション":
					this.btnHobbyList[2].normalSprite = "img_check01";
					this.savedCheckBox |= 4;
					break;
				case "スポーツ・健康":
					this.btnHobbyList[3].normalSprite = "img_check01";
					this.savedCheckBox |= 8;
					break;
				case "テレビ":
					this.btnHobbyList[4].normalSprite = "img_check01";
					this.savedCheckBox |= 16;
					break;
				case "読書・マンガ":
					this.btnHobbyList[5].normalSprite = "img_check01";
					this.savedCheckBox |= 32;
					break;
				case "音楽":
					this.btnHobbyList[6].normalSprite = "img_check01";
					this.savedCheckBox |= 64;
					break;
				case "映画":
					this.btnHobbyList[7].normalSprite = "img_check01";
					this.savedCheckBox |= 128;
					break;
				case "ゲーム":
					this.btnHobbyList[8].normalSprite = "img_check01";
					this.savedCheckBox |= 256;
					break;
				case "旅行":
					this.btnHobbyList[9].normalSprite = "img_check01";
					this.savedCheckBox |= 512;
					break;
				}
			}
		}

		/// <summary>
		/// Save entry for the profile form. It checks, in order: the introduction cannot be emptied
		/// once set; a birthday must be chosen; a newly picked birthday needs confirmation and is
		/// sent first. It then builds the hobby string and chooses the request. Each early return
		/// re-enables input and the save button through the popup's OK.
		/// </summary>
		public void OnClickSaveProfile()
		{
			LockInputManager.SharedInstance.IsLock = true;
			this.btnSaveName.enabled = false;
			// The rule only applies when the server had an introduction; an empty input with no
			// saved introduction passes.
			if (this.uiInputIntroduction.value == string.Empty && this.savedIntroduction != string.Empty)
			{
				LockInputManager.SharedInstance.IsLock = false;
				Popup popup = Popup.Show("自己紹介を空にすることは出来ません。", PopupType.OK, this.root.depth + 50, this.root.transform.localPosition.z - 1f);
				popup.OnClickOk += delegate
				{
					this.btnSaveName.enabled = true;
				};
				popup.transform.parent = base.transform;
				popup.transform.localScale = Vector3.one;
				popup.transform.localPosition = Vector3.zero;
			}
			else if (this.birthMonth == 0)
			{
				LockInputManager.SharedInstance.IsLock = false;
				Popup popup2 = Popup.Show("誕生日を選択して下さい。", PopupType.OK, this.root.depth + 50, this.root.transform.localPosition.z - 1f);
				popup2.OnClickOk += delegate
				{
					this.btnSaveName.enabled = true;
				};
				popup2.transform.parent = base.transform;
				popup2.transform.localScale = Vector3.one;
				popup2.transform.localPosition = Vector3.zero;
			}
			else if (this.birthdayChangedFlag)
			{
				LockInputManager.SharedInstance.IsLock = false;
				Popup popup3 = Popup.Show(string.Concat(new object[]
				{
					"誕生日は、一度設定すると\n変更できません。\nこの誕生日でよろしいですか？\n\n【",
					this.birthMonth,
					"月",
					this.birthDay,
					"日】"
				}), PopupType.OK_Cancel, this.root.depth + 50, this.root.transform.localPosition.z - 1f);
				// The confirmed birthday request continues in UserBirthdaySetExecuteSendDone,
				// which calls this method again with birthdayChangedFlag cleared.
				popup3.OnClickOk += delegate
				{
					LockInputManager.SharedInstance.IsLock = true;
					WWWClient wWWClient = new WWWClient(this, StaticManager.URL_USER_BIRTHDAY_SET_EXECUTE, false);
					UserBirthdaySetExecuteSend userBirthdaySetExecuteSend = new UserBirthdaySetExecuteSend();
					userBirthdaySetExecuteSend.birth_month = (uint)this.birthMonth;
					userBirthdaySetExecuteSend.birth_day = (uint)this.birthDay;
					wWWClient.AddData("crypt", WWWEncryption.EncryptWWW(userBirthdaySetExecuteSend));
					wWWClient.OnDone = new WWWClient.FinishedDelegate(this.UserBirthdaySetExecuteSendDone);
					wWWClient.Request();
				};
				popup3.OnClickCancel += delegate
				{
					this.btnSaveName.enabled = true;
					this.DisableModal();
				};
			}
			else
			{
				// The hobby string is built here on every path, so even the option-only request
				// leaves savedHobby filled for the UpdateUserProfile call in
				// CheckUserOptionUpdateExecute.
				this.CheckBoxGet();
				// With only visibility changed the profile request is skipped; otherwise the
				// profile is sent first and CheckUserProfileUpdateExecuteEdit chains the option
				// request when openTypeChangedFlag is set.
				if (this.openTypeChangedFlag && !this.profileChangedFlag)
				{
					this.SendUserOptionUpdateExecute();
				}
				else if (this.uiInputName.value == string.Empty || this.uiInputName.value == this.savedName)
				{
					Debug.Log("NameNotChanged");
					this.SendUserProfileUpdateExecuteEditExceptName();
				}
				else
				{
					Debug.Log("NameChanged");
					this.SendUserProfileUpdateExecuteEdit();
				}
			}
		}

		/// <summary>
		/// Sends the profile including the new name. It disables the name input before sending, and
		/// it records oneTimeName so savedName can be updated once the server accepts.
		/// </summary>
		private void SendUserProfileUpdateExecuteEdit()
		{
			UserProfileUpdateExecuteSendEdit userProfileUpdateExecuteSendEdit = new UserProfileUpdateExecuteSendEdit();
			userProfileUpdateExecuteSendEdit.update_list = new UpdateListProfileEdit();
			userProfileUpdateExecuteSendEdit.update_list.name = this.uiInputName.value;
			this.oneTimeName = userProfileUpdateExecuteSendEdit.update_list.name;
			this.uiInputName.enabled = false;
			this.uiInputName.gameObject.GetComponent<BoxCollider>().enabled = false;
			this.labelName.color = "A0AAAA".ToColor();
			userProfileUpdateExecuteSendEdit.update_list.introduction = this.uiInputIntroduction.value;
			userProfileUpdateExecuteSendEdit.update_list.generation = this.savedAge;
			userProfileUpdateExecuteSendEdit.update_list.job = this.savedJob;
			userProfileUpdateExecuteSendEdit.update_list.blood_type = this.savedBloodType;
			userProfileUpdateExecuteSendEdit.update_list.hobby = this.savedHobby;
			// Age, job or blood type of 0 (unset) are sent as null instead of the value 0.
			if (userProfileUpdateExecuteSendEdit.update_list.generation == 0u)
			{
				userProfileUpdateExecuteSendEdit.update_list.generation = default(uint?);
			}
			if (userProfileUpdateExecuteSendEdit.update_list.job == 0u)
			{
				userProfileUpdateExecuteSendEdit.update_list.job = default(uint?);
			}
			if (userProfileUpdateExecuteSendEdit.update_list.blood_type == 0u)
			{
				userProfileUpdateExecuteSendEdit.update_list.blood_type = default(uint?);
			}
			Debug.Log("postData.updateList.name:" + userProfileUpdateExecuteSendEdit.update_list.name);
			Debug.Log("postData.updateList.introduction:" + userProfileUpdateExecuteSendEdit.update_list.introduction);
			WWWClient wWWClient = new WWWClient(this, StaticManager.URL_USER_PROFILE_UPDATE_EXECUTE, false);
			wWWClient.AddData("crypt", WWWEncryption.EncryptWWW(userProfileUpdateExecuteSendEdit));
			wWWClient.OnDone = new WWWClient.FinishedDelegate(this.CheckUserProfileUpdateExecuteEdit);
			wWWClient.Request();
			this.EnableModal();
		}

		/// <summary>
		/// Same profile request without a name field; oneTimeName takes the current input, so
		/// savedName ends up matching it after success.
		/// </summary>
		private void SendUserProfileUpdateExecuteEditExceptName()
		{
			UserProfileUpdateExecuteSendEditExceptName userProfileUpdateExecuteSendEditExceptName = new UserProfileUpdateExecuteSendEditExceptName();
			userProfileUpdateExecuteSendEditExceptName.update_list = new UpdateListProfileEditExceptName();
			this.oneTimeName = this.uiInputName.value;
			userProfileUpdateExecuteSendEditExceptName.update_list.introduction = this.uiInputIntroduction.value;
			userProfileUpdateExecuteSendEditExceptName.update_list.generation = this.savedAge;
			userProfileUpdateExecuteSendEditExceptName.update_list.job = this.savedJob;
			userProfileUpdateExecuteSendEditExceptName.update_list.blood_type = this.savedBloodType;
			userProfileUpdateExecuteSendEditExceptName.update_list.hobby = this.savedHobby;
			if (userProfileUpdateExecuteSendEditExceptName.update_list.generation == 0u)
			{
				userProfileUpdateExecuteSendEditExceptName.update_list.generation = default(uint?);
			}
			if (userProfileUpdateExecuteSendEditExceptName.update_list.job == 0u)
			{
				userProfileUpdateExecuteSendEditExceptName.update_list.job = default(uint?);
			}
			if (userProfileUpdateExecuteSendEditExceptName.update_list.blood_type == 0u)
			{
				userProfileUpdateExecuteSendEditExceptName.update_list.blood_type = default(uint?);
			}
			WWWClient wWWClient = new WWWClient(this, StaticManager.URL_USER_PROFILE_UPDATE_EXECUTE, false);
			wWWClient.AddData("crypt", WWWEncryption.EncryptWWW(userProfileUpdateExecuteSendEditExceptName));
			wWWClient.OnDone = new WWWClient.FinishedDelegate(this.CheckUserProfileUpdateExecuteEdit);
			wWWClient.Request();
			this.EnableModal();
		}

		/// <summary>
		/// Profile save result. On success it either chains the option request (keeping the modal
		/// and input lock state for that request) or finishes. Finishing commits oneTimeName to
		/// savedName, pushes the values to ProfileAvatar and clears savedHobby. On failure it shows
		/// the server message and re-enables the save button.
		/// </summary>
		private void CheckUserProfileUpdateExecuteEdit(WWW www)
		{
			UserProfileUpdateExecuteReceive userProfileUpdateExecuteReceive = WWWEncryption.DecryptWWW<UserProfileUpdateExecuteReceive>(www.text, true);
			Debug.Log("responceData.result:" + userProfileUpdateExecuteReceive.result);
			LockInputManager.SharedInstance.IsLock = false;
			if (userProfileUpdateExecuteReceive.result == StaticManager.WWW_STATUS_SUCCESS)
			{
				if (this.openTypeChangedFlag)
				{
					this.SendUserOptionUpdateExecute();
				}
				else
				{
					this.savedEditFlag = true;
					this.profileChangedFlag = false;
					Popup popup = Popup.Show("保存しました。", PopupType.OK, this.root.depth + 50, this.root.transform.localPosition.z - 1f);
					popup.OnClickOk += delegate
					{
						this.btnSaveName.enabled = true;
					};
					popup.transform.parent = base.transform;
					popup.transform.localScale = Vector3.one;
					popup.transform.localPosition = Vector3.zero;
					Debug.Log("oneTimeName:" + this.oneTimeName + " , savedName:" + this.savedName);
					this.savedName = this.oneTimeName;
					Debug.Log("oneTimeName:" + this.oneTimeName + " , savedName:" + this.savedName);
					this.profileAvatar.UpdateUserProfile(this.savedAge, this.savedJob, this.savedBloodType, this.savedHobby, this.uiInputIntroduction.value, this.savedName, this.savedZodiac);
					this.savedHobby = string.Empty;
					this.DisableModal();
				}
			}
			else
			{
				this.savedEditFlag = false;
				this.btnSaveName.enabled = true;
				this.savedHobby = string.Empty;
				Popup popup2 = Popup.Show(userProfileUpdateExecuteReceive.message, PopupType.OK, this.root.depth + 50, this.root.transform.localPosition.z - 1f);
				popup2.transform.parent = base.transform;
				popup2.transform.localScale = Vector3.one;
				popup2.transform.localPosition = Vector3.zero;
				this.DisableModal();
			}
		}

		/// <summary>
		/// Sends the seek-friend flag and all six open types in one request; it is used alone or
		/// after a successful profile request.
		/// </summary>
		private void SendUserOptionUpdateExecute()
		{
			WWWClient wWWClient = new WWWClient(this, StaticManager.URL_USER_OPTION_UPDATE_EXECUTE, false);
			UserOptionUpdateExecuteSendProfileEdit userOptionUpdateExecuteSendProfileEdit = new UserOptionUpdateExecuteSendProfileEdit();
			userOptionUpdateExecuteSendProfileEdit.update_list = new UpdateListUserOptionProfileEdit();
			userOptionUpdateExecuteSendProfileEdit.update_list.seek_friend_flag = this.seekFriendFlag;
			userOptionUpdateExecuteSendProfileEdit.update_list.birthday_open_type = this.birthdayOpenType;
			userOptionUpdateExecuteSendProfileEdit.update_list.zodiac_open_type = this.constellationOpenType;
			userOptionUpdateExecuteSendProfileEdit.update_list.generation_open_type = this.ageOpenType;
			userOptionUpdateExecuteSendProfileEdit.update_list.job_open_type = this.jobOpenType;
			userOptionUpdateExecuteSendProfileEdit.update_list.blood_type_open_type = this.bloodTypeOpenType;
			userOptionUpdateExecuteSendProfileEdit.update_list.hobby_open_type = this.hobbyOpenType;
			Debug.Log(string.Concat(new object[]
			{
				"ZodiacOpenType:",
				userOptionUpdateExecuteSendProfileEdit.update_list.zodiac_open_type,
				" , BloodtypeOpenType:",
				userOptionUpdateExecuteSendProfileEdit.update_list.blood_type_open_type
			}));
			wWWClient.AddData("crypt", WWWEncryption.EncryptWWW(userOptionUpdateExecuteSendProfileEdit));
			wWWClient.OnDone = new WWWClient.FinishedDelegate(this.CheckUserOptionUpdateExecute);
			wWWClient.Request();
			this.EnableModal();
		}

		/// <summary>
		/// On success it clears all change flags except birthdayChangedFlag and pushes both the
		/// option values and the profile values to ProfileAvatar, because a chained save ends here.
		/// It then clears savedHobby; any failure goes to GoToTitle.
		/// </summary>
		public void CheckUserOptionUpdateExecute(WWW www)
		{
			UserOptionUpdateExecuteReceive userOptionUpdateExecuteReceive = WWWEncryption.DecryptWWW<UserOptionUpdateExecuteReceive>(www.text, true);
			LockInputManager.SharedInstance.IsLock = false;
			if (userOptionUpdateExecuteReceive.result == StaticManager.WWW_STATUS_SUCCESS)
			{
				this.DisableModal();
				this.savedEditFlag = true;
				this.profileChangedFlag = false;
				this.openTypeChangedFlag = false;
				this.profileAvatar.UpdateUserOption(this.seekFriendFlag, this.birthdayOpenType, this.constellationOpenType, this.ageOpenType, this.jobOpenType, this.bloodTypeOpenType, this.hobbyOpenType);
				Debug.Log("oneTimeName:" + this.oneTimeName + " , savedName:" + this.savedName);
				this.savedName = this.oneTimeName;
				Debug.Log("oneTimeName:" + this.oneTimeName + " , savedName:" + this.savedName);
				this.profileAvatar.UpdateUserProfile(this.savedAge, this.savedJob, this.savedBloodType, this.savedHobby, this.uiInputIntroduction.value, this.savedName, this.savedZodiac);
				Popup popup = Popup.Show("保存しました。", PopupType.OK, this.root.depth + 50, this.root.transform.localPosition.z - 1f);
				popup.OnClickOk += delegate
				{
					this.btnSaveName.enabled = true;
				};
				popup.transform.parent = base.transform;
				popup.transform.localScale = Vector3.one;
				popup.transform.localPosition = Vector3.zero;
				this.savedHobby = string.Empty;
			}
			else
			{
				this.GoToTitle(userOptionUpdateExecuteReceive.result, userOptionUpdateExecuteReceive.message);
			}
		}
	}
}
