/*
 * Lets the player switch push notification settings, grouped into profile, note, talk and locally
 * stored rows, each row being an On and Off toggle pair. CreateView starts a chain of three
 * encrypted requests, user data, then note options, then talk options; each success handler copies
 * the returned data into a saved field, sets its toggles and starts the next step, and the talk
 * step shows the panel and clears the loading flag. After that a toggle change runs its category
 * handler, which reads every On toggle in that category into the saved data and posts the whole
 * category back. Event and Diet rows live only in PlayerPrefs.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Common;
using Garden;

namespace Option
{
    /// <summary>
    ///
    /// プッシュ通知画面
    ///
    /// </summary>
    public class View_Option_Push : ViewBase, IViewOption
    {
        /// <summary>
        /// Stores the back callback, starts the three-step fetch at step 0, syncs the sound effect
        /// volume, wires the back and exit buttons and registers the toggle handlers.
        /// </summary>
        public void CreateView(Action didBack)
        {
            this.m_didTapBack = didBack;

            //表示
            RequestUserOptionInfo(0);

            OptionMenuHelper.SharedInstance.SyncVolumeSE();

            EventDelegate.Add(this.GetScript<CommonButton>("BackButton").onClick, DidTapBack);
            EventDelegate.Add(this.GetScript<CommonButton>("ExitButton").onClick, DidTapClose);

            this.InitToggle();
        }

        /// <summary>
        /// 閉じるボタンクリック時.
        /// </summary>
        public void DidTapClose()
        {
            // Dispose runs as soon as FadeIn returns; the top scene load happens later inside the
            // fade's callback.
            SingletonMonoBehaviour<LoadingManager>.Instance.FadeIn(() =>
            {
                CLifeSceneManager.LoadTopScene();
            });

            Dispose();
        }

        /// <summary>
        /// 戻るボタンイベント.
        /// </summary>
        public void DidTapBack()
        {
            if (this.m_didTapBack != null)
            {
                // The caller's back callback runs before this view is disposed.
                this.m_didTapBack();
            }
            Dispose();
        }

        #region Update
        /// <summary>
        /// プロフィール絡み設定変更.
        /// </summary>
        private void DidChangeUserProfile()
        {
            // m_bApplying is true while the response handlers copy server values into the toggles,
            // so those programmatic changes do not post an update straight back.
            if (m_bApplying)
            {
                return;
            }
            // Every row in the category is read, not only the one tapped, and only the On toggle's
            // value counts: on is stored as 1, off as 0.
            foreach (var root in TOGGLE_ROOT_NAMES_PROFILE)
            {
                var onToggle = GetScript<UIToggle>(root + "/OnToggle");
                GameObject onToggleObj = onToggle.gameObject;

                // Root names with no case here are skipped, so a new profile row needs both an
                // entry in TOGGLE_ROOT_NAMES_PROFILE and a matching case that writes its flag.
                switch (root)
                {
                    case "FriendRequest":
                        savedUserData.pn_friend_request_flag = (uint)(onToggle.value ? 1 : 0);
                        Debug.Log("Friend Req = " + onToggle.value);
                        break;
                    case "FriendAccept":
                        Debug.Log(onToggleObj.transform.parent.name + "/" + onToggleObj.name + " = " + onToggle.value);
                        this.savedUserData.pn_friend_accept_flag = (uint)(onToggle.value ? 1 : 0);
                        break;
                    case "Water":
                        Debug.Log("Water = " + onToggle.value);
                        this.savedUserData.pn_garden_water_flag = (uint)(onToggle.value ? 1 : 0);
                        break;
                    default:
                        break;
                }
            }
            // Posts all profile flags held in savedUserData, including those this screen has no
            // toggle for.
            this.SendProfileOptionUpdateExecute();
        }

        /// <summary>
        /// メッセージ
        /// </summary>
        private void DidChangeNoteInfo()
        {
            // Skipped while the note response handler sets the five note toggles.
            if (m_bApplying)
            {
                return;
            }
            // Same pattern as the profile rows: each On toggle becomes 1 or 0 in the matching
            // pn_note field of savedNoteOptionData.
            foreach (var root in TOGGLE_ROOT_NAMES_NOTE)
            {
                var onToggle = GetScript<UIToggle>(root + "/OnToggle");

                switch (root)
                {
                    case "MyNoteComment":
                        savedNoteOptionData.pn_note_comment_flag = (uint)(onToggle.value ? 1 : 0);
                        break;
                    case "MyNoteAgree":
                        savedNoteOptionData.pn_note_agree_flag = (uint)(onToggle.value ? 1 : 0);
                        break;
                    case "MyMessageComment":
                        savedNoteOptionData.pn_note_short_note_comment_flag = (uint)(onToggle.value ? 1 : 0);
                        break;
                    case "MyCommentReplied":
                        savedNoteOptionData.pn_note_short_note_reply_flag = (uint)(onToggle.value ? 1 : 0);
                        break;
                    case "BirthDay":
                        savedNoteOptionData.pn_note_birthday_flag = (uint)(onToggle.value ? 1 : 0);
                        break;
                    default:
                        break;
                }
            }
            // The whole note option set is posted, so one change resends every note flag.
            this.SendNoteOptionUpdateExecute();
        }

        /// <summary>
        /// トーク情報
        /// </summary>
        private void DidChangeTalkInfo()
        {
            // Talk has a single row, AllTalk, stored in pn_talk_comment_flag.
            foreach (var root in TOGGLE_ROOT_NAMES_TALK)
            {
                var onToggle = GetScript<UIToggle>(root + "/OnToggle");

                switch (root)
                {
                    case "AllTalk":
                        savedTalkOptionData.pn_talk_comment_flag = (uint)(onToggle.value ? 1 : 0);
                        break;
                    default:
                        break;
                }
            }
            // Posts the talk flags straight after the row is read.
            this.SendTalkOptionUpdateExecute();
        }

        /// <summary>
        /// クライアント側で設定する情報
        /// </summary>
        private void DidChangeLoacalInfo()
        {
            // Skipped while the user data handler sets the Event and Diet toggles from
            // PlayerPrefs.
            if (m_bApplying)
            {
                return;
            }
            // These rows never reach the server; each value is written to PlayerPrefs as 1 or 0
            // and read back when the user data response arrives on the next visit.
            foreach (var root in TOGGLE_ROOT_NAMES_LOCAL_SAVE)
            {
                var onToggle = GetScript<UIToggle>(root + "/OnToggle");

                switch (root)
                {
                    case "Event":
                        // The Event row uses the key defined in GardenDefine for the harvest event
                        // push setting; Diet uses a literal key.
                        PlayerPrefs.SetInt(GardenDefine.PPKEY_HARVEST_EVENT_ENABLED_PUSH, (onToggle.value ? 1 : 0));
                        break;
                    case "Diet":
                        PlayerPrefs.SetInt("DIET_ENABLED_PUSH", (onToggle.value ? 1 : 0));
                        break;
                    default:
                        break;
                }
            }
        }
        #endregion

        #region 通信関連
        /// <summary>
        /// Step 0 fetches user data, step 1 note options and step 2 talk options; each success
        /// handler calls the next step, so the steps run in that order and a failed result ends the
        /// chain at that step.
        /// </summary>
        private void RequestUserOptionInfo(int step)
        {
            switch (step)
            {
                case 0:
                    {
                        Data.UserGetSend param = new Data.UserGetSend();
                        // Only the user request carries the user id; the note and talk sends are
                        // posted empty.
                        param.user_id = StaticManager.userID;

                        WWWClient apiClient = new WWWClient(this, StaticManager.URL_USER_GET);
                        apiClient.AddData("crypt", Common.WWWEncryption.EncryptWWW(param));
                        apiClient.OnDone = GetPushNoticeOptionProfile;
                        apiClient.OnFail = (error) =>
                        {
                            var pop = Common.Popup.Show("エラー\n" + error.error, Common.PopupType.OK, 100, -5.0f);
                            pop.OnClickOk += () => { OptionMenuHelper.SharedInstance.IsLoading = false; };
                        };
                        apiClient.OnDisposed = () => { OptionMenuHelper.SharedInstance.IsLoading = false; };
                        // The loading flag is raised only in step 0; it is cleared by the talk
                        // handler, by each error path and by each client's OnDisposed.
                        OptionMenuHelper.SharedInstance.IsLoading = true;
                        apiClient.Request();
                    }
                    break;
                case 1:
                    {
                        Data.NoteGetUserOptionSend param = new Data.NoteGetUserOptionSend();

                        WWWClient apiClient = new WWWClient(this, StaticManager.URL_NOTE_GET_USER_OPTION);
                        apiClient.AddData("crypt", Common.WWWEncryption.EncryptWWW(param));
                        apiClient.OnDone = GetPushNoticeOptionNote;
                        apiClient.OnFail = (error) =>
                        {
                            var pop = Common.Popup.Show("エラー\n" + error.error, Common.PopupType.OK, 100, -5.0f);
                            pop.OnClickOk += () => { OptionMenuHelper.SharedInstance.IsLoading = false; };
                        };
                        apiClient.OnDisposed = () => { OptionMenuHelper.SharedInstance.IsLoading = false; };
                        apiClient.Request();
                    }
                    break;
                case 2:
                    {
                        Data.TalkGetUserOptionSend param = new Data.TalkGetUserOptionSend();

                        WWWClient apiClient = new WWWClient(this, StaticManager.URL_TALK_GET_USER_OPTION);
                        apiClient.AddData("crypt", Common.WWWEncryption.EncryptWWW(param));
                        apiClient.OnDone = GetPushNoticeOptionTalk;
                        apiClient.OnFail = (error) =>
                        {
                            var pop = Common.Popup.Show("エラー\n" + error.error, Common.PopupType.OK, 100, -5.0f);
                            pop.OnClickOk += () => { OptionMenuHelper.SharedInstance.IsLoading = false; };
                        };
                        apiClient.OnDisposed = () => { OptionMenuHelper.SharedInstance.IsLoading = false; };
                        apiClient.Request();
                    }
                    break;
            }
        }

        /// <summary>
        /// プロフィール情報取得
        /// </summary>
        private void GetPushNoticeOptionProfile(WWW www)
        {
            Data.UserGetReceive res = Common.WWWEncryption.DecryptWWW<Data.UserGetReceive>(www.text);
            if (res.result == StaticManager.WWW_STATUS_SUCCESS)
            {
                // Kept whole because SendProfileOptionUpdateExecute resends fields from it that
                // have no toggle on this screen.
                savedUserData = res.user_data;

                // Suppresses DidChangeUserProfile and DidChangeLoacalInfo while the profile and
                // local toggles are set from stored values.
                m_bApplying = true;
                this.SwitchToggle("FriendRequest", savedUserData.pn_friend_request_flag);
                this.SwitchToggle("FriendAccept", savedUserData.pn_friend_accept_flag);
                this.SwitchToggle("Water", savedUserData.pn_garden_water_flag);

                //---------

                this.SwitchToggle("Event", (uint)PlayerPrefs.GetInt(GardenDefine.PPKEY_HARVEST_EVENT_ENABLED_PUSH));
                // PlayerPrefs.GetInt returns 0 for a missing key, so Event and Diet show off until
                // the player has turned them on once.
                this.SwitchToggle("Diet", (uint)PlayerPrefs.GetInt("DIET_ENABLED_PUSH"));
                m_bApplying = false;

                // Note options are requested only after the user data has been applied.
                this.RequestUserOptionInfo(1);
            }
            else
            {
                // On a failed result the chain stops here: no note or talk request is sent, and
                // the panel is not activated.
                OptionMenuHelper.SharedInstance.IsLoading = false;
                Common.Popup.Show(res.message, PopupType.OK, 100, -5.0f);

                Debug.Log("Error:" + res.message);
            }
        }

        /// <summary>
        /// 日記情報取得
        /// </summary>
        private void GetPushNoticeOptionNote(WWW www)
        {
            var res = Common.WWWEncryption.DecryptWWW<Data.NoteGetUserOptionReceive>(www.text);
            if (res.result == StaticManager.WWW_STATUS_SUCCESS)
            {
                // Kept whole because the note update resends its flags that have no toggle here.
                savedNoteOptionData = res.note_option_data;

                Debug.Log("agree:" + savedNoteOptionData.pn_note_agree_flag);
                Debug.Log("comment:" + savedNoteOptionData.pn_note_comment_flag);

                // Guarded so setting the five note rows does not post note updates.
                m_bApplying = true;
                SwitchToggle("MyNoteComment", savedNoteOptionData.pn_note_comment_flag);
                SwitchToggle("MyNoteAgree", savedNoteOptionData.pn_note_agree_flag);
                SwitchToggle("MyMessageComment", savedNoteOptionData.pn_note_short_note_comment_flag);
                SwitchToggle("MyCommentReplied", savedNoteOptionData.pn_note_short_note_reply_flag);
                SwitchToggle("BirthDay", savedNoteOptionData.pn_note_birthday_flag);
                m_bApplying = false;

                // Talk options are requested only after the note options have been applied.
                this.RequestUserOptionInfo(2);
            }
            else
            {
                OptionMenuHelper.SharedInstance.IsLoading = false;
                Common.Popup.Show(res.message, PopupType.OK, 100, -5.0f);

                Debug.Log("Error:" + res.message);
            }
        }

        /// <summary>
        /// トーク情報取得
        /// </summary>
        private void GetPushNoticeOptionTalk(WWW www)
        {
            var res = Common.WWWEncryption.DecryptWWW<Data.TalkGetUserOptionReceive>(www.text);
            if (res.result == StaticManager.WWW_STATUS_SUCCESS)
            {
                this.savedTalkOptionData = res.talk_option_data;

                // The panel is activated only here, after all three steps have succeeded.
                this.SwitchToggle("AllTalk", this.savedTalkOptionData.pn_talk_comment_flag);

                //---------
                this.pushNoticeTopPanel.SetActive(true);
            }
            else
            {
                // On a failed talk result the earlier toggles stay set, but the panel remains
                // inactive.
                Common.Popup.Show(res.message, PopupType.OK, 100, -5.0f);

                Debug.Log("Error:" + res.message);
            }
            // Runs on both branches and ends the loading state started in step 0.
            OptionMenuHelper.SharedInstance.IsLoading = false;
            this.m_bInit = false;
        }

        /// <summary>
        /// プロフィール情報変更・保存
        /// </summary>
        private void SendProfileOptionUpdateExecute()
        {
            // The update carries six profile flags: three from the toggles and three copied
            // unchanged from the fetched user data.
            Data.UserOptionUpdateExecuteSendProfile param = new Data.UserOptionUpdateExecuteSendProfile();
            param.update_list = new Data.UpdateListUserOptionProfile();
            param.update_list.prefer_close_start_flag = this.savedUserData.prefer_close_start_flag;
            param.update_list.allow_random_visit_flag = this.savedUserData.allow_random_visit_flag;
            param.update_list.pn_friend_request_flag = this.savedUserData.pn_friend_request_flag;
            param.update_list.pn_friend_accept_flag = this.savedUserData.pn_friend_accept_flag;
            param.update_list.pn_garden_water_flag = this.savedUserData.pn_garden_water_flag;
            param.update_list.seek_friend_flag = this.savedUserData.seek_friend_flag;

            WWWClient apiClient = new WWWClient(this, StaticManager.URL_USER_OPTION_UPDATE_EXECUTE);
            apiClient.AddData("crypt", Common.WWWEncryption.EncryptWWW(param));
            // The reply is only logged; on failure the popup shows the error while the toggles and
            // savedUserData keep the new values.
            apiClient.OnDone = CheckProfileOptionUpdateExecute;
            apiClient.OnFail = (error) => { var pop = Common.Popup.Show("エラー\n" + error.error, Common.PopupType.OK, 100, -5.0f); pop.OnClickOk += () => { }; };
            apiClient.OnDisposed = () => { };
            if (m_bInit)
            {
                IsEnableButton = false;
            }
            apiClient.Request();
        }

        /// <summary>
        /// プロフィール情報を保存完了
        /// </summary>
        private void CheckProfileOptionUpdateExecute(WWW www)
        {
            Data.UserOptionUpdateExecuteReceive res = Common.WWWEncryption.DecryptWWW<Data.UserOptionUpdateExecuteReceive>(www.text);
            if (res.result == StaticManager.WWW_STATUS_SUCCESS)
            {
                Debug.Log("success");
            }
            else
            {
                Debug.Log("Error:" + res.message);
            }

            // Buttons are re-enabled whatever the result.
            IsEnableButton = true;
        }

        /// <summary>
        /// メッセージ情報を変更・保存
        /// </summary>
        public void SendNoteOptionUpdateExecute()
        {
            // Nine flags are sent: five come from toggles, while crop share, theme talk and the
            // two allow flags are sent back as fetched.
            Data.NoteUserOptionUpdateExecuteSend param = new Data.NoteUserOptionUpdateExecuteSend();
            param.update_list = new Data.UpdateList();
            param.update_list.pn_note_agree_flag = this.savedNoteOptionData.pn_note_agree_flag;
            param.update_list.pn_note_comment_flag = this.savedNoteOptionData.pn_note_comment_flag;
            param.update_list.pn_note_short_note_comment_flag = this.savedNoteOptionData.pn_note_short_note_comment_flag;
            param.update_list.pn_note_short_note_reply_flag = this.savedNoteOptionData.pn_note_short_note_reply_flag;
            param.update_list.pn_note_crop_share_flag = this.savedNoteOptionData.pn_note_crop_share_flag;
            param.update_list.pn_note_birthday_flag = this.savedNoteOptionData.pn_note_birthday_flag;
            param.update_list.pn_note_themetalk_flag = this.savedNoteOptionData.pn_note_themetalk_flag;
            param.update_list.allow_note_post_flag = this.savedNoteOptionData.allow_note_post_flag;
            param.update_list.allow_comment_post_flag = this.savedNoteOptionData.allow_comment_post_flag;

            WWWClient apiClient = new WWWClient(this, StaticManager.URL_NOTE_USER_OPTION_UPDATE_EXECUTE);
            apiClient.AddData("crypt", Common.WWWEncryption.EncryptWWW(param));
            // As with the profile update, failure only shows a popup and the edited values stay in
            // savedNoteOptionData.
            apiClient.OnDone = CheckNoteOptionUpdateExecute;
            apiClient.OnFail = (error) => { var pop = Common.Popup.Show("エラー\n" + error.error, Common.PopupType.OK, 100, -5.0f); pop.OnClickOk += () => { }; };
            apiClient.OnDisposed = () => { };
            if (m_bInit)
            {
                IsEnableButton = false;
            }
            apiClient.Request();
        }

        /// <summary>
        /// メッセージ情報を保存完了
        /// </summary>
        public void CheckNoteOptionUpdateExecute(WWW www)
        {
            // Only logs the result and then re-enables buttons in either case.
            Data.NoteUserOptionUpdateExecuteReceive res = Common.WWWEncryption.DecryptWWW<Data.NoteUserOptionUpdateExecuteReceive>(www.text);
            if (res.result == StaticManager.WWW_STATUS_SUCCESS)
            {

                Debug.Log("success");
            }
            else {
                Debug.Log("Error:" + res.message);
            }

            IsEnableButton = true;
        }

        /// <summary>
        /// 全トーク情報を変更・保存
        /// </summary>
        public void SendTalkOptionUpdateExecute()
        {
            // Uses the same Data.UpdateList type as the note update but fills only the two talk
            // fields; allow_comment_post_flag is sent as fetched.
            Data.TalkUserOptionUpdateExecuteSend param = new Data.TalkUserOptionUpdateExecuteSend();
            param.update_list = new Data.UpdateList();
            param.update_list.pn_talk_comment_flag = this.savedTalkOptionData.pn_talk_comment_flag;
            param.update_list.allow_comment_post_flag = this.savedTalkOptionData.allow_comment_post_flag;

            WWWClient apiClient = new WWWClient(this, StaticManager.URL_TALK_USER_OPTION_UPDATE_EXECUTE);
            apiClient.AddData("crypt", Common.WWWEncryption.EncryptWWW(param));
            apiClient.OnDone = CheckTalkOptionUpdateExecute;
            apiClient.OnFail = (error) => { var pop = Common.Popup.Show("エラー\n" + error.error, Common.PopupType.OK, 100, -5.0f); pop.OnClickOk += () => { }; };
            apiClient.OnDisposed = () => { };
            if (m_bInit)
            {
                IsEnableButton = false;
            }
            apiClient.Request();
        }

        /// <summary>
        /// 全トーク情報を保存完了
        /// </summary>
        public void CheckTalkOptionUpdateExecute(WWW www)
        {
            // Only logs the result and then re-enables buttons in either case.
            Data.TalkUserOptionUpdateExecuteReceive res = Common.WWWEncryption.DecryptWWW<Data.TalkUserOptionUpdateExecuteReceive>(www.text);
            if (res.result == StaticManager.WWW_STATUS_SUCCESS)
            {
                Debug.Log("success");
            }
            else {
                Debug.Log("Error:" + res.message);
            }
            IsEnableButton = true;
        }
        #endregion

        #region Toggleの調整
        /// <summary>
        /// Sets one row from a stored flag; the pair is found by the root name plus the OnToggle
        /// and OffToggle child names.
        /// </summary>
        private void SwitchToggle(string rootName, uint onValue)
        {
            var onToggle = GetScript<UIToggle>(rootName + "/OnToggle");
            var offToggle = GetScript<UIToggle>(rootName + "/OffToggle");

            // Only exactly 1 turns the row on; 0 or any other value, such as 2, leaves On false
            // and Off true.
            onToggle.value = (onValue == 1);
            // The Off toggle always takes the opposite value, so after this call the pair never
            // shows both on.
            offToggle.value = !onToggle.value;
        }

        /// <summary>
        /// トグルの初期化
        /// </summary>
        private void InitToggle()
        {
            // Each row's On and Off toggles both call the category handler, so a change on either
            // side triggers a save of the whole category.
            foreach (var root in TOGGLE_ROOT_NAMES_PROFILE)
            {
                var onToggle = GetScript<UIToggle>(root + "/OnToggle");
                var offToggle = GetScript<UIToggle>(root + "/OffToggle");

                // プロフィール絡み.
                EventDelegate.Add(onToggle.onChange, DidChangeUserProfile);
                EventDelegate.Add(offToggle.onChange, DidChangeUserProfile);
            }

            // Note rows share DidChangeNoteInfo, which posts every note flag at once.
            foreach (var root in TOGGLE_ROOT_NAMES_NOTE)
            {
                var onToggle = GetScript<UIToggle>(root + "/OnToggle");
                var offToggle = GetScript<UIToggle>(root + "/OffToggle");

                // メッセージ関連.
                EventDelegate.Add(onToggle.onChange, DidChangeNoteInfo);
                EventDelegate.Add(offToggle.onChange, DidChangeNoteInfo);
            }

            // The single talk row calls DidChangeTalkInfo from both of its toggles.
            foreach (var root in TOGGLE_ROOT_NAMES_TALK)
            {
                var onToggle = GetScript<UIToggle>(root + "/OnToggle");
                var offToggle = GetScript<UIToggle>(root + "/OffToggle");

                EventDelegate.Add(onToggle.onChange, DidChangeTalkInfo);
                EventDelegate.Add(offToggle.onChange, DidChangeTalkInfo);
            }

            // Local rows call DidChangeLoacalInfo, which writes PlayerPrefs instead of posting.
            foreach (var root in TOGGLE_ROOT_NAMES_LOCAL_SAVE)
            {
                var onToggle = GetScript<UIToggle>(root + "/OnToggle");
                var offToggle = GetScript<UIToggle>(root + "/OffToggle");

                EventDelegate.Add(onToggle.onChange, DidChangeLoacalInfo);
                EventDelegate.Add(offToggle.onChange, DidChangeLoacalInfo);
            }
        }

        /// <summary>
        /// アイテム選択イベントを設定する.
        /// </summary>
        /// <param name="methodName">メソッド名.</param>
        /// <param name="onBtn">On ボタン.</param>
        /// <param name="offBtn">Off ボタン.</param>
        private void SetButtonEvent(string methodName, UIButton onBtn, UIButton offBtn)
        {
            var eventOn = new EventDelegate(this, methodName);
            eventOn.parameters[0].obj = onBtn;
            eventOn.parameters[1].obj = offBtn;
        }
        #endregion

        #region Others
        /// <summary>
        /// 初回実行.
        /// </summary>
        private void Awake()
        {
            // Caches the settings panel; it is activated once the talk options have been applied.
            this.pushNoticeTopPanel = this.GetScript<UIWidget>("PushWidget").gameObject;
        }
        #endregion

        /// <summary>
        /// 設定のStringを保存するかどうか決定するプロフィール
        /// </summary>
        private static readonly string[] TOGGLE_ROOT_NAMES_PROFILE =
        {
        "FriendRequest",
        "FriendAccept",
        "Water"
    };


        /// <summary>
        /// 設定のStringを保存するかどうか決定するメッセージ
        /// </summary>
        private static readonly string[] TOGGLE_ROOT_NAMES_NOTE =
        {
        "MyNoteComment",
        "MyNoteAgree",
        "MyMessageComment",
        "MyCommentReplied",
        "BirthDay"
    };

        /// <summary>
        /// 設定のStringを保存するかどうか決定するトーク
        /// </summary>
        private static readonly string[] TOGGLE_ROOT_NAMES_TALK =
        {
        "AllTalk"
    };

        /// <summary>
        /// 設定のStringを保存するかどうか決定するクライアント側.
        /// </summary>
        private static readonly string[] TOGGLE_ROOT_NAMES_LOCAL_SAVE =
        {
        "Event",
        "Diet"
    };

        private bool m_bInit;
        /// <summary>
        /// True only while a response handler sets toggles programmatically; the profile, note and
        /// local handlers return early while it is set.
        /// </summary>
        private bool m_bApplying;

        /// <summary>
        /// Settings panel root, activated at the end of a fully successful fetch.
        /// </summary>
        private GameObject pushNoticeTopPanel;
        /// <summary>
        /// Profile data from step 0; the profile handler edits its push flags in place, and the
        /// profile update sends them.
        /// </summary>
        private Data.UserData savedUserData;
        /// <summary>
        /// Note options from step 1; DidChangeNoteInfo edits them in place, and the note update
        /// sends all nine flags.
        /// </summary>
        private Data.NoteOptionData savedNoteOptionData;
        /// <summary>
        /// Talk options from step 2, edited by DidChangeTalkInfo and sent back by the talk update.
        /// </summary>
        private Data.TalkOptionData savedTalkOptionData;

        /// <summary>
        /// Back callback from CreateView, invoked before Dispose.
        /// </summary>
        private Action m_didTapBack;
    }
}
