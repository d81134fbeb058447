/*
 * Runs the note screen: timeline tabs, a note's detail view, input and preview forms, and the
 * option panels. The current panel is tracked by the noteStatus/preNoteStatus pair and the current
 * form by inputMode. Start fills object pools and then starts a chain of requests: user data, then
 * avatar images, then the category list, then the birthday list or a timeline page. Every server
 * call follows the same pattern: a WWWClient posts an encrypted payload, and an OnDone callback (a
 * Get* or Check* method) updates the UI and often starts the next request. Timeline, comment and
 * agree cells are pooled prefab instances that move between receiptPanel and the visible
 * containers; takeOutCount counts the ones in use and requestCount holds the paging cursor.
 */
using Common;
using Omikuji;
using UnityEngine;
using UnityUtil;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Note {
	/// <summary>
	/// A single component owns every panel of the note scene. Server callbacks, button handlers and
	/// coroutines all share its fields, so the order in which they run decides which pooled objects
	/// and which saved notes they touch.
	/// </summary>
	public class NoteControlScript : ViewBase {

        /// <summary>
        /// Which panel is in front. HeaderBackOnClick, EditButtonOnClick and the comment callbacks
        /// branch on it, so every handler that opens or closes a panel has to update it.
        /// </summary>
        public NoteStatus noteStatus;

        /// <summary>
        /// The status before the last change; most transitions copy noteStatus into it first. The
        /// update callbacks use it to decide between returning to the timeline and reloading the
        /// detail, and the back button in Input restores it.
        /// </summary>
        public NoteStatus preNoteStatus;

        /// <summary>
        /// Which input form is in use. It selects the validation in CheckNoteButtonOnClick, the add
        /// or update request in PostNoteButtonOnClick, and the form whose labels SelectCategory,
        /// SelectAccessType and the comment switch write to.
        /// </summary>
        public InputMode inputMode;

        /// <summary>
        /// Which option sub-panel is open. SendNoteUserOptionUpdateExecute reads it to decide
        /// whether `number` indexes the five notification flags (Notice) or the two permission
        /// flags (Permit).
        /// </summary>
        private OptionStatus optionStatus;

        /// <summary>
        /// Loads the closet avatar that CreateThumbnail later photographs; used only when
        /// StaticManager.closetNoteFlag is 1.
        /// </summary>
        public SmileAvatar.SmileAvatarManager noteSmileAvatarManager;
        /// <summary>
        /// Rendered into a temporary square texture by CreateThumbnail to produce the closet photo.
        /// </summary>
        public Camera cameraThumbnail;

        public UIRoot noteUIRoot;

        public GameObject timelinePanel;

        public GameObject detailPanel;

        public GameObject agreePanel;

        public GameObject previewPanel;

        public GameObject optionPanel;

        public GameObject inputPanel;


        /// <summary>
        /// Parent for error and notice popups, so they show above the note panels.
        /// </summary>
        public GameObject popupPanel;
        public GameObject timelineOptionPopupPanel;

        public GameObject categoryPopupPanel;

        public GameObject accessTypePopupPanel;

        public GameObject otherNotePopupPanel;

        public GameObject myCommentPopupPanel;

        public GameObject otherCommentPopupPanel;

        /// <summary>
        /// Parent for pooled instances that are not in use. TimelineReload and DetailReload move
        /// cells back here instead of destroying them.
        /// </summary>
        public GameObject receiptPanel;
        /// <summary>
        /// Shown just before each request and hidden by its callback or by the avatar download that
        /// follows it.
        /// </summary>
        public GameObject loadingPanel;

        public GameObject optionTopPanel;

        public GameObject optionNoticePanel;

        public GameObject optionPermitPanel;

        public GameObject optionAccessTypePanel;

        /// <summary>
        /// The notice switch pairs are indexed 0–4 (comment, agree, short-note comment, short-note
        /// reply, birthday), in the order GetNoteGetUserOption passes them to ButtonSpriteChange.
        /// </summary>
        public UIButton[] noticeOnButton;

        public UIButton[] noticeOffButton;

        /// <summary>
        /// The permit switch pairs are indexed 0 (allow note post) and 1 (allow comment post).
        /// </summary>
        public UIButton[] permitOnButton;

        public UIButton[] permitOffButton;

        /// <summary>
        /// A local copy of the server's option flags. Each update sends all seven flags with only
        /// the changed one replaced, so this copy must stay in sync with the server.
        /// </summary>
        private Data.NoteOptionData noteOptionData;

        /// <summary>
        /// Remembered until CheckNoteUserOptionUpdateExecute runs, so the switch sprite changes
        /// only after the server accepts the change.
        /// </summary>
        private int savedOptionNumber;

        /// <summary>
        /// Holds the switch type for option updates. SendNoteBatchUpdateExecute reuses it to hold
        /// the access type id for its result popup.
        /// </summary>
        private uint savedOptionType;

        public UILabel topHeaderLabel;

        public UILabel detailHeaderLabel;

        public UILabel inputHeaderLabel;

        public UILabel optionHeaderLabel;

        public UILabel agreeHeaderLabel;

        public UILabel noteInputLabelLength;

        public UILabel noteInputCategoryLabel;

        public UILabel noteInputAccessTypeLabel;

        public UILabel photoInputLabelLength;

        public UILabel photoInputCategoryLabel;

        public UILabel photoInputAccessTypeLabel;

        public UIInput noteInput;

        public UIInput directInput;

        public UIInput notePhotoInput;

        public UIInput commentInput;

        public UIInput replyInput;

        private const int BASE_WIDTH = 640;
        /// <summary>
        /// Used by CreateThumbnail as both sides of its square render texture, so the capture is
        /// 1136×1136.
        /// </summary>
        private const int BASE_HEIGHT = 1136;
        private const int AVATAR_WIDTH = 560;
        private const int AVATAR_HEIGHT = 450;
        private const float AVATAR_Y_POSITION = 30f;

        public UIScrollView timelineScrollView;

        public UIScrollView detailScrollView;

        public UIScrollView agreeScrollView;

        public UIScrollView previewScrollView;

        public UIScrollView optionScrollView;

        public UIScrollView categorySelectScrollView;

        public UIGrid noteNoticeGrid;

        public UIGrid agreeGrid;

        public UIGrid categoryGrid;

        public UIGrid accessTypeGrid;

        /// <summary>
        /// Points at the normal, birthday or direct posting prefab, as GetUserData decides. On tabs
        /// 0 and 5 the first timeline note is anchored below it.
        /// </summary>
        public NotePrefabScript postingNote;

        public NotePrefabScript normalPostingNote;

        public NotePrefabScript birthdayPostingNote;

        public NotePrefabScript directPostingNote;

        /// <summary>
        /// Points at whichever of the three detail prefabs GetNoteDetail picked for the last
        /// note_type. The agree, edit and comment handlers act on this reference.
        /// </summary>
        public NotePrefabScript noteDetail;

        public NotePrefabScript normalNoteDetail;

        public NotePrefabScript directNoteDetail;

        public NotePrefabScript birthdayNoteDetail;

        /// <summary>
        /// Holds the agree and comment columns below the detail note. The agree callbacks update
        /// its label and reposition its grid.
        /// </summary>
        public ColumnGridScript columnGridDetail;

        public NotePrefabScript normalPreview;

        public NotePrefabScript directPreview;

        public CommentPrefabScript commentPreview;

        public GameObject commentInputForm;

        public GameObject disableInputForm;

        public UIWidget limitOverCommentColumn;

        public UILabel timelineNoPostYet;
        public UILabel timelineReloadTips;

        /// <summary>
        /// TimelineSet and HistorySet re-parent this object onto the note `readBy` (or
        /// `noticeReadBy`) entries before the end. ScrollViewControl loads the next page once its
        /// world y rises above requestDistance.
        /// </summary>
        public GameObject requestAnchorObject;

        /// <summary>
        /// When this object's world y drops below reloadDistance after a drag, ScrollViewControl
        /// reloads the timeline from the top.
        /// </summary>
        public GameObject reloadAnchorObject;

        /// <summary>
        /// Slots 0–2 are the tabs for the user's own notes and slots 3–4 the tabs for another
        /// user's notes; TabSpriteControl writes only the slots that belong to the tab it is given.
        /// </summary>
        public UILabel[] timelineTabLabel;

        public UIButton[] timelineTabFrame;

        public AgreePrefabScript[] placedAgree;

        public UIWidget noteInputFrame;

        public UIWidget directInputFrame;

        public UIWidget photoInputFrame;

        public UIWidget commentInputFrame;

        public UIWidget replyInputFrame;

        public CommentPrefabScript repliedComment;

        public UI2DSprite room2DSprite;

        public UIPanel coordinatePanel;

        /// <summary>
        /// Found by name in Start and filled from ToNoteSceneParam when the scene opens from the
        /// omikuji result.
        /// </summary>
        [SerializeField]
        private View_Omikuji_Result omikujiResult;

        //ボタン
        public GameObject headerOptionButton;

        public GameObject normalTab;

        public GameObject userTab;

        public UIButton noteConfirmButton;

        public UIButton directConfirmButton;

        public UIButton photoConfirmButton;

        public UIButton commentConfirmButton;

        public UIButton noteDeleteButton;

        public UIButton directDeleteButton;

        public UIButton commentDeleteButton;

        public UIButton noteCommentOnButton;

        public UIButton noteCommentOffButton;

        public UIButton photoCommentOnButton;

        public UIButton photoCommentOffButton;

        //TimelineOption
        public UIButton timelineOptionButton0;
        public UIButton timelineOptionButton1;
        public UIButton timelineOptionButton2;
        public UIButton timelineOptionButton;


        /// <summary>
        /// Fields of the note being written. InputReset recreates it with comment_flag 1, the input
        /// handlers fill it, and the add, update and delete requests read it.
        /// </summary>
        private NotePostData notePostData;

        /// <summary>
        /// Text and parent id of the comment being written or edited; ReplyCommentButtonOnClick and
        /// CommentEditButtonOnClick fill it.
        /// </summary>
        private CommentPostData commentPostData;

        /// <summary>
        /// The note the user last acted on. The agree, comment, edit and report handlers read and
        /// update it, and on the history tab (6) they use its historyData instead of its noteData.
        /// </summary>
        public NotePrefabScript savedTimelineNote;

        /// <summary>
        /// The comment the user last acted on; the reply, edit, delete and report handlers read it.
        /// </summary>
        public CommentPrefabScript savedComment;

        /// <summary>
        /// Set when the user-data response is for StaticManager.userID; CheckAddAgree copies it
        /// into the new agree entry.
        /// </summary>
        public Data.UserData savedMyUserData;

        /// <summary>
        /// The profile of the user whose notes are shown when otherUserFlag is 1; the direct-note
        /// preview reads its name.
        /// </summary>
        public Data.UserData savedOtherUserData;

        /// <summary>
        /// Recreated before each birthday-list request. On a first load or a reload, GetAllTimeline
        /// puts these friends at the top of the all timeline.
        /// </summary>
        public List<Data.FriendData> savedNewBirthdayFriendList;

        /// <summary>
        /// Filled from the category response; SetCategoryText searches it to turn an id back into a
        /// name.
        /// </summary>
        public List<Data.CategoryData> savedCategoryDataList;

        public AgreePrefabScript savedMyPlacedAgree;

        /// <summary>
        /// The agree cell showing the user's own agree in the detail view. Agree add and cancel
        /// re-show or hide it instead of rebuilding the grid.
        /// </summary>
        public AgreePrefabScript savedMyAgreeDetail;

        /// <summary>
        /// The texture shown in the photo preview. It comes from the room screenshot or from the
        /// 512×400 crop made by CreateThumbnail.
        /// </summary>
        private Texture2D savedCoordinateImage2D;
        /// <summary>
        /// PNG bytes uploaded by PostNoteCoordinateImage after the photo note has been added.
        /// </summary>
        private byte[] savedCoordinateImage;



        /// <summary>
        /// Filled by UserAvatarTextureDownLoad for the logged-in user. The R/L avatar sprites go on
        /// notes and comments, the agree sprites on agree and notice cells.
        /// </summary>
        public Sprite myAvatarSpriteR;

        public Sprite myAvatarSpriteL;

        public Sprite myAgreeSpriteR;

        public Sprite myAgreeSpriteL;

        /// <summary>
        /// The same four sprites for the other user whose notes are shown.
        /// </summary>
        public Sprite userAvatarSpriteR;

        public Sprite userAvatarSpriteL;

        public Sprite userAgreeSpriteR;

        public Sprite userAgreeSpriteL;

        public GameObject normalNotePrefab;

        public GameObject directNotePrefab;

        public GameObject birthdayNotePrefab;

        public GameObject noteNoticePrefab;

        public  GameObject commentPrefab;

        public GameObject agreePrefab;

        public GameObject categoryPrefab;


        //TIMELINE
        public List<NotePrefabScript> timelineList;

        /// <summary>
        /// Pools per prefab kind. Each is filled by ReceiptMaker, and the list index equals the
        /// number in the instance's name.
        /// </summary>
        public List<NotePrefabScript> normalNoteList;

        public List<NotePrefabScript> directNoteList;

        public List<NotePrefabScript> birthdayNoteList;

        public List<NotePrefabScript> noteNoticeList;

        public List<CommentPrefabScript> commentList;

        public List<AgreePrefabScript> agreeList;

        public List<CategoryPrefabScript> categoryList;

        /// <summary>
        /// How many instances of each pooled kind exist so far.
        /// </summary>
        public NoteCountClass receiptCount;

        /// <summary>
        /// How many of each pooled kind are in use; it is also the index of the next free instance
        /// in its pool list.
        /// </summary>
        public NoteCountClass takeOutCount;

        /// <summary>
        /// The paging cursor. `from` is sent with each timeline or history request and grows by
        /// `count` after each page.
        /// </summary>
        public RequestCountClass requestCount;



        /// <summary>
        /// Crop rectangles for Sprite.Create. The avatar rects crop full avatar images (image index
        /// 0), the agree rects crop agree-size images (index 1), and coordinateRect crops a note's
        /// attached photo.
        /// </summary>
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

        /// <summary>
        /// Vertical gap, in pixels, between a timeline note and the one above it. Direct notes use
        /// a fixed 24 instead.
        /// </summary>
        [SerializeField]
        private int between;

        /// <summary>
        /// How many notes before the end of timelineList the request anchor sits. With 30 notes and
        /// readBy 5 it sits on index 25.
        /// </summary>
        [SerializeField]
        private int readBy;

        [SerializeField]
        private int noticeReadBy;

        /// <summary>
        /// World-space y thresholds that ScrollViewControl compares with the request and reload
        /// anchors.
        /// </summary>
        [SerializeField]
        private float requestDistance;

        [SerializeField]
        private float reloadDistance;

        /// <summary>
        /// The current timeline: 0 all, 1 other timeline, 2 own notes, 3 friends, 4 and 5 the user
        /// and other timelines of another user, 6 action history. Every reload switch maps these
        /// values to a request.
        /// </summary>
        public int selectedTimeline;

        /// <summary>
        /// The filter under the first tab (0 all, 1 own, 2 friends), kept so
        /// SelectTabButton0OnClick can return to the filter chosen last.
        /// </summary>
        public int selectedTimelineMode;

        /// <summary>
        /// True until the first timeline or history load finishes. The first path to finish fades
        /// out the loading screen and clears this flag.
        /// </summary>
        private bool firstFlag;

        /// <summary>
        /// Makes sure the category pool and ReceiptMaker2 are created only on the first
        /// ReceiptMaker call.
        /// </summary>
        private bool firstReceiptFlag;

        /// <summary>
        /// True while a timeline page request is in flight; ScrollViewControl starts no other load
        /// while it is set.
        /// </summary>
        private bool timelineRequestFlag;

        /// <summary>
        /// True while an avatar download coroutine fills timeline cells. The next download waits on
        /// it, and pull-to-reload is blocked while it is set.
        /// </summary>
        private bool timelineTexDLFlag;

        /// <summary>
        /// Set once ReceiptMaker2 has finished. The tab handlers call StopAllCoroutines only after
        /// that, so the pool coroutine is never cut off half way.
        /// </summary>
        private bool allReceiptMade;

        /// <summary>
        /// Marks a reload from the top. GetAllTimeline re-inserts birthday notes while it is set,
        /// and TimelineSet/HistorySet reset the scroll position and clear it.
        /// </summary>
        public bool reloadFlag;

        /// <summary>
        /// Set when the last page has been received, so scrolling to the bottom sends no more
        /// requests.
        /// </summary>
        public bool readAllFlag;

        /// <summary>
        /// True when the user's own agree cell exists in the detail grid, so agree add and cancel
        /// toggle it instead of writing a new cell.
        /// </summary>
        public bool myAgreeDetailFlag;

        /// <summary>
        /// Prepares the pools and the input labels, then picks the entry mode. Each of closet
        /// photo, room screenshot and omikuji opens the photo input form, and a later check
        /// overrides an earlier one. Finally it requests user data for the own or the other user's
        /// screen, which starts the chain of loads.
        /// </summary>
        private void Start () {

            firstFlag = true;
            firstReceiptFlag = true;

            // Runs first because ReceiptMaker adds to the lists it creates.
            ListNew();
            // Starts with 10 spare instances of each note kind, plus 30 category items and the
            // comment/agree coroutine on this first call.
            ReceiptMaker(10);
            ScrollViewSet();
            // Reads closetNoteFlag, roomNoteScreenShot and ToNoteSceneParam to pick the default
            // category, so those must already be set when the scene starts.
            InputLabelReset();

            //closetNote
            if (StaticManager.closetNoteFlag == 1) {
                inputPanel.SetActive(true);
                photoInputFrame.gameObject.SetActive(true);
                coordinatePanel.gameObject.SetActive(true);
                noteStatus = NoteStatus.Input;
                inputMode = InputMode.PhotoInput;
            }

            if (StaticManager.roomNoteScreenShot != null) {
                inputPanel.SetActive(true);
                photoInputFrame.gameObject.SetActive(true);
                room2DSprite.gameObject.SetActive(true);
                // Takes a fixed 512×400 region at the texture origin. Sprite.Create rejects a rect
                // larger than the texture, so the screenshot must be at least that size.
                room2DSprite.sprite2D = Sprite.Create(StaticManager.roomNoteScreenShot, new Rect(0, 0, 512, 400), Vector2.zero);
                // Kept for the photo preview that CheckNoteButtonOnClick builds.
                savedCoordinateImage2D = StaticManager.roomNoteScreenShot;

                noteStatus = NoteStatus.Input;
                inputMode = InputMode.PhotoInput;
            }
            if (ToNoteSceneParam.data != null) {
                Debug.Log("FromOmikuji");

                omikujiResult = this.GetScript<View_Omikuji_Result>("Input_Omikuji_Result");
                inputPanel.SetActive(true);
                photoInputFrame.gameObject.SetActive(true);
                // The cast expects ToNoteSceneParam.data to be a NoteParamOmikuji; any other type
                // would throw here.
                omikujiResult.Init(((NoteParamOmikuji)ToNoteSceneParam.data).Data);
                omikujiResult.gameObject.SetActive(true);
                noteStatus = NoteStatus.Input;
                inputMode = InputMode.OmikujiInput;
            }

            // Flag 0 shows the user's own notes and flag 1 another user's notes; any other value
            // requests nothing.
            switch (LoadOtherUserID.otherUserFlag) {
                case 0:
                    // GetUserData → UserAvatarTextureDownLoad → RequestNoteGetCategoryList → the
                    // birthday list or a timeline is the sequence that fills the screen.
                    RequestUserData(StaticManager.userID);
                    normalTab.SetActive(true);
                    userTab.SetActive(false);
                    headerOptionButton.SetActive(true);
                    switch (LoadOtherUserID.otherUserTab) {
                        case 0:
                            TabSpriteControl(0);
                            selectedTimeline = 0;
                            break;
                        case 1:
                            TabSpriteControl(1);
                            timelineOptionButton.gameObject.SetActive(false);
                            selectedTimeline = 1;
                            break;
                    }
                    break;

                case 1:
                    // Sets the header label's local position to (0, −1, 0).
                    topHeaderLabel.transform.localPosition = Vector3.down;
                    timelineOptionButton.gameObject.SetActive(false);

                    // The other user is requested first. Their download coroutine then requests
                    // the own user's data, so both profiles end up loaded.
                    RequestUserData(LoadOtherUserID.otherUserID);
                    normalTab.SetActive(false);
                    userTab.SetActive(true);
                    headerOptionButton.SetActive(false);
                    switch (LoadOtherUserID.otherUserTab) {
                        case 0:
                            TabSpriteControl(4);
                            selectedTimeline = 4;
                            break;
                        case 1:
                            TabSpriteControl(5);
                            selectedTimeline = 5;
                            break;
                    }
                    break;
            }
		}

        //TIMELINE
        private void ListNew() {

            // Creates the pool lists and counters and a fresh post-data object. comment_flag
            // starts at 1, the value CommentFlagOnButtonOnClick sets.
            normalNoteList = new List<NotePrefabScript>();
            directNoteList = new List<NotePrefabScript>();
            birthdayNoteList = new List<NotePrefabScript>();
            commentList = new List<CommentPrefabScript>();
            agreeList = new List<AgreePrefabScript>();
            categoryList = new List<CategoryPrefabScript>();

            savedCategoryDataList = new List<Data.CategoryData>();

            receiptCount = new NoteCountClass();
            takeOutCount = new NoteCountClass();
            requestCount = new RequestCountClass();

            notePostData = new NotePostData();
            notePostData.comment_flag = 1;

            commentPostData = new CommentPostData();
        }

        /// <summary>
        /// Grows each note pool by `count` when fewer than `count` free instances remain. Example:
        /// with 10 normal notes created and 3 in use, 10 &lt; 3 + 10, so instances
        /// NormalNote[10]–[19] are created and receiptCount.normalNote becomes 20. A pool with
        /// enough spare instances is left alone.
        /// </summary>
        private void ReceiptMaker(int count) {
            //Notes
            if (receiptCount.normalNote < takeOutCount.normalNote + count) {
                var normalNoteObject = new GameObject[count];
                for (int i = 0; i < count; i++) {
                    // New instances are parked under receiptPanel until TimelineSet or
                    // GetAllTimeline moves them into the scroll view.
                    normalNoteObject[i] = Instantiate(normalNotePrefab, receiptPanel.transform) as GameObject;
                    normalNoteObject[i].transform.localPosition = Vector3.zero;
                    normalNoteObject[i].transform.localScale = Vector3.one;
                    normalNoteObject[i].name = "NormalNote" + "[" + receiptCount.normalNote + "]";
                    receiptCount.normalNote++;
                }
                // Added to the list only after the creation loop, in creation order, so list index
                // and name number stay equal.
                for (int i = 0; i < count; i++) {
                    normalNoteList.Add(normalNoteObject[i].GetComponent<NotePrefabScript>());
                }
            }
            if (receiptCount.birthdayNote < takeOutCount.birthdayNote + count) {
                var birthdayNoteObject = new GameObject[count];
                for (int i = 0; i < count; i++) {
                    birthdayNoteObject[i] = Instantiate(birthdayNotePrefab, receiptPanel.transform) as GameObject;
                    birthdayNoteObject[i].transform.localPosition = Vector3.zero;
                    birthdayNoteObject[i].transform.localScale = Vector3.one;
                    birthdayNoteObject[i].name = "BirthdayNote" + "[" + receiptCount.birthdayNote + "]";
                    receiptCount.birthdayNote++;
                }
                for (int i = 0; i < count; i++) {
                    birthdayNoteList.Add(birthdayNoteObject[i].GetComponent<NotePrefabScript>());
                }
            }
            if (receiptCount.directNote < takeOutCount.directNote + count) {
                var directNoteObject = new GameObject[count];
                for (int i = 0; i < count; i++) {
                    directNoteObject[i] = Instantiate(directNotePrefab, receiptPanel.transform) as GameObject;
                    directNoteObject[i].transform.localPosition = Vector3.zero;
                    directNoteObject[i].transform.localScale = Vector3.one;
                    directNoteObject[i].name = "DirectNote" + "[" + receiptCount.directNote + "]";
                    receiptCount.directNote++;
                }
                for (int i = 0; i < count; i++) {
                    directNoteList.Add(directNoteObject[i].GetComponent<NotePrefabScript>());
                }
            }
            if (receiptCount.noteNotice < takeOutCount.noteNotice + count) {
                var noteNoticeObject = new GameObject[count];
                for (int i = 0; i < count; i++) {
                    noteNoticeObject[i] = Instantiate(noteNoticePrefab, receiptPanel.transform) as GameObject;
                    noteNoticeObject[i].transform.localPosition = Vector3.zero;
                    noteNoticeObject[i].transform.localScale = Vector3.one;
                    noteNoticeObject[i].name = "NoteNotice" + "[" + receiptCount.noteNotice + "]";
                    receiptCount.noteNotice++;
                }
                for (int i = 0; i < count; i++) {
                    noteNoticeList.Add(noteNoticeObject[i].GetComponent<NotePrefabScript>());
                }
            }

            //Category
            if (firstReceiptFlag) {
                var categoryObject = new GameObject[30];
                for (int i = 0; i < 30; i++) {
                    categoryObject[i] = Instantiate(categoryPrefab, categoryGrid.transform) as GameObject;
                    categoryObject[i].transform.localPosition = Vector3.zero;
                    categoryObject[i].transform.localScale = Vector3.one;
                    categoryObject[i].name = "Category" + "[" + receiptCount.category + "]";
                    receiptCount.category++;
                }
                for (int i = 0; i < 30; i++) {
                    categoryList.Add(categoryObject[i].GetComponent<CategoryPrefabScript>());
                }
                // The 100 comment and 100 agree cells are built in a coroutine, after the end of
                // the current frame.
                StartCoroutine(ReceiptMaker2());
                firstReceiptFlag = false;
            }
        }

        /// <summary>
        /// Hooks the timeline's drag events. The reload tip appears during a drag only when notes
        /// are shown, and ScrollViewControl runs when the drag is released.
        /// </summary>
        private void ScrollViewSet() {
            timelineScrollView.onDragStarted += () => {
                if (timelineList.Count > 0) {
                    timelineReloadTips.gameObject.SetActive(true);
                }
            };
            timelineScrollView.onDragFinished += () => {
                timelineReloadTips.gameObject.SetActive(false);
                ScrollViewControl();
            };
        }

        /// <summary>
        /// Used only in closet mode. The completion callback is assigned before InitSmileAvatar
        /// starts, so it is in place when the avatar finishes loading; the callback fades out and
        /// starts CreateThumbnail.
        /// </summary>
        private void AvatarLoad() {
            if (StaticManager.closetNoteFlag == 1) {
                noteSmileAvatarManager.AvatarLoadComp = () => {
                    LoadingManager.Instance.FadeOut(() => {
                        StartCoroutine(CreateThumbnail());
                    });
                };
                noteSmileAvatarManager.InitSmileAvatar((int)StaticManager.userID, StaticManager.closetNoteAvatarId);
            }
        }
       
        //データ取得/////////////////////////////////////////////////////////
        private void RequestUserData(uint userId) {
            var request = new Data.UserGetSend();
            request.user_id = userId;
            var client = new WWWClient(this, StaticManager.URL_USER_GET, false);
            client.AddData("crypt", WWWEncryption.EncryptWWW(request));
            client.OnDone = GetUserData;
            client.OnFail = (www) => {
                // 通信終了(リクエスト失敗)
                loadingPanel.SetActive(false);
                Popup popup = Popup.Show(www.error, PopupType.OK, 100, -5f);
                popup.transform.parent = popupPanel.transform;
            };
            client.OnDisposed = () => {
                // 通信終了(リソース解放時)
            };
            loadingPanel.SetActive(true);
            client.Request();
        }
        /// <summary>
        /// A result of 0 is success. The avatar download starts for whichever user came back and
        /// continues the load chain. For the own user it also picks postingNote; for another user
        /// it sets the header name. On the success path the loading panel stays up for the
        /// follow-up requests.
        /// </summary>
        private void GetUserData(WWW www) {
            var result = WWWEncryption.DecryptWWW<Data.UserGetReceive>(www.text, true);
            if (result.result == 0) {
                StartCoroutine(UserAvatarTextureDownLoad(result.user_data));
                if (result.user_id == StaticManager.userID) {
                    savedMyUserData = result.user_data;
                    // On the own screen the birthday posting prefab is used when birthday_flag is
                    // nonzero, and it is visible only on tab 0.
                    if (LoadOtherUserID.otherUserFlag == 0) {
                        if (result.user_data.birthday_flag == 0) {
                            postingNote = normalPostingNote;
                        } else {
                            postingNote = birthdayPostingNote;
                        }
                        switch (LoadOtherUserID.otherUserTab) {
                            case 0:
                                postingNote.gameObject.SetActive(true);
                                break;
                            case 1:
                                postingNote.gameObject.SetActive(false);
                                break;
                        }
                    } else {
                        postingNote = directPostingNote;
                        switch (LoadOtherUserID.otherUserTab) {
                            case 0:
                                postingNote.gameObject.SetActive(false);
                                break;
                            case 1:
                                postingNote.gameObject.SetActive(true);
                                postingNote.avatarButton.pressed = Color.white;
                                break;
                        }
                    }
                } else {
                    savedOtherUserData = result.user_data;
                    topHeaderLabel.text = result.user_data.name + "さんのノート";
                }
            } else {
                Popup popup = Popup.Show(result.message, PopupType.OK, 100, -5f);
                popup.transform.parent = popupPanel.transform;
                loadingPanel.SetActive(false);
            }
        }

        /// <summary>
        /// The friend list is recreated before the request, so the AddRange in the callback starts
        /// from an empty list.
        /// </summary>
        private void RequestNewBirthdayFriendList() {
            savedNewBirthdayFriendList = new List<Data.FriendData>();
            var request = new Data.NoteGetNewBirthdayFriendListSend();
            var client = new WWWClient(this, StaticManager.URL_NOTE_GET_NEW_BIRTHDAY_FRIEND_LIST, false);
            client.AddData("crypt", WWWEncryption.EncryptWWW(request));
            client.OnDone = GetNewBirthdayFriendList;
            client.OnFail = (www) => {
                loadingPanel.SetActive(false);
                Popup popup = Popup.Show(www.error, PopupType.OK, 100, -5f);
                popup.transform.parent = popupPanel.transform;
            };
            client.OnDisposed = () => {
            };
            loadingPanel.SetActive(true);
            client.Request();
        }

        /// <summary>
        /// Stores the friends with new birthdays. On the first load it also picks the next step
        /// from the entry mode: room screenshot → encode the PNG and fade out without a timeline;
        /// plain entry → the all or other timeline for the starting tab; closet → load the avatar
        /// for the thumbnail.
        /// </summary>
        private void GetNewBirthdayFriendList(WWW www) {
            var result = WWWEncryption.DecryptWWW<Data.NoteGetNewBirthdayFriendListReceive>(www.text, true);
            if (result.result == 0) {
                Debug.Log("<color=green>NewBirthdayCount:" + result.new_birthday_friend_list.Length + "</color>");

                savedNewBirthdayFriendList.AddRange(result.new_birthday_friend_list);
                if (firstFlag) {
                    switch (StaticManager.closetNoteFlag) {
                        case 0:
                            if (StaticManager.roomNoteScreenShot != null) {
                                // The room photo is encoded here so PostNoteCoordinateImage can
                                // upload it later; no timeline is requested because the screen
                                // opens in the input form.
                                savedCoordinateImage = StaticManager.roomNoteScreenShot.EncodeToPNG();
                                LoadingManager.Instance.FadeOut();
                            } else {
                                switch (LoadOtherUserID.otherUserTab) {
                                    case 0:
                                        Debug.Log("ReqAllTimeline");
                                        RequestAllTimeline();
                                        break;
                                    case 1:
                                        Debug.Log("ReqOtherTimeline");
                                        RequestOtherTimeline();
                                        break;
                                }
                            }
                            break;
                        case 1:
                            Debug.Log("ReqAvatarLoad");
                            AvatarLoad();
                            break;
                    }
                } else {
                    loadingPanel.SetActive(false);
                }
            } else {
               Debug.Log("Error:" + result.message);
               loadingPanel.SetActive(false);
               Popup popup = Popup.Show(result.message, PopupType.OK, 100, -5f);
               popup.transform.parent = popupPanel.transform;
               // On failure during the first load the fade is still removed, so the popup can be
               // seen.
               if (firstFlag) {
                   LoadingManager.Instance.FadeOut();
                   firstFlag = false;
               }
            }
        }

        private void RequestNoteGetCategoryList() {
            var request = new Data.NoteGetCategoryListSend();
            var client = new WWWClient(this, StaticManager.URL_NOTE_GET_CATEGORY_LIST, false);
            client.AddData("crypt", WWWEncryption.EncryptWWW(request));
            client.OnDone = GetNoteGetCategoryList;
            client.OnFail = (www) => {
                loadingPanel.SetActive(false);
                Popup popup = Popup.Show(www.error, PopupType.OK, 100, -5f);
                popup.transform.parent = popupPanel.transform;
            };
            client.OnDisposed = () => {
            };
            loadingPanel.SetActive(true);
            client.Request();
        }

        /// <summary>
        /// Fills the first N category items from the response and returns the others, up to the 30
        /// pooled, hidden to receiptPanel. The categories are kept for SetCategoryText. It then
        /// continues the chain: the birthday list on the own screen, or the other user's user
        /// timeline (tab 0) or other timeline (tab 1).
        /// </summary>
        private void GetNoteGetCategoryList(WWW www) {
            var result = WWWEncryption.DecryptWWW<Data.NoteGetCategoryListReceive>(www.text, true);
            if (result.result == StaticManager.WWW_STATUS_SUCCESS) {
                savedCategoryDataList.AddRange(result.category_list);
                for (int i = 0; i < result.category_list.Length; i++) {
                    categoryList[i].WriteCategoryData(result.category_list[i],this);
                    categoryList[i].transform.parent = categoryGrid.transform;
                    categoryList[i].transform.localScale = Vector3.one;
                    // takeOutCount.category ends up equal to the number of categories shown.
                    takeOutCount.category++;
                }
                for (int i = result.category_list.Length; i < 30; i++) {
                    categoryList[i].transform.parent = receiptPanel.transform;
                    categoryList[i].transform.localScale = Vector3.one;
                    categoryList[i].gameObject.SetActive(false);
                }
                categoryGrid.Reposition();
                switch (LoadOtherUserID.otherUserFlag) {
                    case 0:
                        RequestNewBirthdayFriendList();
                        break;
                    case 1:
                        switch (LoadOtherUserID.otherUserTab) {
                            case 0:
                                RequestUserTimeline();
                                break;
                            case 1:
                                RequestOtherTimeline();
                                break;
                        }
                        break;
                }
            } else {
                Popup popup = Popup.Show(result.message, PopupType.OK, 100, -5f);
                popup.transform.parent = popupPanel.transform;
            }
            loadingPanel.SetActive(false);
        }

        /// <summary>
        /// Marks a page request as in flight and asks for `count` entries starting at
        /// requestCount.from.
        /// </summary>
        private void RequestAllTimeline() {
            timelineRequestFlag = true;
            Debug.Log("<color=blue>RequestAllTimeline</color>");
            Data.NoteGetAllTimelineSend request = new Data.NoteGetAllTimelineSend();

            request.from = requestCount.from;
            request.count = requestCount.count;
            Debug.Log("CountFrom:" + request.from);
            var client = new WWWClient(this, StaticManager.URL_NOTE_GET_ALL_TIMELINE, false);
            client.AddData("crypt", WWWEncryption.EncryptWWW(request));
            client.OnDone = GetAllTimeline;
            client.OnFail = (www) => {
                // 通信終了(リクエスト失敗)
                loadingPanel.SetActive(false);
                Popup popup = Popup.Show(www.error, PopupType.OK, 100, -5f);
                popup.transform.parent = popupPanel.transform;
            };
            client.OnDisposed = () => {
                // 通信終了(リソース解放時)
            };
            loadingPanel.SetActive(true);
            client.Request();
        }
        /// <summary>
        /// Handles one page of the all timeline. The pools are topped up first, so TimelineSet
        /// always finds 10 free notes of each kind.
        /// </summary>
        private void GetAllTimeline(WWW www){
            ReceiptMaker(10);
            var result = WWWEncryption.DecryptWWW<Data.NoteGetAllTimelineReceive>(www.text, true);
            bool birthdayExistFlag = false;

            int newBirthdayFrom = 0;
            List<Data.UserData> timelineUserList = new List<Data.UserData>();


            if (result.result == 0) {
                // On a first load or a reload, every new-birthday friend without a note on this
                // page gets a pooled birthday note at the top. The index newBirthdayFrom serves as
                // both the pool index and the timelineList index; both start at 0 because this
                // runs before any other note is placed.
                if (firstFlag || reloadFlag) {
                    for (int i = 0; i < savedNewBirthdayFriendList.Count; i++) {
                        birthdayExistFlag = false;
                        for (int j = 0; j < result.timeline_list.Length; j++) {
                            if (result.timeline_list[j].note_id == savedNewBirthdayFriendList[i].note_id) {
                                birthdayExistFlag = true;
                                break;
                            }
                        }
                        if (birthdayExistFlag) {
                            continue;
                        }
                        birthdayNoteList[newBirthdayFrom].transform.parent = timelineScrollView.transform;
                        birthdayNoteList[newBirthdayFrom].transform.localScale = Vector3.one;
                        birthdayNoteList[newBirthdayFrom].gameObject.SetActive(true);
                        birthdayNoteList[newBirthdayFrom].WriteBirthdayData(savedNewBirthdayFriendList[i], this);

                        timelineList.Add(birthdayNoteList[newBirthdayFrom]);
                        timelineUserList.Add(timelineList[newBirthdayFrom].noteData.user_data);

                        if (newBirthdayFrom == 0) {
                            // The first note hangs below postingNote only on the tabs where
                            // postingNote is visible (0 and 5). Otherwise it has no top anchor and
                            // sits at the origin.
                            if(selectedTimeline == 0 || selectedTimeline == 5) {
                                timelineList[newBirthdayFrom].noteFrame.topAnchor.Set(postingNote.transform, 0f, -between);
                            } else {
                                timelineList[newBirthdayFrom].noteFrame.topAnchor.target = null;
                                timelineList[newBirthdayFrom].transform.localPosition = Vector3.zero;
                            }
                        } else {
                            // Each later note is anchored `between` pixels below the note before
                            // it, so the list grows as a chain of anchors.
                            timelineList[newBirthdayFrom].noteFrame.topAnchor.Set(timelineList[newBirthdayFrom - 1].transform, 0f, -between);
                        }
                        timelineList[newBirthdayFrom].noteFrame.ResetAndUpdateAnchors();
                        takeOutCount.birthdayNote++;
                        newBirthdayFrom++;
                    }
                    // When the page also has real notes, the birthday avatar download passes true
                    // so it does not hide the loading panel; the notes placed afterwards keep it
                    // up.
                    if (newBirthdayFrom > 0) {
                        if (result.timeline_list.Length > 0) {
                            StartCoroutine(TimelineAvatarTextureDownLoad(timelineUserList,0, true));
                        } else {
                            StartCoroutine(TimelineAvatarTextureDownLoad(timelineUserList, 0, false));
                        }
                    }
                }
                // An empty page can also come back after the server-side filtering. The cursor
                // moves past it, and while the server still reports more entries the next page is
                // requested at once. Example: count 20, timeline_count 45, empty page at from 0 →
                // from becomes 20 < 45 → request again.
                if (result.timeline_list.Length == 0) {
                    requestCount.from += requestCount.count;
                    if (firstFlag) {
                        Debug.Log("closet0");
                        timelineScrollView.ResetPosition();
                        LoadingManager.Instance.FadeOut();
                        firstFlag = false;
                    }
                    timelineTexDLFlag = false;
                    timelineRequestFlag = false;
                    if (requestCount.from < result.timeline_count) {
                        readAllFlag = false;
                        RequestAllTimeline();
                    } else {
                        // When only birthday notes are shown, the "no posts yet" label stays
                        // hidden.
                        if (newBirthdayFrom > 0) {
                            timelineNoPostYet.gameObject.SetActive(false);
                        } else if(timelineList.Count == 0) {
                            timelineNoPostYet.text = "まだ投稿はありません。";
                            timelineNoPostYet.gameObject.SetActive(true);
                        }
                        readAllFlag = true;
                        loadingPanel.SetActive(false);
                        
                       
                        Debug.Log("！？！？");
                    }
                } else {
                    // newBirthdayFrom is passed so TimelineSet counts the birthday notes already
                    // at the front against the server total.
                    TimelineSet(result.timeline_list, result.timeline_count, newBirthdayFrom);
                }
            } else {
                // On an error all three loading flags are cleared, so scrolling can retry.
                Debug.Log("Error:" + result.message);
                timelineRequestFlag = false;
                readAllFlag = false;
                reloadFlag = false;
                loadingPanel.SetActive(false);
            }
        }
        /// <summary>
        /// Requests the other-timeline page, for LoadOtherUserID.otherUserID, at the current
        /// cursor.
        /// </summary>
        private void RequestOtherTimeline() {
            timelineRequestFlag = true;
            Debug.Log("<color=blue>RequestOtherTimeline</color>");
            Data.NoteGetOtherTimelineSend request = new Data.NoteGetOtherTimelineSend();

            request.user_id = LoadOtherUserID.otherUserID;

            request.from = requestCount.from;
            request.count = requestCount.count;
            var client = new WWWClient(this, StaticManager.URL_NOTE_GET_OTHER_TIMELINE, false);
            client.AddData("crypt", WWWEncryption.EncryptWWW(request));
            client.OnDone = GetOtherTimeline;
            client.OnFail = (www) => {
                // 通信終了(リクエスト失敗)
                loadingPanel.SetActive(false);
                Popup popup = Popup.Show(www.error, PopupType.OK, 100, -5f);
                popup.transform.parent = popupPanel.transform;
            };
            client.OnDisposed = () => {
                // 通信終了(リソース解放時)
            };
            loadingPanel.SetActive(true);
            client.Request();
        }
        /// <summary>
        /// Same page handling as GetAllTimeline without the birthday step: empty pages move the
        /// cursor on and request the next page while more remain, and other pages go to TimelineSet
        /// with no birthday offset.
        /// </summary>
        private void GetOtherTimeline(WWW www) {
            ReceiptMaker(10);
            Data.NoteGetOtherTimelineReceive result = WWWEncryption.DecryptWWW<Data.NoteGetOtherTimelineReceive>(www.text, true);
            if (result.result == 0) {
                if (result.timeline_list.Length == 0) {
                    requestCount.from += requestCount.count;
                    if (firstFlag) {
                        Debug.Log("closet0");
                        timelineScrollView.ResetPosition();
                        LoadingManager.Instance.FadeOut();
                        firstFlag = false;
                    }
                    timelineTexDLFlag = false;
                    timelineRequestFlag = false;
                    if (requestCount.from < result.timeline_count) {
                        readAllFlag = false;
                        RequestOtherTimeline();
                        Debug.Log("<color=red>tlReadProsessEND</color>");
                    } else {
                        if (timelineList.Count == 0) {
                            timelineNoPostYet.text = "まだ投稿はありません。";
                            timelineNoPostYet.gameObject.SetActive(true);
                        } else {
                            timelineNoPostYet.gameObject.SetActive(false);
                        }
                        readAllFlag = true;
                        Debug.Log("<color=red>tlReadRequestEND</color>");
                        loadingPanel.SetActive(false);
                    }
                } else {
                    TimelineSet(result.timeline_list, result.timeline_count, 0);
                }
            } else {
                Debug.Log("Error:" + result.message);
                timelineRequestFlag = false;
                readAllFlag = false;
                reloadFlag = false;
                loadingPanel.SetActive(false);
            }
        }

        /// <summary>
        /// Requests the user timeline. The user is the logged-in one on the own screen, and the
        /// other user when otherUserFlag is nonzero.
        /// </summary>
        private void RequestUserTimeline() {
            timelineRequestFlag = true;
            Debug.Log("<color=blue>RequestUserTimeline</color>");

            Data.NoteGetUserTimelineSend request = new Data.NoteGetUserTimelineSend();

            if (LoadOtherUserID.otherUserFlag == 0) {
                request.user_id = StaticManager.userID;
            } else {
                request.user_id = LoadOtherUserID.otherUserID;
            }

            request.from = requestCount.from;
            request.count = requestCount.count;
            var client = new WWWClient(this, StaticManager.URL_NOTE_GET_USER_TIMELINE, false);
            client.AddData("crypt", WWWEncryption.EncryptWWW(request));
            client.OnDone = GetUserTimeline;
            client.OnFail = (www) => {
                // 通信終了(リクエスト失敗)
                loadingPanel.SetActive(false);
                Popup popup = Popup.Show(www.error, PopupType.OK, 100, -5f);
                popup.transform.parent = popupPanel.transform;
            };
            client.OnDisposed = () => {
                // 通信終了(リソース解放時)
            };
            loadingPanel.SetActive(true);
            client.Request();
        }
        /// <summary>
        /// Same page handling as GetOtherTimeline, for the user timeline.
        /// </summary>
        private void GetUserTimeline(WWW www) {
            ReceiptMaker(10);
            Data.NoteGetUserTimelineReceive result = WWWEncryption.DecryptWWW<Data.NoteGetUserTimelineReceive>(www.text, true);
            if (result.result == 0) {
                if (result.timeline_list.Length == 0) {
                    requestCount.from += requestCount.count;
                    if (firstFlag) {
                        Debug.Log("closet0");
                        timelineScrollView.ResetPosition();
                        LoadingManager.Instance.FadeOut();
                        firstFlag = false;
                    }
                    timelineTexDLFlag = false;
                    timelineRequestFlag = false;
                    if (requestCount.from < result.timeline_count) {
                        readAllFlag = false;
                        RequestUserTimeline();
                        Debug.Log("<color=red>tlReadProsessEND</color>");
                    } else {
                        if (timelineList.Count == 0) {
                            timelineNoPostYet.text = "まだ投稿はありません。";
                            timelineNoPostYet.gameObject.SetActive(true);
                        } else {
                            timelineNoPostYet.gameObject.SetActive(false);
                        }
                        readAllFlag = true;
                        Debug.Log("<color=red>tlReadRequestEND</color>");
                        loadingPanel.SetActive(false);
                    }
                } else {
                    TimelineSet(result.timeline_list, result.timeline_count, 0);
                }
            } else {
                Debug.Log("Error:" + result.message);
                timelineRequestFlag = false;
                readAllFlag = false;
                reloadFlag = false;
                loadingPanel.SetActive(false);
            }
        }

        /// <summary>
        /// Requests the friends' timeline page at the current cursor.
        /// </summary>
        private void RequestFriendTimeline() {
            timelineRequestFlag = true;
            Debug.Log("<color=blue>RequestFriendTimeline</color>");

            Data.NoteGetFriendsTimelineSend request = new Data.NoteGetFriendsTimelineSend();

            request.from = requestCount.from;
            request.count = requestCount.count;

            var client = new WWWClient(this, StaticManager.URL_NOTE_GET_FRIENDS_TIMELINE, false);
            client.AddData("crypt", WWWEncryption.EncryptWWW(request));
            client.OnDone = GetFriendTimeline;
            client.OnFail = (www) => {
                // 通信終了(リクエスト失敗)
                loadingPanel.SetActive(false);
                Popup popup = Popup.Show(www.error, PopupType.OK, 100, -5f);
                popup.transform.parent = popupPanel.transform;
            };
            client.OnDisposed = () => {
                // 通信終了(リソース解放時)
            };
            loadingPanel.SetActive(true);
            client.Request();
        }
        /// <summary>
        /// Same page handling as GetOtherTimeline, for the friends' timeline.
        /// </summary>
        private void GetFriendTimeline(WWW www) {
            ReceiptMaker(10);
            Data.NoteGetFriendsTimelineReceive result = WWWEncryption.DecryptWWW<Data.NoteGetFriendsTimelineReceive>(www.text, true);
            if (result.result == 0) {
                if (result.timeline_list.Length == 0) {
                    requestCount.from += requestCount.count;
                    if (firstFlag) {
                        Debug.Log("closet0");
                        timelineScrollView.ResetPosition();
                        LoadingManager.Instance.FadeOut();
                        firstFlag = false;
                    }
                    timelineTexDLFlag = false;
                    timelineRequestFlag = false;
                    if (requestCount.from < result.timeline_count) {
                        readAllFlag = false;
                        RequestFriendTimeline();
                        Debug.Log("<color=red>NotReadAll</color>");
                    } else {
                        if (timelineList.Count == 0) {
                            timelineNoPostYet.text = "まだ投稿はありません。";
                            timelineNoPostYet.gameObject.SetActive(true);
                        } else {
                            timelineNoPostYet.gameObject.SetActive(false);
                        }
                        readAllFlag = true;
                        Debug.Log("<color=red>tlReadRequestEND</color>");
                        loadingPanel.SetActive(false);
                    }
                } else {
                    TimelineSet(result.timeline_list, result.timeline_count, 0);
                }
            } else {
                Debug.Log("Error:" + result.message);
                timelineRequestFlag = false;
                readAllFlag = false;
                reloadFlag = false;
                loadingPanel.SetActive(false);
            }
        }
        /// <summary>
        /// Requests a page of the action history, which uses the same cursor as the timelines.
        /// </summary>
        private void RequestNoteActionHistory() {
            timelineRequestFlag = true;
            Debug.Log("<color=blue>RequestHistory</color>");
            var request = new Data.NoteGetActionHistorySend();

            request.from = requestCount.from;
            request.count = requestCount.count;
            Debug.Log("Request.from:" + request.from);
            Debug.Log("Request.count:" + request.count);
            var client = new WWWClient(this, StaticManager.URL_NOTE_GET_ACTION_HISTORY, false);
            client.AddData("crypt", WWWEncryption.EncryptWWW(request));
            client.OnDone = GetNoteActionHistory;
            client.OnFail = (www) => {
                loadingPanel.SetActive(false);
                Popup popup = Popup.Show(www.error, PopupType.OK, 100, -5f);
                popup.transform.parent = popupPanel.transform;
            };
            client.OnDisposed = () => {
            };
            loadingPanel.SetActive(true);
            client.Request();
        }

        /// <summary>
        /// Same page handling for history entries, compared against history_count; a page with
        /// entries goes to HistorySet, and an empty result shows the "no notifications yet" text.
        /// </summary>
        private void GetNoteActionHistory(WWW www) {
            ReceiptMaker(10);
            var result = WWWEncryption.DecryptWWW<Data.NoteGetActionHistoryReceive>(www.text, true);
            if (result.result == StaticManager.WWW_STATUS_SUCCESS) {
                Debug.Log("GetHistorySuccess");
                if (result.history_list.Length == 0) {
                    requestCount.from += requestCount.count;
                    if (firstFlag) {
                        timelineScrollView.ResetPosition();
                        LoadingManager.Instance.FadeOut();
                        firstFlag = false;
                    }
                    timelineTexDLFlag = false;
                    timelineRequestFlag = false;
                    if (requestCount.from < result.history_count) {
                        readAllFlag = false;
                        Debug.Log("RequestAction");
                        Debug.Log("??");
                        RequestNoteActionHistory();
                        Debug.Log("<color=red>NotReadAll</color>");
                    } else {
                        if (timelineList.Count == 0) {
                            timelineNoPostYet.text = "まだ通知はありません。";
                            timelineNoPostYet.gameObject.SetActive(true);
                        } else {
                            timelineNoPostYet.gameObject.SetActive(false);
                        }
                        readAllFlag = true;
                        Debug.Log("<color=red>HistoryRequestEND</color>");
                        loadingPanel.SetActive(false);
                    }
                } else {
                    HistorySet(result.history_list, result.history_count);
                }
            } else {
                Debug.Log("Error:" + result.message);
                timelineRequestFlag = false;
                readAllFlag = false;
                reloadFlag = false;
                loadingPanel.SetActive(false);
            }
        }

        //詳細呼び出し
        public void RequestNoteDetail(uint noteType, uint postNoteId) {
            // Requests one note with its comments and agrees; it is public, so the timeline cells
            // can open a detail view.
            Debug.Log("noteType:" + noteType);
            Debug.Log("noteId:" + postNoteId);
            var request = new Data.NoteGetSend();
            request.note_type = noteType;
            request.note_id = postNoteId;
            var client = new WWWClient(this, StaticManager.URL_NOTE_GET, false);
            client.AddData("crypt", WWWEncryption.EncryptWWW(request));
            client.OnDone = GetNoteDetail;
            client.OnFail = (www) => {
                loadingPanel.SetActive(false);
                Popup popup = Popup.Show(www.error, PopupType.OK, 100, -5f);
                popup.transform.parent = popupPanel.transform;
            };
            client.OnDisposed = () => {
            };
            loadingPanel.SetActive(true);
            client.Request();
        }
        /// <summary>
        /// Hides all three detail prefabs, then shows the one that matches note_type: 3 birthday, 4
        /// direct board, anything else normal, each with its own header. The status moves to Detail
        /// even when note_data is null.
        /// </summary>
        private void GetNoteDetail(WWW www) {
            Debug.Log("www.text:" + www.text);
            var result = WWWEncryption.DecryptWWW<Data.NoteGetReceive>(www.text, true);
            if (result.result == 0) {
                detailScrollView.ResetPosition();

 
                normalNoteDetail.gameObject.SetActive(false);
                birthdayNoteDetail.gameObject.SetActive(false);
                directNoteDetail.gameObject.SetActive(false);

                Debug.Log("<color=red>DetailSuccess</color>");
                if (result.note_data != null) {
                    switch (result.note_data.note_type) {
                        case 3:
                            detailHeaderLabel.text = result.note_data.user_data.name + "さんの誕生日";
                            noteDetail = birthdayNoteDetail;
                            break;
                        case 4:
                            detailHeaderLabel.text = "あいさつ伝言板";
                            noteDetail = directNoteDetail;
                            break;
                        default:
                            detailHeaderLabel.text = result.note_data.user_data.name + "さんのノート";
                            noteDetail = normalNoteDetail;
                            break;
                    }
                    noteDetail.detailFlag = true;
                    noteDetail.commentList = result.comment_list;
                    noteDetail.gameObject.SetActive(true);
                    detailPanel.SetActive(true);

                    // Both counts are overwritten with the lengths of the returned lists, so the
                    // header and the columns match the cells actually built.
                    result.note_data.agree_count = (uint)result.agree_user_list.Length;
                    result.note_data.comment_count = (uint)result.comment_list.Length;

                    agreeHeaderLabel.text = result.note_data.agree_count.ToString() + "人が共感しています";

                    noteDetail.WriteNoteData(result.note_data,this);
                    // The avatars of the author, the commenters and the agreeing users load one
                    // after another in a coroutine; the agree cells are placed as their turn
                    // comes.
                    StartCoroutine(NoteAvatarTextureDownLoad(result.note_data.user_data, result.comment_list, result.agree_user_list));
                    // On the history tab, opening a note that is marked new clears the new mark
                    // and icon on every history entry that refers to the same note type and id.
                    if (selectedTimeline == 6 && savedTimelineNote.historyData.new_flag == 1) {
                        for (int i = 0; i < timelineList.Count; i++) {
                            if(timelineList[i].historyData.note_type == noteDetail.noteData.note_type && timelineList[i].historyData.note_id == noteDetail.noteData.note_id) {
                                timelineList[i].historyData.new_flag = 0;
                                timelineList[i].noteNewIcon.SetActive(false);
                                timelineList[i].SetLabelColor(0);
                            }
                        }
                    }
                } else {
                    Debug.Log("NoteDataNull");
                }
                preNoteStatus = noteStatus;
                noteStatus = NoteStatus.Detail;

            } else {
                Debug.Log("<color=red>Error:" + result.message + "</color>");
            }
            loadingPanel.SetActive(false);
        }

        //ノート投稿
        private void PostNoteAddExecute() {
            // user_id is always LoadOtherUserID.otherUserID, which is the counterpart of a direct
            // note. post_id is the current Unix timestamp.
            var postData = new Data.NoteAddExecuteSend();
            postData.user_id = LoadOtherUserID.otherUserID;
            postData.note_type = notePostData.note_type;
            postData.post_id = TimeStamp.UnixTimeStamp();
            postData.category_id = notePostData.category_id;
            postData.note_description = notePostData.note_description;
            postData.access_type = notePostData.access_type;
            postData.comment_flag = notePostData.comment_flag;
            // An omikuji note also sends the date id of the result it was opened from.
            if (inputMode == InputMode.OmikujiInput) {
                postData.omikuji_date_id = ((NoteParamOmikuji)ToNoteSceneParam.data).Data.date_id;
            }
            var result = new WWWClient(this, StaticManager.URL_NOTE_ADD_EXECUTE, false);
            result.AddData("crypt", WWWEncryption.EncryptWWW(postData));
            result.OnDone = CheckNoteAddExecute;
            result.OnFail = (www) => {
                loadingPanel.SetActive(false);
                Popup popup = Popup.Show(www.error, PopupType.OK, 100, -5f);
                popup.transform.parent = popupPanel.transform;
            };
            result.OnDisposed = () => {
            };
            loadingPanel.SetActive(true);
            result.Request();
        }
        /// <summary>
        /// On success, ToNoteSceneParam is cleared so the screen does not reopen in omikuji input.
        /// A photo note goes on to the image upload; every other note closes its forms and reloads
        /// the timeline here.
        /// </summary>
        private void CheckNoteAddExecute(WWW www) {
            var result = WWWEncryption.DecryptWWW<Data.NoteAddExecuteReceive>(www.text, true);
            if (result.result == 0) {
                Debug.Log("PostNoteSuccess");
                ToNoteSceneParam.data = null;
                if (inputMode != InputMode.PhotoInput) {
                    // Direct notes (type 4) store nothing. Other notes store the category and
                    // access type labels and ids in PlayerPrefs, where InputLabelReset reads them
                    // as the next defaults. Omikuji notes read the photo form's labels because
                    // that form is the one they use.
                    if (notePostData.note_type != 4) {
                        if (inputMode == InputMode.OmikujiInput) {
                            PlayerPrefs.SetString("NoteCategoryPPString", photoInputCategoryLabel.text);
                            PlayerPrefs.SetString("NoteAccessTypePPString", photoInputAccessTypeLabel.text);
                        } else {
                            PlayerPrefs.SetString("NoteCategoryPPString", noteInputCategoryLabel.text);
                            PlayerPrefs.SetString("NoteAccessTypePPString", noteInputAccessTypeLabel.text);
                        }
                        PlayerPrefs.SetInt("NoteCategoryPPInt", (int)notePostData.category_id);
                        PlayerPrefs.SetInt("NoteAccessTypePPInt", (int)notePostData.access_type);
                    }
                    TimelineReload();
                    InputReset();
                    PreviewReset();
                    inputPanel.SetActive(false);
                    previewPanel.SetActive(false);

                    Popup.Show("投稿しました", PopupType.OK, 100, -5f);
                    InputLabelReset();
                    // After a post from another user's screen, only the tabs 4 and 5 are fetched
                    // again.
                    switch (LoadOtherUserID.otherUserFlag) {
                        case 0:
                            preNoteStatus = noteStatus;
                            noteStatus = NoteStatus.Timeline;
                            RequestAllTimeline();
                            break;
                        case 1:
                            preNoteStatus = noteStatus;
                            noteStatus = NoteStatus.Timeline;
                            Debug.Log("oi!?");
                            switch (selectedTimeline) {
                                case 4:
                                    RequestUserTimeline();
                                    break;
                                case 5:
                                    RequestOtherTimeline();
                                    break;
                            }
                            break;
                    }

                } else {
                    // The photo is uploaded with the id the server gave the new note.
                    PostNoteCoordinateImage(result.note_id);
                }
            } else {
                loadingPanel.SetActive(false);
                Popup popup = Popup.Show(result.message, PopupType.OK, 100, -5f);
                popup.transform.parent = popupPanel.transform;
            }
        }
        /// <summary>
        /// Sends a multipart form: verify code, note id, and the PNG under the field "closet" or
        /// "room", chosen by closetNoteFlag. It does not show the loading panel itself; the panel
        /// is still up from the add request.
        /// </summary>
        private void PostNoteCoordinateImage(uint noteId) {
            var request = new WWWClient(this, StaticManager.URL_NOTE_IMAGE_UPLOAD_EXECUTE, false);
            request.AddData("verify_code", WWWEncryption.EncryptSSK());
            request.AddData("note_id", noteId.ToString());
            if(StaticManager.closetNoteFlag == 1) {
                Debug.Log("closetPhoto");
                request.AddBinaryData("closet", savedCoordinateImage);
            } else {
                Debug.Log("roomPhoto");
                request.AddBinaryData("room", savedCoordinateImage);
            }

            request.OnDone = CheckNoteCoordinateImage;
            request.OnFail = (www) => {
                loadingPanel.SetActive(false);
                Popup popup = Popup.Show(www.error, PopupType.OK, 100, -5f);
                popup.transform.parent = popupPanel.transform;
            };
            request.OnDisposed = () => {
            };
            request.Request();
        }
        /// <summary>
        /// After the photo upload, only the access type is stored, because photo notes use a fixed
        /// category. The static closet and room entry state is cleared so the screen will not
        /// reopen in photo input. The all timeline is fetched again after 0.7 seconds.
        /// </summary>
        private void CheckNoteCoordinateImage(WWW www) {
            var result = WWWEncryption.DecryptWWW<Data.NoteImageUploadExecuteReceive>(www.text, true);
            
            if (result.result == StaticManager.WWW_STATUS_SUCCESS) {
                PlayerPrefs.SetString("NoteAccessTypePPString", photoInputAccessTypeLabel.text);
                PlayerPrefs.SetInt("NoteAccessTypePPInt", (int)notePostData.access_type);
                TimelineReload();
                InputReset();
                InputLabelReset();
                PreviewReset();
                inputPanel.SetActive(false);
                previewPanel.SetActive(false);
                StaticManager.closetNoteFlag = 0;
                StaticManager.closetNoteAvatarId = 0;
                StaticManager.roomNoteScreenShot = null;
                Popup.Show("投稿しました", PopupType.OK, 100, -5f);
                Debug.Log("closetNoteFlag:" + StaticManager.closetNoteFlag);

                StartCoroutine(PostImageWaitTime(0.7f));

            } else {
                Popup popup = Popup.Show(result.message, PopupType.OK, 100, -5f);
                popup.transform.parent = popupPanel.transform;
                loadingPanel.SetActive(false);
            }

        }
        /// <summary>
        /// Waits `second` seconds before switching to the timeline and requesting the all timeline,
        /// whatever tab was selected.
        /// </summary>
        private IEnumerator PostImageWaitTime(float second) {
            yield return new WaitForSeconds(second);
            preNoteStatus = noteStatus;
            noteStatus = NoteStatus.Timeline;
            RequestAllTimeline();
        }

        //ノート変更
        private void PostNoteUpdateExecute() {
            // Builds the update from notePostData. When the edit started in the detail view of a
            // normal note (type 1), the saved timeline cell is changed before the server answers:
            // its text, its comment flag and, when comments are off and there are none, a
            // "コメント(-)" label.
            var updateData = new Data.NoteUpdateExecuteSend();
            updateData.note_id = notePostData.note_id;
            updateData.note_type = notePostData.note_type;
            updateData.update_list = new Data.UpdateList();
            updateData.update_list.category_id = notePostData.category_id;
            updateData.update_list.note_description = notePostData.note_description;
            updateData.update_list.access_type = notePostData.access_type;
            updateData.update_list.comment_flag = notePostData.comment_flag;
            if (preNoteStatus == NoteStatus.Detail) {
                if (noteDetail.noteData.note_type == 1) {
                    // maxLineCount 0 lifts the line limit, and the read-all label is hidden
                    // because the full text is now shown.
                    savedTimelineNote.descriptionLabel.maxLineCount = 0;
                    // On the history tab the saved cell holds history data, not a note, so it is
                    // left alone.
                    if (selectedTimeline != 6) {
                        savedTimelineNote.readAllLabel.gameObject.SetActive(false);
                        savedTimelineNote.noteData.comment_flag = notePostData.comment_flag;
                        savedTimelineNote.noteData.note_description = notePostData.note_description;
                        savedTimelineNote.descriptionLabel.text = notePostData.note_description;
                        if (savedTimelineNote.noteData.comment_flag == 0 && savedTimelineNote.noteData.comment_count == 0) {
                            savedTimelineNote.commentCountLabel.text = "コメント(-)";
                        }
                    }
                }
            }
            var result = new WWWClient(this, StaticManager.URL_NOTE_UPDATE_EXECUTE, false);
            result.AddData("crypt", WWWEncryption.EncryptWWW(updateData));
            result.OnDone = CheckNoteUpdateExecute;
            result.OnFail = (www) => {
                loadingPanel.SetActive(false);
                Popup popup = Popup.Show(www.error, PopupType.OK, 100, -5f);
                popup.transform.parent = popupPanel.transform;
            };
            result.OnDisposed = () => {
            };
            loadingPanel.SetActive(true);
            result.Request();
        }
        /// <summary>
        /// Stores the category and access type defaults as for a new post (except for direct
        /// notes), closes the forms, and returns to the status the edit started from. preNoteStatus
        /// still holds the Timeline or Detail value set by EditButtonOnClick, because the preview
        /// step changes only noteStatus.
        /// </summary>
        private void CheckNoteUpdateExecute(WWW www) {
            var result = WWWEncryption.DecryptWWW<Data.NoteUpdateExecuteReceive>(www.text, true);
            if (result.result == 0) {
                if (notePostData.note_type != 4) {
                    PlayerPrefs.SetString("NoteCategoryPPString", noteInputCategoryLabel.text);
                    PlayerPrefs.SetInt("NoteCategoryPPInt", (int)notePostData.category_id);
                    PlayerPrefs.SetString("NoteAccessTypePPString", noteInputAccessTypeLabel.text);
                    PlayerPrefs.SetInt("NoteAccessTypePPInt", (int)notePostData.access_type);
                }
                Popup.Show("更新しました。",  PopupType.OK, 100, -5f);
                InputLabelReset();
                PreviewReset();
                InputReset();
                previewPanel.SetActive(false);
                inputPanel.SetActive(false);
                switch (preNoteStatus) {
                    // From the timeline, the tab is reloaded; each selectedTimeline value 0–6 maps
                    // to its request.
                    case NoteStatus.Timeline:
                        TimelineReload();
                        preNoteStatus = noteStatus;
                        noteStatus = NoteStatus.Timeline;
                        switch (selectedTimeline) {
                            case 0:
                                RequestAllTimeline();
                                break;
                            case 1:
                                RequestOtherTimeline();
                                break;
                            case 2:
                                RequestUserTimeline();
                                break;
                            case 3:
                                RequestFriendTimeline();
                                break;
                            case 4:
                                RequestUserTimeline();
                                break;
                            case 5:
                                RequestOtherTimeline();
                                break;
                            case 6:
                                RequestNoteActionHistory();
                                break;
                        }
                        break;
                    // From the detail view, the cells are returned and the same note is requested
                    // again, so the edited text is shown.
                    case NoteStatus.Detail:
                        preNoteStatus = noteStatus;
                        noteStatus = NoteStatus.Detail;
                        DetailReload();
                        RequestNoteDetail(noteDetail.noteData.note_type, noteDetail.noteData.note_id);
                        break;
                }
            } else {
                Popup.Show(result.message, PopupType.OK, 100, -5f);
                loadingPanel.SetActive(false);
            }
        }

        //ノート削除
        private void PostNoteDeleteExecute() {
            // Deletes the note whose type and id EditButtonOnClick copied into notePostData.
            var deleteData = new Data.NoteDeleteExecuteSend();
            deleteData.note_type = notePostData.note_type;
            deleteData.note_id = notePostData.note_id;
            var result = new WWWClient(this, StaticManager.URL_NOTE_DELETE_EXECUTE, false);
            result.AddData("crypt", WWWEncryption.EncryptWWW(deleteData));
            result.OnDone = CheckNoteDeleteExecute;
            result.OnFail = (www) => {
                loadingPanel.SetActive(false);
                Popup popup = Popup.Show(www.error, PopupType.OK, 100, -5f);
                popup.transform.parent = popupPanel.transform;
            };
            result.OnDisposed = () => {
            };
            loadingPanel.SetActive(true);
            result.Request();
        }
        /// <summary>
        /// After a delete, both the detail and the timeline are cleared, since the deleted note may
        /// appear in either, and the selected tab is fetched again.
        /// </summary>
        private void CheckNoteDeleteExecute(WWW www) {
            var result = WWWEncryption.DecryptWWW<Data.NoteDeleteExecuteReceive>(www.text, true);
            if (result.result == 0) {
                Popup.Show("削除しました。", PopupType.OK, 100, -5f);
                InputLabelReset();
                InputReset();
                DetailReload();
                TimelineReload();
                inputPanel.SetActive(false);
                detailPanel.SetActive(false);
                preNoteStatus = noteStatus;
                noteStatus = NoteStatus.Timeline;
                switch (selectedTimeline) {
                    case 0:
                        RequestAllTimeline();
                        break;
                    case 1:
                        RequestOtherTimeline();
                        break;
                    case 2:
                        RequestUserTimeline();
                        break;
                    case 3:
                        RequestFriendTimeline();
                        break;
                    case 4:
                        RequestUserTimeline();
                        break;
                    case 5:
                        RequestOtherTimeline();
                        break;
                    case 6:
                        RequestNoteActionHistory();
                        break;
                }
            } else {
                Popup.Show(result.message, PopupType.OK, 100, -5f);
                loadingPanel.SetActive(false);
            }
        }

        //共感追加に関して
        public void PostAddAgree(uint noteType,uint noteId) {
            // Public so a note cell's agree button can call it; the cell that calls it is expected
            // to be in savedTimelineNote, which the callback updates.
            var request = new Data.NoteAgreeAddExecuteSend();
            request.note_type = noteType;
            request.note_id = noteId;
            var result = new WWWClient(this, StaticManager.URL_NOTE_AGREE_ADD_EXECUTE, false);
            result.AddData("crypt", WWWEncryption.EncryptWWW(request));
            result.OnDone = CheckAddAgree;
            result.OnFail = (www) => {
                loadingPanel.SetActive(false);
                Popup popup = Popup.Show(www.error, PopupType.OK, 100, -5f);
                popup.transform.parent = popupPanel.transform;
            };
            result.OnDisposed = () => {
            };
            loadingPanel.SetActive(true);
            result.Request();
        }
        /// <summary>
        /// The loading panel is hidden before the result is checked. Results 0 and 607 both update
        /// the UI as an agree. The timeline cell's sprite, flag and count always change; in the
        /// detail view the detail copy, both headers and the agree grid change too.
        /// </summary>
        private void CheckAddAgree(WWW www) {
            Debug.Log("Check");
            var result = WWWEncryption.DecryptWWW<Data.NoteAgreeAddExecuteReceive>(www.text, true);
            loadingPanel.SetActive(false);
            if (result.result == 0 || result.result == 607) {
                Debug.Log("Agree!!");
                savedTimelineNote.agreeButton.normalSprite = "img_empathy02";
                savedTimelineNote.noteData.agree_flag = 1;
                savedTimelineNote.noteData.agree_count++;
                savedTimelineNote.agreeCountLabel.text = "共感(" + savedTimelineNote.noteData.agree_count.ToString() + ")";

                if (noteStatus == NoteStatus.Detail) {
                    noteDetail.agreeButton.normalSprite = "img_empathy02";
                    noteDetail.noteData.agree_flag = 1;
                    noteDetail.noteData.agree_count++;
                    noteDetail.agreeCountLabel.text = "共感(" + noteDetail.noteData.agree_count.ToString() + ")";
                    //AgreeDetailSetChange
                    agreeHeaderLabel.text = noteDetail.noteData.agree_count.ToString() + "人が共感しています";
                    // The "[u]" prefix is label markup that underlines the count text.
                    columnGridDetail.agreeColumn.columnLabel.text = "[u]" + noteDetail.noteData.agree_count.ToString() + "人が共感しています";
                    Data.AgreeUserData myAgree = new Data.AgreeUserData();
                    myAgree.user_data = new Data.UserData();

                    myAgree.created = TimeStamp.UnixTimeStamp();
                    myAgree.user_data = savedMyUserData;
                    myAgree.user_id = savedMyUserData.user_id;

                    // The new agree takes the next slot after the existing ones. Example:
                    // agree_count becomes 4, so it goes to agreeList[3].
                    int from = (int)noteDetail.noteData.agree_count - 1;
                    noteDetail.SetColumns();
                    // Only 100 agree cells are pooled (ReceiptMaker2), so at 100 or more no cell
                    // is added and only the counts change.
                    if (noteDetail.noteData.agree_count < 100) {
                        // If the user's agree cell already exists from an earlier agree or from
                        // the detail load, it is only shown again.
                        if (!myAgreeDetailFlag) {
                            agreeList[from].avatarButton.normalSprite2D = myAgreeSpriteR;
                            agreeList[from].avatarButton.gameObject.SetActive(true);
                            agreeList[from].WriteAgreeDetail(myAgree,this);
                            agreeList[from].transform.parent = agreeGrid.transform;
                            agreeList[from].transform.localScale = Vector3.one;
                            agreeList[from].gameObject.SetActive(true);
                            savedMyAgreeDetail = agreeList[from];
                        } else {
                            savedMyAgreeDetail.gameObject.SetActive(true);
                        }
                        myAgreeDetailFlag = true;
                        columnGridDetail.agreeColumn.columnGrid.Reposition();
                    }
                }
            } else {
                Debug.Log("result:" + result.result);
                Debug.Log("Error:" + result.message);
            }
        }

        public void PostCancelAgree(uint noteType,uint noteId) {
            var request = new Data.NoteAgreeCancelExecuteSend();
            request.note_type = noteType;
            request.note_id = noteId;
            var result = new WWWClient(this, StaticManager.URL_NOTE_AGREE_CANCEL_EXECUTE, false);
            result.AddData("crypt", WWWEncryption.EncryptWWW(request));
            result.OnDone = CheckCancelAgree;
            result.OnFail = (www) => {
                loadingPanel.SetActive(false);
                Popup popup = Popup.Show(www.error, PopupType.OK, 100, -5f);
                popup.transform.parent = popupPanel.transform;
            };
            result.OnDisposed = () => {
            };
            loadingPanel.SetActive(true);
            result.Request();
        }
        /// <summary>
        /// Undoes the agree: the counts go down, the sprites revert, and the user's own agree cell
        /// is hidden, not removed from the pool. As with adding, 607 is also taken as success.
        /// </summary>
        private void CheckCancelAgree(WWW www) {
            Debug.Log("Check");
            Debug.Log("www.text:" + www.text);
            var result = WWWEncryption.DecryptWWW<Data.NoteAgreeCancelExecuteReceive>(www.text, true);
            loadingPanel.SetActive(false);
            if (result.result == 0 || result.result == 607) {
                Debug.Log("Agree!!");
                savedTimelineNote.agreeButton.normalSprite = "img_empathy01";
                savedTimelineNote.noteData.agree_flag = 0;
                savedTimelineNote.noteData.agree_count--;
                savedTimelineNote.agreeCountLabel.text = "共感(" + savedTimelineNote.noteData.agree_count.ToString() + ")";
                if (noteStatus == NoteStatus.Detail) {
                    noteDetail.agreeButton.normalSprite = "img_empathy01";
                    noteDetail.noteData.agree_flag = 0;
                    noteDetail.noteData.agree_count--;
                    noteDetail.agreeCountLabel.text = "共感(" + noteDetail.noteData.agree_count.ToString() + ")";
                    agreeHeaderLabel.text = noteDetail.noteData.agree_count.ToString() + "人が共感しています";
                    columnGridDetail.agreeColumn.columnLabel.text = "[u]" + noteDetail.noteData.agree_count.ToString() + "人が共感しています";
                    noteDetail.SetColumns();
                    if (noteDetail.noteData.agree_count < 100) {
                        if (myAgreeDetailFlag) {
                            //MyAgreeDataRemove
                            savedMyAgreeDetail.gameObject.SetActive(false);
                        }
                        columnGridDetail.agreeColumn.columnGrid.Reposition();
                    }
                }
            } else {
                Debug.Log("result:" + result.result);
                Debug.Log("Error:" + result.message);
            }
        }

        //コメント投稿に関するメソッド
        private void SendCommentData(uint noteType,uint noteId, uint parentId, string comment) {
            // parentId is 0 for a top-level comment and the parent comment's id for a reply.
            Debug.Log("postData:" + noteId + ":" + parentId + ":" + comment);
            var request = new Data.NoteCommentAddExecuteSend();
            request.note_type = noteType;
            request.note_id = noteId;
            request.parent_comment_id = parentId;
            request.note_comment = comment;

            var result = new WWWClient(this, StaticManager.URL_NOTE_COMMENT_ADD_EXECUTE, false);
            result.AddData("crypt", WWWEncryption.EncryptWWW(request));
            result.OnDone = CheckCommentData;
            result.OnFail = (www) => {
                loadingPanel.SetActive(false);
                Popup popup = Popup.Show(www.error, PopupType.OK, 100, -5f);
                popup.transform.parent = popupPanel.transform;
            };
            result.OnDisposed = () => {
            };
            loadingPanel.SetActive(true);
            result.Request();
        }

        /// <summary>
        /// What happens after a comment is posted depends on the status. From the timeline, the tab
        /// reloads. From the detail view, the detail reloads and the timeline cell's count goes up
        /// locally. From a reply preview, the forms close and the detail reloads. On success the
        /// loading panel is left to the follow-up request.
        /// </summary>
        private void CheckCommentData(WWW www) {
            var result = WWWEncryption.DecryptWWW<Data.NoteCommentAddExecuteReceive>(www.text, true);
            if (result.result == 0) {
                Debug.Log("Success");
                Popup popup = Popup.Show("コメントを投稿しました", PopupType.OK, 100, -5f);
                popup.transform.parent = popupPanel.transform;
                switch (noteStatus) {
                    case NoteStatus.Timeline:
                        InputLabelReset();
                        InputReset();
                        TimelineReload();
                        reloadFlag = true;
                        switch (selectedTimeline) {
                            case 0:
                                RequestAllTimeline();
                                break;
                            case 1:
                                RequestOtherTimeline();
                                break;
                            case 2:
                                RequestUserTimeline();
                                break;
                            case 3:
                                RequestFriendTimeline();
                                break;
                            case 4:
                                RequestUserTimeline();
                                break;
                            case 5:
                                RequestOtherTimeline();
                                break;
                            case 6:
                                Debug.Log("??");
                                RequestNoteActionHistory();
                                break;
                        }
                        break;
                    case NoteStatus.Detail:
                        InputLabelReset();
                        DetailReload();
                        // On the history tab the saved entry holds historyData, so the note is
                        // requested by those ids and no count is changed.
                        if (selectedTimeline != 6) {
                            RequestNoteDetail(savedTimelineNote.noteData.note_type,savedTimelineNote.noteData.note_id);
                            savedTimelineNote.noteData.comment_count += 1;
                            savedTimelineNote.commentCountLabel.text = "コメント(" + savedTimelineNote.noteData.comment_count + ")";
                        } else {
                            RequestNoteDetail(savedTimelineNote.historyData.note_type, savedTimelineNote.historyData.note_id);
                        }
                        break;
                    case NoteStatus.Input:
                        break;
                    case NoteStatus.Preview:
                        InputReset();
                        InputLabelReset();
                        PreviewReset();
                        inputPanel.SetActive(false);
                        previewPanel.SetActive(false);
                        DetailReload();
                        if (selectedTimeline != 6) {
                            RequestNoteDetail(savedTimelineNote.noteData.note_type, savedTimelineNote.noteData.note_id);
                            savedTimelineNote.noteData.comment_count += 1;
                            savedTimelineNote.commentCountLabel.text = "コメント(" + savedTimelineNote.noteData.comment_count + ")";
                        } else {
                            RequestNoteDetail(savedTimelineNote.historyData.note_type, savedTimelineNote.historyData.note_id);
                        }
                        break;

                }

            } else {
                Popup popup = Popup.Show(result.message, PopupType.OK, 100, -5f);
                popup.transform.parent = popupPanel.transform;
                loadingPanel.SetActive(false);
            }
        }

        //コメント編集に関するメソッド
        private void SendCommentUpdate(uint noteType,uint noteId,uint commentId,string comment) {
            // Sends the new text for comment commentId of the given note.
            var request = new Data.NoteCommentUpdateExecuteSend();
            request.update_list = new Data.UpdateList();
            request.note_type = noteType;
            request.note_id = noteId;
            request.comment_id = commentId;
            request.update_list.note_comment = comment;

            var result = new WWWClient(this, StaticManager.URL_NOTE_COMMENT_UPDATE_EXECUTE, false);
            result.AddData("crypt", WWWEncryption.EncryptWWW(request));
            result.OnDone = CheckCommentUpdate;
            result.OnFail = (www) => {
                loadingPanel.SetActive(false);
                Popup popup = Popup.Show(www.error, PopupType.OK, 100, -5f);
                popup.transform.parent = popupPanel.transform;
            };
            result.OnDisposed = () => {
            };
            loadingPanel.SetActive(true);
            result.Request();
        }
            
        /// <summary>
        /// Results 0 and 604 count as success. preNoteStatus was set by CommentEditButtonOnClick.
        /// From the timeline the saved comment cell gets the new text in place; from the detail
        /// view the note is requested again.
        /// </summary>
        private void CheckCommentUpdate(WWW www) {
            var result = WWWEncryption.DecryptWWW<Data.NoteCommentUpdateExecuteReceive>(www.text, true);
            if (result.result == 0 || result.result == 604) {
                Debug.Log("Success");
                Popup popup = Popup.Show("コメントを編集しました", PopupType.OK, 100, -5f);
                popup.transform.parent = popupPanel.transform;
                switch (preNoteStatus) {
                    case NoteStatus.Timeline:
                        savedComment.commentData.comment = commentPostData.comment;
                        savedComment.commentLabel.text = commentPostData.comment;
                        preNoteStatus = noteStatus;
                        noteStatus = NoteStatus.Timeline;
                        break;
                    case NoteStatus.Detail:
                        DetailReload();
                        if (selectedTimeline != 6) {
                            RequestNoteDetail(savedTimelineNote.noteData.note_type, savedTimelineNote.noteData.note_id);
                        } else {
                            RequestNoteDetail(savedTimelineNote.historyData.note_type, savedTimelineNote.historyData.note_id);
                        }
                        break;
                }
                InputReset();
                InputLabelReset();
                PreviewReset();
                inputPanel.SetActive(false);
                previewPanel.SetActive(false);

            } else {
                Debug.Log("Result:" + result.result);
                Popup popup = Popup.Show(result.message, PopupType.OK, 100, -5f);
                popup.transform.parent = popupPanel.transform;

            }
            loadingPanel.SetActive(false);
        }

        //コメント削除に関するメソッド
        private void SendCommentDelete(uint noteType,uint noteId, uint commentId) {
            // Deletes comment commentId of the given note.
            var request = new Data.NoteCommentDeleteExecuteSend();
            request.note_type = noteType;
            request.note_id = noteId;
            request.comment_id = commentId;

            var result = new WWWClient(this, StaticManager.URL_NOTE_COMMENT_DELETE_EXECUTE, false);
            result.AddData("crypt", WWWEncryption.EncryptWWW(request));

            result.OnDone = CheckCommentDelete;
            result.OnFail = (www) => {
                loadingPanel.SetActive(false);
                Popup popup = Popup.Show(www.error, PopupType.OK, 100, -5f);
                popup.transform.parent = popupPanel.transform;
            };
            result.OnDisposed = () => {
            };
            loadingPanel.SetActive(true);
            result.Request();
        }

        /// <summary>
        /// After a delete, the timeline reloads its tab from the top; the detail view requests the
        /// note again and lowers the timeline cell's count; the edit form (Input) closes and then
        /// the detail reloads. The comment menu popup is closed on success and on failure.
        /// </summary>
        private void CheckCommentDelete(WWW www) {
            var result = WWWEncryption.DecryptWWW<Data.NoteCommentDeleteExecuteReceive>(www.text, true);
            if (result.result == 0) {
                Debug.Log("Success");
                Popup popup = Popup.Show("コメントを削除しました", PopupType.OK, 100, -5f);
                popup.transform.parent = popupPanel.transform;
                switch (noteStatus) {
                    case NoteStatus.Timeline:
                        reloadFlag = true;
                        TimelineReload();
                        switch (selectedTimeline) {
                            case 0:
                                RequestAllTimeline();
                                break;
                            case 1:
                                RequestOtherTimeline();
                                break;
                            case 2:
                                RequestUserTimeline();
                                break;
                            case 3:
                                RequestFriendTimeline();
                                break;
                            case 4:
                                RequestUserTimeline();
                                break;
                            case 5:
                                RequestOtherTimeline();
                                break;
                            case 6:
                                Debug.Log("??");
                                RequestNoteActionHistory();
                                break;
                        }
                        break;
                    case NoteStatus.Detail:
                        DetailReload();
                        if (selectedTimeline != 6) {
                            RequestNoteDetail(savedTimelineNote.noteData.note_type, savedTimelineNote.noteData.note_id);
                            savedTimelineNote.noteData.comment_count--;
                            savedTimelineNote.commentCountLabel.text = "コメント(" + savedTimelineNote.noteData.comment_count + ")";
                        } else {
                            Debug.Log("!!");
                            RequestNoteDetail(savedTimelineNote.historyData.note_type, savedTimelineNote.historyData.note_id);
                        }
                        break;
                    case NoteStatus.Input:
                        InputReset();
                        InputLabelReset();
                        inputPanel.SetActive(false);
                        DetailReload();
                        if (selectedTimeline != 6) {
                            RequestNoteDetail(savedTimelineNote.noteData.note_type, savedTimelineNote.noteData.note_id);
                        } else {
                            Debug.Log("!?");
                            RequestNoteDetail(savedTimelineNote.historyData.note_type, savedTimelineNote.historyData.note_id);
                        }
                        break;
                }
                myCommentPopupPanel.SetActive(false);

            } else {
                Popup popup = Popup.Show(result.message, PopupType.OK, 100, -5f);
                popup.transform.parent = popupPanel.transform;
                myCommentPopupPanel.SetActive(false);
            }
            loadingPanel.SetActive(false);
        }

        //通知設定
        private void RequestNoteGetUserOption() {
            // Fetches the option flags before the option panel opens.
            var request = new Data.NoteGetUserOptionSend();
            var result = new WWWClient(this,StaticManager.URL_NOTE_GET_USER_OPTION, false);
            result.AddData("crypt", WWWEncryption.EncryptWWW(request));
            result.OnDone = GetNoteGetUserOption;
            result.OnFail = (www) => {
                loadingPanel.SetActive(false);
                Popup popup = Popup.Show(www.error, PopupType.OK, 100, -5f);
                popup.transform.parent = popupPanel.transform;
            };
            result.OnDisposed = () => {
            };
            loadingPanel.SetActive(true);
            result.Request();
        }


        /// <summary>
        /// Stores the flags and sets each switch sprite. Notice flags pass their raw 0/1 as the
        /// type; permit flags are shifted by 2 into ButtonSpriteChange's permit range, e.g.
        /// allow_note_post_flag 1 becomes type 3 for permit switch 0. The panel opens at the top
        /// level.
        /// </summary>
        private void GetNoteGetUserOption(WWW www) {
            var result = WWWEncryption.DecryptWWW<Data.NoteGetUserOptionReceive>(www.text, true);
            if (result.result == 0) {
                noteOptionData = result.note_option_data;
                optionStatus = OptionStatus.Notice;
                Debug.Log("noteOptionData.comment:" + noteOptionData.pn_note_comment_flag);
                Debug.Log("noteOptionData.agree:" + noteOptionData.pn_note_agree_flag);
                Debug.Log("noteOptionData.direct:" + noteOptionData.pn_note_short_note_comment_flag);
                Debug.Log("noteOptionData.reply:" + noteOptionData.pn_note_short_note_reply_flag);
                Debug.Log("noteOptionData.birthday:" + noteOptionData.pn_note_birthday_flag);
                Debug.Log("noteOptionData.notePost:" + noteOptionData.allow_note_post_flag);
                Debug.Log("noteOptionData.commetPost:" + noteOptionData.allow_comment_post_flag);
                ButtonSpriteChange(0, result.note_option_data.pn_note_comment_flag);
                ButtonSpriteChange(1, result.note_option_data.pn_note_agree_flag);
                ButtonSpriteChange(2, result.note_option_data.pn_note_short_note_comment_flag);
                ButtonSpriteChange(3, result.note_option_data.pn_note_short_note_reply_flag);
                ButtonSpriteChange(4, result.note_option_data.pn_note_birthday_flag);
                optionStatus = OptionStatus.Permit;
                ButtonSpriteChange(0, result.note_option_data.allow_note_post_flag + 2);
                ButtonSpriteChange(1, result.note_option_data.allow_comment_post_flag + 2);
                optionStatus = OptionStatus.Top;
                preNoteStatus = noteStatus;
                noteStatus = NoteStatus.Option;
                optionPanel.SetActive(true);
                optionTopPanel.SetActive(true);
            } else {
                Popup popup = Popup.Show(result.message, PopupType.OK, 100, -5f);
                popup.transform.parent = popupPanel.transform;
            }
            loadingPanel.SetActive(false);
        }
        /// <summary>
        /// Copies every current flag into the request and replaces the one chosen by optionStatus
        /// and `number`. Permit types arrive as 2/3 and are shifted back to 0/1. The local copy is
        /// updated before the server answers, and the sprite only after it does.
        /// </summary>
        private void SendNoteUserOptionUpdateExecute(int number,uint type) {
            savedOptionNumber = number;
            savedOptionType = type;
            Debug.Log("num,type:" + number + "," + type);
            var request = new Data.NoteUserOptionUpdateExecuteSend();
            request.update_list = new Data.UpdateList();
            request.update_list.pn_note_comment_flag = noteOptionData.pn_note_comment_flag;
            request.update_list.pn_note_agree_flag = noteOptionData.pn_note_agree_flag;
            request.update_list.pn_note_short_note_comment_flag = noteOptionData.pn_note_short_note_comment_flag;
            request.update_list.pn_note_short_note_reply_flag = noteOptionData.pn_note_short_note_reply_flag;
            request.update_list.pn_note_birthday_flag = noteOptionData.pn_note_birthday_flag;
            request.update_list.allow_note_post_flag = noteOptionData.allow_note_post_flag;
            request.update_list.allow_comment_post_flag = noteOptionData.allow_comment_post_flag;

            switch (optionStatus) {
                case OptionStatus.Notice:
                    switch (number) {
                        case 0:
                            request.update_list.pn_note_comment_flag = type;
                            noteOptionData.pn_note_comment_flag = type;                  
                            break;
                        case 1:
                            request.update_list.pn_note_agree_flag = type;
                            noteOptionData.pn_note_agree_flag = type;
                            break;
                        case 2:
                            request.update_list.pn_note_short_note_comment_flag = type;
                            noteOptionData.pn_note_short_note_comment_flag = type;
                            break;
                        case 3:
                            request.update_list.pn_note_short_note_reply_flag = type;
                            noteOptionData.pn_note_short_note_reply_flag = type;
                            break;
                        case 4:
                            request.update_list.pn_note_birthday_flag = type;
                            noteOptionData.pn_note_birthday_flag = type;
                            break;
                    }
                    break;
                case OptionStatus.Permit:
                    switch (number) {
                        case 0:
                            request.update_list.allow_note_post_flag = type - 2;
                            noteOptionData.allow_note_post_flag = type - 2;
                            break;
                        case 1:
                            request.update_list.allow_comment_post_flag = type - 2;
                            noteOptionData.allow_comment_post_flag = type - 2;
                            break;
                    }
                    break;
            }
            Debug.Log("posagree:" + request.update_list.pn_note_agree_flag);
            var result = new WWWClient(this, StaticManager.URL_NOTE_USER_OPTION_UPDATE_EXECUTE, false);
            result.AddData("crypt", WWWEncryption.EncryptWWW(request));
            result.OnDone = CheckNoteUserOptionUpdateExecute;
            result.OnFail = (www) => {
                loadingPanel.SetActive(false);
                Popup popup = Popup.Show(www.error, PopupType.OK, 100, -5f);
                popup.transform.parent = popupPanel.transform;
            };
            result.OnDisposed = () => {
            };
            loadingPanel.SetActive(true);
            result.Request();
        }
        /// <summary>
        /// Swaps the switch sprite only when the server accepted the change, using the number and
        /// type stored by the send method.
        /// </summary>
        private void CheckNoteUserOptionUpdateExecute(WWW www) {
            var result = WWWEncryption.DecryptWWW<Data.NoteUserOptionUpdateExecuteReceive>(www.text, true);
            if (result.result == 0) {
                Debug.Log("Success");
                ButtonSpriteChange(savedOptionNumber, savedOptionType);
            } else {
                Popup popup = Popup.Show(result.message, PopupType.OK, 100, -5f);
                popup.transform.parent = popupPanel.transform;
            }
            loadingPanel.SetActive(false);
        }
        /// <summary>
        /// Changes the access type of every note at once; the type is kept in savedOptionType for
        /// the result popup.
        /// </summary>
        private void SendNoteBatchUpdateExecute(uint accessType) {
            savedOptionType = accessType;
            var request = new Data.NoteBatchUpdateExecuteSend();
            request.update_list = new Data.UpdateList();
            request.update_list.access_type = accessType;
            var result = new WWWClient(this, StaticManager.URL_NOTE_BATCH_UPDATE_EXECUTE, false);
            result.AddData("crypt", WWWEncryption.EncryptWWW(request));
            result.OnDone = CheckNoteBatchUpdateExecute;
            result.OnFail = (www) => {
                loadingPanel.SetActive(false);
                Popup popup = Popup.Show(www.error, PopupType.OK, 100, -5f);
                popup.transform.parent = popupPanel.transform;
            };
            result.OnDisposed = () => {
            };
            loadingPanel.SetActive(true);
            result.Request();
        }
        /// <summary>
        /// Turns the stored access type 1–4 into its description for the confirmation popup; any
        /// other value leaves the description empty.
        /// </summary>
        private void CheckNoteBatchUpdateExecute(WWW www) {
            var result = WWWEncryption.DecryptWWW<Data.NoteBatchUpdateExecuteReceive>(www.text, true);
            string accesstypeString = string.Empty;
            if (result.result == 0) {
                
                switch (savedOptionType) {
                    case 1:
                        accesstypeString = "全体公開（広場にも公開）";
                        break;
                    case 2:
                        accesstypeString = "全体公開（広場には公開しない）";
                        break;
                    case 3:
                        accesstypeString = "友だちのみ公開";
                        break;
                    case 4:
                        accesstypeString = "非公開";
                        break;
                }
                Popup popup = Popup.Show("公開範囲をすべて\n" + accesstypeString + "\nに変更しました", PopupType.OK, 100, -5f);
                popup.transform.parent = popupPanel.transform;
            } else {
                Popup popup = Popup.Show(result.message, PopupType.OK, 100, -5f);
                popup.transform.parent = popupPanel.transform;
            }
            loadingPanel.SetActive(false);
        }

        // タイムラインデータを受け取り、Noteをセッティングする
        private void TimelineSet(Data.TimelineData[] responceTimelineList, uint responceTimelineCount, int newBirthdayCount) {
            // Places one page of timeline entries after those already shown. timelineRecord is the
            // index of the first new slot.
            int timelineRecord = timelineList.Count;
            // 23, 26 と知らない種類には使うノートがないので除く
            responceTimelineList = System.Array.FindAll(responceTimelineList, timeline => timeline.timeline_type >= 21 && timeline.timeline_type <= 28 && timeline.timeline_type != 23 && timeline.timeline_type != 26);

            int requestTimelineCount = responceTimelineList.Length;
            List<Data.UserData> timelineUserList = new List<Data.UserData>();

            // Stops the list from going past the server total plus the birthday notes at the
            // front. Example: 18 shown (2 birthday), 10 filtered entries, total 25: 28 > 27, so
            // only 27 − 18 = 9 are placed.
            if (timelineList.Count + responceTimelineList.Length > responceTimelineCount + newBirthdayCount) {
                requestTimelineCount = (int)responceTimelineCount + newBirthdayCount - timelineRecord;
            }

            // The list is extended with empty slots first, so slot i can be filled by index in the
            // loop below.
            timelineList.AddRange(new NotePrefabScript[requestTimelineCount]);
            Debug.Log("<color=red>TimelineSuccess</color>");

            for (int i = timelineRecord; i < timelineRecord + requestTimelineCount; i++) {
                // Types 21, 22, 27 and 28 use normal note cells, 24 birthday cells and 25 direct
                // cells; each takes the next free instance from its pool and moves that pool's
                // in-use counter on.
                switch (responceTimelineList[i - timelineRecord].timeline_type) {
                    case 21:
                    case 22:
                        timelineList[i] = normalNoteList[takeOutCount.normalNote];
                        takeOutCount.normalNote += 1;
                        break;
                   case 23:
                        break;
                    case 24:
                        timelineList[i] = birthdayNoteList[takeOutCount.birthdayNote];
                        takeOutCount.birthdayNote++;
                        break;
                    case 25:
                        timelineList[i] = directNoteList[takeOutCount.directNote];
                        takeOutCount.directNote++;
                        break;
                    case 26:
                        break;
                    case 27:
                    case 28:
                        timelineList[i] = normalNoteList[takeOutCount.normalNote];
                        takeOutCount.normalNote += 1;
                        break;
                    default:
                        Debug.Log("NoteDataTypeNotMatch");
                        break;
                }

                timelineList[i].transform.parent = timelineScrollView.transform;
                timelineList[i].transform.localScale = Vector3.one;
                timelineList[i].gameObject.SetActive(true);
                timelineList[i].WriteNoteData(responceTimelineList[i - timelineRecord].note_data, this);

                timelineUserList.Add(timelineList[i].noteData.user_data);
                // Slot 0 is reached only when nothing, not even a birthday note, was placed
                // before; it hangs below postingNote on tabs 0 and 5 and is free-standing on the
                // others.
                if (i == 0) {
                    if (selectedTimeline == 0 || selectedTimeline == 5) {
                        // Direct notes sit a fixed 24 pixels below the cell above instead of
                        // `between`.
                        if(responceTimelineList[i - timelineRecord].timeline_type == 25) {
                            timelineList[i].noteFrame.topAnchor.Set(postingNote.transform, 0f, -24f);
                        } else {
                            timelineList[i].noteFrame.topAnchor.Set(postingNote.transform, 0f, -between);
                        }
                    } else {
                        timelineList[i].noteFrame.topAnchor.target = null;
                        timelineList[i].transform.localPosition = Vector3.zero;

                    }
                }else {
                    if (responceTimelineList[i - timelineRecord].timeline_type == 25) {
                        timelineList[i].noteFrame.topAnchor.Set(timelineList[i - 1].transform, 0f, -24f);
                    } else {
                        timelineList[i].noteFrame.topAnchor.Set(timelineList[i - 1].transform, 0f, -between);
                    }
                }
                // Anchors are recomputed at once, so the next cell's anchor sees this cell's final
                // position.
                timelineList[i].noteFrame.ResetAndUpdateAnchors();

                if (responceTimelineCount + newBirthdayCount <= i) {
                    Debug.Log("<color=yellow>timelineCount break</color>");
                    break;
                }
            }
            // Avatars start at timelineRecord, so userList[k] matches timelineList[timelineRecord
            // + k].
            StartCoroutine(TimelineAvatarTextureDownLoad(timelineUserList, timelineRecord,false));

            // The cursor moves by the requested count, not by the number placed, because filtered
            // entries still take up server positions.
            requestCount.from += requestCount.count;

            if (responceTimelineList.Length > 0) {
                // The request anchor goes `readBy` cells before the end, or onto cell 0 when fewer
                // are shown.
                int readPosition = timelineList.Count - readBy;
                if (readPosition < 0)
                    readPosition = 0;
                requestAnchorObject.transform.parent = timelineList[readPosition].transform;
                requestAnchorObject.transform.localPosition = Vector3.zero;
            }

            if (requestCount.from < responceTimelineCount + newBirthdayCount) {
                readAllFlag = false;
                Debug.Log("<color=red>NotReadAll</color>");
            } else {
                if (timelineList.Count == 0) {
                    timelineNoPostYet.text = "まだ投稿はありません。";
                    timelineNoPostYet.gameObject.SetActive(true);
                }
                Debug.Log("RequestCount.From:" + requestCount.from + "ResponceTimelineCount" + responceTimelineCount);
                Debug.Log("<color=red>ReadAll</color>");
            }

            if (timelineList.Count > 0) {
                timelineNoPostYet.gameObject.SetActive(false);
            }

            if (firstFlag) {
                timelineScrollView.ResetPosition();
                Debug.Log("<color=green>FirstFadeOut</color>");
                LoadingManager.Instance.FadeOut();
                firstFlag = false;
            }

            // After a reload the scroll view returns to the top and the status is set back to
            // Timeline.
            if (reloadFlag) {
                preNoteStatus = noteStatus;
                noteStatus = NoteStatus.Timeline;
                timelineScrollView.ResetPosition();
                reloadFlag = false;
            }
            loadingPanel.SetActive(false);
            timelineRequestFlag = false;
        }

        /// <summary>
        /// Places one page of history entries as notice cells. Unlike TimelineSet it uses no
        /// anchors: noteNoticeGrid repositions the cells. It clamps against the server count the
        /// same way, e.g. 18 shown + 10 received &gt; 25 → place 7.
        /// </summary>
        private void HistorySet(Data.HistoryData[] responceHistoryList, uint responceHistoryCount) {
            Debug.Log("responceHistoryCount:" + responceHistoryCount);
            int timelineRecord = timelineList.Count;

            int requestHistoryCount = responceHistoryList.Length;
            var timelineUserList = new List<Data.UserData>();
            if (timelineList.Count + responceHistoryList.Length > responceHistoryCount) {
                requestHistoryCount = (int)responceHistoryCount - timelineRecord;
            }
            timelineList.AddRange(new NotePrefabScript[requestHistoryCount]);
            for (int i = timelineRecord; i < timelineRecord + requestHistoryCount; i++) {

                timelineList[i] = noteNoticeList[takeOutCount.noteNotice];
                takeOutCount.noteNotice++;
                timelineList[i].transform.parent = noteNoticeGrid.transform;
                timelineList[i].transform.localScale = Vector3.one;
                timelineList[i].gameObject.SetActive(true);

                timelineList[i].WriteHistoryData(responceHistoryList[i - timelineRecord], this);

                timelineUserList.Add(timelineList[i].historyData.user_data);

                if (responceHistoryCount <= i) {
                    Debug.Log("<color=yellow>timelineCount break</color>");
                    break;
                }
            }

            // Notice avatars use the agree-size image (index 1).
            StartCoroutine(NoteNoticeAvatarTextureDownLoad(timelineUserList, timelineRecord,false));
            requestCount.from += requestCount.count;

            noteNoticeGrid.Reposition();

            if (responceHistoryList.Length > 0) {
                // The request anchor sits `noticeReadBy` cells before the end, or on cell 0.
                int readPosition = timelineList.Count - noticeReadBy;
                if (readPosition < 0)
                    readPosition = 0;
                requestAnchorObject.transform.parent = timelineList[readPosition].transform;
                requestAnchorObject.transform.localPosition = Vector3.zero;
            }

            if (requestCount.from < responceHistoryCount) {
                readAllFlag = false;
                Debug.Log("<color=red>NotReadAll</color>");
            } else {
                if (timelineList.Count == 0) {
                    timelineNoPostYet.text = "まだ通知はありません。";
                    timelineNoPostYet.gameObject.SetActive(true);
                }
                Debug.Log("RequestCount.From:" + requestCount.from + "ResponceTimelineCount" + responceHistoryCount);
                Debug.Log("<color=red>ReadAll</color>");
            }

            if (timelineList.Count > 0) {
                timelineNoPostYet.gameObject.SetActive(false);
            }

            if (firstFlag) {
                timelineScrollView.ResetPosition();
                Debug.Log("<color=green>FirstFadeOut</color>");
                LoadingManager.Instance.FadeOut();
                firstFlag = false;
            }

            if (reloadFlag) {
                preNoteStatus = noteStatus;
                noteStatus = NoteStatus.Timeline;
                timelineScrollView.ResetPosition();
                reloadFlag = false;
            }
            loadingPanel.SetActive(false);
            timelineRequestFlag = false;
        }

        /// <summary>
        /// Types 0/1 set a notice switch and 2/3 a permit switch. 1 and 3 give the on01/off02 pair
        /// that CommentFlagOnButtonOnClick uses when it sets comment_flag to 1; 0 and 2 give
        /// on02/off01. Other types change nothing.
        /// </summary>
        private void ButtonSpriteChange(int number, uint type) {
            Debug.Log("Num,Type:" + number + "," + type);
            switch (type) {
                case 0:
                    noticeOnButton[number].normalSprite = "switch_on02";
                    noticeOffButton[number].normalSprite = "switch_off01";
                    break;
                case 1:
                    noticeOnButton[number].normalSprite = "switch_on01";
                    noticeOffButton[number].normalSprite = "switch_off02";
                    break;
                case 2:
                    permitOnButton[number].normalSprite = "switch_on02";
                    permitOffButton[number].normalSprite = "switch_off01";
                    break;
                case 3:
                    permitOnButton[number].normalSprite = "switch_on01";
                    permitOffButton[number].normalSprite = "switch_off02";
                    break;

            }
        }

        //Header
        public void HeaderBackOnClick() {
            // What the header back button does depends on the status. From the timeline it leaves
            // the scene after clearing every static entry parameter, so the next visit starts
            // plain. From the detail view or an agree list it goes back one level. From the input
            // form it closes the form, or leaves the scene when the form was the entry point. From
            // the preview it returns to the form. In the options it goes up one level.
            switch (noteStatus) {
                case NoteStatus.Timeline:
                    LoadOtherUserID.ReSet();
                    Common.StaticManager.closetNoteFlag = 0;
                    Common.StaticManager.closetNoteAvatarId = 0;
                    Common.StaticManager.roomNoteScreenShot = null;
                    ToNoteSceneParam.data = null;
                    LoadingManager.Instance.FadeIn(() => CLifeSceneManager.LoadPrevScene());
                    break;
                case NoteStatus.Detail:
                    InputLabelReset();
                    DetailReload();
                    detailPanel.SetActive(false);
                    preNoteStatus = noteStatus;
                    noteStatus = NoteStatus.Timeline;
                    break;
                case NoteStatus.Agree:
                    agreePanel.SetActive(false);
                    preNoteStatus = noteStatus;
                    noteStatus = NoteStatus.Detail;
                    break;
                case NoteStatus.Input:
                    switch (Common.StaticManager.closetNoteFlag) {
                        case 0:
                            // The input form opened from a room screenshot or an omikuji result is
                            // the scene's entry point, so back leaves the scene.
                            if (StaticManager.roomNoteScreenShot != null) {
                                LoadOtherUserID.ReSet();
                                Common.StaticManager.closetNoteFlag = 0;
                                Common.StaticManager.closetNoteAvatarId = 0;
                                Common.StaticManager.roomNoteScreenShot = null;
                                LoadingManager.Instance.FadeIn(() => CLifeSceneManager.LoadPrevScene());
                            } else if (ToNoteSceneParam.data != null) {

                                ToNoteSceneParam.data = null;
                                LoadingManager.Instance.FadeIn(() => CLifeSceneManager.LoadPrevScene());
                            } else {
                                inputPanel.gameObject.SetActive(false);
                                InputReset();
                                InputLabelReset();
                            }
                            break;
                        case 1:
                            LoadingManager.Instance.FadeIn(() => CLifeSceneManager.LoadPrevScene());
                            break;
                    }
                    // Restores the status the form was opened from. This also runs when the scene
                    // is being left.
                    noteStatus = preNoteStatus;
                    
                    break;
                case NoteStatus.Preview:
                    previewPanel.SetActive(false);
                    PreviewReset();
                    noteStatus = NoteStatus.Input;
                    break;
                case NoteStatus.Option:
                    switch (optionStatus) {
                        case OptionStatus.Top:
                            // Closing the options from the top level restores the previous status
                            // and records Option as the previous one.
                            noteStatus = preNoteStatus;
                            preNoteStatus = NoteStatus.Option;
                            optionPanel.SetActive(false);
                            break;
                        case OptionStatus.Notice:
                            optionNoticePanel.SetActive(false);
                            break;
                        case OptionStatus.Permit:
                            optionPermitPanel.SetActive(false);
                            break;
                        case OptionStatus.AccessType:
                            optionAccessTypePanel.SetActive(false);
                            break;
                    }
                    optionHeaderLabel.text = "つぶやきノートの各設定";
                    optionStatus = OptionStatus.Top;
                    optionTopPanel.SetActive(true);
                    break;
            }
        }

        /// <summary>
        /// Clears the same static entry state as leaving from the timeline and loads the top scene.
        /// When the root is Garden and the previous scene was Omikuji, it sets the garden boot mode
        /// first.
        /// </summary>
        public void HeaderExitOnClick() {
            LoadOtherUserID.ReSet();
            Common.StaticManager.closetNoteFlag = 0;
            Common.StaticManager.closetNoteAvatarId = 0;
            Common.StaticManager.roomNoteScreenShot = null;
            ToNoteSceneParam.data = null;
            if (Common.CLifeSceneManager.RootSceneName == "Garden" && Common.CLifeSceneManager.PrevSceneName == "Omikuji") {
                Common.StaticManager.gardenBoot = Garden.BootMode.Inarin;
            }
            LoadingManager.Instance.FadeIn(() => CLifeSceneManager.LoadTopScene());
        }
        /// <summary>
        /// Hides the given popup object; used as a generic close handler.
        /// </summary>
        public void PopupExitOnClick(GameObject gO) {

            gO.SetActive(false);
        }

        public void HeaderOptionButtonOnClick() {
            Debug.Log("OptionButtonOnClick");
            RequestNoteGetUserOption();
        }
        public void HeaderTimelineOptionButtonOnClick() {
            Debug.Log("TimelineOptionButtonOnClick");
            timelineOptionPopupPanel.SetActive(true);
        }

        //タブボタンWasPressed
        public void SelectTabButton0OnClick() {
            // Shared pattern of the tab handlers: once the pools are complete, running avatar
            // downloads are stopped (their indexes point into the list about to be cleared) and
            // their busy flag is cleared by hand. Then the tab's sprites are set, the timeline is
            // cleared and the matching request is sent with reloadFlag set.
            Debug.Log("TabNum0");
            if (allReceiptMade) {
                StopAllCoroutines();
                timelineTexDLFlag = false;
            }
            TabSpriteControl(0);
            timelineOptionButton.gameObject.SetActive(true);
            timelineOptionPopupPanel.SetActive(false);

            reloadFlag = true;
            timelineRequestFlag = true;
            TimelineReload();
            // The first tab reopens whichever filter was chosen last; an unknown mode falls back
            // to the all timeline.
            switch (selectedTimelineMode) {
                case 0:
                    selectedTimeline = 0;
                    postingNote.gameObject.SetActive(true);
                    RequestAllTimeline();
                    break;
                case 1:
                    selectedTimeline = 2;
                    postingNote.gameObject.SetActive(false);
                    RequestUserTimeline();
                    break;
                case 2:
                    selectedTimeline = 3;
                    postingNote.gameObject.SetActive(false);
                    RequestFriendTimeline();
                    break;
                default:
                    Debug.Log("????");
                    selectedTimeline = 0;
                    postingNote.gameObject.SetActive(true);
                    RequestAllTimeline();
                    break;
            }
        }
        public void SelectTabButton1OnClick() {
            Debug.Log("TabNum1");
            if (allReceiptMade) {
                StopAllCoroutines();
                timelineTexDLFlag = false;
            }
            TabSpriteControl(1);
            timelineOptionButton.gameObject.SetActive(false);
            selectedTimeline = 1;
            reloadFlag = true;
            postingNote.gameObject.SetActive(false);
            TimelineReload();
            RequestOtherTimeline();
        }
        /// <summary>
        /// Sets the all-timeline filter: the first option sprite is lit, the mode is stored, and
        /// the posting note is shown.
        /// </summary>
        public void SelectAllTimeline() {
            Debug.Log("TabAll");
            if (allReceiptMade) {
                StopAllCoroutines();
                timelineTexDLFlag = false;
            }
            TabSpriteControl(0);
            timelineOptionButton0.normalSprite = "txt_refine_n01_on";
            timelineOptionButton1.normalSprite = "txt_refine_n02_off";
            timelineOptionButton2.normalSprite = "txt_refine_n03_off";
            timelineOptionPopupPanel.SetActive(false);
            selectedTimeline = 0;
            selectedTimelineMode = 0;
            reloadFlag = true;
            postingNote.gameObject.SetActive(true);
            TimelineReload();
            RequestAllTimeline();
        }
        /// <summary>
        /// Own-notes filter; the posting note is hidden because the chain starts at the origin on
        /// this tab.
        /// </summary>
        public void SelectMyTimeline() {
            Debug.Log("TabUser");
            if (allReceiptMade) {
                StopAllCoroutines();
                timelineTexDLFlag = false;
            }
            TabSpriteControl(0);
            timelineOptionButton0.normalSprite = "txt_refine_n01_off";
            timelineOptionButton1.normalSprite = "txt_refine_n02_on";
            timelineOptionButton2.normalSprite = "txt_refine_n03_off";
            timelineOptionPopupPanel.SetActive(false);
            selectedTimeline = 2;
            selectedTimelineMode = 1;
            reloadFlag = true;
            postingNote.gameObject.SetActive(false);
            TimelineReload();
            RequestUserTimeline();
        }
        /// <summary>
        /// Friends filter; same layout as the own-notes filter.
        /// </summary>
        public void SelectFriendTimeline() {
            Debug.Log("TabFriend");
            if (allReceiptMade) {
                StopAllCoroutines();
                timelineTexDLFlag = false;
            }
            TabSpriteControl(0);
            timelineOptionButton0.normalSprite = "txt_refine_n01_off";
            timelineOptionButton1.normalSprite = "txt_refine_n02_off";
            timelineOptionButton2.normalSprite = "txt_refine_n03_on";
            timelineOptionPopupPanel.SetActive(false);
            selectedTimeline = 3;
            selectedTimelineMode = 2;
            reloadFlag = true;
            postingNote.gameObject.SetActive(false);
            TimelineReload();
            RequestFriendTimeline();
        }
        /// <summary>
        /// Another user's own notes (selectedTimeline 4).
        /// </summary>
        public void SelectTabButton4OnClick() {
            Debug.Log("TabNum4");
            if (allReceiptMade) {
                StopAllCoroutines();
                timelineTexDLFlag = false;
            }
            TabSpriteControl(4);
            selectedTimeline = 4;
            reloadFlag = true;
            postingNote.gameObject.SetActive(false);
            TimelineReload();
            RequestUserTimeline();
        }
        /// <summary>
        /// Another user's other timeline (5), where the direct posting note is shown above the
        /// list.
        /// </summary>
        public void SelectTabButton5OnClick() {
            Debug.Log("TabNum5");
            if (allReceiptMade) {
                StopAllCoroutines();
                timelineTexDLFlag = false;
            }
            TabSpriteControl(5);
            selectedTimeline = 5;
            reloadFlag = true;
            postingNote.gameObject.SetActive(true);
            postingNote.avatarButton.pressed = Color.white;
            TimelineReload();
            RequestOtherTimeline();
        }

        /// <summary>
        /// Action history (6); it is loaded through RequestNoteActionHistory into notice cells, not
        /// note cells.
        /// </summary>
        public void SelectTabButton6OnClick() {
            Debug.Log("TabNum6");
            if (allReceiptMade) {
                StopAllCoroutines();
                timelineTexDLFlag = false;
            }
            TabSpriteControl(6);
             timelineOptionButton.gameObject.SetActive(false);
            selectedTimeline = 6;
            reloadFlag = true;
            postingNote.gameObject.SetActive(false);
            TimelineReload();
            Debug.Log("??");
            RequestNoteActionHistory();
        }

        //input
        public void CheckNoteButtonOnClick() {
            // Checks the current form and opens the preview. Notes and photo notes allow 1–500
            // characters. Direct notes allow up to 160 characters and up to 10 lines; CountLine
            // counts '\n' characters, so more than 9 means 11 or more lines. An invalid input only
            // shows a popup.
            switch (inputMode) {
                case InputMode.NoteInput:
                case InputMode.NoteUpdate:
                    if (noteInput.value.Length > 0 && noteInput.value.Length <= 500) {
                        notePostData.note_type = 1;
                        notePostData.note_description = noteInput.value;
                        noteStatus = NoteStatus.Preview;
                        normalPreview.WritePreviewData(notePostData,this);
                        normalPreview.gameObject.SetActive(true);
                        previewPanel.SetActive(true);
                    } else if (noteInput.value.Length > 500) {
                        Popup popup = Popup.Show("500文字以内で入力してください", PopupType.OK, 100, -5f);
                        popup.transform.parent = popupPanel.transform;
                    } else {
                        Popup popup = Popup.Show("文字を入力してください", PopupType.OK, 100, -5f);
                        popup.transform.parent = popupPanel.transform;
                    }
                    break;

                case InputMode.DirectInput:
                    if (CountLine(directInput.value) > 9 || directInput.value.Length > 160) {
                        Popup popup = Popup.Show("コメントは10行以内で投稿してください。", PopupType.OK, 100, -5f);
                        popup.transform.parent = popupPanel.transform;
                    } else if (directInput.value.Length == 0) {
                        Popup popup = Popup.Show("文字を入力してください", PopupType.OK, 100, -5f);
                        popup.transform.parent = popupPanel.transform;
                    } else {
                        // Direct notes are type 4 and show the counterpart's name, taken from the
                        // other user's profile.
                        notePostData.note_description = directInput.value;
                        notePostData.counterpart_user_name = savedOtherUserData.name;
                        notePostData.note_type = 4;
                        noteStatus = NoteStatus.Preview;
                        previewPanel.SetActive(true);
                        directPreview.gameObject.SetActive(true);
                        directPreview.WriteDirectPreviewData(notePostData,this);
                        previewPanel.SetActive(true);
                    }
                    break;
                case InputMode.DirectUpdate:
                    if (CountLine(directInput.value) > 9 || directInput.value.Length > 160) {
                        Popup popup = Popup.Show("コメントは10行以内で投稿してください。", PopupType.OK, 100, -5f);
                        popup.transform.parent = popupPanel.transform;
                    } else if (directInput.value.Length == 0) {
                        Popup popup = Popup.Show("文字を入力してください", PopupType.OK, 100, -5f);
                        popup.transform.parent = popupPanel.transform;
                    } else {
                        notePostData.note_description = directInput.value;
                        // When editing, the counterpart comes from the saved timeline note, or
                        // from the detail note on the history tab, where the saved entry holds
                        // history data.
                        if (selectedTimeline != 6) {
                            notePostData.counterpart_user_name = savedTimelineNote.noteData.counterpart_user_data.name;
                        } else {
                            notePostData.counterpart_user_name = noteDetail.noteData.counterpart_user_data.name;
                        }
                        noteStatus = NoteStatus.Preview;
                        previewPanel.SetActive(true);
                        directPreview.gameObject.SetActive(true);
                        directPreview.WriteDirectPreviewData(notePostData,this);
                        previewPanel.SetActive(true);
                    }
                    break;
                case InputMode.PhotoInput:
                    if (notePhotoInput.value.Length > 0 && notePhotoInput.value.Length <= 500) {
                        notePostData.note_type = 1;
                        notePostData.note_description = notePhotoInput.value;
                        noteStatus = NoteStatus.Preview;
                        // The photo preview uses the same 512×400 region of the saved texture as
                        // the room sprite built in Start.
                        normalPreview.coordinateSprite.sprite2D = Sprite.Create(savedCoordinateImage2D, new Rect(0, 0, 512, 400), Vector2.zero);
                        normalPreview.WritePreviewData(notePostData,this);
                        normalPreview.gameObject.SetActive(true);
                        previewPanel.SetActive(true);
                    } else if (notePhotoInput.value.Length > 500) {
                        Popup popup = Popup.Show("500文字以内で入力してください", PopupType.OK, 100, -5f);
                        popup.transform.parent = popupPanel.transform;
                    } else {
                        Popup popup = Popup.Show("文字を入力してください", PopupType.OK, 100, -5f);
                        popup.transform.parent = popupPanel.transform;
                    }
                    break;
                case InputMode.OmikujiInput:
                    // An omikuji note is checked like a photo note, but its preview has no photo.
                    if (notePhotoInput.value.Length > 0 && notePhotoInput.value.Length <= 500) {
                        notePostData.note_type = 1;
                        notePostData.note_description = notePhotoInput.value;
                        noteStatus = NoteStatus.Preview;
                        normalPreview.WritePreviewData(notePostData,this);
                        normalPreview.gameObject.SetActive(true);
                        previewPanel.SetActive(true);
                    } else if (notePhotoInput.value.Length > 500) {
                        Popup popup = Popup.Show("500文字以内で入力してください", PopupType.OK, 100, -5f);
                        popup.transform.parent = popupPanel.transform;
                    } else {
                        Popup popup = Popup.Show("文字を入力してください", PopupType.OK, 100, -5f);
                        popup.transform.parent = popupPanel.transform;
                    }
                    break;
            }
        }

        /// <summary>
        /// Sends the previewed note: the new-post modes add, the update modes update. Comments are
        /// not sent here; they go through PostCommentButtonOnClick.
        /// </summary>
        public void PostNoteButtonOnClick() {
            switch (inputMode) {
                case InputMode.NoteInput:
                case InputMode.DirectInput:
                case InputMode.PhotoInput:
                case InputMode.OmikujiInput:
                    PostNoteAddExecute();
                    break;
                case InputMode.NoteUpdate:
                case InputMode.DirectUpdate:
                    PostNoteUpdateExecute();
                    break;
                case InputMode.CommentInput:
                    break;
                case InputMode.CommentUpdate:
                    break;
            }
        }

        /// <summary>
        /// Builds the reply preview. Only the line limit is checked here; the length is reflected
        /// by ReplyInputValueOnChange's confirm sprite. The parent id comes from the comment being
        /// replied to.
        /// </summary>
        public void CheckCommentButtonOnClick() {
            if (CountLine(replyInput.value) > 9) {
                Popup popup = Popup.Show("コメントは10行以内で投稿してください。", PopupType.OK, 100, -5f);
                popup.transform.parent = popupPanel.transform;
                
            } else {
                commentPostData.comment = replyInput.value;
                commentPostData.parent_comment_id = savedComment.commentData.comment_id;
                noteStatus = NoteStatus.Preview;
                previewPanel.SetActive(true);
                commentPreview.gameObject.SetActive(true);
                commentPreview.avatarButton.normalSprite2D = myAvatarSpriteR;
                commentPreview.WritePreviewData(commentPostData,savedTimelineNote);
            }
        }

        /// <summary>
        /// A comment passed in replaces the stored text. From the timeline it is posted as a
        /// top-level comment on the saved note, from the detail view the detail input is posted,
        /// and from a preview the reply is posted or the edit sent.
        /// </summary>
        public void PostCommentButtonOnClick(string comment = null) {
            commentPostData.comment = comment != null ? comment : commentPostData.comment;

            switch (noteStatus) {
                case NoteStatus.Timeline:
                    if(CountLine(commentPostData.comment)>9) {
                        Popup popup = Popup.Show("コメントは10行以内で投稿してください。", PopupType.OK, 100, -5f);
                        popup.transform.parent = popupPanel.transform;
                    } else {
                        SendCommentData(savedTimelineNote.noteData.note_type, savedTimelineNote.noteData.note_id, 0, commentPostData.comment);
                    }

                    break;
                case NoteStatus.Detail:
                    if (CountLine(commentInput.value) > 9) {
                        Popup popup = Popup.Show("コメントは10行以内で投稿してください。", PopupType.OK, 100, -5f);
                        popup.transform.parent = popupPanel.transform;
                    } else {
                        SendCommentData(noteDetail.noteData.note_type, noteDetail.noteData.note_id, 0, commentInput.value);
                    }

                    break;
                case NoteStatus.Preview:
                    switch (inputMode) {
                        case InputMode.CommentInput:
                            if (selectedTimeline != 6) {
                                SendCommentData(savedTimelineNote.noteData.note_type, savedTimelineNote.noteData.note_id, commentPostData.parent_comment_id, commentPostData.comment);
                            } else {
                                SendCommentData(savedTimelineNote.historyData.note_type, savedTimelineNote.historyData.note_id, commentPostData.parent_comment_id, commentPostData.comment);
                            }
                            break;
                        case InputMode.CommentUpdate:
                            if (selectedTimeline != 6) {
                                SendCommentUpdate(savedTimelineNote.noteData.note_type, savedTimelineNote.noteData.note_id, savedComment.commentData.comment_id, commentPostData.comment);
                            } else {
                                SendCommentUpdate(savedTimelineNote.historyData.note_type, savedTimelineNote.historyData.note_id,commentPostData.parent_comment_id, commentPostData.comment);
                            }
                            break;
                    }

                    break;
            }
        }


        //ノート新規投稿
        public void InputFormButtonOnClick() {
            // Resets the form, then opens the note form on the own screen or the direct-board form
            // on another user's screen. The delete button is hidden because nothing exists to
            // delete yet.
            InputReset();
            InputLabelReset();
            switch (LoadOtherUserID.otherUserFlag) {
                case 0:
                    inputHeaderLabel.text = "ノート投稿";
                    inputMode = InputMode.NoteInput;
                    noteInputFrame.gameObject.SetActive(true);
                    noteDeleteButton.gameObject.SetActive(false);
                    break;
                case 1:
                    inputHeaderLabel.text = "あいさつ伝言板への投稿";
                    inputMode = InputMode.DirectInput;
                    directInputFrame.gameObject.SetActive(true);
                    directDeleteButton.gameObject.SetActive(false);
                    break;
            }
            preNoteStatus = noteStatus;
            noteStatus = NoteStatus.Input;
            inputPanel.SetActive(true);
        }
        
        /// <summary>
        /// Copies the saved timeline note or the detail note into notePostData and opens its edit
        /// form. Type 1 opens the note form and type 4 the direct form; any other type leaves
        /// inputMode unchanged.
        /// </summary>
        public void EditButtonOnClick() {
            switch (noteStatus) {
                case NoteStatus.Timeline:
                    notePostData = ConvertNoteData.ToPost(savedTimelineNote.noteData);
                    break;
                case NoteStatus.Detail:
                    notePostData = ConvertNoteData.ToPost(noteDetail.noteData);
                    break;
            }
            switch (notePostData.note_type) {
                case 1:
                    inputMode = InputMode.NoteUpdate;
                    break;
                case 4:
                    inputMode = InputMode.DirectUpdate;
                    break;
            }
            directInputFrame.gameObject.SetActive(notePostData.note_type == 4);
            directDeleteButton.gameObject.SetActive(notePostData.note_type == 4);
            noteInputFrame.gameObject.SetActive(notePostData.note_type == 1);
            noteDeleteButton.gameObject.SetActive(notePostData.note_type == 1);
            switch (inputMode) {
                case InputMode.NoteUpdate:
                    noteInputCategoryLabel.text = SetCategoryText(notePostData.category_id);
                    noteInputAccessTypeLabel.text = SetAccessTypeText(notePostData.access_type);
                    noteInput.value = notePostData.note_description;
                    // Calls the switch handlers so the sprites and comment_flag both match the
                    // note being edited.
                    switch (notePostData.comment_flag) {
                        case 0:
                            CommentFlagOffButtonOnClick();
                            break;
                        case 1:
                            CommentFlagOnButtonOnClick();
                            break;
                    }
                    break;
                case InputMode.DirectUpdate:
                    directInput.value = notePostData.note_description;
                    break;
            }
            preNoteStatus = noteStatus;
            noteStatus = NoteStatus.Input;
            inputPanel.SetActive(true);
        }

        /// <summary>
        /// Asks for confirmation and deletes the note held in notePostData, which EditButtonOnClick
        /// filled.
        /// </summary>
        public void NoteDeleteButtonOnCLick() {
            Popup popup = Popup.Show("このノートを削除します。\n削除すると記事もコメントも\n元に戻せませんがよろしいですか？", PopupType.OK_Cancel, 100, -5f);
            popup.transform.parent = popupPanel.transform;
            popup.OnClickOk += () => {
                PostNoteDeleteExecute();
            };
            
        }

        /// <summary>
        /// Opens the reply form under a read-only copy of the comment being answered and pre-fills
        /// "to:&lt;name&gt;さん" and a newline.
        /// </summary>
        public void ReplyCommentButtonOnClick() {
            inputMode = InputMode.CommentInput;
            preNoteStatus = noteStatus;
            noteStatus = NoteStatus.Input;
            commentInputFrame.gameObject.SetActive(true);
            repliedComment.gameObject.SetActive(true);

            repliedComment.avatarButton.normalSprite2D = savedComment.avatarButton.normalSprite2D;

            repliedComment.WriteCommentData(savedComment.commentData, noteDetail);
            repliedComment.menuButton.gameObject.SetActive(false);
            repliedComment.replyButton.gameObject.SetActive(false);
            repliedComment.commentFrame.ResetAndUpdateAnchors();
            replyInputFrame.gameObject.SetActive(true);
            // The reply box is anchored to the copied comment's label, with one set of offsets for
            // self_flag 0 and another for 1.
            switch (repliedComment.commentData.user_data.self_flag) {
                case 0:
                    replyInputFrame.SetAnchor(repliedComment.commentLabel.gameObject, 0f, -38, 0f, -330, 1f, 162, 0f, -77);
                    break;
                case 1:
                    replyInputFrame.SetAnchor(repliedComment.commentLabel.gameObject, 0f, -157, 0f, -330, 1f, 43, 0f, -77);
                    break;
            }
            replyInputFrame.ResetAndUpdateAnchors();

            replyInput.value = "to:" + savedComment.commentData.user_data.name + "さん\n";
            commentDeleteButton.gameObject.SetActive(false);
            inputPanel.SetActive(true);
        }

        /// <summary>
        /// Opens the category list scrolled back to the top.
        /// </summary>
        public void CategoryButtonOnClick() {
            categorySelectScrollView.ResetPosition();
            categoryPopupPanel.SetActive(true);
        }

        public void AccessTypeButtonOnClick() {
            accessTypePopupPanel.SetActive(true);
        }


        /// <summary>
        /// Sets comment_flag to 1 and lights the switch of whichever form is in use; the photo and
        /// omikuji forms share one switch.
        /// </summary>
        public void CommentFlagOnButtonOnClick() {
            switch (inputMode) {
                case InputMode.NoteInput:
                case InputMode.NoteUpdate:
                    noteCommentOnButton.normalSprite = "switch_on01";
                    noteCommentOffButton.normalSprite = "switch_off02";
                    break;
                case InputMode.PhotoInput:
                case InputMode.OmikujiInput:
                    photoCommentOnButton.normalSprite = "switch_on01";
                    photoCommentOffButton.normalSprite = "switch_off02";
                    break;
            }
            notePostData.comment_flag = 1;
        }
        /// <summary>
        /// Sets comment_flag to 0 and shows the switch as off in the form in use.
        /// </summary>
        public void CommentFlagOffButtonOnClick() {
            switch (inputMode) {
                case InputMode.NoteInput:
                case InputMode.NoteUpdate:
                    noteCommentOnButton.normalSprite = "switch_on02";
                    noteCommentOffButton.normalSprite = "switch_off01";
                    break;
                case InputMode.PhotoInput:
                case InputMode.OmikujiInput:
                    photoCommentOnButton.normalSprite = "switch_on02";
                    photoCommentOffButton.normalSprite = "switch_off01";
                    break;
            }
            notePostData.comment_flag = 0;
        }

        /// <summary>
        /// Opens the report popup for the saved note (comment id 0) and closes the note menu.
        /// </summary>
        public void NoteReportButtonOnCLick() {
            Debug.Log("NoteReportButtonOnClick");
            
            Report.ReportPopup reportPopup = Report.ReportPopup.Show(savedTimelineNote.noteData.user_id, Report.TargetType.Note, savedTimelineNote.noteData.note_type, savedTimelineNote.noteData.note_id, 0, 50, -5f);
            reportPopup.transform.parent = popupPanel.transform;
            reportPopup.transform.localScale = Vector3.one;
            reportPopup.transform.localPosition = Vector3.zero;
            otherNotePopupPanel.SetActive(false);
        }

        /// <summary>
        /// Reports the saved comment; the note ids come from the note cell the comment belongs to.
        /// </summary>
        public void CommentReportButtonOnCLick() {
            Debug.Log("CommentReportButtonOnClick");
            Report.ReportPopup reportPopup = Report.ReportPopup.Show(savedComment.commentData.user_id, Report.TargetType.Note, savedComment.nPS.noteData.note_type, savedComment.nPS.noteData.note_id, savedComment.commentData.comment_id, 50, -5f);
            reportPopup.transform.parent = popupPanel.transform;
            reportPopup.transform.localScale = Vector3.one;
            reportPopup.transform.localPosition = Vector3.zero;
            otherCommentPopupPanel.SetActive(false);
        }

        //コメント編集
        public void CommentEditButtonOnClick() {
            // Opens the edit form for the saved comment, with its text filled in and the delete
            // button shown. preNoteStatus records where the edit started, for CheckCommentUpdate.
            Debug.Log("CommentEditButtonOnClick");
            inputPanel.SetActive(true);
            commentInputFrame.gameObject.SetActive(true);

            replyInputFrame.gameObject.SetActive(true);
            replyInputFrame.SetAnchor(commentInputFrame.gameObject, 0f, 12, 1f, -253, 1f, -12, 1f, 0);
            replyInputFrame.ResetAndUpdateAnchors();

            replyInput.value = savedComment.commentData.comment;
            commentDeleteButton.gameObject.SetActive(true);
            commentPostData = ConvertNoteData.ToPost(savedComment.commentData);
            preNoteStatus = noteStatus;
            noteStatus = NoteStatus.Input;
            inputMode = InputMode.CommentUpdate;
            myCommentPopupPanel.SetActive(false);
        }

        /// <summary>
        /// After confirmation, deletes the saved comment from the note its cell belongs to.
        /// </summary>
        public void CommentDeleteButtonOnClick() {
            Debug.Log("CommentDeleteButtonOnClick");
            Popup popup = Popup.Show("このコメントを削除します。\n削除すると元に戻せませんが\nよろしいですか？", PopupType.OK_Cancel, 100, -5f);
            popup.transform.parent = popupPanel.transform;
            popup.OnClickOk += () => {
                SendCommentDelete(savedComment.nPS.noteData.note_type,savedComment.nPS.noteData.note_id,savedComment.commentData.comment_id);
            };
        }

        //Option
        public void OptionTopNoticeButtonOnClick() {
            // Each option-top button sets optionStatus before showing its sub-panel, because the
            // header back button and the switch handler read it.
            optionStatus = OptionStatus.Notice;
            optionHeaderLabel.text = "通知設定";
            optionTopPanel.SetActive(false);
            optionNoticePanel.SetActive(true);
        }

        public void OptionTopAccessTypeButtonOnClick() {
            optionStatus = OptionStatus.AccessType;
            optionHeaderLabel.text = "公開範囲一括変更";
            optionTopPanel.SetActive(false);
            optionAccessTypePanel.SetActive(true);
        }
        public void OptionTopPermitButtonOnClick() {
            optionStatus = OptionStatus.Permit;
            optionHeaderLabel.text = "許可設定";
            optionTopPanel.SetActive(false);
            optionPermitPanel.SetActive(true);
        }

        /// <summary>
        /// Forwards a switch press. `type` must already be in ButtonSpriteChange's range: 0/1 for
        /// notices, 2/3 for permits.
        /// </summary>
        public void OptionSwitchOnClick(int number,uint type) {
            SendNoteUserOptionUpdateExecute(number, type);

        }
        /// <summary>
        /// Names the chosen access type in a confirmation popup; the batch update is sent only
        /// after OK.
        /// </summary>
        public void OptionAccessTypeButtonOnClick(uint type) {

            string accesstypeString = string.Empty;
            switch (type) {
                case 1:
                    accesstypeString = "全体公開（広場にも公開）";
                    break;
                case 2:
                    accesstypeString = "全体公開（広場には公開しない）";
                    break;
                case 3:
                    accesstypeString = "友だちのみ公開";
                    break;
                case 4:
                    accesstypeString = "非公開";
                    break;
            }
            Popup popup = Popup.Show("公開範囲の異なる全てのノートも\n" + accesstypeString + "\nに一括で変更されます。\n※非公開ノートも変更されます。\n\n本当によろしいですか？",PopupType.OK_Cancel, 100, -5f);
            popup.transform.parent = popupPanel.transform;
            popup.OnClickOk+= () => {
                SendNoteBatchUpdateExecute(type);
            };
        }

        //入力文字数関係
        private int CountLine (string s) { return s.Length - s.Replace("\n", string.Empty).Length; }

        //入力文字数
        public void NoteInputValueOnChange() {
            // Lights the confirm button when the text has 1–500 characters; this check runs before
            // filtering. The text is then rebuilt without any UTF-16 surrogate units, which drops
            // characters outside the Basic Multilingual Plane such as most emoji, and the "n /
            // 500" counter is updated from the filtered text.
            string validText = string.Empty;
            switch (inputMode) {
                case InputMode.NoteInput:
                case InputMode.NoteUpdate:
                    if (noteInput.value.Length > 0 && noteInput.value.Length <= 500) {
                        noteConfirmButton.normalSprite = "bt_confi01";
                    } else {
                        noteConfirmButton.normalSprite = "bt_confi02";
                    }
                    char[] noteInputValueArray = noteInput.value.ToCharArray();
                    for (int i = 0; i < noteInput.value.Length; i++) {
                        if (Char.IsSurrogate(noteInputValueArray[i]))
                            continue;
                        validText += noteInputValueArray[i];
                    }
                    noteInput.value = validText;
                    noteInputLabelLength.text = noteInput.value.Length + " / 500";
                    break;
                case InputMode.PhotoInput:
                case InputMode.OmikujiInput:
                    if (notePhotoInput.value.Length > 0 && notePhotoInput.value.Length <= 500) {
                        photoConfirmButton.normalSprite = "bt_confi01";
                    } else {
                        photoConfirmButton.normalSprite = "bt_confi02";
                    }
                    noteInputValueArray = notePhotoInput.value.ToCharArray();
                    for (int i = 0; i < notePhotoInput.value.Length; i++) {
                        if (Char.IsSurrogate(noteInputValueArray[i]))
                            continue;
                        validText += noteInputValueArray[i];
                    }
                    notePhotoInput.value = validText;
                    photoInputLabelLength.text = notePhotoInput.value.Length + " / 500";
                    break;
            }

        }

        /// <summary>
        /// The confirm sprite is lit for 1–160 characters with fewer than 10 newlines; surrogate
        /// units are then stripped, as in the note input.
        /// </summary>
        public void DirectInputValueOnChange() {
            if (directInput.value.Length > 0 && directInput.value.Length <= 160 && CountLine(directInput.value) < 10) {
                directConfirmButton.normalSprite = "bt_confi01";
            } else {
                directConfirmButton.normalSprite = "bt_confi02";
            }
            string validText = string.Empty;
            char[] noteInputValueArray = directInput.value.ToCharArray();
            for (int i = 0; i < directInput.value.Length; i++) {
                if (Char.IsSurrogate(noteInputValueArray[i]))
                    continue;
                validText += noteInputValueArray[i];
            }
            directInput.value = validText;
        }

        /// <summary>
        /// Only strips surrogate units; the detail comment input has no counter or confirm sprite.
        /// </summary>
        public void CommentInputValueOnChange() {
            string validText = string.Empty;
            char[] noteInputValueArray = commentInput.value.ToCharArray();
            for (int i = 0; i < commentInput.value.Length; i++) {
                if (Char.IsSurrogate(noteInputValueArray[i]))
                    continue;
                validText += noteInputValueArray[i];
            }
            commentInput.value = validText;
        }

        /// <summary>
        /// Same rules as the direct input: 1–160 characters and fewer than 10 newlines light the
        /// confirm button, then surrogates are stripped.
        /// </summary>
        public void ReplyInputValueOnChange() {
            if (replyInput.value.Length > 0 && replyInput.value.Length <= 160 && CountLine(replyInput.value) < 10) {
                commentConfirmButton.normalSprite = "bt_confi01";
            } else {
                commentConfirmButton.normalSprite = "bt_confi02";
            }
            string validText = string.Empty;
            char[] noteInputValueArray = replyInput.value.ToCharArray();
            for (int i = 0; i < replyInput.value.Length; i++) {
                if (Char.IsSurrogate(noteInputValueArray[i]))
                    continue;
                validText += noteInputValueArray[i];
            }
            replyInput.value = validText;
        }
        //選択カテゴリ
        public void SelectCategory(Data.CategoryData cD) {

            // Writes the chosen category name and placeholder into the form in use and stores the
            // id for the post. In the direct and comment modes only the id changes.
            switch (inputMode) {
                case InputMode.NoteInput:
                case InputMode.NoteUpdate:
                    noteInputCategoryLabel.text = cD.name;
                    SetInputDefaultText(noteInput, cD.category_id);
                    break;
                case InputMode.PhotoInput:
                case InputMode.OmikujiInput:
                    photoInputCategoryLabel.text = cD.name;
                    SetInputDefaultText(notePhotoInput, cD.category_id);
                    break;
            }
            notePostData.category_id = cD.category_id;
            categoryPopupPanel.SetActive(false);
        }

        //選択公開範囲
        public void SelectAccessType(string aT, uint id) {
            // Shows the access type name in the form in use and stores its id for the post.
            switch (inputMode) {
                case InputMode.NoteInput:
                case InputMode.NoteUpdate:
                    noteInputAccessTypeLabel.text = aT;
                    break;
                case InputMode.PhotoInput:
                case InputMode.OmikujiInput:
                    photoInputAccessTypeLabel.text = aT;
                    break;
            }
            notePostData.access_type = id;
            accessTypePopupPanel.SetActive(false);
        }

        //カテゴリ名返答
        public string SetCategoryText(uint cId) {
            // Searches the cached categories linearly; with duplicate ids the last match wins, and
            // an unknown id or an empty cache returns "不明".
            string categoryText = "不明";
            for (int i = 0; i < savedCategoryDataList.Count; i++) {
                if (savedCategoryDataList[i].category_id == cId) {
                    categoryText = savedCategoryDataList[i].name;
                }

            }

            return categoryText;
        }

        //公開範囲名返答
        public string SetAccessTypeText(uint aId) {
            // The short names for access types 1–4, as shown in the input forms; "全体と広場" is also
            // the PlayerPrefs default for id 1 in InputLabelReset. Any other id gives "不明".
            string accessTypeText = string.Empty;
            switch (aId) {
                case 1:
                    accessTypeText = "全体と広場";
                    break;
                case 2:
                    accessTypeText = "全体";
                    break;
                case 3:
                    accessTypeText = "友だちのみ";
                    break;
                case 4:
                    accessTypeText = "非公開";
                    break;
                default:
                    accessTypeText = "不明";
                    break;
            }
            return accessTypeText;
        }

        /// <summary>
        /// Sets both the visible label and defaultText, so the placeholder changes at once and
        /// stays when the field is emptied. Ids 1–26 have their own hint; any other id gets a
        /// generic one.
        /// </summary>
        public void SetInputDefaultText(UIInput input,uint cID) {
            switch (cID) {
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
                case 26:
                    input.label.text = "占いについて書いてみよう♪";
                    input.defaultText = "占いについて書いてみよう♪";
                    break;
                default:
                    input.label.text = "気軽に書いてみよう♪";
                    input.defaultText = "気軽に書いてみよう";
                    break;
            }
        }

        //タブスプライト変更用;
        private void TabSpriteControl(int tab) {
            // Marks one tab as chosen: its label gets "383c3c" and its frame bt_tab01, and the
            // other tabs in its group get "666869" and bt_tab02. Tabs 0–3 and 6 write slots 0–2,
            // tabs 4–5 write slots 3–4; 3 sets every frame to bt_tab02.
            Debug.Log("tabSpriteControl");
            switch (tab) {
                case 0:
                    timelineTabLabel[0].color = "383c3c".ToColor();
                    timelineTabLabel[1].color = "666869".ToColor();
                    timelineTabLabel[2].color = "666869".ToColor();
                    timelineTabFrame[0].normalSprite = "bt_tab01";
                    timelineTabFrame[1].normalSprite = "bt_tab02";
                    timelineTabFrame[2].normalSprite = "bt_tab02";
                    break;
                case 1:
                    timelineTabLabel[0].color = "666869".ToColor();
                    timelineTabLabel[1].color = "383c3c".ToColor();
                    timelineTabLabel[2].color = "666869".ToColor();
                    timelineTabFrame[0].normalSprite = "bt_tab02";
                    timelineTabFrame[1].normalSprite = "bt_tab01";
                    timelineTabFrame[2].normalSprite = "bt_tab02";
                    break;
                case 2:
                    timelineTabLabel[0].color = "383c3c".ToColor();
                    timelineTabLabel[1].color = "666869".ToColor();
                    timelineTabLabel[2].color = "666869".ToColor();
                    timelineTabFrame[0].normalSprite = "bt_tab02";
                    timelineTabFrame[1].normalSprite = "bt_tab02";
                    timelineTabFrame[2].normalSprite = "bt_tab01";
                    break;
                case 3:
                    timelineTabLabel[0].color = "383c3c".ToColor();
                    timelineTabLabel[1].color = "666869".ToColor();
                    timelineTabLabel[2].color = "666869".ToColor();
                    timelineTabFrame[0].normalSprite = "bt_tab02";
                    timelineTabFrame[1].normalSprite = "bt_tab02";
                    timelineTabFrame[2].normalSprite = "bt_tab02";
                    break;
                case 4:
                    timelineTabLabel[3].color = "383c3c".ToColor();
                    timelineTabLabel[4].color = "666869".ToColor();
                    timelineTabFrame[3].normalSprite = "bt_tab01";
                    timelineTabFrame[4].normalSprite = "bt_tab02";
                    break;
                case 5:
                    timelineTabLabel[3].color = "666869".ToColor();
                    timelineTabLabel[4].color = "383c3c".ToColor();
                    timelineTabFrame[3].normalSprite = "bt_tab02";
                    timelineTabFrame[4].normalSprite = "bt_tab01";
                    break;
                case 6:
                    timelineTabLabel[0].color = "666869".ToColor();
                    timelineTabLabel[1].color = "666869".ToColor();
                    timelineTabLabel[2].color = "383c3c".ToColor();
                    timelineTabFrame[0].normalSprite = "bt_tab02";
                    timelineTabFrame[1].normalSprite = "bt_tab02";
                    timelineTabFrame[2].normalSprite = "bt_tab01";
                    break;

                default:
                    break;
            }
        }

        //DataReload関係メソッド
        //タイムラインリロード
        private void TimelineReload() {
            // Moves every placed cell back to receiptPanel, resets the paging cursor and the
            // scroll position, and resets takeOutCount so the pools hand out cells from the start
            // again.
            requestCount.from = 0;
            timelineScrollView.ResetPosition();
            for (int i = 0; i < timelineList.Count; i++) {
                // Normal note cells have their text cleared and the line limit lifted, so a reused
                // cell shows nothing from its previous note.
                if (timelineList[i].noteData.note_type == 1) {
                    timelineList[i].descriptionLabel.maxLineCount = 0;
                    timelineList[i].descriptionLabel.text = string.Empty;
                }
                // The avatar is hidden until the next download sets a new sprite and shows it
                // again.
                timelineList[i].avatarButton.gameObject.SetActive(false);
                timelineList[i].transform.parent = receiptPanel.transform;
                timelineList[i].transform.localPosition = Vector3.zero;
                timelineList[i].transform.localScale = Vector3.one;
            }
            timelineList.Clear();
            takeOutCount.Reset();
        }

        /// <summary>
        /// Returns the detail's comment and agree cells to the pool and hides the detail prefabs
        /// and columns. myAgreeDetailFlag is cleared so the next agree writes a new cell.
        /// </summary>
        private void DetailReload() {
            myAgreeDetailFlag = false;
            columnGridDetail.agreeColumn.gameObject.SetActive(false);
            columnGridDetail.commentColumn.gameObject.SetActive(false);
            normalNoteDetail.gameObject.SetActive(false);
            directNoteDetail.gameObject.SetActive(false);
            birthdayNoteDetail.gameObject.SetActive(false);
            detailScrollView.ResetPosition();
            agreeScrollView.ResetPosition();
            for (int i = 0; i < commentList.Count; i++) {
                commentList[i].avatarButton.gameObject.SetActive(false);
                commentList[i].transform.parent = receiptPanel.transform;
                commentList[i].transform.localPosition = Vector3.zero;
                commentList[i].transform.localScale = Vector3.one;
            }
            for (int i = 0; i < agreeList.Count; i++) {
                agreeList[i].avatarButton.gameObject.SetActive(false);
                agreeList[i].transform.parent = receiptPanel.transform;
                agreeList[i].transform.localScale = Vector3.one;
            }
            takeOutCount.comment = 0;
            takeOutCount.agree = 0;
        }

        /// <summary>
        /// Empties every input, shows both comment switches as on, and picks the default category
        /// and access type for the entry mode. Plain entry reads the last choice from PlayerPrefs
        /// (default category 6 "自己紹介" and access 1). Omikuji, room and closet entry use fixed
        /// categories 26, 3 and 2. The access type always comes from PlayerPrefs.
        /// </summary>
        private void InputLabelReset() {
            noteInput.value = string.Empty;
            notePhotoInput.value = string.Empty;
            directInput.value = string.Empty;
            commentInput.value = string.Empty;
            replyInput.value = string.Empty;
            noteCommentOnButton.normalSprite = "switch_on01";
            noteCommentOffButton.normalSprite = "switch_off02";
            photoCommentOnButton.normalSprite = "switch_on01";
            photoCommentOffButton.normalSprite = "switch_off02";
            switch (StaticManager.closetNoteFlag) {
                case 0:
                    if (StaticManager.roomNoteScreenShot == null) {
                        if (ToNoteSceneParam.data == null) {
                            noteInputCategoryLabel.text = PlayerPrefs.GetString("NoteCategoryPPString", "自己紹介");
                            notePostData.category_id = (uint)PlayerPrefs.GetInt("NoteCategoryPPInt", 6);
                            noteInputAccessTypeLabel.text = PlayerPrefs.GetString("NoteAccessTypePPString", "全体と広場");
                            notePostData.access_type = (uint)PlayerPrefs.GetInt("NoteAccessTypePPInt", 1);
                        } else {
                            photoInputCategoryLabel.text = "占い";
                            notePostData.category_id = 26;
                            photoInputAccessTypeLabel.text = PlayerPrefs.GetString("NoteAccessTypePPString", "全体と広場");
                            notePostData.access_type = (uint)PlayerPrefs.GetInt("NoteAccessTypePPInt", 1);
                        }
                       
                    } else {
                        photoInputCategoryLabel.text = "お部屋インテリア";
                        notePostData.category_id = 3;
                        photoInputAccessTypeLabel.text = PlayerPrefs.GetString("NoteAccessTypePPString", "全体と広場");
                        notePostData.access_type = (uint)PlayerPrefs.GetInt("NoteAccessTypePPInt", 1);
                    }
                    break;
                case 1:
                    photoInputCategoryLabel.text = "アバターコーデ";
                    notePostData.category_id = 2;
                    photoInputAccessTypeLabel.text = PlayerPrefs.GetString("NoteAccessTypePPString", "全体と広場");
                    notePostData.access_type = (uint)PlayerPrefs.GetInt("NoteAccessTypePPInt", 1);
                    break;
            }
            directInput.label.text = "あいさつなどの伝言を残せます";
            commentInput.label.text = "コメントを書いてみましょう。";
            replyInput.label.text = "コメントを書いてみましょう";
            // The placeholders follow the chosen category; with no saved choice, category 6 gives
            // "自己紹介を書いてみよう♪".
            SetInputDefaultText(noteInput, notePostData.category_id);
            SetInputDefaultText(notePhotoInput, notePostData.category_id);
            
        }

        /// <summary>
        /// Replaces notePostData and commentPostData and hides every input frame. InputLabelReset
        /// writes the category and access type into notePostData, so it has to run after this call
        /// for those values to remain.
        /// </summary>
        private void InputReset() {
            notePostData = new NotePostData();
            notePostData.comment_flag = 1;
            commentPostData = new CommentPostData();
            noteInputFrame.gameObject.SetActive(false);
            directInputFrame.gameObject.SetActive(false);
            photoInputFrame.gameObject.SetActive(false);
            commentInputFrame.gameObject.SetActive(false);
            replyInputFrame.gameObject.SetActive(false);
            repliedComment.gameObject.SetActive(false);
        }

        /// <summary>
        /// Hides the three preview prefabs; the preview panel itself is closed by the callers.
        /// </summary>
        private void PreviewReset() {
            normalPreview.gameObject.SetActive(false);
            directPreview.gameObject.SetActive(false);
            commentPreview.gameObject.SetActive(false);
        }

        /// <summary>
        /// Runs when a drag is released. A pull below reloadDistance reloads the selected tab from
        /// the top, unless a reload, an avatar download or a page request is still running.
        /// Otherwise, when the request anchor is above requestDistance and pages remain, the next
        /// page of the selected tab is requested.
        /// </summary>
        public void ScrollViewControl() {
            //mostDistance
            if (reloadAnchorObject.transform.position.y < reloadDistance) {
                if (!reloadFlag && !timelineTexDLFlag && !timelineRequestFlag) {
                    reloadFlag = true;
                    Debug.Log("ReloadTimeline");
                    TimelineReload();
                    switch (selectedTimeline) {
                        case 0:
                            RequestAllTimeline();
                            break;
                        case 1:
                            RequestOtherTimeline();
                            break;
                        case 2:
                            RequestUserTimeline();
                            break;
                        case 3:
                            RequestFriendTimeline();
                            break;
                        case 4:
                            RequestUserTimeline();
                            break;
                        case 5:
                            RequestOtherTimeline();
                            break;
                        case 6:
                            Debug.Log("??");
                            RequestNoteActionHistory();
                            break;
                    }

                } else {
                    Debug.Log("Wait!!!!!!!!!!!!!!!!!!!!");
                }
            }
            //readMostANCHOR

            else if ((requestAnchorObject.transform.position.y > requestDistance)) {
                Debug.Log("Distance:" + requestAnchorObject.transform.position.y + ":" + requestDistance);
                if (!readAllFlag && !timelineRequestFlag) {
                    Debug.Log("ReadTimeline");
                    // The flag is set before the request so a second release during the same
                    // request is ignored.
                    timelineRequestFlag = true;
                    switch (selectedTimeline) {
                        case 0:
                            RequestAllTimeline();
                            break;
                        case 1:
                            RequestOtherTimeline();
                            break;
                        case 2:
                            RequestUserTimeline();
                            break;
                        case 3:
                            RequestFriendTimeline();
                            break;
                        case 4:
                            RequestUserTimeline();
                            break;
                        case 5:
                            RequestOtherTimeline();
                            break;
                        case 6:
                            Debug.Log("??");
                            RequestNoteActionHistory();
                            break;
                    }
                }
            }

        }

        /// <summary>
        /// Runs after the end of the first frame and builds 100 comment and 100 agree cells. That
        /// count sets the 100-agree limit in the agree callbacks. When it finishes, the tab
        /// handlers may stop coroutines.
        /// </summary>
        IEnumerator ReceiptMaker2() {
            yield return new WaitForEndOfFrame();

            var commentObject = new GameObject[100];
            for (int i = 0; i < 100; i++) {
                commentObject[i] = Instantiate(commentPrefab, receiptPanel.transform) as GameObject;
                commentObject[i].transform.localPosition = Vector3.zero;
                commentObject[i].transform.localScale = Vector3.one;
                commentObject[i].name = "Comment" + "[" + receiptCount.comment + "]";
                receiptCount.comment++;
            }
            for (int i = 0; i < 100; i++) {
                commentList.Add(commentObject[i].GetComponent<CommentPrefabScript>());
            }
            var agreeObject = new GameObject[100];
            for (int i = 0; i < 100; i++) {
                agreeObject[i] = Instantiate(agreePrefab, receiptPanel.transform) as GameObject;
                agreeObject[i].transform.localPosition = Vector3.zero;
                agreeObject[i].transform.localScale = Vector3.one;
                agreeObject[i].name = "Agree" + "[" + receiptCount.agree + "]";
                receiptCount.agree++;
            }
            for (int i = 0; i < 100; i++) {
                agreeList.Add(agreeObject[i].GetComponent<AgreePrefabScript>());
            }
            allReceiptMade = true;
            Debug.Log("<color=green>ReceiptMaker2Finished</color>");
        }

        /// <summary>
        /// Downloads four images one after another: right and left filenames, each as avatar (index
        /// 0, cropped by the avatar rects) and as agree (index 1, cropped by the agree rects). A
        /// failed download is only logged, and the sprite keeps its earlier value.
        /// </summary>
        private IEnumerator UserAvatarTextureDownLoad(Data.UserData userData) {
            if (userData.user_id == StaticManager.userID) {
                using (WWW www = new WWW(StaticManager.GetAvatarImageURL(userData.right_image_filename,0))) {
                    yield return www;
                    if (www.error == null) {
                        myAvatarSpriteR = Sprite.Create(www.texture, avatarRectR, Vector2.zero);
                    } else {
                        Debug.Log("画像取得失敗" + www.error);
                    }
                }
                using (WWW www = new WWW(StaticManager.GetAvatarImageURL(userData.right_image_filename, 1))) {
                    yield return www;
                    if (www.error == null) {
                        myAgreeSpriteR = Sprite.Create(www.texture, agreeRectR, Vector2.zero);
                    } else {
                        Debug.Log("画像取得失敗" + www.error);
                    }
                }
                using (WWW www = new WWW(StaticManager.GetAvatarImageURL(userData.left_image_filename, 0))) {
                    yield return www;
                    if (www.error == null) {
                        myAvatarSpriteL = Sprite.Create(www.texture, avatarRectL, Vector2.zero);
                    } else {
                        Debug.Log("画像取得失敗" + www.error);
                    }
                }
                using (WWW www = new WWW(StaticManager.GetAvatarImageURL(userData.left_image_filename, 1))) {
                    yield return www;
                    if (www.error == null) {
                        myAgreeSpriteL = Sprite.Create(www.texture, agreeRectL, Vector2.zero);
                    } else {
                        Debug.Log("画像取得失敗" + www.error);
                    }
                }
                // For the own user the chain goes on to the category list.
                Debug.Log("ReqCategory");
                RequestNoteGetCategoryList();
            } else {
                using (WWW www = new WWW(StaticManager.GetAvatarImageURL(userData.right_image_filename, 0))) {
                    yield return www;
                    if (www.error == null) {
                        userAvatarSpriteR = Sprite.Create(www.texture, avatarRectR, Vector2.zero);
                    } else {
                        Debug.Log("画像取得失敗" + www.error);
                    }
                }
                using (WWW www = new WWW(StaticManager.GetAvatarImageURL(userData.right_image_filename, 1))) {
                    yield return www;
                    if (www.error == null) {
                        userAgreeSpriteR = Sprite.Create(www.texture, agreeRectR, Vector2.zero);
                    } else {
                        Debug.Log("画像取得失敗" + www.error);
                    }
                }
                using (WWW www = new WWW(StaticManager.GetAvatarImageURL(userData.left_image_filename, 0))) {
                    yield return www;
                    if (www.error == null) {
                        userAvatarSpriteL = Sprite.Create(www.texture, avatarRectL, Vector2.zero);
                    } else {
                        Debug.Log("画像取得失敗" + www.error);
                    }
                }
                using (WWW www = new WWW(StaticManager.GetAvatarImageURL(userData.left_image_filename, 1))) {
                    yield return www;
                    if (www.error == null) {
                        userAgreeSpriteL = Sprite.Create(www.texture, agreeRectL, Vector2.zero);
                    } else {
                        Debug.Log("画像取得失敗" + www.error);
                    }
                }


                Debug.Log("ReqMyUserData");

                // For another user, the direct posting note gets their left avatar and name, and
                // the own user's data is requested next. That request reruns this coroutine for
                // the own user, which then loads the categories.
                directPostingNote.avatarButton.normalSprite2D = userAvatarSpriteL;
                directPostingNote.nameLabel.text = userData.name + "さん";
               
                RequestUserData(StaticManager.userID);
            }
        }
        /// <summary>
        /// Waits frame by frame until no other timeline avatar download is running, then fills the
        /// avatar of each cell from requestFrom onward. Other users' left avatars are downloaded;
        /// the own user's cells reuse myAvatarSpriteR.
        /// </summary>
        private IEnumerator TimelineAvatarTextureDownLoad(List<Data.UserData> userList, int requestFrom, bool notOnlyBirthdayFlag) {
            while (timelineTexDLFlag) {
                yield return null;
            }
            timelineTexDLFlag = true;
            for (int i = 0; i < userList.Count; i++) {
                switch (userList[i].self_flag) {
                    case 0:
                        using (WWW www = new WWW(StaticManager.GetAvatarImageURL(userList[i].left_image_filename,0))) {
                            yield return www;
                            if (www.error == null) {
                                // A failed download hides the loading panel, but the cell's avatar
                                // is still shown with whatever sprite it had.
                                timelineList[requestFrom + i].avatarButton.normalSprite2D = Sprite.Create(www.texture, avatarRectL, Vector2.zero);
                            } else {
                                loadingPanel.SetActive(false);
                            }
                        }
                        break;
                    case 1:
                        timelineList[requestFrom + i].avatarButton.normalSprite2D = myAvatarSpriteR;
                        break;
                }
                timelineList[requestFrom + i].avatarButton.gameObject.SetActive(true);
            }

            timelineTexDLFlag = false;
            // The birthday pass gets true when real notes follow, so the download for those notes
            // hides the loading panel instead.
            if (!notOnlyBirthdayFlag) {
                loadingPanel.SetActive(false);
            }
        }
        /// <summary>
        /// Fills the notice cells from requestFrom onward with agree-size images (right filename,
        /// index 1). The own user's cells reuse myAgreeSpriteR.
        /// </summary>
        private IEnumerator NoteNoticeAvatarTextureDownLoad(List<Data.UserData> userList, int requestFrom, bool notOnlyBirthdayFlag) {
            yield return !timelineTexDLFlag;
            timelineTexDLFlag = true;
            for (int i = 0; i < userList.Count; i++) {
                switch (userList[i].self_flag) {
                    case 0:
                        using (WWW www = new WWW(StaticManager.GetAvatarImageURL(userList[i].right_image_filename,1))) {
                            yield return www;
                            if (www.error == null) {
                                timelineList[requestFrom + i].avatarButton.normalSprite2D = Sprite.Create(www.texture, agreeRectR, Vector2.zero);
                            } else {
                                loadingPanel.SetActive(false);
                            }
                        }
                        break;
                    case 1:
                        timelineList[requestFrom + i].avatarButton.normalSprite2D = myAgreeSpriteR;
                        break;
                }
                timelineList[requestFrom + i].avatarButton.gameObject.SetActive(true);
                timelineList[requestFrom + i].avatarButton.pressed = Color.white;
            }

            timelineTexDLFlag = false;
            if (!notOnlyBirthdayFlag) {
                loadingPanel.SetActive(false);
            }
        }

        /// <summary>
        /// Loads the detail avatars one after another: the note author, then each comment, then
        /// each agreeing user. Comment i goes to commentList[i], and agree i fills agreeList[i],
        /// which is also moved into the agree grid and written.
        /// </summary>
        private IEnumerator NoteAvatarTextureDownLoad(Data.UserData userData, Data.CommentData[] cList, Data.AgreeUserData[] aList) {
            switch (userData.self_flag) {
                case 0:
                    using (WWW www = new WWW(StaticManager.GetAvatarImageURL(userData.left_image_filename,0))) {
                        yield return www;
                        if (www.error == null) {
                            noteDetail.avatarButton.normalSprite2D = Sprite.Create(www.texture, avatarRectL, Vector2.zero);
                        } else {
                            Debug.Log("<color=red>" + www.error + "</color>");
                        }
                    }
                    break;
                case 1:
                    noteDetail.avatarButton.normalSprite2D = myAvatarSpriteR;
                    break;
            }
            for (int i = 0; i < cList.Length; i++) {
                switch (cList[i].user_data.self_flag) {
                    case 0:
                        using (WWW www = new WWW(StaticManager.GetAvatarImageURL(cList[i].user_data.left_image_filename,0))) {
                            yield return www;
                            if (www.error == null) {
                                commentList[i].avatarButton.normalSprite2D = Sprite.Create(www.texture, avatarRectL, Vector2.zero);
                            } else {
                                Debug.Log("<color=red>" + www.error + "</color>");

                            }
                        }
                        break;
                    case 1:
                        commentList[i].avatarButton.normalSprite2D = myAvatarSpriteR;

                        break;

                }
                commentList[i].avatarButton.gameObject.SetActive(true);
                commentList[i].avatarButton.pressed = Color.white;
            }
            // The agree pass starts after the end of the frame that finished the comment avatars.
            yield return new WaitForEndOfFrame();
            for (int i = 0; i < aList.Length; i++) {
                switch (aList[i].user_data.self_flag) {
                    case 0:
                        using (WWW www = new WWW(StaticManager.GetAvatarImageURL(aList[i].user_data.right_image_filename,1))) {
                            yield return www;
                            if (www.error == null) {
                                agreeList[i].avatarButton.normalSprite2D = Sprite.Create(www.texture, agreeRectR, Vector2.zero);
                            } else {
                                Debug.Log("<color=red>" + www.error + "</color>");

                            }
                        }
                        break;
                    // The own agree is remembered, so agree cancel can hide it and a later agree
                    // can show it again.
                    case 1:
                        agreeList[i].avatarButton.normalSprite2D = myAgreeSpriteR;
                        savedMyAgreeDetail = agreeList[i];
                        myAgreeDetailFlag = true;
                        break;
                }
                agreeList[i].avatarButton.gameObject.SetActive(true);
                agreeList[i].transform.parent = agreeGrid.transform;
                agreeList[i].transform.localScale = Vector3.one;
                agreeList[i].gameObject.SetActive(true);

                agreeList[i].WriteAgreeDetail(aList[i],this);  
            }
            // Repositions the grid once, after all agree cells are placed.
            agreeGrid.Reposition();
            Debug.Log("AllAgreeSetFinish");
        }

        /// <summary>
        /// Public coroutine for a direct note cell: it sets the avatar of the latest commenter,
        /// downloaded for another user or myAvatarSpriteR for the own user.
        /// </summary>
        public IEnumerator DirectNoteLatestAvatarTextureDownLoad(NotePrefabScript nPS) {
            switch (nPS.noteData.latest_comment_user_data.self_flag) {
                case 0:
                    using (WWW www = new WWW(StaticManager.GetAvatarImageURL(nPS.noteData.latest_comment_user_data.left_image_filename,0))) {
                        yield return www;
                        if (www.error == null) {
                            Debug.Log("avatarButton.normalSprite2D");
                            nPS.directLatestCPS.avatarButton.normalSprite2D = Sprite.Create(www.texture, avatarRectL, Vector2.zero);

                        } else {
                            Debug.Log("<color=red>" + www.error + "</color>");

                        }
                    }
                    break;
                case 1:
                    nPS.directLatestCPS.avatarButton.normalSprite2D = myAvatarSpriteR;
                    break;

            }
        }

        /// <summary>
        /// Public coroutine that downloads a note's attached photo and shows it cropped by
        /// coordinateRect; a failure is only logged.
        /// </summary>
        public IEnumerator NoteCoordinateTextureDownLoad(NotePrefabScript nPS) {
            using (WWW www = new WWW(nPS.noteData.attached_image_url)) {
                yield return www;
                if (www.error == null) {
                    nPS.coordinateSprite.sprite2D = Sprite.Create(www.texture, coordinateRect, Vector2.zero);
                } else {
                    Debug.Log("CoordinateTexError");
                }
            }
        }

        /// <summary>
        /// Captures the closet avatar. It waits two end-of-frames, renders the camera into a
        /// temporary 1136×1136 texture and reads it back. The 512×400 crop at (312, 622) is kept
        /// for the preview, and the 512×512 crop at the same origin, covering y 622–1133, is
        /// encoded to PNG for upload.
        /// </summary>
        private IEnumerator CreateThumbnail() {
            Debug.Log("CreateThumbnail");
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            var rt = RenderTexture.GetTemporary(BASE_HEIGHT, BASE_HEIGHT);
            var tex = new Texture2D(BASE_HEIGHT, BASE_HEIGHT, TextureFormat.RGB24, false);
            cameraThumbnail.targetTexture = rt;
            cameraThumbnail.Render();
            // ReadPixels copies from RenderTexture.active, so the render target must be set as
            // active before the read.
            RenderTexture.active = rt;
            tex.ReadPixels(new Rect(0, 0, BASE_HEIGHT, BASE_HEIGHT), 0, 0);
            tex.Apply();
            Debug.Log("tex");
            var cut = new Texture2D(512, 400, TextureFormat.RGB24, false);
            cut.SetPixels(tex.GetPixels(312, 622, 512, 400));
            cut.Apply();
            Debug.Log("cut");
            var send = new Texture2D(512, 512, TextureFormat.RGB24, false);
            send.SetPixels(tex.GetPixels(312, 622, 512, 512));
            send.Apply();
            Debug.Log("send");
            // Restores the camera and the active target before releasing the temporary texture, so
            // neither refers to it afterwards.
            cameraThumbnail.targetTexture = null;
            RenderTexture.active = null;
            RenderTexture.ReleaseTemporary(rt);
            var data = send.EncodeToPNG();
            // The full capture and the upload texture are destroyed once the PNG bytes exist; only
            // the preview crop is kept as a texture.
            Destroy(tex);
            Destroy(send);
            savedCoordinateImage2D = cut;
            savedCoordinateImage = data;
        }
    }
}
