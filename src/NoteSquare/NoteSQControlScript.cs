/*
 * Drives the note square scene: a top page with event banners, new-note strips and category
 * buttons; paged note lists by category, by keyword or by newest; a note detail with agrees and
 * comments; and input and preview screens for posting notes and writing, replying to, editing or
 * deleting comments. Start builds pools of heading, category, comment and agree objects, then
 * chains requests in a fixed order: user data, four downloads of the current user's avatar, the
 * category list, and the top summary, which may open a category list straight away. Every server
 * call follows the same shape: the encrypted send object goes into a "crypt" field, and an OnDone
 * handler decrypts the reply, checks result and updates panels. nowStatus, preStatus, inputMode
 * and listType together decide where back and page buttons lead, and requestCount carries the
 * paging, sort and search state from one request to the next.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Common.Purchase;
using JsonFx.Json;

namespace NoteSquare
{
    /// <summary>
    /// Pooled objects wait under receiptPanel while unused and are reparented into a grid when a
    /// screen shows them. receiptCount says how many of each kind exist, and the pools are never
    /// shrunk.
    /// </summary>
    public class NoteSQControlScript : MonoBehaviour
    {
        /// <summary>
        /// The screen shown now. Each handler that opens a screen sets it directly, and the back
        /// handlers switch on it and on preStatus, so a new screen must keep both consistent.
        /// </summary>
        public NoteSQStatus nowStatus;
        /// <summary>
        /// Written only when a screen is entered from a different one. The list reply handlers skip
        /// it when nowStatus is already List, so paging keeps the screen the list was opened from.
        /// </summary>
        public NoteSQStatus preStatus;   
        /// <summary>
        /// Chooses what the preview's post button sends (Reply adds a comment with a parent, Update
        /// edits one). It also chooses where the input screen's back button returns: Note goes to
        /// Top, Reply and Update go to Detail.
        /// </summary>
        public InputMode inputMode;
        /// <summary>
        /// Set by each list reply handler. The page buttons read it to know which of the three list
        /// requests to repeat.
        /// </summary>
        public ListType listType;

        /// <summary>
        /// The current user's data from the user-get reply. It is the author of note previews and
        /// of the agree entry shown locally after a successful agree.
        /// </summary>
        public Data.UserData savedMyUserData;
        /// <summary>
        /// The draft note built by the input screen. Buttons set category, access type and comment
        /// flag, preview sets note type, author and text, and PostNoteAddExecute sends the draft as
        /// it stands.
        /// </summary>
        public Data.NoteData savedInputNoteData;
        /// <summary>
        /// The comment being previewed. CheckCommentButtonOnClick fills its text and parent id, and
        /// CommentEditButtonOnClick replaces it with a conversion of the comment being edited.
        /// </summary>
        private Note.CommentPostData commentPostData;
        /// <summary>
        /// The comment whose menu or reply button was used last. Reply, edit, delete and comment
        /// report all read its commentData, so it must be set before those buttons are used.
        /// </summary>
        public NoteSQCommentPrefabScript savedComment;
        /// <summary>
        /// The pooled agree entry that shows the current user in the agree grid. Cancelling an
        /// agree hides it and agreeing again reshows it instead of taking another entry.
        /// </summary>
        public NoteSQAgreePrefabScript savedMyAgreeDetail;
        public Data.NoteEventData noteEventData;
        public Data.NoteDailyEventData noteDailyEventData;

        /// <summary>
        /// Heading objects shared by every list page. A page fills its first entries in order, so
        /// the pool must hold at least requestCount.count of them and as many as the longest reply.
        /// </summary>
        public List<NoteSQHeadingPrefabScript> noteHeadingList;
        /// <summary>
        /// Filled with 100 objects by ReceiptMaker2 one frame after Start. The detail avatar
        /// coroutine indexes it by comment position, so a note needs no more comments than that.
        /// </summary>
        public List<NoteSQCommentPrefabScript> commentList;
        /// <summary>
        /// Filled with 100 objects by ReceiptMaker2. It is indexed by agree position and, after a
        /// local agree, by the new agree count.
        /// </summary>
        public List<NoteSQAgreePrefabScript> agreeList;
        /// <summary>
        /// Thirty category buttons made by ReceiptMaker under categoryGrid, filled in order from
        /// the summary reply.
        /// </summary>
        public List<NoteSQCategoryPrefabScript> categoryList;
        /// <summary>
        /// Categories from the category-list reply. SetCategoryText searches it by id to title
        /// category lists.
        /// </summary>
        public List<Data.CategoryData> savedCategoryDataList;
        /// <summary>
        /// Sprites cut from the current user's downloaded images at startup. Wherever a
        /// user_data.self_flag of 1 marks the current user, these are reused instead of downloading
        /// again.
        /// </summary>
        public Sprite myAvatarSpriteR;
        public Sprite myAvatarSpriteL;
        public Sprite myAgreeSpriteR;
        public Sprite myAgreeSpriteL;

        /*共通コンポーネント*/
        public GameObject noteHeadingPrefab;    /* NoteHeadingPrefab */
        public GameObject noteSQCommentPrefab;    /* NoteCommentPrefab */
        public GameObject noteSQCategoryPrefab;   /* NoteCategoryPrefab */
        public GameObject noteSQAgreePrefab;       /* NoteAgreePrefab */
        public UIRoot uiRoot;
        /// <summary>
        /// One panel per screen. A screen is shown by activating its panel and hidden again by its
        /// back handler, while receiptPanel parks pooled objects that are not in use.
        /// </summary>
        public GameObject topPanel;
        public GameObject categoryPanel;
        public GameObject listPanel;
        public GameObject detailPanel;
        public GameObject agreePanel;
        public GameObject inputPanel;
        public GameObject previewPanel;
        public GameObject popupPanel;
        public GameObject receiptPanel;

        /* トップコンポーネント */
        public NoteEventBannerScript dailyNoteEventBanner;
        public NoteEventBannerScript weeklyNoteEventBanner;
        public NoteSQTopListScript newNoteListWidget;
        public NoteSQTopListScript dailyEventListWidget;
        public NoteSQTopListScript coordinateListWidget;
        public NoteSQTopListScript roomInteriorListWidger;
        public NoteSQTopListScript firstIntroductionListWidget;
        public NoteSQTopListScript friendSeekingListWidget;
        public UILabel topHeaderLabel;
        public UIScrollView topScrollView;
        public UIInput topSearchInput;
        public NoteSQCategoryPrefabScript[] topNoteCategoryList; /*topScene用*/
        public UIButton bottomCategoryViewButton;

        /* カテゴリコンポーネント*/
        public UILabel categoryHeaderLabel;
        public UIScrollView categoryScrollView;
        public UIGrid categoryGrid;

        /* リストコンポーネント */
        public UILabel listHeaderLabel;
        public UIScrollView listScrollView;
        public UIGrid listGrid;
        /// <summary>
        /// The list handlers always hide categoryWidget and show searchWidget only for search
        /// results.
        /// </summary>
        public GameObject categoryWidget;
        public GameObject searchWidget;

        public UILabel sortMenuLabel;
        public UILabel categoryNameLabel;
        public UIInput listSearchInput;
        public UILabel listPageLabel;
        public UIButton leftPageButton;
        public UIButton rightPageButton;
        /// <summary>
        /// Shown in place of pageContainer when a list reply holds no notes.
        /// </summary>
        public GameObject notFoundLabel;
        public GameObject pageContainer;

        /* 詳細コンポーネント */
        public UILabel detailHeaderLabel;
        public UIScrollView detailScrollView;
        public NoteSQDetailScript noteDetail;
        public NoteSQColumnGridScript columnGridDetail;
        public GameObject commentInputForm;
        public GameObject disableInputForm;
        public UIWidget limitOverCommentColumn;
        public UIInput commentInput;
        public UIButton commentButton;

        /* 共感詳細コンポネント　*/
        public UILabel agreeHeaderLabel;
        public UIScrollView agreeScrollView;
        public UIGrid agreeGrid;

        /* 入力コンポーネント */
        public UILabel inputHeaderLabel;
        public UILabel inputCategoryLabel;
        public UILabel inputAccessTypeLabel;
        public UIInput noteInput;
        public UIInput replyInput;
        public UIButton noteCommentOnButton;
        public UIButton noteCommentOffButton;
        public UIWidget noteInputFrame;
        public UIWidget replyInputFrame;
        public NoteSQCommentPrefabScript repliedComment;
        public UIButton noteConfirmButton;
        public UILabel noteInputLabelLength;
        public UIButton commentConfirmButton;
        /// <summary>
        /// Shown only when editing the user's own comment and hidden when replying.
        /// </summary>
        public GameObject commentDeleteButton;

        /* プレビューコンポーネント */
        public UILabel previewHeaderLabel;
        public NoteSQDetailScript notePreview;
        public NoteSQCommentPrefabScript commentPreview;

        /* ローディング */
        public GameObject loadingPanel;

        /*ポップアップ*/
        public GameObject accessTypePopupPanel;
        public GameObject otherNotePopupPanel;
        public GameObject myCommentPopupPanel;
        public GameObject otherCommentPopupPanel;
        public GameObject sortMenuPopup;

        /* レシート作成用 */
        public NoteSQCountClass receiptCount;
        public NoteSQCountClass takeOutCount;
        /// <summary>
        /// Offset, page size, sort key, sort direction and keyword of the current list. The page
        /// buttons shift the offset by the page size and repeat the request.
        /// </summary>
        public NoteSQRequestCountClass requestCount;

        /*画像の切り替え用*/
        [SerializeField]
        private Rect avatarRectR;
        [SerializeField]
        private Rect agreeRectR;
        [SerializeField]
        private Rect avatarRectL;
        [SerializeField]
        private Rect agreeRectL;
        [SerializeField]
        private Rect coordinateRect;

        /* 共感セットフラグ */
        public bool myAgreeDetailFlag;

        /// <summary>
        /// Category of the current category list. It gives the list header and is resent when
        /// paging.
        /// </summary>
        public uint savedCategoryNumber;

        /*　瞬き用共有変数 */
        Coroutine spriteListCoroutine;

        /// <summary>
        /// Hides the currency bar, builds state and pools, and starts the request chain with the
        /// current user's id. The chain goes on through GetUserData, the own avatar downloads, the
        /// category list and the summary.
        /// </summary>
        private void Start()
        {
            Common.Purchase.CurrencyBar.SharedInstance.ViewMode = Common.Purchase.BarViewMode.Hide;
            /*List初期化*/
            ListNew();
            /*レシート作成*/
            ReceiptMaker(50);

            /*Userデータ要求*/
            RequestUserData(Common.StaticManager.userID);
        }

        /// <summary>
        /// Creates empty pools and counters and a fresh draft whose comment flag starts at 1,
        /// matching the on state that InputLabelReset and CommentFlagOnButtonOnClick show.
        /// </summary>
        private void ListNew()
        {
            noteHeadingList = new List<NoteSQHeadingPrefabScript>();
            commentList = new List<NoteSQCommentPrefabScript>();
            agreeList = new List<NoteSQAgreePrefabScript>();
            categoryList = new List<NoteSQCategoryPrefabScript>();
            savedCategoryDataList = new List<Data.CategoryData>();
            receiptCount = new NoteSQCountClass();
            takeOutCount = new NoteSQCountClass();
            requestCount = new NoteSQRequestCountClass();
            savedInputNoteData = new Data.NoteData();
            savedInputNoteData.comment_flag = 1;
            commentPostData = new Note.CommentPostData();
        }

        /// <summary>
        /// Makes heading objects only when fewer exist than are in use plus count. At Start both
        /// counts are 0, so 50 headings are made. Category buttons are made 30 at a time on every
        /// call, so calling this again adds 30 more.
        /// </summary>
        private void ReceiptMaker(int count)
        {
            if(receiptCount.noteHeading < takeOutCount.noteHeading + count)
            {
                // Objects are instantiated in one pass and their scripts collected in a second.
                // Names carry the running creation index, so the first call yields NoteHeading[0]
                // to NoteHeading[49].
                GameObject[] noteHeadingObjs = new GameObject[count];

                for(int i = 0; i < count; i++)
                {
                    // Parked under receiptPanel at zero position and unit scale until a list
                    // reparents them.
                    noteHeadingObjs[i] = Instantiate(noteHeadingPrefab, receiptPanel.transform) as GameObject;
                    noteHeadingObjs[i].transform.localPosition = Vector3.zero;
                    noteHeadingObjs[i].transform.localScale = Vector3.one;
                    noteHeadingObjs[i].name = "NoteHeading[" + receiptCount.noteHeading + "]";
                    receiptCount.noteHeading++;
                }

                for (int i = 0; i < count; i++)
                {
                    noteHeadingList.Add(noteHeadingObjs[i].GetComponent<NoteSQHeadingPrefabScript>());
                }
            }

            // Category buttons go straight under categoryGrid. GetNoteMarketplaceSummary fills
            // them and hides the unused ones.
            GameObject[] categoryObjs = new GameObject[30];

            for (int i = 0; i < 30; i++)
            {
                categoryObjs[i] = Instantiate(noteSQCategoryPrefab, categoryGrid.transform) as GameObject;
                categoryObjs[i].transform.localPosition = Vector3.zero;
                categoryObjs[i].transform.localScale = Vector3.one;
                categoryObjs[i].name = "category[" + receiptCount.category + "]";
                receiptCount.category++;
            }

            for (int i = 0; i < 30; i++)
            {
                categoryList.Add(categoryObjs[i].GetComponent<NoteSQCategoryPrefabScript>());
            }

            // The comment and agree pools are made in a coroutine that first waits for the end of
            // the frame, so commentList and agreeList stay empty until then.
            StartCoroutine(ReceiptMaker2());
        }

        /* ユーザーデータの取得要求 */
        private void RequestUserData(uint userId)
        {
            // The pattern every request here uses: build the send object, encrypt it into the
            // crypt field, point OnDone at the reply handler, show loading, then send.
            var param = new Data.UserGetSend(){ user_id = userId };

            var wwwc = new Common.WWWClient(this, Common.StaticManager.URL_USER_GET);
            wwwc.AddData("crypt", Common.WWWEncryption.EncryptWWW(param));
            wwwc.OnDone = GetUserData;
            loadingPanel.SetActive(true);
            wwwc.Request();
        }

        /* ユーザーデータの取得要求結果受け取り */
        private void GetUserData(WWW www)
        {
            // The reply is decrypted into its receive type, and result 0 counts as success.
            var responceData = Common.WWWEncryption.DecryptWWW<Data.UserGetReceive>(www.text, true);

            // On success the own avatar download starts, but it runs only to its first yield
            // before savedMyUserData is assigned. The user data is therefore in place before the
            // chain's next request.
            if(responceData.result == 0)
            {
                /*アバター画像のダウンロード*/
                StartCoroutine(UserAvatarTextureDownLoad(responceData.user_data));
                savedMyUserData = responceData.user_data;
            }
            else
            {
                /*HTTPエラー処理*/
                Common.Popup popup = Common.Popup.Show(responceData.message, Common.PopupType.OK, 100, -5f);
                popup.transform.parent = popupPanel.transform;
                loadingPanel.SetActive(false);
            }
        }

        /* カテゴリー取得要求 */
        private void RequestNoteGetCategoryList()
        {
            // The second request of the startup chain, sent once the own avatars are downloaded.
            var param = new Data.NoteGetCategoryListSend();
            var wwwc = new Common.WWWClient(this, Common.StaticManager.URL_NOTE_GET_CATEGORY_LIST);
            wwwc.AddData("crypt", Common.WWWEncryption.EncryptWWW(param));
            wwwc.OnDone = GetNoteGetCategoryList;
            loadingPanel.SetActive(true);
            wwwc.Request();
        }

        private void GetNoteGetCategoryList(WWW www)
        {
            var responceData = Common.WWWEncryption.DecryptWWW<Data.NoteGetCategoryListReceive>(www.text, true);

            // Categories are appended, not replaced, and the summary is requested only after they
            // are saved, so list headers can be looked up by the time lists appear.
            if(responceData.result == Common.StaticManager.WWW_STATUS_SUCCESS)
            {
                /*とりあえずセーブデータリストに保存しとく*/
                savedCategoryDataList.AddRange(responceData.category_list);
                RequestNoteMarketplaceSummary();
            }
            else
            {
                // On failure the popup is shown, loading is hidden and LoadingManager.FadeOut is
                // called, as at the other ends of the startup chain. The summary is never
                // requested.
                Common.Popup popup = Common.Popup.Show(responceData.message, Common.PopupType.OK, 100, -5f);
                popup.transform.parent = popupPanel.transform;
                loadingPanel.SetActive(false);
                Common.SingletonMonoBehaviour<Common.LoadingManager>.Instance.FadeOut();
            }
        }

        /* トップ情報取得要求 */
        public void RequestNoteMarketplaceSummary()
        {
            // Also public, so it can be called again later; its reply refills every top strip and
            // the category buttons.
            var param = new Data.NoteMarketplaceGetSummarySend();
            var wwwc = new Common.WWWClient(this, Common.StaticManager.URL_NOTE_MARKETPLACE_GET_SUMMARY);
            wwwc.AddData("crypt", Common.WWWEncryption.EncryptWWW(param));
            wwwc.OnDone = GetNoteMarketplaceSummary;
            loadingPanel.SetActive(true);
            wwwc.Request();
        }

        /* トップ情報取得処理　*/
        public void GetNoteMarketplaceSummary(WWW www)
        {
            // Fills the top page from one reply. Afterwards, whether or not the reply succeeded,
            // menuNoteSquareParam decides whether to stay on the top page or open a category list.
            var responceData = Common.WWWEncryption.DecryptWWW<Data.NoteMarketplaceGetSummaryReceive>(www.text, true);

            if(responceData.result == Common.StaticManager.WWW_STATUS_SUCCESS)
            {
                // An event id of "000000" leaves the weekly banner untouched. Any other id fills
                // the banner and downloads its image, whose file name ends with that id.
                if (responceData.note_event_data.event_id == "000000")
                {
                    //イベントが開催していないとき
                }
                else
                {
                    weeklyNoteEventBanner.WriteWeeklyEvent(responceData.note_event_data,this);
                    StartCoroutine(BannerSpriteDownLoad("http://cdn.example/image/notesquare/banner/bn_note_week_"+ responceData.note_event_data.event_id + ".png"));
                }

                // The daily event may be missing from the reply. When it is null the daily banner
                // keeps whatever it showed before.
                if(responceData.note_daily_event_data != null)
                {
                    dailyNoteEventBanner.WriteDailyEvent(responceData.note_daily_event_data, this);
                    Debug.Log("DailyEventTitle:" + responceData.note_daily_event_data.name);
                }
                else
                {
                    Debug.Log("<color=red>DailyEventNull</color>");
                }
                /*カテゴリボタン，カラー戻す,強制型変換*/
                bottomCategoryViewButton.defaultColor = (Color32)new Color32(56,60,60,255);

                /* 新規ノート一覧SET*/
                newNoteListWidget.SetTopList(responceData.new_note_list, this);
                // Each of the six strips starts its own avatar coroutine, so their downloads run
                // side by side. Each coroutine walks only as many headings as its reply array has
                // entries.
                StartCoroutine(AvatarSpriteDownLoad(newNoteListWidget.noteHeadingList,responceData.new_note_list.Length));

                /* 今日のイベント新規ノート一覧SET*/
                dailyEventListWidget.SetTopList(responceData.new_daily_event_note_list, this);
                StartCoroutine(AvatarSpriteDownLoad(dailyEventListWidget.noteHeadingList, responceData.new_daily_event_note_list.Length));

                /* コーデノートアイコンSet */
                coordinateListWidget.SetTopList(responceData.new_avatar_note_list, this);
                StartCoroutine(AvatarSpriteDownLoad(coordinateListWidget.noteHeadingList, responceData.new_avatar_note_list.Length));

                /* お部屋ノートアイコンSet */
                roomInteriorListWidger.SetTopList(responceData.new_room_note_list, this);
                StartCoroutine(AvatarSpriteDownLoad(roomInteriorListWidger.noteHeadingList, responceData.new_room_note_list.Length));

                /* 初めましてノートアイコンSet */
                firstIntroductionListWidget.SetTopList(responceData.new_first_introduction_note_list, this);
                StartCoroutine(AvatarSpriteDownLoad(firstIntroductionListWidget.noteHeadingList, responceData.new_first_introduction_note_list.Length));

                /* 友達募集アイコンSet */
                friendSeekingListWidget.SetTopList(responceData.new_friend_seeking_note_list, this);
                StartCoroutine(AvatarSpriteDownLoad(friendSeekingListWidget.noteHeadingList, responceData.new_friend_seeking_note_list.Length));

                /*カテゴリー一覧をセット*/
                for(int i = 0; i < responceData.note_category_list.Length; i++)
                {
                    // Category i of the reply fills pooled button i. This relies on
                    // note_category_list holding at most 30 entries, the size of the pool.
                    categoryList[i].WriteCategoryData(responceData.note_category_list[i],this);
                }
                /*足りてない分だけは非表示*/
                for (int i = responceData.note_category_list.Length; i < 30; i++)
                {
                    // Buttons past the reply's count are hidden; for example, 12 categories leave
                    // buttons 12 to 29 inactive.
                    categoryList[i].gameObject.SetActive(false);
                }

                /*カテゴリリスト更新*/
                categoryGrid.Reposition();

                // Loading is hidden only after every strip and button is written.
                loadingPanel.SetActive(false);
            }
            else
            {
                /*HTTPエラー*/
                Common.Popup.Show(responceData.message, Common.PopupType.OK, 100, -5f);
                loadingPanel.SetActive(false);
            }
 
            /* メニューからの遷移の場合 */
            switch(Common.StaticManager.menuNoteSquareParam)
            {
                /*トップ*/
                case 0:
                    // Parameter 0 shows the top page at once. Parameters 1 and 2 open category
                    // lists 2 and 3 sorted newest first, and that list's handler calls FadeOut and
                    // clears the parameter. Any other value leaves FadeOut uncalled here.
                    Common.SingletonMonoBehaviour<Common.LoadingManager>.Instance.FadeOut();
                    break;
                /*お部屋*/
                case 1:
                    // Set before the request because the list reply handler reads it for the
                    // header and the page buttons reuse it.
                    savedCategoryNumber = 2;
                    RequestNoteMarketplaceCategory(2, "created", "desc");
                    break;
                /*コーデ*/
                case 2:
                    savedCategoryNumber = 3;
                    RequestNoteMarketplaceCategory(3, "created", "desc");
                    break;

            }
        }

        /* カテゴリリスト取得要求 */
        public void RequestNoteMarketplaceCategory(uint categoryId, string sortKey, string sortDirection)
        {
            // from and count come from requestCount, so callers set the offset first: 0 for a new
            // list, or shifted by the page buttons.
            var param = new Data.NoteMarketplaceGetNewNoteListByCategorySend()
            {
                category_id = categoryId,
                from = requestCount.from,
                count = requestCount.count,
                sort_key = sortKey,
                sort_direction = sortDirection
            };
            // Key and direction are kept so the page buttons can repeat the same order.
            requestCount.sortKey = sortKey;
            requestCount.sortDirection = sortDirection;

            var wwwc = new Common.WWWClient(this, Common.StaticManager.URL_NOTE_MARKETPLACE_GET_NEW_NOTE_LIST_BY_CATEGORY);
            wwwc.AddData("crypt", Common.WWWEncryption.EncryptWWW(param));
            wwwc.OnDone = GetNoteMarketplaceCategory;
            loadingPanel.SetActive(true);
            wwwc.Request();
        }

        /*　カテゴリリスト取得処理 */
        public void GetNoteMarketplaceCategory(WWW www)
        {
            // Fills the list screen from one category page. On failure it shows only a popup, and
            // in every case it hides loading, fades in and clears the menu parameter.
            var responceData = Common.WWWEncryption.DecryptWWW<Data.NoteMarketplaceGetNewNoteListByCategoryReceive>(www.text, true);

            if (responceData.result == 0)
            {
                /*セーブデータとれたか*/
                if(responceData.note_list.Length == 0)
                {
                    // An empty page shows the not-found label and hides the page controls; the
                    // rest of the screen is still set up below.
                    notFoundLabel.SetActive(true);
                    pageContainer.SetActive(false);
                }
                else
                {
                    notFoundLabel.SetActive(false);
                    pageContainer.SetActive(true);
                }
            
                for (int i = 0; i < responceData.note_list.Length; i++)
                {
                    Debug.Log("notelist[" + i + "]");
                    // Heading i takes note i and moves into listGrid from wherever it was.
                    // Headings from an earlier page are reused in place, and the scale is reset
                    // after reparenting.
                    noteHeadingList[i].gameObject.SetActive(true);
                    noteHeadingList[i].WriteNoteHeadingData(responceData.note_list[i], this);
                    noteHeadingList[i].transform.parent = listGrid.transform;
                    noteHeadingList[i].transform.localScale = Vector3.one;
                }

                /*足りない部分はtransform非表示*/
                for (int i = responceData.note_list.Length; i < requestCount.count; i++)
                {
                    // Headings from the reply's length up to requestCount.count are hidden. With 7
                    // notes and count 10, headings 7 to 9 are hidden; headings past count are not
                    // touched.
                    noteHeadingList[i].gameObject.SetActive(false);
                }

                // Downloads avatars for the shown headings. Before headings are reused, the page
                // buttons call StopAllCoroutines, which also stops this coroutine.
                spriteListCoroutine = StartCoroutine(AvatarSpriteDownLoad(noteHeadingList, responceData.note_list.Length));

                // The sort label follows the key and direction in the reply, not in the request. A
                // key other than created or agree_count leaves the label as it was.
                switch (responceData.sort_key)
                {
                case "created":
                    if (responceData.sort_direction == "desc")
                    {
                        sortMenuLabel.text = "新しい順";

                    }
                    else
                    {
                        sortMenuLabel.text = "古い順";

                    }
                    break;
                case "agree_count":
                    if (responceData.sort_direction == "desc")
                    {
                        sortMenuLabel.text = "共感の多い順";

                    }
                    else
                    {
                        sortMenuLabel.text = "共感の少ない順";

                    }
                    break;
                }

                /*リスト一覧画面表示に必要な処理*/
                categoryWidget.SetActive(false);
                searchWidget.SetActive(false);
                // Category 1001 gets a fixed header. Any other number is looked up in
                // savedCategoryDataList, which gives an empty header when the id is absent.
                if(savedCategoryNumber == 1001)
                {
                    listHeaderLabel.text = "初めましての挨拶";
                }
                else
                {
                    listHeaderLabel.text = SetCategoryText(savedCategoryNumber);
                }
                sortMenuPopup.SetActive(false);
                // The page index is from / count; for example, from 20 with count 10 is index 2,
                // shown as page 3.
                listPageLabel.text = NoteListPageLabelSet(requestCount.from / requestCount.count, responceData.total_note_count);

                /*一番最初はボタン非表示*/
                if (requestCount.from == 0)
                {
                    // The left button is hidden on the first page, so LeftListPageButtonOnClick
                    // only runs with an offset of at least one page.
                    leftPageButton.gameObject.SetActive(false);
                }
                else
                {
                    leftPageButton.gameObject.SetActive(true);
                }

                /*トータルがリクエスト数以下になったらボタン非表示　or 250件取得済み*/
                if(requestCount.from + requestCount.count >= responceData.total_note_count 
                    || requestCount.from + requestCount.count >= 250)
                {
                    // The right button is hidden once the next page would start at or past the
                    // total, or at or past entry 250. With count 10, from 240 hides it whatever
                    // the total.
                    rightPageButton.gameObject.SetActive(false);
                }
                else
                {
                    rightPageButton.gameObject.SetActive(true);
                }

                /* リストを表示 */
                listPanel.SetActive(true);

                // preStatus is left alone when already on List, so paging does not overwrite where
                // back returns.
                if (nowStatus != NoteSQStatus.List)
                {
                    preStatus = nowStatus;
                }

                // Paging repeats whichever request matches listType, so this must match the
                // request that produced the page.
                nowStatus = NoteSQStatus.List;
                listType = ListType.Category;

                //更新処理
                listGrid.Reposition();
                // The grid lays out the newly parented headings and the scroll view returns to its
                // start.
                listScrollView.ResetPosition();
            }
            else
            {
                /*HTTPエラー*/
                Common.Popup popup = Common.Popup.Show(responceData.message, Common.PopupType.OK, 100, -5f);
                // The error popup is parented to popupPanel and given unit scale and zero position
                // so it appears inside the scene's UI.
                popup.transform.parent = popupPanel.transform;
                popup.transform.localScale = Vector3.one;
                popup.transform.localPosition = Vector3.zero;
            }
            // Hidden on success and failure alike.
            loadingPanel.SetActive(false);

            //TOPからここまで来たら
            Common.SingletonMonoBehaviour<Common.LoadingManager>.Instance.FadeOut();


            //TOPからじゃなくてリストから来てたら消す
            if (Common.StaticManager.menuNoteSquareParam != 0)
            {
                // Cleared after the first list, so a later summary reply shows the top page
                // instead of opening this list again.
                Common.StaticManager.menuNoteSquareParam = 0;
            }
        }


        /* リストSearch */
        public void RequestNoteMarketplaceSearch(string keyword)
        {
            // An empty keyword sends nothing and leaves the screen and loading state as they were.
            if (keyword == string.Empty)
            {
            }
            else
            {
                // The keyword is copied into the list's search field, so a search started from the
                // top field also shows in the list.
                listSearchInput.value = keyword;
                var param = new Data.NoteMarketplaceSearchNoteSend()
                {
                    keyword = keyword,
                    from = requestCount.from,
                    count = requestCount.count
                };
                    
                var wwwc = new Common.WWWClient(this, Common.StaticManager.URL_NOTE_MARKETPLACE_SEARCH_NOTE);
                wwwc.AddData("crypt", Common.WWWEncryption.EncryptWWW(param));
                wwwc.OnDone = GetNoteMarketplaceSearch;
                loadingPanel.SetActive(true);
                wwwc.Request();
            }
        }

        public void GetNoteMarketplaceSearch(WWW www)
        {
            // Same steps as the category list, except for a fixed header, a visible search widget,
            // and no change to the sort label or sort popup.
            var responceData = Common.WWWEncryption.DecryptWWW<Data.NoteMarketplaceSearchNoteReceive>(www.text, true);

            if (responceData.result == 0)
            {
                // Search results always use this fixed header, whatever the keyword.
                listHeaderLabel.text = "つぶやきノート広場";
                /*セーブデータとれたか*/
                if (responceData.note_list.Length == 0)
                {
                    notFoundLabel.SetActive(true);
                    pageContainer.SetActive(false);
                }
                else
                {
                    notFoundLabel.SetActive(false);
                    pageContainer.SetActive(true);
                }

                for (int i = 0; i < responceData.note_list.Length; i++)
                {
                    Debug.Log("notelist[" + i + "]");
                    noteHeadingList[i].gameObject.SetActive(true);
                    noteHeadingList[i].WriteNoteHeadingData(responceData.note_list[i], this);
                    noteHeadingList[i].transform.parent = listGrid.transform;
                    noteHeadingList[i].transform.localScale = Vector3.one;

                }

                /*足りない部分はtransform非表示*/
                for (int i = responceData.note_list.Length; i < requestCount.count; i++)
                {
                    noteHeadingList[i].gameObject.SetActive(false);
                }
                // Avatar downloads for the search page, stopped with every other coroutine when a
                // page button is pressed.
                spriteListCoroutine = StartCoroutine(AvatarSpriteDownLoad(noteHeadingList, responceData.note_list.Length));

                /*リスト一覧画面表示に必要な処理*/
                categoryWidget.SetActive(false);
                // Only search shows the search widget, so the keyword stays visible and editable
                // on its result list.
                searchWidget.SetActive(true);
                listPageLabel.text = NoteListPageLabelSet(requestCount.from / requestCount.count, responceData.total_note_count);

                /*一番最初はボタン非表示*/
                if (requestCount.from == 0)
                {
                    leftPageButton.gameObject.SetActive(false);
                }
                else
                {
                    leftPageButton.gameObject.SetActive(true);
                }

                /*トータルがリクエスト数以下になったらボタン非表示　or 250件取得済み*/
                if(requestCount.from + requestCount.count >= responceData.total_note_count 
                    || requestCount.from + requestCount.count >= 250)
                {
                    rightPageButton.gameObject.SetActive(false);
                }
                else
                {
                    rightPageButton.gameObject.SetActive(true);
                }

                if (nowStatus != NoteSQStatus.List)
                {
                    preStatus = nowStatus;
                }

                nowStatus = NoteSQStatus.List;
                // Paging then repeats the search with requestCount.search, the keyword saved by
                // SearchInputOnSubmit.
                listType = ListType.Search;
                /*リストを表示*/
                listPanel.SetActive(true);

                listGrid.Reposition();
                listScrollView.ResetPosition();
            }
            else
            {
                /*HTTPエラー*/
                Common.Popup popup = Common.Popup.Show(responceData.message, Common.PopupType.OK, 100, -5f);
                popup.transform.parent = popupPanel.transform;
                popup.transform.localScale = Vector3.one;
                popup.transform.localPosition = Vector3.zero;
            }
            // Hidden on success and failure alike. Unlike the category handler, this one does not
            // call FadeOut.
            loadingPanel.SetActive(false);

        }
        /* リスト新着ノート取得要求 */
        public void RequestNoteMarketplaceGetNewNoteList(string sortKey, string sortDirection)
        {
            // Newest notes across all categories, paged and sorted by the stored offset, key and
            // direction.
            var param = new Data.NoteMarketplaceGetNewNoteListSend()
            {
                from = requestCount.from,
                count = requestCount.count,
                sort_key = sortKey,
                sort_direction = sortDirection
            };

            requestCount.sortKey = sortKey;
            requestCount.sortDirection = sortDirection;

            var wwwc = new Common.WWWClient(this, Common.StaticManager.URL_NOTE_MARKETPLACE_GET_NEW_NOTE_LIST);
            wwwc.AddData("crypt", Common.WWWEncryption.EncryptWWW(param));
            wwwc.OnDone = GetNoteMarketplaceGetNewNoteList;
            loadingPanel.SetActive(true);
            wwwc.Request();
        }

        /*　リスト新着ノート取得処理 */
        public void GetNoteMarketplaceGetNewNoteList(WWW www)
        {
            // Same steps as the category list, but with a fixed header and listType NewNote.
            var responceData = Common.WWWEncryption.DecryptWWW<Data.NoteMarketplaceGetNewNoteListReceive>(www.text, true);

            if (responceData.result == 0)
            {
                /*セーブデータとれたか*/
                if(responceData.note_list.Length == 0)
                {
                    notFoundLabel.SetActive(true);
                    pageContainer.SetActive(false);
                }
                else
                {
                    notFoundLabel.SetActive(false);
                    pageContainer.SetActive(true);
                }

                for (int i = 0; i < responceData.note_list.Length; i++)
                {
                    Debug.Log("notelist[" + i + "]");
                    noteHeadingList[i].gameObject.SetActive(true);
                    noteHeadingList[i].WriteNoteHeadingData(responceData.note_list[i], this);
                    noteHeadingList[i].transform.parent = listGrid.transform;
                    noteHeadingList[i].transform.localScale = Vector3.one;

                }

                /*足りない部分はtransform非表示*/
                for (int i = responceData.note_list.Length; i < requestCount.count; i++)
                {
                    noteHeadingList[i].gameObject.SetActive(false);
                }

                spriteListCoroutine = StartCoroutine(AvatarSpriteDownLoad(noteHeadingList, responceData.note_list.Length));

                switch (responceData.sort_key)
                {
                    case "created":
                        if (responceData.sort_direction == "desc")
                        {
                            sortMenuLabel.text = "新しい順";

                        }
                        else
                        {
                            sortMenuLabel.text = "古い順";

                        }
                        break;
                    case "agree_count":
                        if (responceData.sort_direction == "desc")
                        {
                            sortMenuLabel.text = "共感の多い順";

                        }
                        else
                        {
                            sortMenuLabel.text = "共感の少ない順";

                        }
                        break;
                }

                /*リスト一覧画面表示に必要な処理*/
                categoryWidget.SetActive(false);
                searchWidget.SetActive(false);
                // Fixed header, since this list has no category to look up.
                listHeaderLabel.text = "新着ノート";
                sortMenuPopup.SetActive(false);
                listPageLabel.text = NoteListPageLabelSet(requestCount.from / requestCount.count, responceData.total_note_count);

                /*一番最初はボタン非表示*/
                if (requestCount.from == 0)
                {
                    leftPageButton.gameObject.SetActive(false);
                }
                else
                {
                    leftPageButton.gameObject.SetActive(true);
                }

                /*トータルがリクエスト数以下になったらボタン非表示 or 250件取得済み*/ 
                if(requestCount.from + requestCount.count >= responceData.total_note_count 
                    || requestCount.from + requestCount.count >= 250)
                {
                    rightPageButton.gameObject.SetActive(false);
                }
                else
                {
                    rightPageButton.gameObject.SetActive(true);
                }

                /* リストを表示 */
                listPanel.SetActive(true);

                // As in the other list handlers, paging keeps the screen the list was first opened
                // from.
                if (nowStatus != NoteSQStatus.List)
                {
                    preStatus = nowStatus;
                }
                nowStatus = NoteSQStatus.List;
                // The page buttons then call RequestNoteMarketplaceGetNewNoteList with the stored
                // sort.
                listType = ListType.NewNote;

                //更新処理
                listGrid.Reposition();
                listScrollView.ResetPosition();
            }
            else
            {
                /*HTTPエラー*/
                Common.Popup popup = Common.Popup.Show(responceData.message, Common.PopupType.OK, 100, -5f);
                popup.transform.parent = popupPanel.transform;
                popup.transform.localScale = Vector3.one;
                popup.transform.localPosition = Vector3.zero;
            }
            loadingPanel.SetActive(false);
        }

        /*ノート詳細情報要求*/
        public void RequestNoteDetail(uint noteType, uint postNoteId)
        {
            // note_type and note_id pick the note. The reply fills the detail panel, its columns
            // and the comment and agree pools.
            var param = new Data.NoteGetSend()
            {
                note_type = noteType,
                note_id = postNoteId
            };

            var wwwc = new Common.WWWClient(this, Common.StaticManager.URL_NOTE_GET);
            wwwc.AddData("crypt", Common.WWWEncryption.EncryptWWW(param));
            wwwc.OnDone = GetNoteDetail;
            loadingPanel.SetActive(true);
            wwwc.Request();
        }

        /*ノート詳細情報取得処理*/
        private void GetNoteDetail(WWW www)
        {
            Debug.Log("www:" + www.text);
            // Opens the detail screen for one note. On failure it shows only a popup, and it hides
            // loading on both paths.
            var responceData = Common.WWWEncryption.DecryptWWW<Data.NoteGetReceive>(www.text, true);

            if (responceData.result == 0)
            {
                /* コメント量の調整を含む */
                detailScrollView.ResetPosition();

                Debug.Log("<color=red>DetailSuccess</color>");

                /* ノートデータ展開 */
                if (responceData.note_data != null)
                {
                    // The header names the note's author.
                    detailHeaderLabel.text = responceData.note_data.user_data.name + "さんのノート";
                    // The detail view gets its comment list before WriteNoteData writes the note.
                    noteDetail.commentList = responceData.comment_list;
                    noteDetail.gameObject.SetActive(true);
                    /* ページ遷移　*/
                    detailPanel.SetActive(true);
                    // Agree and comment counts are replaced by the lengths of the lists in this
                    // reply, so the labels match the entries actually received.
                    responceData.note_data.agree_count = (uint)responceData.agree_user_list.Length;
                    responceData.note_data.comment_count = (uint)responceData.comment_list.Length;
                    agreeHeaderLabel.text = responceData.note_data.agree_count.ToString() + "人が共感しています";
                    Debug.Log("!?");
                    // The note is written before the avatar coroutine starts; that coroutine then
                    // fills the comment and agree pools from the same reply.
                    noteDetail.WriteNoteData(responceData.note_data, this);
                    
                    /*アバター画像のダウンロード*/
                    StartCoroutine(NoteAvatarTextureDownLoad(responceData.note_data.user_data, 
                                                             responceData.comment_list, 
                                                             responceData.agree_user_list));
                }
                else
                {
                    // With no note_data the panel is not opened, but nowStatus still becomes
                    // Detail below.
                    Debug.Log("NoteDataNull");
                }

                /*ステータス更新*/
                switch (preStatus)
                {
                    case NoteSQStatus.Top:
                        break;
                    case NoteSQStatus.List:
                        break;
                }
                // preStatus is left as it was; the Detail back handlers map it to the screen to
                // return to.
                nowStatus = NoteSQStatus.Detail;
            }
            else
            {
                /*サーバーからエラー*/
                Debug.Log("<color=red>Error:" + responceData.message + "</color>");
                // Server errors show the reply's message in a popup under popupPanel.
                Common.Popup popup = Common.Popup.Show(responceData.message, Common.PopupType.OK, 100, -5f);
                popup.transform.parent = popupPanel.transform;
            }
            loadingPanel.SetActive(false);

        }

        /* ノート投稿 */
        void PostNoteAddExecute()
        {
            // user_id is sent as 0 and post_id as the current Unix time from the game clock. Every
            // other field comes from the draft in savedInputNoteData.
            var param = new Data.NoteAddExecuteSend()
            {
                user_id = 0,
                note_type = savedInputNoteData.note_type,
                post_id = Note.TimeStamp.UnixTimeStamp(),
                category_id = savedInputNoteData.category_id,
                note_description = savedInputNoteData.note_description,
                access_type = savedInputNoteData.access_type,
                comment_flag = savedInputNoteData.comment_flag
            };
            
                
            var wwwc = new Common.WWWClient(this, Common.StaticManager.URL_NOTE_ADD_EXECUTE);
            wwwc.AddData("crypt", Common.WWWEncryption.EncryptWWW(param));
            wwwc.OnDone = CheckNoteAddExecute;
            loadingPanel.SetActive(true);
            wwwc.Request();
        }

        /* ノート投稿結果確認 */
        void CheckNoteAddExecute(WWW www)
        {
            // On success the flow continues through a popup, the optional coin reward and a load
            // of the Note scene. On failure it shows a popup and stays on input.
            var responceData = Common.WWWEncryption.DecryptWWW<Data.NoteAddExecuteReceive>(www.text, true);
            
            if(responceData.result == 0)
            {
                loadingPanel.SetActive(false);
                Debug.Log("PostNoteSuccess");
                // The chosen access type label and id are saved to PlayerPrefs, so InputLabelReset
                // starts the next draft with them.
                PlayerPrefs.SetString("NoteAccessTypePPString", inputAccessTypeLabel.text);
                PlayerPrefs.SetInt("NoteAccessTypePPInt", (int)savedInputNoteData.access_type); 


                Debug.Log("responcedata.coinGainData isExist?:" + (responceData.coin_gain_data != null).ToString());
                // loadScene shows loading and runs GainCoin, which ends by loading the Note scene.
                // It runs when the gem popup finishes or when OK is pressed on the posted popup.
                System.Action loadScene = () =>
                {
                    loadingPanel.SetActive(true);
                    StartCoroutine(GainCoin(responceData.coin_gain_data));
                };

                //noteイベントの場合はgemを獲得
                if (responceData.gem_reward_quest_clear_flag == Note.NoteDefine.TRUE)
                {
                    // When the quest-clear flag equals NoteDefine.TRUE, the gem reward popup is
                    // shown instead of the plain posted popup.
                    Common.View_GainGemPopup.Create(
                            Note.NoteDefine.TEXT_CAUTION_GAIN_GEM_NOTE,
                            Note.NoteDefine.REWARD_GEM_COUNT,
                            100,
                            loadScene
                    );
                }

                else
                {
                    // The plain confirmation. loadScene is attached to its OK, so the scene
                    // changes only after the user closes it.
                    Common.Popup popup = Common.Popup.Show("投稿しました", Common.PopupType.OK, 100, -5f);
                    popup.transform.parent = popupPanel.transform;
                    popup.OnClickOk += loadScene;
                }
            }
            else
            {
                loadingPanel.SetActive(false);
                Common.Popup popup = Common.Popup.Show(responceData.message, Common.PopupType.OK, 100, -5f);
                popup.transform.parent = popupPanel.transform;
            }
        }

        /// <summary>
        /// Given coin data, it waits 0.4 seconds, hides loading, updates the currency bar and shows
        /// the coin popup, whose close loads the scene. Without coin data the scene loads at once.
        /// </summary>
        private IEnumerator GainCoin(Data.CoinGainData data)
        {
            Debug.Log("CoinGainData isExist:" + (data != null).ToString());
            
            System.Action loadScene = () => 
            {
                Common.SingletonMonoBehaviour<Common.LoadingManager>.Instance.FadeIn(() =>
                    {
                        // The Note scene is opened on the timeline tab with user id 0 in its start
                        // parameter.
                        Note.ToNoteSceneParam.data = new Note.NoteParamUser(0, Note.NoteTabType.Timeline);
                        Common.CLifeSceneManager.LoadScene("Note");
                    }
                );
            };
            
            if (data != null)
            {
                yield return new WaitForSeconds(0.4f);
                loadingPanel.SetActive(false);
                
                // コインゲット処理
                CurrencyBar.SharedInstance.UpdateFrom(data, false, null);
                
                var popupMessage = "今週の投稿イベントに参加して\nコインを獲得しました。";
                Common.View_GainCoinPopup.Create(
                        popupMessage,
                        (int)data.gain_count,
                        loadScene
                );
            }
            else
            {
                // Without coin data, loading stays shown until the fade and scene load.
                loadScene();
            }
        }

        //
        // 共感処理
        //
        /*ノート共感追加依頼*/
        public void PostAddAgree(uint noteType, uint noteId)
        {
            // The reply handler updates the open detail locally instead of requesting the note
            // again.
            var param = new Data.NoteAgreeAddExecuteSend()
            {
                note_type = noteType,
                note_id = noteId,
            };
                
            var wwwc = new Common.WWWClient(this, Common.StaticManager.URL_NOTE_AGREE_ADD_EXECUTE);
            wwwc.AddData("crypt", Common.WWWEncryption.EncryptWWW(param));
            wwwc.OnDone = CheckAddAgree;
            loadingPanel.SetActive(true);
            wwwc.Request();
        }

        private void CheckAddAgree(WWW www)
        {
            Debug.Log("Check");
            var responceData = Common.WWWEncryption.DecryptWWW<Data.NoteAgreeAddExecuteReceive>(www.text, true);
            // Hidden before the result is checked, so both paths leave it off.
            loadingPanel.SetActive(false);
            // Result 607 takes the same path as 0.
            if (responceData.result == 0 || responceData.result == 607)
            {
                Debug.Log("Agree!!");
                // The button sprite, the agree flag, the count and three labels are all updated
                // from the local count.
                noteDetail.agreeButton.normalSprite = "img_empathy02";
                noteDetail.noteData.agree_flag = 1;
                noteDetail.noteData.agree_count++; 
                noteDetail.agreeCountLabel.text = "共感(" + noteDetail.noteData.agree_count.ToString() + ")";
                agreeHeaderLabel.text = noteDetail.noteData.agree_count.ToString() +"人が共感しています";
                columnGridDetail.agreeColumn.columnLabel.text = "[u]" + noteDetail.noteData.agree_count.ToString() + "人が共感しています";
                // The local agree record uses the current time and the current user's saved data.
                Data.AgreeUserData agreeUserData = new Data.AgreeUserData();
                agreeUserData.user_data = new Data.UserData();
                agreeUserData.created = Note.TimeStamp.UnixTimeStamp();
                agreeUserData.user_data = savedMyUserData;
                agreeUserData.user_id = savedMyUserData.user_id;
                // The incremented count is used as the agreeList index for a newly shown own
                // entry.
                int agreeCounter = (int)noteDetail.noteData.agree_count;
                noteDetail.SetColumns();
                // Only below 100, so agreeCounter is at most 99, a valid index into the 100-entry
                // pool. At 100 or more the labels change but no entry is shown.
                if (noteDetail.noteData.agree_count < 100)
                {
                    // Without an own entry yet, a pooled entry gets the cached own agree sprite
                    // and the new agree data, moves into agreeGrid and becomes savedMyAgreeDetail.
                    // With one already, it is just shown again.
                    if (!myAgreeDetailFlag)
                    {
                        agreeList[agreeCounter].avatarButton.normalSprite2D = myAgreeSpriteR;
                        agreeList[agreeCounter].avatarButton.gameObject.SetActive(true);
                        agreeList[agreeCounter].WriteAgreeDetail(agreeUserData, this);
                        agreeList[agreeCounter].transform.parent = agreeGrid.transform;
                        agreeList[agreeCounter].transform.localScale = Vector3.one;
                        agreeList[agreeCounter].gameObject.SetActive(true);
                        savedMyAgreeDetail = agreeList[agreeCounter];
                    }
                    else
                    {
                        savedMyAgreeDetail.gameObject.SetActive(true);
                    }
                    // From here on, agree and cancel reuse the same entry until DetailReload
                    // clears the flag.
                    myAgreeDetailFlag = true;
                    columnGridDetail.agreeColumn.columnGrid.Reposition();
                } 
            }
            else
            {
                Debug.Log("result:" + responceData.result);
                Debug.Log("Error:" + responceData.message);
            }
        }

        /*ノート共感取り消し依頼*/
        public void PostCancelAgree(uint noteType, uint noteId)
        {
            // The reply handler reverses the local agree changes.
            var param = new Data.NoteAgreeCancelExecuteSend()
            {
                note_type = noteType,
                note_id = noteId,
            };

            var wwwc = new Common.WWWClient(this, Common.StaticManager.URL_NOTE_AGREE_CANCEL_EXECUTE);
            wwwc.AddData("crypt", Common.WWWEncryption.EncryptWWW(param));
            wwwc.OnDone = CheckCancelAgree;
            loadingPanel.SetActive(true);
            wwwc.Request();
        }

        private void CheckCancelAgree(WWW www)
        {
            Debug.Log("Check");
            Debug.Log("www.text:" + www.text);
            var responceData = Common.WWWEncryption.DecryptWWW<Data.NoteAgreeCancelExecuteReceive>(www.text, true);
            loadingPanel.SetActive(false);
            // Result 607 also counts as success here.
            if (responceData.result == 0 || responceData.result == 607)
            {
                Debug.Log("Agree!!");
                noteDetail.agreeButton.normalSprite = "img_empathy01";
                noteDetail.noteData.agree_flag = 0;
                // The count drops by one locally, and the own entry, if any, is hidden rather than
                // returned to the pool, so a later agree shows the same object again.
                noteDetail.noteData.agree_count--;
                noteDetail.agreeCountLabel.text = "共感(" + noteDetail.noteData.agree_count.ToString() + ")";
                agreeHeaderLabel.text = noteDetail.noteData.agree_count.ToString() +"人が共感しています";
                columnGridDetail.agreeColumn.columnLabel.text = "[u]" + noteDetail.noteData.agree_count.ToString() + "人が共感しています";
                noteDetail.SetColumns();
                if (noteDetail.noteData.agree_count < 100)
                {
                    if (!myAgreeDetailFlag)
                    {
                    }
                    else
                    {
                        savedMyAgreeDetail.gameObject.SetActive(false);
                    }
                    columnGridDetail.agreeColumn.columnGrid.Reposition();
                } 
            }
            else
            {
                Debug.Log("result:" + responceData.result);
                Debug.Log("Error:" + responceData.message);
            }
        }

        //
        // コメント処理
        //
        /*ノートコメント送信依頼*/
        private void SendCommentData(uint noteType, uint noteId, uint parentId, string comment)
        {
            // parentId 0 is used for a top-level comment from the detail input; replies pass the
            // id of the comment being answered.
            Debug.Log("postData:" + noteId + ":" + parentId + ":" + comment);
            var param = new Data.NoteCommentAddExecuteSend()
            {
                note_type = noteType,
                note_id = noteId,
                parent_comment_id = parentId,
                note_comment = comment
            };
                    
            var wwwc = new Common.WWWClient(this, Common.StaticManager.URL_NOTE_COMMENT_ADD_EXECUTE);
            wwwc.AddData("crypt", Common.WWWEncryption.EncryptWWW(param));
            wwwc.OnDone = CheckCommentData;
            loadingPanel.SetActive(true);
            wwwc.Request();        
        }

        /* コメント返答結果確認 */
        private void CheckCommentData(WWW www)
        {
            // On success it shows a popup and then, in Detail or Preview, clears the inputs and
            // reloads the note. On failure it only shows the error and hides loading.
            var responceData = Common.WWWEncryption.DecryptWWW<Data.NoteCommentAddExecuteReceive>(www.text, true);

            if (responceData.result == 0)
            {
                //プレゼントを獲得した場合
                if (responceData.reward_item_list != null)
                {
                    // Only the first reward item is shown: its description followed by a fixed
                    // caution text, and its count.
                    Common.View_GainGemPopup.Create(
                        responceData.reward_item_list[0].description + Note.NoteDefine.TEXT_CAUTION_GAIN_GEM_COMMENT,
                        (int)responceData.reward_item_list[0].count,
                        100,
                        null
                    );
                }
                else
                {
                    Common.Popup popup = Common.Popup.Show("コメントを投稿しました", Common.PopupType.OK, 100, -5f);
                    popup.transform.parent = popupPanel.transform;
                }
                // Detail and Preview both clear the inputs, return pooled comments and agrees with
                // DetailReload, and request the note again; Preview also closes the input and
                // preview panels. Other states do no reload.
                switch (nowStatus)
                {
                    case NoteSQStatus.Detail:
                        InputLabelReset();
                        // DetailReload comes before RequestNoteDetail, so the pools are emptied
                        // before the reply fills them again.
                        DetailReload();
                        RequestNoteDetail(noteDetail.noteData.note_type, noteDetail.noteData.note_id);
                        break;
                    case NoteSQStatus.Preview:
                        InputLabelReset();
                        PreviewReset();
                        inputPanel.SetActive(false);
                        previewPanel.SetActive(false);
                        DetailReload();
                        RequestNoteDetail(noteDetail.noteData.note_type, noteDetail.noteData.note_id);
                        break;
                }
            }
            else
            {
                Common.Popup popup = Common.Popup.Show(responceData.message, Common.PopupType.OK, 100, -5f);
                popup.transform.parent = popupPanel.transform;
                loadingPanel.SetActive(false);
    
            }
        }

        /*ノートコメント変更依頼*/
        private void SendCommentUpdate(uint noteType, uint noteId, uint commentId, string comment)
        {
            // The new text goes into update_list.note_comment, alongside the note and comment ids
            // to edit.
            var param = new Data.NoteCommentUpdateExecuteSend()
            {
                update_list = new Data.UpdateList(),
                note_type = noteType,
                note_id = noteId,
                comment_id = commentId
            };
            param.update_list.note_comment = comment;            
                
            var wwwc = new Common.WWWClient(this, Common.StaticManager.URL_NOTE_COMMENT_UPDATE_EXECUTE);
            wwwc.AddData("crypt", Common.WWWEncryption.EncryptWWW(param));
            wwwc.OnDone = CheckCommentUpdate;
            loadingPanel.SetActive(true);
            wwwc.Request();   
        }

        /*ノートコメント変更結果受け取り*/
        private void CheckCommentUpdate(WWW www)
        {
            var responceData = Common.WWWEncryption.DecryptWWW<Data.NoteCommentUpdateExecuteReceive>(www.text, true);
            loadingPanel.SetActive(false);
            // Result 604 is handled as success too: the note reloads and the input and preview
            // screens close.
            if (responceData.result == 0 || responceData.result == 604)
            {
                Debug.Log("Success");
                Common.Popup popup = Common.Popup.Show("コメントを編集しました", Common.PopupType.OK, 100, -5f);
                popup.transform.parent = popupPanel.transform;
                DetailReload();
                RequestNoteDetail(noteDetail.noteData.note_type, noteDetail.noteData.note_id);
                InputLabelReset();
                PreviewReset();
                inputPanel.SetActive(false);
                previewPanel.SetActive(false);
            }
            else
            {
                /*エラー処理*/
                Common.Popup popup = Common.Popup.Show(responceData.message, Common.PopupType.OK, 100, -5f);
                popup.transform.parent = popupPanel.transform;
            }
        }


        /*ノートコメント削除依頼*/
        private void SendCommentDelete(uint noteType, uint noteId, uint commentId)
        {
            // Sent only after the confirmation popup in CommentDeleteButtonOnClick.
            var param = new Data.NoteCommentDeleteExecuteSend()
            {
                note_type = noteType,
                note_id = noteId,
                comment_id = commentId
            };
                
            var wwwc = new Common.WWWClient(this, Common.StaticManager.URL_NOTE_COMMENT_DELETE_EXECUTE);
            wwwc.AddData("crypt", Common.WWWEncryption.EncryptWWW(param));
            wwwc.OnDone = CheckCommentDelete;
            loadingPanel.SetActive(true);
            wwwc.Request();   
        }

        /*ノートコメント削除結果受け取り*/
        private void CheckCommentDelete(WWW www)
        {
            var responceData = Common.WWWEncryption.DecryptWWW<Data.NoteCommentDeleteExecuteReceive>(www.text, true);
            loadingPanel.SetActive(false);
            if (responceData.result == 0)
            {
                Debug.Log("Success");
                Common.Popup popup = Common.Popup.Show("コメントを削除しました", Common.PopupType.OK, 100, -5f);
                popup.transform.parent = popupPanel.transform;
                // The reload depends on the screen. Detail reloads; Input also clears and closes
                // the input first. In any state the comment menu popup closes afterwards.
                switch (nowStatus)
                {
                    case NoteSQStatus.Detail:
                        DetailReload();
                        RequestNoteDetail(noteDetail.noteData.note_type, noteDetail.noteData.note_id);
                        break;
                    case NoteSQStatus.Input:
                        InputLabelReset();
                        inputPanel.SetActive(false);
                        DetailReload();
                        RequestNoteDetail(noteDetail.noteData.note_type, noteDetail.noteData.note_id);
                        break;
                }
                myCommentPopupPanel.SetActive(false);
            }
            else
            {
                Common.Popup popup = Common.Popup.Show(responceData.message, Common.PopupType.OK, 100, -5f);
                popup.transform.parent = popupPanel.transform;
                myCommentPopupPanel.SetActive(false);
            }
        }

        //
        // UI処理
        // 

        /*ノート一覧リストのReload*/
        public void NoteHeadingListReload()
        {
            // Moves every pooled heading back under receiptPanel without deactivating it.
            for (int i = 0; i < noteHeadingList.Count; i++)
            {
                noteHeadingList[i].transform.parent = receiptPanel.transform;
            }
        }
            
            /*ページラベルセット処理*/
        private string NoteListPageLabelSet(uint page, uint listCount)
        {
            string rString;
            // total is the page count, the ceiling of listCount / count worked out in unsigned
            // integers before the cast: listCount 23 with count 10 gives (23+9)/10 = 3.
            float total = (float)((listCount + requestCount.count - 1) / requestCount.count);
            // Capped at 5 pages, so listCount 80 gives 8 but shows 5. An empty list shows one page
            // instead of 0.
            if (((listCount + requestCount.count - 1) / requestCount.count) > 5)
            {
                total = 5f;
            }
            else if (listCount == 0)
            {
                total = 1f;
            }
            
            // page is zero-based, so index 2 of 3 reads "3/3"; F0 prints the float with no
            // decimals.
            rString = (page + 1).ToString() + "/" + total.ToString("F0");


            return rString;
        }

        /*プレビューリセット*/
        private void PreviewReset()
        {
            // Hides both previews, so the next preview shows only the kind it activates.
            notePreview.gameObject.SetActive(false);
            commentPreview.gameObject.SetActive(false);
        }

        /*詳細リロード処理*/
        private void DetailReload()
        {
            // Returns the detail screen to an empty state: the own agree flag is cleared, the
            // agree and comment columns hidden, and both scroll views reset.
            myAgreeDetailFlag = false;
            columnGridDetail.agreeColumn.gameObject.SetActive(false);
            columnGridDetail.commentColumn.gameObject.SetActive(false);
            detailScrollView.ResetPosition();
            agreeScrollView.ResetPosition();
            
            // Every comment and agree object in the pool, not just those used, hides its avatar
            // and moves back under receiptPanel.
            for (int i = 0; i < commentList.Count; i++)
            {
                commentList[i].avatarButton.gameObject.SetActive(false);
                commentList[i].transform.parent = receiptPanel.transform;
                commentList[i].transform.localPosition = Vector3.zero;
                commentList[i].transform.localScale = Vector3.one;
            }

            for (int i = 0; i < agreeList.Count; i++)
            {
                agreeList[i].avatarButton.gameObject.SetActive(false);
                agreeList[i].transform.parent = receiptPanel.transform;
                agreeList[i].transform.localScale = Vector3.one;
            }

            // Nothing from the detail is counted as taken out any more.
            takeOutCount.comment = 0;
            takeOutCount.agree = 0;
        }

        /*カテゴリIDより、カテゴリテキストを取得*/
        public string SetCategoryText(uint cId)
        {
            // A linear search where the first category with a matching id wins. An unknown id or
            // an empty list gives an empty string.
            for (int i = 0; i < savedCategoryDataList.Count; i++)
            {
                if(savedCategoryDataList[i].category_id == cId)
                {
                    return savedCategoryDataList[i].name;
                }
            }
            return string.Empty;
        }
            
            /*公開範囲IDより公開範囲テキストを生成*/
        public string SetAccessTypeText(uint aId)
        {
            // Ids 1 to 4 map to labels; any other id gives an empty string.
            string rString = string.Empty;
            switch (aId)
            {
                case 1:
                    rString="全体と広場";
                    break;
                case 2:
                    rString="全体";
                    break;
                case 3:
                    rString="友だちのみ";
                    break;
                case 4:
                    rString="非公開";
                    break;
            }
            return rString;
        }

        /* 入力系データのリセット */
        private void InputLabelReset()
        {
            // Clears all three inputs and restores their placeholders, shows the comment switch as
            // on, and sets the draft's category to 0 with an empty label.
            noteInput.value = string.Empty;
            noteInput.label.text = "今している事や、お気軽な日記を書いてみよう♪";
            commentInput.value = string.Empty;
            commentInput.label.text = "コメントを書いてみましょう。";
            replyInput.value = string.Empty;
            replyInput.label.text = "コメントを書いてみましょう";
            noteCommentOnButton.normalSprite = "switch_on01";
            noteCommentOffButton.normalSprite = "switch_off02";
            inputCategoryLabel.text = string.Empty;
            savedInputNoteData.category_id = 0;
            // The access type comes from PlayerPrefs, saved by a successful post. It defaults to
            // id 1 and its label when nothing was saved.
            inputAccessTypeLabel.text = PlayerPrefs.GetString("NoteAccessTypePPString", "全体と広場");
            savedInputNoteData.access_type =  (uint)PlayerPrefs.GetInt("NoteAccessTypePPInt", 1);

        }

        /* 検索入力確定 */
        public void SearchInputOnSubmit(UIInput uiInput)
        {
            // The keyword is saved for paging and the offset reset, so a new search starts at its
            // first page.
            requestCount.search = uiInput.value;
            requestCount.from = 0;
            RequestNoteMarketplaceSearch(uiInput.value);
        }

        /* 入力変更するたびに、コメントボタン表示をActive or Disable */
        public void NoteInputValueOnChange()
        {
            // The confirm sprite shows whether the text has 1 to 500 characters, checked before
            // surrogates are removed.
            if(noteInput.value.Length > 0 && noteInput.value.Length <= 500)
            {
                noteConfirmButton.normalSprite = "bt_confi01";
            }
            else
            {
                noteConfirmButton.normalSprite = "bt_confi02";
            }
            // Every UTF-16 surrogate is dropped, which removes characters outside the Basic
            // Multilingual Plane such as most emoji; "a😀b" becomes "ab". The counter then shows
            // the length after stripping.
            string uv = string.Empty;
            char[] c = noteInput.value.ToCharArray();
            for (int i = 0; i < noteInput.value.Length; i++)
            {
                if (char.IsSurrogate(c[i]))
                    continue;
                
                uv += c[i];
            }
            noteInput.value = uv;
            noteInputLabelLength.text = noteInput.value.Length.ToString() + " / 500";
        }

        public void CommentInputValueOnChange()
        {

            // Same surrogate stripping as the note input, but with no length check or counter.
            string uv = string.Empty;
            char[] c = commentInput.value.ToCharArray();
            for (int i = 0; i < commentInput.value.Length; i++)
            {
                if (char.IsSurrogate(c[i]))
                    continue;
                
                uv += c[i];
            }
            commentInput.value = uv;
        }
        public void ReplyInputValueOnChange()
        {

            // A reply can be posted with 1 to 160 characters and fewer than 10 newlines, that is
            // at most 10 lines.
            if(replyInput.value.Length > 0 && replyInput.value.Length <= 160 && CountLine(replyInput.value) < 10)
            {
                commentConfirmButton.normalSprite = "bt_confi01";
            }
            else
            {
                commentConfirmButton.normalSprite = "bt_confi02";
            }

            string uv = string.Empty;
            char[] c = replyInput.value.ToCharArray();
            for (int i = 0; i < replyInput.value.Length; i++)
            {
                if (char.IsSurrogate(c[i]))
                continue;
                
                uv += c[i];
            }
            replyInput.value = uv;
        }

        private int CountLine(string s)
        {
            // Counts '\n' characters by comparing lengths: "a\nb\nc" gives 5 - 3 = 2. The number
            // of lines is this plus one.
            return s.Length - s.Replace("\n", string.Empty).Length;
        }

        /// <summary>
        /// Called with the label and id chosen in the access popup; the draft takes the id and the
        /// popup closes.
        /// </summary>
        public void SelectAccessType(string aT, uint id)
        {
            inputAccessTypeLabel.text = aT;
            savedInputNoteData.access_type = id;
            accessTypePopupPanel.SetActive(false);
        }
        
        /*  カテゴリ指定テキスト追加  */
        public void SetInputDefaultText(UIInput input, uint cID)
        {
            // Category ids 1 to 25 each get their own prompt, set both as the label text and as
            // defaultText, the text UIInput shows while empty. Any other id gets a general prompt.
            switch (cID)
            {
                case 1:
                    input.label.text = "今している事や、お気軽な日記を書いてみよう♪";
                    input.defaultText = "今している事や、お気軽な日記を書いてみよう♪";
                    break;
                case 2:
                    input.label.text = "コーデについて書いてみよう♪";
                    input.defaultText = "コーデについて書いてみよう♪";
                    break;
                case 3:
                    input.label.text = "お部屋について書いてみよう♪";
                    input.defaultText = "お部屋について書いてみよう♪";
                    break;
                case 4:
                    input.label.text = "イベントについて書いてみよう♪";
                    input.defaultText = "イベントについて書いてみよう♪";
                    break;
                case 5:
                    input.label.text = "気軽に書いてみよう♪";
                    input.defaultText = "気軽に書いてみよう♪";
                    break;
                case 6:
                    input.label.text = "自己紹介を書いてみよう♪";
                    input.defaultText = "自己紹介を書いてみよう♪";
                    break;
                case 7:
                    input.label.text = "恋愛について書いてみよう♪";
                    input.defaultText = "恋愛について書いてみよう♪";
                    break;
                case 8:
                    input.label.text = "グルメや料理について書いてみよう♪";
                    input.defaultText = "グルメや料理について書いてみよう♪";
                    break;
                case 9:
                    input.label.text = "ファッションや美容について書いてみよう♪";
                    input.defaultText = "ファッションや美容について書いてみよう♪";
                    break;
                case 10:
                    input.label.text = "ペットについて書いてみよう♪";
                    input.defaultText = "ペットについて書いてみよう♪";
                    break;
                case 11:
                    input.label.text = "スポーツや健康について書いてみよう♪";
                    input.defaultText = "スポーツや健康について書いてみよう♪";
                    break;
                case 12:
                    input.label.text = "テレビについて書いてみよう♪";
                    input.defaultText = "テレビについて書いてみよう♪";
                    break;
                case 13:
                    input.label.text = "マンガについて書いてみよう♪";
                    input.defaultText = "マンガについて書いてみよう♪";
                    break;
                case 14:
                    input.label.text = "アートについて書いてみよう♪";
                    input.defaultText = "アートについて書いてみよう♪";
                    break;
                case 15:
                    input.label.text = "映画について書いてみよう♪";
                    input.defaultText = "映画について書いてみよう♪";
                    break;
                case 16:
                    input.label.text = "音楽について書いてみよう♪";
                    input.defaultText = "音楽について書いてみよう♪";
                    break;
                case 17:
                    input.label.text = "小説について書いてみよう♪";
                    input.defaultText = "小説について書いてみよう♪";
                    break;
                case 18:
                    input.label.text = "ゲームについて書いてみよう♪";
                    input.defaultText = "ゲームについて書いてみよう♪";
                    break;
                case 19:
                    input.label.text = "旅行やレジャーについて書いてみよう♪";
                    input.defaultText = "旅行やレジャーについて書いてみよう♪";
                    break;
                case 20:
                    input.label.text = "家族や子育てについて書いてみよう♪";
                    input.defaultText = "家族や子育てについて書いてみよう♪";
                    break;
                case 21:
                    input.label.text = "仕事やアルバイトについて書いてみよう♪";
                    input.defaultText = "仕事やアルバイトについて書いてみよう♪";
                    break;
                case 22:
                    input.label.text = "学校について書いてみよう♪";
                    input.defaultText = "学校について書いてみよう♪";
                    break;
                case 23:
                    input.label.text = "何でも気軽に書いてみよう♪";
                    input.defaultText = "何でも気軽に書いてみよう♪";
                    break;
                case 24:
                    input.label.text = "お題について気軽に書いてみよう♪";
                    input.defaultText = "お題について気軽に書いてみよう♪";
                    break;
                case 25:
                    input.label.text = "友だちを募集してみよう♪";
                    input.defaultText = "友だちを募集してみよう♪";
                    break;
                default:
                    input.label.text = "気軽に書いてみよう♪";
                    input.defaultText = "気軽に書いてみよう♪";
                    break;
            }
        }

        /*戻るボタン（ヘッダの左）が押されて時の処理*/
        public void HeaderBackButtonOnClick()
        {
                //TOP戻るボタンが押されたのなら，一つ前のSceneに戻りたい
            switch (nowStatus)
            {
                /*TOP*/
                case NoteSQStatus.Top:
                    // On Top, back leaves the scene, loading the previous scene after the fade.
                    Common.SingletonMonoBehaviour<Common.LoadingManager>.Instance.FadeIn(() =>
                    {
                        Common.CLifeSceneManager.LoadPrevScene();
                    });
                    break;

                /*カテゴリ*/
                case NoteSQStatus.Category:
                    // Category returns to Top.
                    categoryPanel.SetActive(false);
                    preStatus = nowStatus;
                    nowStatus = NoteSQStatus.Top;
                    break;
             
                /*リスト*/
                case NoteSQStatus.List:
                    // Leaving a list clears both search fields and the offset, then returns to Top
                    // or Category according to preStatus. Any other preStatus leaves nowStatus at
                    // List.
                    listPanel.SetActive(false);
                    SearchInputResetButtonOnClick();
                    requestCount.from = 0;
                    switch (preStatus)
                    {
                        case NoteSQStatus.Top:
                            preStatus = nowStatus;
                            nowStatus = NoteSQStatus.Top;
                            break;
                        case NoteSQStatus.Category:
                            preStatus = nowStatus;
                            nowStatus = NoteSQStatus.Category;
                            break;
                    }
                    break;

                /*詳細*/
                case NoteSQStatus.Detail:
                    // Pools are returned first. A preStatus of Top returns to Top, while List and
                    // Category both return to List.
                    DetailReload();
                    detailPanel.SetActive(false);
                    switch (preStatus)
                    {
                        case NoteSQStatus.Top:
                            nowStatus = NoteSQStatus.Top;
                            break;
                        case NoteSQStatus.List:
                            nowStatus = NoteSQStatus.List;
                            break;
                        case NoteSQStatus.Category:
                            nowStatus = NoteSQStatus.List;
                            break;
                    }
                    break;

                /*共感詳細*/
                case NoteSQStatus.Agree:
                    // The agree screen always returns to Detail.
                    agreePanel.SetActive(false);
                    nowStatus = NoteSQStatus.Detail;
                    break;

                /*入力詳細*/
                case NoteSQStatus.Input:
                    // Input closes, the draft and fields reset, and the three input frames hide.
                    // Note mode returns to Top, while Reply and Update return to Detail.
                    inputPanel.SetActive(false);
                    InputLabelReset();
                    noteInputFrame.gameObject.SetActive(false);
                    repliedComment.gameObject.SetActive(false);
                    replyInputFrame.gameObject.SetActive(false);
                    switch (inputMode)
                    {
                        case InputMode.Note:
                            nowStatus = NoteSQStatus.Top;
                            break;
                        case InputMode.Reply:                            
                            nowStatus = NoteSQStatus.Detail;
                            break;
                        case InputMode.Update:
                            nowStatus = NoteSQStatus.Detail;
                            break;
                    }
                    break;

                /*プレビュー*/
                case NoteSQStatus.Preview:
                    // Preview returns to Input, which was kept open under it.
                    previewPanel.SetActive(false);
                    preStatus = nowStatus;
                    nowStatus = NoteSQStatus.Input;
                    break;
            }        
        }

        /*TOPボタンが押された時の処理*/
        public void TopHeaderBackButtonOnClick()
        {
            // Leaves the scene from the top header whatever the status.
            Common.SingletonMonoBehaviour<Common.LoadingManager>.Instance.FadeIn(()=>{
                Common.CLifeSceneManager.LoadPrevScene();
                });
        }

        /*カテゴリ戻るボタンが押された時の処理*/
        public void CategoryHeaderBackButtonOnClick()
        {
            // Same steps as the Category case of HeaderBackButtonOnClick.
            categoryPanel.SetActive(false);
            preStatus = nowStatus;
            nowStatus = NoteSQStatus.Top;
        }

        /*リスト戻るボタンが押された時の処理*/
        public void ListHeaderBackButtonOnClick()
        {
            // Same steps as the List case of HeaderBackButtonOnClick.
            listPanel.SetActive(false);
            SearchInputResetButtonOnClick();
            requestCount.from = 0;
            switch (preStatus)
            {
                case NoteSQStatus.Top:
                    preStatus = nowStatus;
                    nowStatus = NoteSQStatus.Top;
                    break;
                case NoteSQStatus.Category:
                    preStatus = nowStatus;
                    nowStatus = NoteSQStatus.Category;
                    break;
            }
        }
        /*詳細戻るボタンが押された時の処理*/
        public void DetailHeaderBackButtonOnClick()
        {
            /*今あるコメントデータを戻す処理*/
       
            DetailReload();
            // Same steps as the Detail case of HeaderBackButtonOnClick.
            detailPanel.SetActive(false);
            switch (preStatus)
            {
                case NoteSQStatus.Top:
                    nowStatus = NoteSQStatus.Top;
                    break;
                case NoteSQStatus.List:
                    nowStatus = NoteSQStatus.List;
                    break;
                case NoteSQStatus.Category:
                    nowStatus = NoteSQStatus.List;
                    break;
            }
        }

        /*共感詳細戻るボタンが押された時の処理*/
        public void AgreeHeaderBackButtonOnClick()
        {
            // Same step as the Agree case of HeaderBackButtonOnClick.
            agreePanel.SetActive(false);
            nowStatus = NoteSQStatus.Detail;
        }

        /*入力戻るボタンが押された時の処理*/
        public void InputHeaderBackButtonOnClick()
        {

            // Same steps as the Input case of HeaderBackButtonOnClick.
            inputPanel.SetActive(false);
            InputLabelReset();
            noteInputFrame.gameObject.SetActive(false);
            repliedComment.gameObject.SetActive(false);
            replyInputFrame.gameObject.SetActive(false);
            switch (inputMode)
            {
                case InputMode.Note:
                    nowStatus = NoteSQStatus.Top;
                    break;
                case InputMode.Reply:
                    nowStatus = NoteSQStatus.Detail;
                    break;
                case InputMode.Update:
                    nowStatus = NoteSQStatus.Detail;
                    break;
            }

        }

        /*プレビュー押された時の処理*/
        public void PreviewHeaderBackButtonOnClick()
        {
            // Same steps as the Preview case of HeaderBackButtonOnClick.
            previewPanel.SetActive(false);
            preStatus = nowStatus;
            nowStatus = NoteSQStatus.Input;
        }

        /*×ボタンが押された時の処理*/
        public void HeaderExitButtonOnClick()
        {
            // Leaves for the top scene instead of the previous one.
            Common.SingletonMonoBehaviour<Common.LoadingManager>.Instance.FadeIn(()=>{
                Common.CLifeSceneManager.LoadTopScene();
                });
        }

        /* ポップアップ閉じる */
        public void PopupExitOnClick(GameObject gO)
        {
            gO.SetActive(false);
        }

        /* 検索入力リセット */
        public void SearchInputResetButtonOnClick()
        {
            // Both search fields are emptied and their placeholder text restored.
            topSearchInput.value = string.Empty;
            topSearchInput.label.text = "キーワードで検索";
            listSearchInput.value = string.Empty;
            listSearchInput.label.text = "キーワードで検索";
        }

        public void ViewAllCategoryButtonOnClick()
        {
            // The screen opened from is recorded so the category back button can return to it.
            preStatus = nowStatus;
            nowStatus = NoteSQStatus.Category;
            categoryPanel.SetActive(true);
        }

        /*次ページ押された時の処理*/
        public void RightListPageButtonOnClick()
        {
            // Stops every coroutine of this component, including avatar downloads still writing
            // into headings about to be reused.
            StopAllCoroutines();
            // Moves one page forward; with count 10, from goes from 0 to 10.
            requestCount.from += requestCount.count;
            /*一端非表示に*/
            for (int i = 0; i < noteHeadingList.Count; i++)
            {
                // All headings are hidden before the request, so nothing from the old page stays
                // visible while waiting.
                noteHeadingList[i].gameObject.SetActive(false);
            }
            listScrollView.ResetPosition();   
            // listType picks the request to repeat, with the stored category, sort or keyword.
            switch (listType)
            {
                case ListType.Category:
                    RequestNoteMarketplaceCategory(savedCategoryNumber, requestCount.sortKey, requestCount.sortDirection);


                    break;
                case ListType.Search:
                    RequestNoteMarketplaceSearch(requestCount.search);
                    break;
                case ListType.NewNote:
                    RequestNoteMarketplaceGetNewNoteList(requestCount.sortKey, requestCount.sortDirection);
                    break;
            }
        }

        /* 前ページ押された時の処理*/
        public void LeftListPageButtonOnClick()
        {
            StopAllCoroutines();
            // The left button is hidden while from is 0, so this unsigned subtraction is reached
            // only with from at least one page.
            requestCount.from -= requestCount.count;
            /*一端非表示に*/
            for (int i = 0; i < noteHeadingList.Count; i++)
            {
                noteHeadingList[i].gameObject.SetActive(false);
            }
            listScrollView.ResetPosition();
            switch (listType)
            {
                case ListType.Category:
                    RequestNoteMarketplaceCategory(savedCategoryNumber, requestCount.sortKey, requestCount.sortDirection);
                    break;
                case ListType.Search:
                    RequestNoteMarketplaceSearch(requestCount.search);
                    break;
                case ListType.NewNote:
                    RequestNoteMarketplaceGetNewNoteList(requestCount.sortKey, requestCount.sortDirection);
                    break;
            }
        }

        /*入力フォーム公開範囲ボタン押されたときの処理*/
        public void AccessTypeButtonOnClick()
        {
            // The popup's choice comes back through SelectAccessType.
            accessTypePopupPanel.SetActive(true);
        }

        /*入力フォームコメント OnかOffボタン押された時の処理*/
        public void CommentFlagOnButtonOnClick()
        {
            // Sprites show the on state, and the draft allows comments.
            noteCommentOnButton.normalSprite = "switch_on01";
            noteCommentOffButton.normalSprite = "switch_off02";
            savedInputNoteData.comment_flag = 1;
        }

        public void CommentFlagOffButtonOnClick()
        {
            // Sprites show the off state, and the draft disallows comments.
            noteCommentOnButton.normalSprite = "switch_on02";
            noteCommentOffButton.normalSprite = "switch_off01";
            savedInputNoteData.comment_flag = 0;
        }

        /*入力フォームノート「プレビュー」ボタンが押された時の処理*/
        public void CheckNoteButtonOnClick()
        {
            //入力フォームが確定状態のとき
            if (noteInput.value.Length > 0 && noteInput.value.Length <= 500)
            {
                // With 1 to 500 characters the draft gets note type 1, the current user and the
                // text, and the note preview replaces any comment preview.
                savedInputNoteData.note_type = 1;
                savedInputNoteData.user_data = savedMyUserData;
                savedInputNoteData.note_description = noteInput.value;
                nowStatus = NoteSQStatus.Preview;
                notePreview.WritePreviewData(savedInputNoteData, this);
                commentPreview.gameObject.SetActive(false);
                notePreview.gameObject.SetActive(true);
                previewPanel.SetActive(true);
            }
            // 500文字を超えているとき
            else if (noteInput.value.Length > 500)
            {
                // Text over 500 characters and empty text each get their own popup, and the screen
                // stays on input.
                Common.Popup popup = Common.Popup.Show("500文字以内で入力してください", Common.PopupType.OK, 100, -5f);
                popup.transform.parent = popupPanel.transform;

            }
            //入力フォームが未確定状態のとき
            else
            {
                Common.Popup popup = Common.Popup.Show("文字を入力してください", Common.PopupType.OK, 100, -5f);
                popup.transform.parent = popupPanel.transform;
            }

        }

        /*入力フォームノート「投稿する」ボタンが押された時の処理*/
        public void PostNoteButtonOnClick()
        {
            // Sends the draft as it stands after preview.
            PostNoteAddExecute();
        } 


        /* コメント入力「プレビュー」ボタンが押された時の処理*/
        public void CheckCommentButtonOnClick()
        {
            // More than 9 newlines means more than 10 lines and is refused. Otherwise the reply
            // text and the id of savedComment go into commentPostData, and the comment preview
            // shows them with the cached own avatar.
            if (CountLine(replyInput.value) > 9)
            {
                Common.Popup popup = Common.Popup.Show("コメントは10行以内で投稿してください。", Common.PopupType.OK, 100, -5f);
                popup.transform.parent = popupPanel.transform;
            }
            else
            {
                commentPostData.comment = replyInput.value;
                commentPostData.parent_comment_id = savedComment.commentData.comment_id;
                nowStatus = NoteSQStatus.Preview;
                previewPanel.SetActive(true);
                notePreview.gameObject.SetActive(false);
                commentPreview.gameObject.SetActive(true);
                commentPreview.avatarButton.normalSprite2D = myAvatarSpriteR;
                commentPreview.WritePreviewData(commentPostData, noteDetail);
            }
        }

        /* コメント入力「投稿する・更新する」ボタンが押された時の処理*/
        public void PostCommentButtonOnClick()
        {
            // In Detail, the comment field is sent as a top-level comment with parent 0 after the
            // same 10-line check. In Preview, inputMode chooses a reply from commentPostData or an
            // update of savedComment's comment. Other states send nothing.
            switch (nowStatus)
            {
                case NoteSQStatus.Detail:

                    if (CountLine(commentInput.value) > 9)
                    {
                        Common.Popup popup = Common.Popup.Show("コメントは10行以内で投稿してください。", Common.PopupType.OK, 100, -5f);
                        popup.transform.parent = popupPanel.transform;
                    }
                    else
                    {
                        SendCommentData(noteDetail.noteData.note_type, noteDetail.noteData.note_id, 0, commentInput.value );
                    }
                    break;
                    /*詳細ページから「コメントする」かでプレビュー遷移（パラメータなし）*/
                case NoteSQStatus.Preview:
                    switch (inputMode)
                    {
                        /*返信」*/
                        case InputMode.Reply:
                            SendCommentData(noteDetail.noteData.note_type, noteDetail.noteData.note_id, commentPostData.parent_comment_id, commentPostData.comment);
                            break;
                        /*編集」*/
                        case InputMode.Update:
                            SendCommentUpdate(noteDetail.noteData.note_type, noteDetail.noteData.note_id, savedComment.commentData.comment_id, commentPostData.comment);
                            break;
                    }
                    break;
                    
            }
        }

        /*「通報する」ボタンが押された時の処理*/
        public void NoteReportButtonOnCLick()
        {
            Debug.Log("NoteReportButtonOnClick");
            // Reports the note as a whole with comment id 0, then closes the other-note menu.
            Report.ReportPopup rp = Report.ReportPopup.Show(noteDetail.noteData.user_id, Report.TargetType.Note, noteDetail.noteData.note_type, noteDetail.noteData.note_id, 0, 50, -5f);
            rp.transform.parent = popupPanel.transform;
            rp.transform.localScale = Vector3.one;
            rp.transform.localPosition = Vector3.zero;
            otherNotePopupPanel.SetActive(false);
        }

        /*「通報する」ボタンが押された時の処理*/
        public void CommentReportButtonOnCLick()
        {
            Debug.Log("CommentReportButtonOnClick");
            // Passes savedComment's author and comment id with the note of its noteDetail, then
            // closes the other-comment menu.
            Report.ReportPopup rp = Report.ReportPopup.Show(savedComment.commentData.user_id, Report.TargetType.Note, savedComment.noteDetail.noteData.note_type, savedComment.noteDetail.noteData.note_id, savedComment.commentData.comment_id, 50, -5f);
            rp.transform.parent = popupPanel.transform;
            rp.transform.localScale = Vector3.one;
            rp.transform.localPosition = Vector3.zero;
            otherCommentPopupPanel.SetActive(false);
        }


        /*「返信だよ♪」ボタンが押された時の処理*/
        public void ReplyCommentButtonOnClick()
        {
    
            // Opens input in Reply mode. The delete button hides, and the comment being answered
            // is drawn above the reply frame without its menu and reply buttons, using
            // savedComment's avatar sprite.
            nowStatus = NoteSQStatus.Input;
            inputMode = InputMode.Reply;

            commentDeleteButton.SetActive(false);
            replyInputFrame.gameObject.SetActive(true);
            noteInputFrame.gameObject.SetActive(false);
            repliedComment.gameObject.SetActive(true);
            repliedComment.avatarButton.normalSprite2D = savedComment.avatarButton.normalSprite2D;
            repliedComment.WriteCommentData(savedComment.commentData, noteDetail);
            repliedComment.menuButton.gameObject.SetActive(false);
            repliedComment.replyButton.gameObject.SetActive(false);
            repliedComment.commentFrame.ResetAndUpdateAnchors();
            replyInputFrame.gameObject.SetActive(true);
            // The reply frame is anchored below the comment label with different offsets for own
            // (1) and others' (0) comments. Any other self_flag leaves the anchors as they were.
            switch (repliedComment.commentData.user_data.self_flag) 
            {
                case 0:
                    replyInputFrame.SetAnchor(repliedComment.commentLabel.gameObject, 0f,-38, 0f,-330, 1f,162, 0f,-77);
                    break;
                case 1:
                    replyInputFrame.SetAnchor(repliedComment.commentLabel.gameObject, 0f,-157, 0f,-330, 1f,43, 0f,-77);
                    break;
            }
            replyInputFrame.ResetAndUpdateAnchors();
            // The reply starts with a "to:" line naming the comment's author, followed by a
            // newline.
            replyInput.value = "to:" + savedComment.commentData.user_data.name + "さん\n";
            inputPanel.SetActive(true);
        }

        /*「編集する」が押された時の処理*/
        public void CommentEditButtonOnClick()
        {
            Debug.Log("CommentEditButtonOnClick");
            // Opens input in Update mode for savedComment. The replied comment hides, and the
            // reply frame is anchored to its parent and filled with the comment's text.
            inputPanel.SetActive(true);
            repliedComment.gameObject.SetActive(false);
            replyInputFrame.gameObject.SetActive(true);
            replyInputFrame.SetAnchor(replyInputFrame.parent.gameObject, 0,12, 1,-253, 1,-12, 1,0);
            replyInputFrame.transform.localPosition = Vector3.zero;
            replyInputFrame.ResetAndUpdateAnchors();
            replyInput.value = savedComment.commentData.comment;
            commentDeleteButton.gameObject.SetActive(true);
            // commentPostData becomes a conversion of the comment, so preview and update start
            // from its data.
            commentPostData = Note.ConvertNoteData.ToPost(savedComment.commentData);
            nowStatus = NoteSQStatus.Input;
            inputMode = InputMode.Update;
            myCommentPopupPanel.SetActive(false);
        }

        /* 「削除する」が押された時の処理 */
        public void CommentDeleteButtonOnClick()
        {

            Debug.Log("CommentDeleteButtonOnClick");
            // Asks for confirmation; only OK sends the delete, using the note of savedComment's
            // noteDetail.
            Common.Popup popup = Common.Popup.Show("このコメントを削除します。\n削除すると元に戻せませんが\nよろしいですか？"
                , Common.PopupType.OK_Cancel, 100, -5f);
            popup.transform.parent = popupPanel.transform;
            popup.OnClickOk += () =>
                {
                    SendCommentDelete(savedComment.noteDetail.noteData.note_type, savedComment.noteDetail.noteData.note_id, savedComment.commentData.comment_id);
                };
        }

        /*　ソートメニューボタン押された時 */
        public void SortButtonOnClick()
        {
            sortMenuPopup.SetActive(true);

        }

        //
        // IEnumorator 系
        // 

        private IEnumerator UserAvatarTextureDownLoad(Data.UserData userData)
        {
            // Four downloads run in turn: the right image with 0 into the avatar sprite and with 1
            // into the agree sprite, then the same for the left image. A failed download is only
            // logged, its sprite keeps its previous value, and the chain goes on.
            using(WWW www = new WWW(Common.StaticManager.GetAvatarImageURL(userData.right_image_filename, 0)))
            {
                yield return www;
                if (www.error == null)
                {
                    myAvatarSpriteR = Sprite.Create(www.texture, avatarRectR, Vector2.zero);
                }
                else
                {
                    Debug.Log("画像取得失敗" + www.error);
                }

            }
            using (WWW www = new WWW(Common.StaticManager.GetAvatarImageURL(userData.right_image_filename, 1)))
            {
                yield return www;
                if (www.error == null)
                {
                    myAgreeSpriteR = Sprite.Create(www.texture, agreeRectR, Vector2.zero);
                }
                else
                {
                    Debug.Log("画像取得失敗" + www.error);
                }
            }

            using (WWW www = new WWW(Common.StaticManager.GetAvatarImageURL(userData.left_image_filename, 0)))
            {
                yield return www;
                if (www.error == null)
                {
                    myAvatarSpriteL = Sprite.Create(www.texture, avatarRectL, Vector2.zero);
                }
                else
                {
                    Debug.Log("画像取得失敗" + www.error);
                }
            }
            using (WWW www = new WWW(Common.StaticManager.GetAvatarImageURL(userData.left_image_filename, 1)))
            {
                yield return www;
                if (www.error == null)
                {
                    myAgreeSpriteL = Sprite.Create(www.texture, agreeRectL, Vector2.zero);
                }
                else
                {
                    Debug.Log("画像取得失敗" + www.error);
                }
            }
            Debug.Log("ReqCategory");
            // The next step of the startup chain runs only after all four downloads finish or
            // fail.
            RequestNoteGetCategoryList();
        }

        /* イベントバナー画像 */
        private IEnumerator BannerSpriteDownLoad(string url)
        {
            // Waits for the end of a frame, then downloads. On success the weekly banner button
            // gets a sprite cut from a fixed rect at the origin; on failure the old sprite stays.
            Debug.Log("URL:"+url);
            yield return new WaitForEndOfFrame();
            using (WWW www = new WWW(url))
            {
                yield return www;
                if (www.error == null)
                {
                    weeklyNoteEventBanner.bannerButton.normalSprite2D = Sprite.Create(www.texture, new Rect(0, 0, 300, 236), Vector2.zero);
                }
                else
                {
                    Debug.Log("<color=red>イベントバナー画像取得エラー</color>\n"+www.error);
                }
            }
        }
        private IEnumerator ReceiptMaker2()
        {

            // Waits for the end of the frame, then creates 100 comment objects and 100 agree
            // objects under receiptPanel, named by running counts, and appends their scripts to
            // commentList and agreeList.
            yield return new WaitForEndOfFrame();
            GameObject[] cObj = new GameObject[100];

            for (int i = 0; i < 100; i++)
            {
                cObj[i] = Instantiate(noteSQCommentPrefab, receiptPanel.transform) as GameObject;
                cObj[i].transform.localPosition = Vector3.zero;
                cObj[i].transform.localScale = Vector3.one;
                cObj[i].name = "Comment[" + receiptCount.comment + "]";
                receiptCount.comment++;
            }

            for (int i = 0; i < 100; i++)
            {
                commentList.Add(cObj[i].GetComponent<NoteSQCommentPrefabScript>());
            }

            GameObject[] aObj = new GameObject[100];
            for (int i = 0; i < 100; i++)
            {
                aObj[i] = Instantiate(noteSQAgreePrefab, receiptPanel.transform) as GameObject;
                aObj[i].transform.localPosition = Vector3.zero;
                aObj[i].transform.localScale = Vector3.one;
                aObj[i].name = "Agree[" + receiptCount.agree + "]";
                receiptCount.agree++;
            }

            for (int i = 0; i < 100; i++)
            {
                agreeList.Add(aObj[i].GetComponent<NoteSQAgreePrefabScript>());
            }
            Debug.Log("<color=green>ReceiptMaker2Finished</color>");
        }

        /// <summary>
        /// Walks the first count headings in order, waiting for the end of a frame before each
        /// download of the right image with 1. nList must hold at least count entries whose
        /// noteData is already written.
        /// </summary>
        public IEnumerator AvatarSpriteDownLoad(List<NoteSQHeadingPrefabScript> nList, int count)
        {
            int i;
            for (i = 0; i < count; i++)
            {
                yield return new WaitForEndOfFrame();
                using(WWW www = new WWW(Common.StaticManager.GetAvatarImageURL(nList[i].noteData.user_data.right_image_filename, 1)))
                {
                    yield return www;
                    if (www.error == null)
                    {
                        // On success the avatar button shows the sprite cut by agreeRectR, with a
                        // white pressed color. A failure is logged and leaves that button as it
                        // was.
                        nList[i].AvatarButton.normalSprite2D = Sprite.Create(www.texture, agreeRectR, new Vector2());
                        nList[i].AvatarButton.gameObject.SetActive(true);
                        nList[i].AvatarButton.pressed = Color.white;
                    }
                    else
                    {
                        Debug.Log("アバター画像小取得エラー");
                    }
                }
            }
        }

        /* ノートページヘッダのアバター　隣接コメントアバター画像取得 */
        private IEnumerator NoteAvatarTextureDownLoad(Data.UserData userData, Data.CommentData[] cList, Data.AgreeUserData[] aList)
        {

            // For the note's author, another user's left image is downloaded, while the current
            // user's cached right avatar is reused. Any other self_flag keeps the old sprite, and
            // the button is shown in every case.
            switch (userData.self_flag)
            {
                /*Other get*/
                case 0:
                    using (WWW www = new WWW(Common.StaticManager.GetAvatarImageURL(userData.left_image_filename, 0)))
                    {
                        yield return www;
                        if (www.error == null)
                        {
                            noteDetail.avatarButton.normalSprite2D = Sprite.Create(www.texture, avatarRectL, Vector2.zero);
                        }
                        else
                        {
                            Debug.Log("<color=red>" + www.error + "</color>");
                        }
                    }
                    break;
                /*Self cached*/
                case 1:
                    noteDetail.avatarButton.normalSprite2D = myAvatarSpriteR;
                    break;
            }
            noteDetail.avatarButton.gameObject.SetActive(true);

            for (int i = 0; i < cList.Length; i++)
            {

                // Avatar buttons of the first cList.Length pooled comments are hidden first, then
                // filled and shown one by one as downloads finish, in comment order.
                commentList[i].avatarButton.gameObject.SetActive(false);
            }

            for (int i = 0; i < cList.Length; i++)
            {
                // Others' left images are downloaded and cut by avatarRectL, while the current
                // user's cached right avatar is reused.
                switch (cList[i].user_data.self_flag)
                {
                    /*Other get*/
                    case 0:
                        using (WWW www = new WWW(Common.StaticManager.GetAvatarImageURL(cList[i].user_data.left_image_filename, 0)))
                        {
                            yield return www;
                            if (www.error == null)
                            {
                                commentList[i].avatarButton.normalSprite2D = Sprite.Create(www.texture, avatarRectL, Vector2.zero);
                            }
                            else
                            {
                                Debug.Log("<color=red>" + www.error + "</color>");
                            }
                        }
                        break;
                    /*Self cached*/
                    case 1:
                        commentList[i].avatarButton.normalSprite2D = myAvatarSpriteR;
                        break;
                }
                commentList[i].avatarButton.gameObject.SetActive(true);
                commentList[i].avatarButton.pressed = Color.white;
            }
            // One frame end separates the comment pass from the agree pass.
            yield return new WaitForEndOfFrame();

                /*共感アバター画像小獲得*/
            for (int i = 0; i < aList.Length; i++)
            {
                // Agree entries use the right image with 1 and agreeRectR. An entry with self_flag
                // 1 becomes savedMyAgreeDetail and sets myAgreeDetailFlag, so a later cancel can
                // hide it.
                switch (aList[i].user_data.self_flag)
                {
                    /*Other get*/
                    case 0:
                        using (WWW www = new WWW(Common.StaticManager.GetAvatarImageURL(aList[i].user_data.right_image_filename, 1)))
                        {
                            yield return www;
                            if (www.error == null)
                            {
                                agreeList[i].avatarButton.normalSprite2D = Sprite.Create(www.texture, agreeRectR, Vector2.zero);
                            }
                            else
                            {
                                Debug.Log("<color=red>" + www.error + "</color>");
                            }
                        }
                        break;
                    /*Self cached*/
                    case 1:
                        agreeList[i].avatarButton.normalSprite2D = myAgreeSpriteR;
                        savedMyAgreeDetail = agreeList[i];
                        myAgreeDetailFlag = true;
                        break;
                }
                
                // Each entry is moved into agreeGrid, shown and written with its agree data; the
                // grid is laid out once after the loop.
                agreeList[i].avatarButton.gameObject.SetActive(true);
                agreeList[i].transform.parent = agreeGrid.transform;
                agreeList[i].transform.localScale = Vector3.one;
                agreeList[i].gameObject.SetActive(true);
                agreeList[i].WriteAgreeDetail(aList[i], this);
            }
            agreeGrid.Reposition();
            Debug.Log("AllAgreeSetFinish");
        }

        /*NoteDetail添付画像*/
        public IEnumerator NoteCoordinateTextureDownLoad(NoteSQDetailScript nD)
        {
            // Hides the attached image, downloads the URL in noteDetail's note data, and shows the
            // image cut by coordinateRect on success. On failure it stays hidden.
            nD.coordinateSprite.gameObject.SetActive(false);
            using (WWW www = new WWW(noteDetail.noteData.attached_image_url))
            {
                yield return www;
                if (www.error == null)
                {
                    nD.coordinateSprite.sprite2D = Sprite.Create(www.texture, coordinateRect, Vector2.zero);
                    nD.coordinateSprite.gameObject.SetActive(true);
                }
                else
                {
                    Debug.Log("CoordinateTexError");
                }
            }
        }
    }
}
