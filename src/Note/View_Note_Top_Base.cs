/*
 * Drives the Note top screen that its subclasses share. It looks up widgets by name, waits for
 * user data, then fetches timeline or notice pages from the Note_RequestHelper singleton and turns
 * each entry into a list-item prefab under the panel's table or grid. Paging state lives on that
 * singleton: timelineRequestFrom is the offset, isLoading blocks overlapping requests, and
 * reloadFlag marks a refresh from the top. Scroll drags, tab clicks and finished posts, edits or
 * deletes all end in TimelineRequestSwitch. Its callbacks, TimelineSet and NoticeSet, then release
 * the modal, the loading flag and the input lock.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Common;
using Note;
using Data;


namespace Note
{
    public class View_Note_Top_Base : ViewBase
    {
        /// <summary>
        /// Chosen in SetPostingNote once user data has loaded. TimelineSet shows it only when
        /// selectedTimeline is 0 or 5.
        /// </summary>
        public ListItem_Note_Posting postingNote;
        public UILabel headerLabel
        {
            get;
            private set;
        }
        public UIButton timelineSelectButton
        {
            get;
            private set;
        }
        public UIButton noteOptionButton
        {
            get;
            private set;
        }
        /// <summary>
        /// Filled by the subclass. TabSpriteSet loops over every entry, so a derived tab index with
        /// no entry leaves all tabs off.
        /// </summary>
        public UIButton[] timelineTab;
        /// <summary>
        /// When its world y drops below VALUE_RELOAD_DISTANCE at the end of a drag,
        /// ScrollViewControl reloads the list from the top.
        /// </summary>
        public GameObject reloadAnchor
        {
            get;
            private set;
        }
        /// <summary>
        /// Attached to an item near the end of the loaded page. When it rises above
        /// VALUE_REQUEST_DISTANCE, ScrollViewControl requests the next page.
        /// </summary>
        public GameObject reqAnchor
        {
            get;
            private set;
        }

        public UILabel reloadTips
        {
            get;
            private set;
        }

        public UILabel noPostYet
        {
            get;
            private set;
        }

        public UIScrollView topScrollView
        {
            get;
            private set;
        }

        public UIGrid noticeGrid
        {
            get;
            private set;
        }

        /// <summary>
        /// Every list item on screen, timeline or notice, in display order. Its Count is where
        /// TimelineSet and NoticeSet append the next page.
        /// </summary>
        public List<ListItem_Note_Base> timelineList_Note
        {
            get;
            private set;
        }

        /// <summary>
        /// Has to run first, because it creates timelineList_Note and assigns the widgets that the
        /// other methods read.
        /// </summary>
        protected void InitCommonObject()
        {
            timelineList_Note = new List<ListItem_Note_Base>();

            UITable timelineTable = GetScript<UITable>("NoteTable");
            Note_Panel_Object.SharedInstance.SetTimelineTable(timelineTable);



            reloadTips = GetScript<UILabel>("ReloadTips");
            reqAnchor = GetScript<UIWidget>("RequestAnchor").gameObject;
            reloadAnchor = GetScript<UIWidget>("ReloadAnchor").gameObject;


           

            noPostYet = GetScript<UILabel>("TopNoPostYet");
            topScrollView = GetScript<UIScrollView>("TopScrollView");
            noticeGrid = GetScript<UIGrid>("NoteNoticeGrid");
            // The reload hint shows during a drag only when the list has items, and is hidden
            // again when the drag ends.
            topScrollView.onDragStarted = delegate ()
            {

                Note_Panel_Object.SharedInstance.timelineTable.Reposition();
                reloadTips.gameObject.SetActive(timelineList_Note.Count > 0);
            };

            // The end of a drag is the only place where reloading or next-page loading is checked.
            topScrollView.onDragFinished = delegate ()
            {

                reloadTips.gameObject.SetActive(false);
                ScrollViewControl();
            };


            headerLabel = GetScript<UILabel>("HeaderLabel");
            
            EventDelegate.Add(GetScript<UIButton>("TopBackButton").onClick, OnClickBack);
            EventDelegate.Add(GetScript<UIButton>("TopExitButton").onClick, OnClickExit);
            timelineSelectButton = GetScript<UIButton>("TimelineSelectButton");
            noteOptionButton = GetScript<UIButton>("NoteOptionButton");
            // The timeline selector and the options button appear only when the scene parameter's
            // UserId is 0.
            timelineSelectButton.gameObject.SetActive(ToNoteSceneParam.data.UserId == 0);
            noteOptionButton.gameObject.SetActive(ToNoteSceneParam.data.UserId == 0);
        }

        /// <summary>
        /// Coroutine for the initial load. It polls every frame until user data is ready, because
        /// SetPostingNote reads myUserData.birthday_flag. It then either opens the input view, when
        /// the scene arrived with note data, or requests the first page for the starting tab.
        /// </summary>
        protected IEnumerator InitRequestHelper()
        {
            Note_RequestHelper.SharedInstance.RequestUserData();
            while(!Note_RequestHelper.SharedInstance.IsReady)
            {
                yield return null;
            }

            SetPostingNote();

            if(ToNoteSceneParam.data.IsExist())
            {
                InitInputView();
            }
            else if ((int)ToNoteSceneParam.data.Tab == (int)NoteTabType.Timeline)
            {
                // UserId 0 loads the all-users timeline; any other id loads that user's timeline.
                if (ToNoteSceneParam.data.UserId == 0)
                {
                    Note_RequestHelper.SharedInstance.RequestAllTimeline(RequestTimelineDone);
                }
                else
                {
                    Note_RequestHelper.SharedInstance.RequestUserTimeline(RequestTimelineDone);
                }
            }
            else
            {
                Note_RequestHelper.SharedInstance.RequestGreetingTimeline(RequestTimelineDone);
            }
        }

        /// <summary>
        /// Picks one of three posting widgets. With UserId 0 it picks the birthday or the normal
        /// one, depending on the birthday flag; any other UserId gets the greeting one. The flag
        /// passed to InitPosting is true only when UserId is non-zero.
        /// </summary>
        private void SetPostingNote()
        {
            if (ToNoteSceneParam.data.UserId == 0)
            {
                if (Note_RequestHelper.SharedInstance.myUserData.birthday_flag == NoteDefine.TRUE)
                    postingNote = GetScript<ListItem_Note_Posting>("BirthdayPosting");
                else
                    postingNote = GetScript<ListItem_Note_Posting>("NotePosting");
            }
            else
                postingNote = GetScript<ListItem_Note_Posting>("GreetingPosting");

            postingNote.InitPosting(NoteAddExecuteDone, ToNoteSceneParam.data.UserId != 0);
        }

        /// <summary>
        /// NoteAddExecuteDone is registered on the scene parameter before InitFromOtherScene runs,
        /// so the result of that post comes back here.
        /// </summary>
        private void InitInputView()
        {
            UnityEngine.Object prefab = Resources.Load("Prefabs/Note/View_Note_Input");
            GameObject input = (GameObject)Instantiate(prefab, Note_Panel_Object.SharedInstance.topPanel.transform);
            ToNoteSceneParam.data.SetDidAddNote<BaseReceive>(NoteAddExecuteDone);
            input.GetOrAddComponent<View_Note_Input>().InitFromOtherScene();
        }


        /// <summary>
        /// Handles a finished post. Closet and Room boot types carry an image upload response, and
        /// every other boot type carries a note add response; both give coin data and a gem-quest
        /// flag. The success callback re-enables the modal, clears the static closet and room data,
        /// and points the scene parameter at the current timeline user. It then starts the coin
        /// flow.
        /// </summary>
        private void NoteAddExecuteDone(BaseReceive res)
        {
            if (res.result == StaticManager.WWW_STATUS_SUCCESS)
            {
                CoinGainData coinData;
                Note_Panel_Object.SharedInstance.modal.IsEnable = false;
                bool flag;
                if (ToNoteSceneParam.data.BootType == NoteBootType.Closet || ToNoteSceneParam.data.BootType == NoteBootType.Room)
                {
                    coinData = (res as NoteImageUploadExecuteReceive).coin_gain_data;
                    flag = ((res as NoteImageUploadExecuteReceive).gem_reward_quest_clear_flag == NoteDefine.TRUE);
                }
                else
                {
                    coinData = (res as NoteAddExecuteReceive).coin_gain_data;
                    flag = ((res as NoteAddExecuteReceive).gem_reward_quest_clear_flag == NoteDefine.TRUE);
                }

                Action callback = delegate
                {
                    Note_Panel_Object.SharedInstance.modal.IsEnable = true;
                    //投稿完了
                    StaticManager.closetNoteFlag = 0;
                    StaticManager.closetNoteAvatarId = 0;
                    StaticManager.roomNoteScreenShot = null;

                    ToNoteSceneParam.data = new NoteParamUser(Note_RequestHelper.SharedInstance.timelineUserId);

                    StartCoroutine(GainCoin(coinData));
                };

                // A cleared gem quest shows the gem popup instead of the plain OK popup. Both
                // popups get the same callback.
                if (flag)
                    View_GainGemPopup.Create(NoteDefine.TEXT_CAUTION_GAIN_GEM_NOTE, NoteDefine.REWARD_GEM_COUNT, 100, callback);
                else
                {
                    var popup = Popup.Show("投稿しました。", PopupType.OK, 100);
                    popup.OnClickOk += callback;
                }
            }
            else
                Note_Panel_Object.SharedInstance.PopupMessage(res.message);
        }


        /// <summary>
        /// When coins were earned, it waits 0.4 seconds, updates the currency bar and shows the
        /// coin popup, reloading only after that popup closes. Null data reloads at once. The
        /// reload runs on Note_RequestHelper, where OnClickBack and OnClickExit can stop it.
        /// </summary>
        private IEnumerator GainCoin(CoinGainData data)
        {
            if(data != null)
            {
                yield return new WaitForSeconds(0.4f);

                Note_Panel_Object.SharedInstance.modal.IsEnable = false;
                Common.Purchase.CurrencyBar.SharedInstance.UpdateFrom(data, false, null);
                View_GainCoinPopup.Create("今週の投稿イベントに参加して\nコインを獲得しました。", (int)data.gain_count, delegate
                {
                    Note_RequestHelper.SharedInstance.StartCoroutine(WaitForRequestAfterNoteUpdate());
                });
            }
            else
                Note_RequestHelper.SharedInstance.StartCoroutine(WaitForRequestAfterNoteUpdate());
        }

        protected void OnClickBack()
        {
            // Stops the downloads and pending reloads started on the request helper before the
            // scene changes.
            Note_RequestHelper.SharedInstance.StopAllCoroutines();

            LoadingManager.Instance.FadeIn(() => CLifeSceneManager.LoadPrevScene());
        }

        protected void OnClickExit()
        {
            Note_RequestHelper.SharedInstance.StopAllCoroutines();

            LoadingManager.Instance.FadeIn(() => CLifeSceneManager.LoadTopScene());
        }

        /// <summary>
        /// Maps a timeline id to a tab index and highlights that tab. Ids 0, 2, 3 and 4 map to 0;
        /// ids 1 and 5 map to 1; id 6 maps to 2; any other value is used as is. For example, id 3
        /// lights the first tab and, with UserId 0, keeps the timeline selector visible.
        /// </summary>
        protected void TabSpriteSet(int num)
        {

            switch (num)
            {

                case 0: num = 0; break;
                case 2: num = 0; break;
                case 3: num = 0; break;


                case 1: num = 1; break;
                case 6: num = 2; break;

                case 4: num = 0; break;
                case 5: num = 1; break;

            }
            timelineSelectButton.gameObject.SetActive(num == 0 && ToNoteSceneParam.data.UserId == 0);
            for (int i = 0; i < timelineTab.Length; i++)
            {
                timelineTab[i].normalSprite = (i == num ? NoteDefine.SPRITE_NAME_TAB_ON : NoteDefine.SPRITE_NAME_TAB_OFF);
                timelineTab[i].GetComponentInChildren<UILabel>().color = (i == num ? "383c3c".ToColor() : "666869".ToColor());
            }
        }

        /// <summary>
        /// Callback for every timeline request. On a reload of timeline 0 with UserId 0, the
        /// helper's birthday entries are added first with birthdayFlag set, then the received page.
        /// Their count is added to the server total, so TimelineSet's limits leave room for them.
        /// </summary>
        protected void RequestTimelineDone(List<TimelineData> list, uint count)
        {
            int newBirthday = Note_RequestHelper.SharedInstance.birthdayTimelineList == null ? 0 : Note_RequestHelper.SharedInstance.birthdayTimelineList.Count;

            if (ToNoteSceneParam.data.UserId == 0 && Note_RequestHelper.SharedInstance.reloadFlag && Note_RequestHelper.SharedInstance.selectedTimeline == 0 && Note_RequestHelper.SharedInstance.birthdayTimelineList != null)
                TimelineSet(Note_RequestHelper.SharedInstance.birthdayTimelineList, count, newBirthday, true);

            TimelineSet(list, count, newBirthday);
            
            Note_Panel_Object.SharedInstance.tlWhiteModal.gameObject.SetActive(false);
            // Cleared here, so only the first page after a reload gets the birthday entries.
            Note_RequestHelper.SharedInstance.reloadFlag = false;
        }

        /// <summary>
        /// Result handler for type-3 notes. If the response has a reward list, the gem popup is
        /// built from its first item's description and count; otherwise the plain done popup
        /// appears. Either way the timeline reloads afterwards.
        /// </summary>
        private void BirthdayCommentExecuteDone(BaseReceive res)
        {
            if (res.result == StaticManager.WWW_STATUS_SUCCESS)
            {
                RewardItemData[] gift = (res as NoteCommentAddExecuteReceive).reward_item_list;
                if ((res as NoteCommentAddExecuteReceive).reward_item_list != null)
                    View_GainGemPopup.Create(gift[0].description + NoteDefine.TEXT_CAUTION_GAIN_GEM_COMMENT, (int)gift[0].count, 100, delegate
                     {
                         Note_RequestHelper.SharedInstance.StartCoroutine(WaitForRequestAfterNoteUpdate());
                     });
                else
                {
                    string s = "投稿しました。";
                    UpLoadPopup(s);
                }
            }
            else
                Note_Panel_Object.SharedInstance.PopupMessage(res.message);
        }

        /// <summary>
        /// Result handler for the other note items and for notices. The delete flag picks the
        /// message, and UpLoadPopup reloads afterwards.
        /// </summary>
        private void UpdateExecuteDone(BaseReceive res, bool delete = false)
        {
            if (res.result == StaticManager.WWW_STATUS_SUCCESS)
            {
                
                string s = delete? "削除しました。": "更新しました。";
                UpLoadPopup(s);
            }
            else
                Note_Panel_Object.SharedInstance.PopupMessage(res.message);
        }

        /// <summary>
        /// The timeline reloads only after OK is pressed.
        /// </summary>
        protected void UpLoadPopup(string text)
        {
            var popup = Popup.Show(text
            , PopupType.OK, 100);
            popup.OnClickOk += delegate
            {
                Note_RequestHelper.SharedInstance.StartCoroutine(WaitForRequestAfterNoteUpdate());
            };
        }

        /// <summary>
        /// Rebuilds the current timeline from its first page after a change. The white modal and
        /// isLoading block other requests, items are destroyed and the offset returns to 0. After
        /// NoteDefine.WAIT_TIME, input is locked and the request is sent; TimelineSet or NoticeSet
        /// releases both.
        /// </summary>
        protected IEnumerator WaitForRequestAfterNoteUpdate()
        {
            Note_Panel_Object.SharedInstance.tlWhiteModal.gameObject.SetActive(true);
            Debug.Log("TimelineWait");
            Note_RequestHelper.SharedInstance.isLoading = true;
            DestroyListItem();
            Note_Panel_Object.SharedInstance.modal.IsEnable = true;
            TabSpriteSet(Note_RequestHelper.SharedInstance.selectedTimeline);
            Note_RequestHelper.SharedInstance.timelineRequestFrom = 0;
            yield return new WaitForSeconds(NoteDefine.WAIT_TIME);
            LockInputManager.SharedInstance.IsLock = true;
            TimelineRequestSwitch();
        }

        /// <summary>
        /// Does nothing while a request is loading. If the reload anchor is below
        /// VALUE_RELOAD_DISTANCE, it clears the list and requests from offset 0 with reloadFlag
        /// set. Otherwise, if the request anchor is above VALUE_REQUEST_DISTANCE, it requests the
        /// next page at the current offset, and the results are appended.
        /// </summary>
        protected void ScrollViewControl()
        {
            if (!Note_RequestHelper.SharedInstance.isLoading)
            {
                if (reloadAnchor.transform.position.y < NoteDefine.VALUE_RELOAD_DISTANCE)
                {
                    Note_Panel_Object.SharedInstance.tlWhiteModal.gameObject.SetActive(true);

                    Note_RequestHelper.SharedInstance.isLoading = true;
                    Note_Panel_Object.SharedInstance.modal.IsEnable = true;
                    DestroyListItem();
                    Note_RequestHelper.SharedInstance.timelineRequestFrom = 0;
                    Note_RequestHelper.SharedInstance.reloadFlag = true;
                    TimelineRequestSwitch();
                }
                else if (reqAnchor.transform.position.y > NoteDefine.VALUE_REQUEST_DISTANCE)
                {
                    Note_RequestHelper.SharedInstance.isLoading = true;
                    Note_Panel_Object.SharedInstance.modal.IsEnable = true;
                    TimelineRequestSwitch();
                }
            }
        }

        /// <summary>
        /// Sends the request for selectedTimeline. Timeline 0 splits by selectedTimelineMode into
        /// all, user and friend. 2 and 4 load the user timeline, 3 the friend timeline, and 1 and 5
        /// the greeting timeline. 6 loads the action history, the only case answered by NoticeSet.
        /// Other values are only logged.
        /// </summary>
        protected void TimelineRequestSwitch()
        {
            switch (Note_RequestHelper.SharedInstance.selectedTimeline)
            {
                case 0:
                    switch (Note_RequestHelper.SharedInstance.selectedTimelineMode)
                    {
                        case 0: // All
                            Note_RequestHelper.SharedInstance.RequestAllTimeline(RequestTimelineDone);
                            break;
                        case 1: // User
                            Note_RequestHelper.SharedInstance.RequestUserTimeline(RequestTimelineDone);
                            break;
                        case 2: // Friend
                            Note_RequestHelper.SharedInstance.RequestFriendTimeline(RequestTimelineDone);
                            break;
                        default:
                            Debug.LogError(Note_RequestHelper.SharedInstance.selectedTimelineMode);
                            break;
                    }
                    break;

                case 2:
                    Note_RequestHelper.SharedInstance.RequestUserTimeline(RequestTimelineDone);
                    break;
                case 3:
                    Note_RequestHelper.SharedInstance.RequestFriendTimeline(RequestTimelineDone);
                    break;

                case 1:
                    Note_RequestHelper.SharedInstance.RequestGreetingTimeline(RequestTimelineDone);
                    break;
                case 6:
                    Note_RequestHelper.SharedInstance.RequestActionHistoryList(NoticeSet);
                    break;
                case 4:
                    Note_RequestHelper.SharedInstance.RequestUserTimeline(RequestTimelineDone);
                    break;
                case 5:
                    Note_RequestHelper.SharedInstance.RequestGreetingTimeline(RequestTimelineDone);
                    break;
                default:
                    Debug.LogError(Note_RequestHelper.SharedInstance.selectedTimeline);
                    break;
            }
        }

        /// <summary>
        /// Appends one page after the items already shown, capped at resAllCount plus
        /// newBirthdayCount in total. Example: 20 items shown, 15 received and a total of 30 give a
        /// listCount of 10, so entries 0 to 9 become items 20 to 29. Each item gets a prefab by
        /// note type, a result handler, avatar and optional image downloads, and a place in the
        /// timeline table.
        /// </summary>
        protected void TimelineSet(List<TimelineData> list, uint resAllCount, int newBirthdayCount=0, bool birthdayFlag=false)
        {
            int count = timelineList_Note.Count;
            int listCount = list.Count;
            if ((timelineList_Note.Count + list.Count) > (resAllCount+ newBirthdayCount))
            {
                listCount = (int)(resAllCount + newBirthdayCount) - count;
            }
            postingNote.gameObject.SetActive(Note_RequestHelper.SharedInstance.selectedTimeline == 0 || Note_RequestHelper.SharedInstance.selectedTimeline == 5);
            for (int i = count; i < count + listCount; i++)
            {
                if (birthdayFlag)
                    list[i].note_data.user_data = list[i].user_data;

                // The entry's own user_data wins; when it is null, the user data inside the note
                // is used.
                UserData userData = list[i - count].user_data != null ? list[i - count].user_data : list[i - count].note_data.user_data;
                timelineList_Note.Add(MakeListItem(list[i - count].note_data.note_type, userData.self_flag,birthdayFlag));
                
                if (list[i - count].note_data.note_type == 3)
                    timelineList_Note[i].Init(list[i - count].note_data, birthdayFlag, BirthdayCommentExecuteDone);
                else
                    timelineList_Note[i].Init(list[i - count].note_data, birthdayFlag, UpdateExecuteDone);

                // The image download starts only when the note has a non-empty URL; both downloads
                // fill the item's sprites through its setters.
                Note_RequestHelper.SharedInstance.StartCoroutine(Note_RequestHelper.SharedInstance.NoteLargeAvatarTextureDownLoad(timelineList_Note[i].SetAvatarSprite, userData));
                if (list[i - count].note_data.attached_image_url != string.Empty && list[i - count].note_data.attached_image_url != null)
                    Note_RequestHelper.SharedInstance.StartCoroutine(Note_RequestHelper.SharedInstance.ImageSpriteDownLoad(list[i - count].note_data, timelineList_Note[i].SetImageSprite));
                timelineList_Note[i].transform.parent = Note_Panel_Object.SharedInstance.timelineTable.transform;
                if ((resAllCount +newBirthdayCount) <= i)
                {
                    Debug.Log("<color=yellow>timelineCount break</color>");
                    break;
                }
                Note_Panel_Object.SharedInstance.timelineTable.Reposition();
            }
            // Only server pages advance the offset by the page size; the birthday entries are not
            // part of server paging.
            if(!birthdayFlag)
                Note_RequestHelper.SharedInstance.timelineRequestFrom += Note_RequestHelper.SharedInstance.timelineRequestCount;
            if (list.Count > 0)
            {
                // The request anchor goes READ_BY items before the end, clamped to the first item.
                // For example, with 25 items and a READ_BY of 5 it goes on item 20. The next page
                // is then requested while later items remain below it.
                int readByIndex = timelineList_Note.Count - NoteDefine.READ_BY < 0 ? 0 : timelineList_Note.Count - NoteDefine.READ_BY;
                reqAnchor.transform.parent = timelineList_Note[readByIndex].transform;
                reqAnchor.transform.localPosition = Vector3.zero;
            }
            // When the offset is still below the total, readAllFlag is cleared. When everything
            // has been read and nothing is shown, the no-post text is set.
            if (Note_RequestHelper.SharedInstance.timelineRequestFrom < (resAllCount + newBirthdayCount))
            {
                Note_RequestHelper.SharedInstance.readAllFlag = false;
            }
            else if (timelineList_Note.Count == 0)
                noPostYet.text = NoteDefine.TEXT_NO_POST_YET;
            noPostYet.gameObject.SetActive(timelineList_Note.Count == 0);
            Note_Panel_Object.SharedInstance.modal.IsEnable = false;
            Note_RequestHelper.SharedInstance.isLoading = false;
            Note_RequestHelper.SharedInstance.StartCoroutine(TableRepositionWaitFrame());
            LockInputManager.SharedInstance.IsLock = false;
            LoadingManager.Instance.FadeOut();

        }

        /// <summary>
        /// Lays the table out again once the current frame has ended, after the items added in it
        /// have gone through that frame.
        /// </summary>
        private IEnumerator TableRepositionWaitFrame()
        {
            yield return new WaitForEndOfFrame();
            Note_Panel_Object.SharedInstance.timelineTable.Reposition();
        }
        /// <summary>
        /// The notice version of TimelineSet, used for the action history. It does the same
        /// trimming to resAllCount and the same offset and anchor handling, using NOTICE_READ_BY.
        /// Items go into noticeGrid without downloads or birthday entries, and the white modal is
        /// hidden here.
        /// </summary>
        protected void NoticeSet(List<HistoryData> list, uint resAllCount)
        {
            int count = timelineList_Note.Count;
            int listCount = list.Count;
            if ((timelineList_Note.Count + list.Count) > resAllCount)
            {
                listCount = (int)resAllCount - count;
            }
            for (int i = count; i < count + listCount; i++)
            {

                timelineList_Note.Add(MakeNoticeListItem());
                timelineList_Note[i].Init(list[i - count], UpdateExecuteDone);
                timelineList_Note[i].transform.parent = noticeGrid.transform;
                if (resAllCount <= i)
                {
                    Debug.Log("<color=yellow>noticeCount break</color>");
                    break;
                }

            }
            Note_RequestHelper.SharedInstance.timelineRequestFrom += Note_RequestHelper.SharedInstance.timelineRequestCount;
            if (list.Count > 0)
            {
                int readByIndex = timelineList_Note.Count - NoteDefine.NOTICE_READ_BY < 0 ? 0 : timelineList_Note.Count - NoteDefine.NOTICE_READ_BY;
                reqAnchor.transform.parent = timelineList_Note[readByIndex].transform;
                reqAnchor.transform.localPosition = Vector3.zero;
            }
            if (Note_RequestHelper.SharedInstance.timelineRequestFrom < resAllCount)
                Note_RequestHelper.SharedInstance.readAllFlag = false;
            else if (timelineList_Note.Count == 0)
                noPostYet.text = NoteDefine.TEXT_NO_POST_YET;
            noPostYet.gameObject.SetActive(timelineList_Note.Count == 0);
            Note_Panel_Object.SharedInstance.modal.IsEnable = false;
            Note_RequestHelper.SharedInstance.isLoading = false;
            noticeGrid.Reposition();
            LockInputManager.SharedInstance.IsLock = false;
            Note_Panel_Object.SharedInstance.tlWhiteModal.gameObject.SetActive(false);
        }

        /// <summary>
        /// Instantiates an item under the panel's object container. newBirthdayFlag always gives
        /// the birthday-new prefab, whatever the note type. Otherwise note types 1, 3 and 4 get a
        /// self or other variant chosen by self_flag. Only the second path resets the local
        /// position.
        /// </summary>
        private ListItem_Note_Base MakeListItem(uint noteType, uint self, bool newBirthdayFlag = false)
        {
            GameObject addTarget = null;
            string path;
            if (newBirthdayFlag)
            {
                path = "Prefabs/Note/ListItem_Note_Birthday_New";
                addTarget = (GameObject)Instantiate(Resources.Load(path), Note_Panel_Object.SharedInstance.objectContainer.transform);
                return addTarget.GetOrAddComponent<ListItem_Note_Base>();
            }
            
            switch (noteType)
            {

                case 1:
                    path = (self == NoteDefine.TRUE ? "Prefabs/Note/ListItem_Note_Normal_Self" : "Prefabs/Note/ListItem_Note_Normal_Other");
                    addTarget = (GameObject)Instantiate(Resources.Load(path), Note_Panel_Object.SharedInstance.objectContainer.transform);
                    break;
                case 3:
                    path = (self == NoteDefine.TRUE ? "Prefabs/Note/ListItem_Note_Birthday_Self" : "Prefabs/Note/ListItem_Note_Birthday_Other");
                    addTarget = (GameObject)Instantiate(Resources.Load(path), Note_Panel_Object.SharedInstance.objectContainer.transform);
                    break;
                case 4:
                    path = (self == NoteDefine.TRUE ? "Prefabs/Note/ListItem_Note_Greeting_Self" : "Prefabs/Note/ListItem_Note_Greeting_Other");
                    addTarget = (GameObject)Instantiate(Resources.Load(path), Note_Panel_Object.SharedInstance.objectContainer.transform);
                    break;
            }

            addTarget.transform.localPosition = Vector3.zero;
            return addTarget.GetOrAddComponent<ListItem_Note_Base>();
        }

        private ListItem_Note_Base MakeNoticeListItem()
        {
            string path = "Prefabs/Note/ListItem_Note_Notice";
            GameObject addTarget = (GameObject)Instantiate(Resources.Load(path), Note_Panel_Object.SharedInstance.objectContainer.transform);
            return addTarget.GetOrAddComponent<ListItem_Note_Base>();
        }

        /// <summary>
        /// Moves the request anchor back to the object container first, because it is parented to
        /// an item and Destroy also removes children. Clearing the list makes the next page start
        /// at count 0.
        /// </summary>
        protected void DestroyListItem()
        {
            reqAnchor.transform.parent = Note_Panel_Object.SharedInstance.objectContainer.transform;
            for (int i = 0; i < timelineList_Note.Count; i++)
            {
                Destroy(timelineList_Note[i].gameObject);
            }
            timelineList_Note.Clear();
        }
    }
}
