/*
 * Runs the dressing-room screen for up to four avatars: loading them, browsing owned items in
 * paged thumbnail scrolls, applying and deleting saved outfits ("combos"), changing face-part
 * color and position, and saving. Start loads avatar 0, and each AvatarLoadAfterN callback starts
 * the next avatar until one is missing; then avatarCnt is fixed and either the item panel or the
 * code-post area opens. CategoryChange returns every on-screen page and tile to the pools under
 * archive and asks the server for the chosen category. The response callbacks build pages with
 * CreateDispArea and fill them with CreateDisp, which starts one setDisp coroutine per thumbnail.
 * All server calls go through WWWClient with encrypted payloads, and any failure result goes to
 * GoToTitle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using SmileAvatar;
using Common;
using Data;
using Common.Purchase;

namespace Closet
{
    public class Closet : ViewBase
    {
        #region inspector
        /// <summary>
        /// Built in Start from the four inspector slots; index i is avatar i. Only indexes below
        /// avatarCnt hold loaded avatars, and currentAvatarIdx picks the one being edited.
        /// </summary>
        private SmileAvatarManager[] smileAvatarManager;
        public SmileAvatarManager smileAvatarManager0;
        public SmileAvatarManager smileAvatarManager1;
        public SmileAvatarManager smileAvatarManager2;
        public SmileAvatarManager smileAvatarManager3;
        public AvatarTweenManager avatarTweenManager;
        public BoxCollider avatarTweenCollider;
        public TweenScale ts;
        /// <summary>
        /// Becomes true after the first item list arrives (or when the code-post path finishes
        /// startup), so the loading fade-out and ShowName run only once.
        /// </summary>
        private bool loadFlag;
        /// <summary>
        /// Lock for ChangeClothes: it is cleared when a change starts and set again by
        /// AvatarLoaded, either from the avatar's load-complete callback or directly when no load
        /// is pending. This allows only one item change at a time.
        /// </summary>
        private bool avatarLoadable;

        public GameObject panelAvatarName;
        public UILabel labelAvatarName;
        #endregion

        /// <summary>
        /// Write-only switch driven by the currency bar event set up in Start. It enables or
        /// disables every UIButton in this view's hierarchy except the category, face-move and
        /// color-palette buttons, which it recognizes by substrings of their GameObject names.
        /// </summary>
        public override bool IsEnableButton
        {
            set
            {
                foreach (var btn in gameObject.GetComponentsInChildrenAndMyself<UIButton>())
                {
                    if (btn.gameObject.name.Contains("BtnCategory"))
                    {
                        continue;
                    }
                    if (btn.gameObject.name.Contains("BtnFaceMove"))
                    {
                        continue;
                    }
                    if (btn.gameObject.name.Contains("BtnColorPallet"))
                    {
                        continue;
                    }
                    btn.isEnabled = value;
                }
            }
        }

        public int currentAvatarIdx;
        public bool avatarDispEnable;
        /// <summary>
        /// Number of loaded avatars (1 to 4), set when the loading chain stops. Every loop over
        /// avatars in CodeCall, setDisp, SaveAvatarCheck and SaveAvatarExec is bounded by it.
        /// </summary>
        public int avatarCnt;
        /// <summary>
        /// Counter of pending display work: raised when a category, page or thumbnail load starts
        /// and lowered when CreateDisp or setDisp finishes, or when a subcategory comes back empty.
        /// </summary>
        public int readyFlag;
        /// <summary>
        /// 1 while the item category panel is shown, any other value for the face panel; CloseCode
        /// passes it back to ModeChange to restore the panel the user left.
        /// </summary>
        public int mode;
        /// <summary>
        /// Set by any edit (item change, color, face position, applied combo). SaveAvatar shows a
        /// "no changes" popup while it is false, and a successful save clears it.
        /// </summary>
        public bool changeFlag;
        /// <summary>
        /// True between the start of a ChangeClothes load and its completion callback;
        /// SaveAvatarCheck waits for it to drop so a half-applied change is never saved.
        /// </summary>
        public bool changingFlag;
        /// <summary>
        /// True while a save is in progress. ChangeClothes ignores taps and SetCodeData does
        /// nothing while it is set; it is cleared when the save finishes or the underwear check
        /// rejects it.
        /// </summary>
        public bool saveFlag;

        /// <summary>
        /// Scroll set 0 is one grid of eight items per page. Sets 1 and 2 are two stacked grids of
        /// four per page, used when the category has a second subcategory. ChangeScroll switches
        /// between scrollDisp0 and scrollDisp1.
        /// </summary>
        public GameObject scrollDisp0;
        public GameObject ItemScroll0;
        public UIScrollView uIScrollView0;
        public UICenterOnChild uiCenterOnChild0;
        public GameObject scrollDisp1;
        public GameObject ItemScroll1;
        public UIScrollView uIScrollView1;
        public UICenterOnChild uiCenterOnChild1;
        public GameObject ItemScroll2;
        public UIScrollView uIScrollView2;
        public UICenterOnChild uiCenterOnChild2;
        /// <summary>
        /// Page number of the most recent list request. The response callbacks read it to decide
        /// whether to build the pages (page 0) and which page to fill.
        /// </summary>
        private int tmpPage;
        public GameObject dispArea;
        /// <summary>
        /// Pages currently shown in the first and second item scrolls. CreateDispArea adds them in
        /// order, so a list index equals that page's page number, which EnableDisp and
        /// StartCreateDisp rely on.
        /// </summary>
        private List<DispAreaManager> dispAreaTmp1;
        private List<DispAreaManager> dispAreaTmp2;
        /// <summary>
        /// Page most recently centered in each scroll; EnableDisp shows or hides the pages on
        /// either side of it.
        /// </summary>
        private DispAreaManager activeDispArea1;
        private DispAreaManager activeDispArea2;
        /// <summary>
        /// Idle page and tile objects parked under archive. Borrow takes from the end and Return
        /// appends, so objects are reused instead of instantiated again on every category change.
        /// </summary>
        private List<DispAreaManager> dispAreaManagerStock;
        public GameObject labelNotFound0;
        public GameObject labelNotFound1;
        public GameObject labelNotFound2;
        public GameObject disp;
        /// <summary>
        /// Item id to on-screen tile for every thumbnail setDisp has finished. ChangeClothes uses
        /// it to update the tile of the item being replaced. Dictionary.Add throws if the same id
        /// is registered twice before dispClear empties it.
        /// </summary>
        private Dictionary<string, DispManager> dispTmp;
        private List<DispManager> dispManagerStock;
        /// <summary>
        /// Items worn by the current avatar for the "0001" category, sorted by subcategory_id;
        /// ItemAvatarGetMasterList slices it eight per page.
        /// </summary>
        private List<ItemData> tmpAvatarItemData;
        public GameObject archive;
        public BtnAvatarDisp btnAvatarDisp;
        public GameObject dispAreaCode;
        public GameObject dispCode;
        private List<DispAreaCodeManager> dispAreaCodeManagerStock;
        private List<DispCodeManager> dispCodeManagerStock;
        public UICenterOnChild uiCenterOnChildCode;
        private DispAreaCodeManager activeDispAreaCode;
        public GameObject CodeBar;
        public GameObject scrollDispCode;
        public UIScrollView uiScrollViewCode;
        private List<DispAreaCodeManager> dispAreaCodeTmp;
        /// <summary>
        /// Queue of combo preview tiles whose avatars load one at a time: the head is loading, and
        /// LoadCodeComp removes it and starts the next.
        /// </summary>
        private List<DispCodeManager> codeWaitList;
        private List<DispCodeManager> dispCodeTmp;
        /// <summary>
        /// 0 while dressing normally, otherwise the status passed to DispCode. 2 turns the save
        /// button into a delete button with a selection counter, and each preview tile receives
        /// this value as its mode.
        /// </summary>
        public int codeMode;
        public UILabel labelBtnSave;
        public GameObject batch;
        public UILabel labelBatch;
        public CommonButton btnSave;
        public CommonButton btnModeChange;
        /// <summary>
        /// Combos marked for deletion, keyed by combo_id; CodeDeleteCount limits it to ten entries
        /// and CloseCode empties it.
        /// </summary>
        private Dictionary<int, ComboData> tmpComboData;
        public CommonButton btnCodeClose;
        public CommonButton btnCode;
        public GameObject ItemCategoryPanel;
        public GameObject FaceCategoryPanel;
        public GameObject panelArrow;
        public UIScrollView uIScrollItemCategory;
        public UICenterOnChild uICenterOnItemCategory;
        public UIScrollView uIScrollFaceCategory;
        public UICenterOnChild uICenterOnFaceCategory;
        public BtnCategory btnCategoryItem0;
        public BtnCategory btnCategoryFace0;
        /// <summary>
        /// Selected category button. Its subCategory1 and subCategory2 ids decide the layout, the
        /// server requests and which palette and face controls appear.
        /// </summary>
        private BtnCategory activeBtnCategory;
        public GameObject spriteLeft;
        public GameObject spriteRight;
        public UILabel labelItemName;
        public TweenAlpha tweenAlphaItemName;
        /// <summary>
        /// Item-name fade state: 0 idle or hidden, 1 fading in, 2 waiting for the delayed fade-out;
        /// ItemNameTweenComp moves it from one step to the next.
        /// </summary>
        private int tweenStatus;
        public ColorPalletManager colorPalletManager;
        public GameObject colorGrid1;
        public GameObject colorGrid2;
        public GameObject panelModal;
        public TweenAlpha modalAlpha;
        /// <summary>
        /// Spinner created once in Start under panelModal and shown by EnableModal.
        /// </summary>
        private GameObject loadingRings;
        public GameObject faceMove;
        public CommonButton faceMoveUp;
        public CommonButton faceMoveMiddle;
        public CommonButton faceMoveDown;
        public GameObject ContainerBottom;
        public GameObject ContainerBottom2;
        public GameObject ContainerTop;
        public GameObject ContainerTop2;
        public GameObject ContainerTopRIght;
        /// <summary>
        /// Time of the previous closet visit. Thumbnails whose max_created is at or after it get
        /// the "new" badge in setDisp.
        /// </summary>
        private DateTime closetLastCheckDate;
        /// <summary>
        /// Asset bundles opened by setDisp. dispClear and OnDestroy unload them with their loaded
        /// assets.
        /// </summary>
        private List<AssetBundle> assetBundleTmp;
        /// <summary>
        /// Paging state for the two subcategories: index 0 belongs to subCategory1, index 1 to
        /// subCategory2. It tracks worn items shown first and how many of them the list results
        /// have reached.
        /// </summary>
        private ClosetTmpCnt[] closetTmpCnt;
        public GameObject btnSort;
        public UILabel labelSort;
        /// <summary>
        /// "desc" or "asc", sent with sortKey on every subcategory list request; SortExec changes
        /// it.
        /// </summary>
        private string sortDirection;
        private const string sortKey = "max_created";
        public Camera cameraThumbnail;
        public GameObject popList;
        public bool btnAngelEnable;
        /// <summary>
        /// Epoch base used both to store the visit time in PlayerPrefs as seconds and to turn an
        /// item's max_created seconds into a DateTime.
        /// </summary>
        private DateTime dtUnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// アバターのロード
        /// </summary>
        void Start()
        {
            //CurrencyBarを表示
            CurrencyBar.SharedInstance.ViewMode = BarViewMode.GemOnly;
            // Lets the currency bar switch this screen's buttons on and off, for example while its
            // own popups are open.
            CurrencyBar.SharedInstance.SetEnabledButtonEvent += (bActive) =>
            {
                IsEnableButton = bActive;
            };

            //BGM再生
            if (StaticManager.roomIsMyRoom)
            {
                // Track number depends on whether the room is the player's own and on the night
                // flag.
                BgmManager.Instance.Play(StaticManager.IsNight ? 2 : 1, true);
            }
            else
            {
                BgmManager.Instance.Play(StaticManager.IsNight ? 4 : 3, true);
            }

            //初期化
            loadFlag = false;//初回データロードフラグ
            avatarDispEnable = true;//アバター画面Disp/NotDispフラグ
            // Dragging a scroll shows the neighbouring pages, and finished centering hides them
            // again, so only the centered page stays drawn at rest. Scrolls 0 and 1 share
            // EnableDisp1 because both keep their pages in dispAreaTmp1.
            uIScrollView0.onDragStarted = EnableDisp1;
            uIScrollView1.onDragStarted = EnableDisp1;
            uIScrollView2.onDragStarted = EnableDisp2;
            uiCenterOnChild0.onFinished = DisableDisp0;
            uiCenterOnChild1.onFinished = DisableDisp1;
            uiCenterOnChild2.onFinished = DisableDisp2;
            // Category arrows are hidden during a drag and recomputed by CheckRightLeft when a
            // button is centered.
            uIScrollItemCategory.onDragStarted = UnsetRightLeft;
            uIScrollFaceCategory.onDragStarted = UnsetRightLeft;
            uICenterOnItemCategory.onCenter = CheckRightLeft;
            uICenterOnFaceCategory.onCenter = CheckRightLeft;
            uiScrollViewCode.onDragStarted = EnableDispCode;
            uiCenterOnChildCode.onFinished = DisableDispCode;

            // Every list and pool must exist before the first CategoryChange, which the avatar
            // loading chain triggers from callbacks.
            dispAreaTmp1 = new List<DispAreaManager>();
            dispAreaTmp2 = new List<DispAreaManager>();

            dispTmp = new Dictionary<string, DispManager>();
            
            dispAreaCodeTmp = new List<DispAreaCodeManager>();
            dispCodeTmp = new List<DispCodeManager>();
            codeWaitList = new List<DispCodeManager>();

            dispAreaManagerStock = new List<DispAreaManager>();
            dispManagerStock = new List<DispManager>();

            dispAreaCodeManagerStock = new List<DispAreaCodeManager>();
            dispCodeManagerStock = new List<DispCodeManager>();

            // Starting value so CategoryChange can re-enable the previous button on its first
            // call.
            activeBtnCategory = btnCategoryItem0;
            
            currentAvatarIdx = 0;
            // Array order defines the avatar index used everywhere else, including the avatar_id
            // sent by SaveAvatarExec.
            smileAvatarManager = new SmileAvatarManager[4]
            { smileAvatarManager0, 
              smileAvatarManager1,
              smileAvatarManager2,
              smileAvatarManager3};

            // Each callback starts loading the next avatar, so the four avatars load one after
            // another rather than in parallel.
            smileAvatarManager0.AvatarLoadComp = AvatarLoadAfter0;
            smileAvatarManager1.AvatarLoadComp = AvatarLoadAfter1;
            smileAvatarManager2.AvatarLoadComp = AvatarLoadAfter2;
            smileAvatarManager3.AvatarLoadComp = AvatarLoadAfter3;
            tmpAvatarItemData = new List<ItemData>();
            assetBundleTmp = new List<AssetBundle>();
            // Two paging states, one per subcategory in two-grid layouts.
            closetTmpCnt = new ClosetTmpCnt[2] { new ClosetTmpCnt(), new ClosetTmpCnt() };
            tmpComboData = new Dictionary<int, ComboData>();
            EventDelegate.Set(tweenAlphaItemName.onFinished, ItemNameTweenComp);
            tweenStatus = 0;

            //マイノートから飛んできた場合の、一番最後に見たかCloset、マイノート管理
            string closetLastCheckDateStr = PlayerPrefs.GetString("ClosetLastCheckDate", string.Empty);
            if (closetLastCheckDateStr == string.Empty)
            {
                closetLastCheckDate = dtUnixEpoch;
            }
            else
            {
                closetLastCheckDate = dtUnixEpoch.AddSeconds(Double.Parse(closetLastCheckDateStr));
            }
            
            colorPalletManager.initData();
            sortDirection = "desc";

            loadingRings = NGUITools.AddChild(panelModal, Resources.Load("Prefabs/Common/LoadingRings") as GameObject);

            popList.SetActive(false);

            // Written after the previous value was read, so this visit's items are compared
            // against the last visit and the next visit compares against now.
            PlayerPrefs.SetString("ClosetLastCheckDate", (System.DateTime.UtcNow.ToUniversalTime() - dtUnixEpoch).TotalSeconds.ToString());
            
            changeFlag = false;
            changingFlag = false;
            saveFlag = false;

            btnAngelEnable = true;

            avatarLoadable = true;
            // Starts the loading chain; the rest of startup continues in AvatarLoadAfter0 through
            // AvatarLoadAfter3.
            smileAvatarManager0.InitSmileAvatar(0,1,4,0);
        }

        #region アバターセットアップ

        /// <summary>
        /// Avatar 0 must always exist. Its name is shown, then avatar 1 is requested.
        /// </summary>
        public void AvatarLoadAfter0()
        {
            labelAvatarName.text = smileAvatarManager0.AvatarGetReceive.avatar_data.name;
            smileAvatarManager1.InitSmileAvatar(0,2,0,0);
        }

        /// <summary>
        /// When avatar 1 is not loaded, the chain stops with a single avatar and the switch button
        /// is hidden because there is nothing to switch to. Otherwise avatar 2 is requested. With
        /// closetNoteFlag 1 the screen opens straight into the code-post area and fades out here.
        /// Otherwise ModeChange loads the item panel, and the fade-out happens in
        /// ItemAvatarGetMasterListOnDOne.
        /// </summary>
        public void AvatarLoadAfter1()
        {
            if (smileAvatarManager1.IsLoadAvatar)
            {
                smileAvatarManager2.InitSmileAvatar(0,3,0,0);
            }
            else
            {
                avatarCnt = 1;
                avatarTweenManager.initData(1);
                btnAvatarDisp.gameObject.SetActive(false);
                avatarDispEnable = false;

                //ルーム画面からコードポスト遷移の場合は、ロード完了後にやる
                if (StaticManager.closetNoteFlag == 1)
                {
                    loadFlag = true;
                    SingletonMonoBehaviour<LoadingManager>.Instance.FadeOut(null);
                    ShowName();
                    ShowCodePostArea();
                }
                else
                {
                    ModeChange(1);
                }
            }
        }

        /// <summary>
        /// Same ending as AvatarLoadAfter1 but with two avatars; the switch button stays visible.
        /// </summary>
        public void AvatarLoadAfter2()
        {
            if (smileAvatarManager2.IsLoadAvatar)
            {
                smileAvatarManager3.InitSmileAvatar(0,4,0,0);
            }
            else
            {
                avatarCnt = 2;
                avatarTweenManager.initData(2);

                //ルーム画面からコードポスト遷移の場合は、ロード完了後にやる
                if (StaticManager.closetNoteFlag == 1)
                {
                    loadFlag = true;
                    SingletonMonoBehaviour<LoadingManager>.Instance.FadeOut(null);
                    ShowName();
                    ShowCodePostArea();
                }
                else
                {
                    ModeChange(1);
                }
            }
        }

        /// <summary>
        /// Last link of the chain: four avatars if avatar 3 is loaded, otherwise three. Startup
        /// then finishes the same way as for one or two avatars.
        /// </summary>
        public void AvatarLoadAfter3()
        {
            if (smileAvatarManager3.IsLoadAvatar)
            {
                avatarCnt = 4;
                avatarTweenManager.initData(4);
            }
            else
            {
                avatarCnt = 3;
                avatarTweenManager.initData(3);
            }
            //ルーム画面からコードポスト遷移の場合は、ロード完了後にやる
            if (StaticManager.closetNoteFlag == 1)
            {
                loadFlag = true;
                SingletonMonoBehaviour<LoadingManager>.Instance.FadeOut(null);
                ShowName();
                ShowCodePostArea();
            }
            else
            {
                ModeChange(1);
            }
        }
        #endregion

        #region カテゴリ→サイドカテゴリ部分
        /// <summary>
        /// Resets the arrows to the first-page state (right arrow only), shows the matching
        /// category panel scrolled to its start, and selects that panel's first category, which
        /// triggers the item requests.
        /// </summary>
        public void ModeChange(int status)
        {
            spriteLeft.SetActive(false);
            spriteRight.SetActive(true);
            if (status == 1)//アイテム
            {
                FaceCategoryPanel.SetActive(false);
                ItemCategoryPanel.SetActive(true);
                uIScrollItemCategory.ResetPosition();
                CategoryChange(btnCategoryItem0);
            }
            else//顔
            {
                FaceCategoryPanel.SetActive(true);
                ItemCategoryPanel.SetActive(false);
                uIScrollFaceCategory.ResetPosition();
                CategoryChange(btnCategoryFace0);
            }
            mode = status;
        }

        public void UnsetRightLeft()
        {
            spriteLeft.SetActive(false);
            spriteRight.SetActive(false);
        }

        /// <summary>
        /// Reads the page number from the last character of the centered button's name, so that
        /// name must end in a digit or int.Parse throws. Item panel: 1 shows only the right arrow,
        /// 2 shows both, 3 only the left; other values leave both hidden from UnsetRightLeft. Face
        /// panel: 1 shows right, anything else shows left. Example: a name ending in "2" on the
        /// item panel shows both arrows.
        /// </summary>
        public void CheckRightLeft(GameObject centerObj)
        {
            int idx = int.Parse(centerObj.name.Substring(centerObj.name.Length - 1, 1));
            if (mode == 1)//アイテム
            {
                switch (idx)
                {
                    case 1:
                        spriteLeft.SetActive(false);
                        spriteRight.SetActive(true);
                        break;
                    case 2:
                        spriteLeft.SetActive(true);
                        spriteRight.SetActive(true);
                        break;
                    case 3:
                        spriteLeft.SetActive(true);
                        spriteRight.SetActive(false);
                        break;
                }
            }
            else//顔
            {
                if (idx == 1)
                {
                    spriteLeft.SetActive(false);
                    spriteRight.SetActive(true);
                }
                else
                {
                    spriteLeft.SetActive(true);
                    spriteRight.SetActive(false);
                }
            }
        }
        #endregion

        #region カテゴリ変更
        /// <summary>
        /// Rebuilds the item area for the given category. readyFlag is raised once here and lowered
        /// by CreateDisp. The old button is re-enabled and the new one disabled so it cannot be
        /// pressed again. Centering callbacks are detached and all pooled views returned before the
        /// new requests go out.
        /// </summary>
        public void CategoryChange(BtnCategory bc)
        {
            readyFlag++;
            activeBtnCategory.SetEnabled(true);
            activeBtnCategory = bc;
            bc.SetEnabled(false);

            uiCenterOnChild0.onCenter = null;
            uiCenterOnChild1.onCenter = null;
            uiCenterOnChild2.onCenter = null;
            dispClear();

            switch(activeBtnCategory.subCategory1)
            {
                // Worn-items view: lists what the current avatar wears, leaving out items whose
                // category_id starts with 7, 8 or 9. Slot 0's state is reset with an empty worn
                // list so CreateDisp places every item in order. Example: 11 remaining items give
                // two pages of 8 and 3.
                case "0001"://ルーム着替えの場合
                    btnSort.SetActive(false);
                    closetTmpCnt[0].tmpWearItem.Clear();
                    closetTmpCnt[0].findCnt = 0;
                    closetTmpCnt[0].findWearCnt = 0;
                    closetTmpCnt[0].subcategoryId = activeBtnCategory.subCategory1;
                    closetTmpCnt[0].pageCnt = 8;
                    closetTmpCnt[0].wearItemData = new ItemData[0];

                    colorPalletManager.gameObject.SetActive(false);
                    faceMove.SetActive(false);
                    ChangeScroll(0);

                    tmpAvatarItemData.Clear();
                    int dataCnt = 0;
                    foreach (var tmpData in smileAvatarManager[currentAvatarIdx].avatarItemData)
                    {
                        // Substring(0, 1) throws if an item has an empty category_id.
                        string str = tmpData.Value.category_id.Substring(0, 1);
                        if (str != "7" && str != "8" && str != "9")
                        {
                            dataCnt++;
                            tmpAvatarItemData.Add(tmpData.Value);
                        }
                    }

                    var sortData = from a in tmpAvatarItemData orderby a.subcategory_id select a;
                    var sortList = sortData.ToList();
                    tmpAvatarItemData = sortList;
                    CreateDispArea(dataCnt, 8, ItemScroll0, uIScrollView0, uiCenterOnChild0, dispAreaTmp1, "0001");
                    // CreateDispArea indexes page 0, so this path expects at least one listed
                    // item.
                    activeDispArea1 = dispAreaTmp1[0];
                    ItemAvatarGetMasterList(0);

                    break;
                // Two-subcategory categories: readyFlag is raised again because two responses, one
                // per subcategory, will each run CreateDisp. Both scrolls use four items per page.
                case "0301":
                case "0401":
                case "1001":
                    btnSort.SetActive(true);
                    readyFlag++;

                    colorPalletManager.gameObject.SetActive(false);
                    faceMove.SetActive(false);
                    ChangeScroll(1);
                    GetSubcategoryItem(0, 0, 4);
                    GetSubcategoryItem(1, 0, 4);

                    break;
                // Colorable face category without position controls: single eight-item grid plus
                // the palette check.
                case "7001":
                case "7010":
                    btnSort.SetActive(true);
                    CheckColorPalletEnable();
                    faceMove.SetActive(false);
                    ChangeScroll(0);
                    GetSubcategoryItem(0, 0, 8);
                    break;
                // Face parts that can move: the move buttons start from the current avatar's
                // stored position for that part. For the cheek, an item id of "0" hides the move
                // controls instead.
                case "7002":
                case "7003":
                case "7004":
                case "7005":
                case "7007":
                    btnSort.SetActive(true);
                    CheckColorPalletEnable();
                    faceMove.SetActive(true);
                    if (activeBtnCategory.subCategory1 == "7002")
                    {
                        SetFaceMoveEnable(smileAvatarManager[currentAvatarIdx].PartsPosition.Eye);
                    }
                    else if (activeBtnCategory.subCategory1 == "7003")
                    {
                        SetFaceMoveEnable(smileAvatarManager[currentAvatarIdx].PartsPosition.Eyebrow);
                    }
                    else if (activeBtnCategory.subCategory1 == "7004")
                    {
                        SetFaceMoveEnable(smileAvatarManager[currentAvatarIdx].PartsPosition.Nose);
                    }
                    else if (activeBtnCategory.subCategory1 == "7005")
                    {
                        SetFaceMoveEnable(smileAvatarManager[currentAvatarIdx].PartsPosition.Mouth);
                    }
                    else if (activeBtnCategory.subCategory1 == "7007")
                    {
                        if (smileAvatarManager[currentAvatarIdx].ItemId_Cheek == "0")
                        {
                            faceMove.SetActive(false);
                        }
                        else
                        {
                            SetFaceMoveEnable(smileAvatarManager[currentAvatarIdx].PartsPosition.Cheek);
                        }
                    }
                    ChangeScroll(0);
                    GetSubcategoryItem(0, 0, 8);
                    break;
                // Any other category: single eight-item grid with no palette or face controls.
                default:
                    btnSort.SetActive(true);
                    colorPalletManager.gameObject.SetActive(false);
                    faceMove.SetActive(false);
                    ChangeScroll(0);
                    GetSubcategoryItem(0, 0, 8);
                    break;
            }
        }

        /// <summary>
        /// Returns all pages and tiles to the pools, then unloads the thumbnail bundles with their
        /// assets. Tiles are returned first, and ReturnDisp drops each sprite reference before the
        /// textures behind them are destroyed. The not-found labels are hidden so the next category
        /// starts clean.
        /// </summary>
        private void dispClear()
        {
            for (var i = 0; i < dispAreaTmp1.Count; i++)
            {
                ReturnDispArea(dispAreaTmp1[i]);
            }
            dispAreaTmp1.Clear();

            for (var i = 0; i < dispAreaTmp2.Count; i++)
            {
                ReturnDispArea(dispAreaTmp2[i]);
            }
            dispAreaTmp2.Clear();

            foreach (var tmp in dispTmp)
            {
                ReturnDisp(tmp.Value);
            }
            dispTmp.Clear();
            
            for (var i = 0; i < assetBundleTmp.Count; i++)
            {
                assetBundleTmp[i].Unload(true);
            }
            assetBundleTmp.Clear();
            labelNotFound0.SetActive(false);
            labelNotFound1.SetActive(false);
            labelNotFound2.SetActive(false);
        }
        #endregion

        #region コードに関する部分
        /// <summary>
        /// Status 0 asks whether to save the current outfit as a combo. Status 1 or 2 opens the
        /// combo list: coming from normal mode it clears the item views, and when a combo list is
        /// already open it tears that down through CloseCode. The dressing controls are then hidden
        /// and the combo list is fetched from page 0.
        /// </summary>
        public void DispCode(int status)
        {
            switch (status)
            {
                case 0://着替え中にコードのボタンを押した際の処理
                    Popup popup = Popup.Show("現在のコーデを\n保存しますか", PopupType.OK_Cancel);
                    popup.OnClickOk += () =>
                    {
                        EnableModal(true, true);
                        AvatarComboSaveExecute();
                    };
                    break;
                case 1:
                case 2:
                    if (codeMode == 0)
                    {
                        dispClear();
                    }
                    else
                    {
                        CloseCode();
                    }
                    codeMode = status;
                    // Delete mode: the save button becomes "削除" with a selection counter starting
                    // at 0 and stays disabled until a combo is picked.
                    if (status == 2)
                    {
                        labelBtnSave.text = "削除";
                        batch.SetActive(true);
                        labelBatch.text = "0";
                        btnSave.isEnabled = false;
                    }

                    btnSort.SetActive(false);
                    colorPalletManager.gameObject.SetActive(false);
                    faceMove.SetActive(false);
                    FaceCategoryPanel.SetActive(false);
                    ItemCategoryPanel.SetActive(false);
                    panelArrow.SetActive(false);
                    scrollDisp0.SetActive(false);
                    scrollDisp1.SetActive(false);
                    btnModeChange.isEnabled = false;


                    CodeBar.SetActive(true);
                    scrollDispCode.SetActive(true);

                    AvatarComboGetList(0);//ユーザーのアバターコード取得
                    break;
            }
        }

        /// <summary>
        /// Disables the close and code buttons and the scroll until all previews have loaded
        /// (LoadCodeComp re-enables them). Example: page 0 requests from 0 with count 4; the reply
        /// is used only for its total.
        /// </summary>
        public void AvatarComboGetList(int page)
        {
            btnCodeClose.isEnabled = false;
            btnCode.isEnabled = false;
            uiScrollViewCode.enabled = false;
            tmpPage = page;
            AvatarComboGetListSend sendData = new AvatarComboGetListSend();

            sendData.from = (uint)(page * 4);
            sendData.count = 4;
            WWWClient client = new WWWClient(this, StaticManager.URL_AVATAR_COMBO_GET_LIST);
            client.AddData("crypt", WWWEncryption.EncryptWWW(sendData));
            client.OnDone = new WWWClient.FinishedDelegate(AvatarComboGetListOnDOne0);
            client.Request();
        }

        /// <summary>
        /// The first reply supplies total_combo_count, and a second request fetches every combo
        /// from 0. Example: total 10 asks for from 0, count 10.
        /// </summary>
        public void AvatarComboGetListOnDOne0(WWW www)
        {
            //0件取得のリトライ
            AvatarComboGetListReceive resultData = WWWEncryption.DecryptWWW<AvatarComboGetListReceive>(www.text);

            if (resultData.result == StaticManager.WWW_STATUS_SUCCESS)
            {
                AvatarComboGetListSend sendData = new AvatarComboGetListSend();
                sendData.from = 0;
                sendData.count = resultData.total_combo_count;
                WWWClient client = new WWWClient(this, StaticManager.URL_AVATAR_COMBO_GET_LIST);
                client.AddData("crypt", WWWEncryption.EncryptWWW(sendData));
                client.OnDone = new WWWClient.FinishedDelegate(AvatarComboGetListOnDOne1);
                client.Request();
            }
            else
            {
                GoToTitle(resultData.result, resultData.message);
            }
        }

        /// <summary>
        /// Pages are ceil(total / 4), each 640 units to the right of the previous one. Example: 10
        /// combos give 3 pages holding 4, 4 and 2 tiles. With no combos the buttons are re-enabled
        /// at once. Otherwise page 0 shows its spinner and the previews start loading.
        /// </summary>
        public void AvatarComboGetListOnDOne1(WWW www)
        {
            AvatarComboGetListReceive resultData = WWWEncryption.DecryptWWW<AvatarComboGetListReceive>(www.text);

            if (resultData.result == StaticManager.WWW_STATUS_SUCCESS)
            {
                int pageCnt = Mathf.CeilToInt((float)resultData.total_combo_count / 4);
                StockDispAreaCode(pageCnt);
                if (pageCnt > 0)
                {
                    for (int i = 0; i < pageCnt; i++)
                    {
                        DispAreaCodeManager dispAreaCodeManager = BorrowDispAreaCode();
                        dispAreaCodeManager.gameObject.transform.parent = uiScrollViewCode.gameObject.transform;
                        dispAreaCodeManager.gameObject.transform.localPosition = new Vector3(640f * i, 0, 0);
                        dispAreaCodeManager.uiDragScrollView.scrollView = uiScrollViewCode;
                        dispAreaCodeManager.page = i;

                        dispAreaCodeTmp.Add(dispAreaCodeManager);
                        for (int k = 0; k < 4; k++)
                        {
                            if (i * 4 + k < resultData.total_combo_count)
                            {
                                DispCodeManager dispCodeManager = BorrowDispCode();
                                dispCodeManager.uiDragScrollView.scrollView = dispAreaCodeManager.uiDragScrollView.scrollView;
                                dispCodeManager.mode = codeMode;
                                dispAreaCodeManager.SetDisp(dispCodeManager);
                                dispCodeTmp.Add(dispCodeManager);
                            }
                            else
                            {
                                break;
                            }
                        }
                    }

                    activeDispAreaCode = dispAreaCodeTmp[0];
                    dispAreaCodeTmp[0].EnableLoadingRings();
                    
                    uiScrollViewCode.ResetPosition();
                    CreateDispCode(resultData);
                }
                else
                {
                    btnCodeClose.isEnabled = true;
                    btnCode.isEnabled = true;
                }
            }
            else
            {
                GoToTitle(resultData.result, resultData.message);
            }
        }

        /// <summary>
        /// Maps combo i to page i / 4 and slot i % 4; for example combo 6 goes to page 1, slot 2.
        /// Each preview avatar gets the combo's items, reports to LoadCodeComp and joins the queue,
        /// and then only the first is started.
        /// </summary>
        private void CreateDispCode(AvatarComboGetListReceive resultData)
        {
            for (int i = 0; i < resultData.combo_list.Length; i++)
            {
                int num1 = Mathf.FloorToInt(i / 4);
                int num2 = i - num1 * 4;
                dispAreaCodeTmp[num1].dispCodeManager[num2].smileAvatarManager.InitData(0, 0, false);
                SetCodeData(dispAreaCodeTmp[num1].dispCodeManager[num2].smileAvatarManager, resultData.combo_list[i]);
                dispAreaCodeTmp[num1].dispCodeManager[num2].smileAvatarManager.AvatarLoadComp = LoadCodeComp;
                codeWaitList.Add(dispAreaCodeTmp[num1].dispCodeManager[num2]);
                dispAreaCodeTmp[num1].dispCodeManager[num2].comboData = resultData.combo_list[i];

            }


            codeWaitList[0].AvatarLoad();
        }

        /// <summary>
        /// Replaces the avatar's items with the combo's and applies its colors and positions, but
        /// keeps the avatar's own cheek color and mouth position. Nothing happens while saveFlag is
        /// set. Dictionary.Add throws if the combo lists the same item_id twice.
        /// </summary>
        private void SetCodeData(SmileAvatarManager smileAvatarManager, ComboData comboData)
        {
            if (!saveFlag)
            {
                smileAvatarManager.itemIds.Clear();
                smileAvatarManager.avatarItemData.Clear();

                for (int i = 0; i < comboData.item_list.Length; i++)
                {
                    smileAvatarManager.itemIds.Add(comboData.item_list[i].item_id);
                    smileAvatarManager.avatarItemData.Add(comboData.item_list[i].item_id, comboData.item_list[i]);
                }

                smileAvatarManager.UnderwearEnabled();

                var tmpCheek = smileAvatarManager.PartsColor.Cheek;
                smileAvatarManager.PartsColor.Set(comboData.color_data);
                smileAvatarManager.PartsColor.Cheek = tmpCheek;

                var tmpMouth = smileAvatarManager.PartsPosition.Mouth;
                smileAvatarManager.PartsPosition.Set(comboData.position_data);
                smileAvatarManager.PartsPosition.Mouth = tmpMouth;

                smileAvatarManager.MotionDisable();
            }
        }

        /// <summary>
        /// Called when the head of the queue finishes: it hides that tile's spinner, marks it
        /// loaded and starts the next. After the last one the buttons and scrolling come back and
        /// every page except page 0 is hidden.
        /// </summary>
        public void LoadCodeComp()
        {
            codeWaitList[0].loadingRings.SetActive(false);
            codeWaitList[0].avatarLoad = true;
            codeWaitList.RemoveAt(0);
            if (codeWaitList.Count > 0)
            {
                codeWaitList[0].AvatarLoad();
            }
            else
            {
                btnCodeClose.isEnabled = true;
                btnCode.isEnabled = true;
                for (int i = 1; i < dispAreaCodeTmp.Count; i++)
                {
                    dispAreaCodeTmp[i].EnableDisp(false);
                }
                uiScrollViewCode.enabled = true;
            }
        }

        /// <summary>
        /// Applies a saved combo to the current avatar, only once that avatar is loaded. An item is
        /// kept if the player owns more copies than the other loaded avatars wear. Example:
        /// total_count 2 and one other wearer keeps it; total_count 1 and one other wearer does
        /// not. A rejected item in a listed base or face subcategory is replaced by the current
        /// avatar's own item of that subcategory; any other rejected item is dropped, and a
        /// confirmation popup appears.
        /// </summary>
        public void CodeCall(ComboData comboData)
        {
            if (smileAvatarManager[currentAvatarIdx].IsLoadAvatar)
            {
                bool tmpFlag = false;
                List<ItemData> tmpList = new List<ItemData>();
                for (int i = 0; i < comboData.item_list.Length; i++)
                {
                    int cnt = 0;
                    //重複してないもの
                    //アバターを着用していない
                    for (int j = 0; j < avatarCnt; j++)
                    {
                        if (j != currentAvatarIdx)
                        {
                            if (smileAvatarManager[j].avatarItemData.ContainsKey(comboData.item_list[i].item_id))
                            {
                                cnt++;
                            }
                        }
                    }
                    
                    //着用できないものは、同じカテゴリの服を着させる

                    if (comboData.item_list[i].total_count > cnt)
                    {
                        tmpList.Add(comboData.item_list[i]);
                    }
                    else
                    {
                        switch (comboData.item_list[i].subcategory_id)
                        {
                            case "0101":
                            case "7001":
                            case "7002":
                            case "7003":
                            case "7004":
                            case "7005":
                            case "7006":
                                tmpList.Add(smileAvatarManager[currentAvatarIdx].avatarItemData[smileAvatarManager[currentAvatarIdx].GetItemId(comboData.item_list[i].subcategory_id)]);
                                break;
                        }
                        tmpFlag = true;
                    }
                }

                // A new ComboData carries the filtered items so the combo held by the list tile
                // stays unchanged.
                ComboData tmpCombpData = new ComboData();
                tmpCombpData.item_list = tmpList.ToArray();
                tmpCombpData.color_data = comboData.color_data;
                tmpCombpData.position_data = comboData.position_data;

                if(tmpFlag)
                {
                    Popup popup =  Popup.Show("呼び出すコーデ中に、他のアバターが\n着用中のアイテムが含まれています。\n重複しているアイテムは\n反映されませんが、よろしいですか？", PopupType.OK_Cancel);
                    popup.OnClickOk += () =>
                    {
                        changeFlag = true;
                        smileAvatarManager[currentAvatarIdx].ItemClear();
                        SetCodeData(smileAvatarManager[currentAvatarIdx], tmpCombpData);
                        smileAvatarManager[currentAvatarIdx].ItemLoadAll();
                    };
                }
                else
                {
                    changeFlag = true;
                    smileAvatarManager[currentAvatarIdx].ItemClear();
                    SetCodeData(smileAvatarManager[currentAvatarIdx], tmpCombpData);
                    smileAvatarManager[currentAvatarIdx].ItemLoadAll();
                }
                
            }
        }

        /// <summary>
        /// Toggles a combo's delete mark, with the counter label as the running count. Marking
        /// stops at 10, and further taps are ignored. Unmarking removes it, and reaching 0 disables
        /// the delete button again. Example: "3" and an unmark gives "2".
        /// </summary>
        public void CodeDeleteCount(DispCodeManager dispCodeManager)
        {
            int num = int.Parse(labelBatch.text);
            if (!dispCodeManager.deleteEnable)
            {
                if (num < 10)
                {
                    labelBatch.text = (num + 1).ToString();
                    tmpComboData.Add((int)dispCodeManager.comboData.combo_id, dispCodeManager.comboData);
                    dispCodeManager.SetDeleteEnabled();
                    btnSave.isEnabled = true;
                }
            }
            else
            {
                tmpComboData.Remove((int)dispCodeManager.comboData.combo_id);
                labelBatch.text = (num - 1).ToString();
                dispCodeManager.SetDeleteEnabled();
                if (num - 1 == 0)
                {
                    btnSave.isEnabled = false;
                }
            }
        }

        public void EnableDispCode()
        {
            ActivateDispCode(true);
        }

        /// <summary>
        /// Skipped while previews are still loading, since LoadCodeComp hides the off-screen pages
        /// when the queue empties.
        /// </summary>
        public void DisableDispCode()
        {
            if (codeWaitList.Count == 0)
            {
                activeDispAreaCode = uiCenterOnChildCode.centeredObject.GetComponent<DispAreaCodeManager>();
                ActivateDispCode(false);
            }
        }

        /// <summary>
        /// Toggles only the pages on either side of the centered page; the centered page stays as
        /// it is. Example: page 0 of three toggles only page 1.
        /// </summary>
        private void ActivateDispCode(bool isEnable)
        {
            if (dispAreaCodeTmp.Count > 0)
            {
                if (activeDispAreaCode.page > 0)
                {
                    dispAreaCodeTmp[activeDispAreaCode.page - 1].EnableDisp(isEnable);
                }

                if (activeDispAreaCode.page + 1 < dispAreaCodeTmp.Count)
                {
                    dispAreaCodeTmp[activeDispAreaCode.page + 1].EnableDisp(isEnable);
                }
            }
        }

        /// <summary>
        /// Returns all combo pages and tiles to their pools and restores the save button, mode and
        /// selection. ModeChange(mode) then rebuilds the category panel the user was on.
        /// </summary>
        public void CloseCode()
        {
            CodeBar.SetActive(false);
            scrollDispCode.SetActive(false);

            for (int i = 0; i < dispAreaCodeTmp.Count; i++)
            {
                ReturnDispAreaCode(dispAreaCodeTmp[i]);
            }
            dispAreaCodeTmp.Clear();

            for (int i = 0; i < dispCodeTmp.Count; i++)
            {
                ReturnDispCode(dispCodeTmp[i]);
            }
            dispCodeTmp.Clear();

            labelBtnSave.text = "保存";
            batch.SetActive(false);
            codeMode = 0;
            btnSave.isEnabled = true;
            btnModeChange.isEnabled = true;
            tmpComboData.Clear();
            panelArrow.SetActive(true);

            ModeChange(mode);
        }

        /// <summary>
        /// Sends the current avatar's item ids, colors and positions as a new combo.
        /// </summary>
        public void AvatarComboSaveExecute()
        {
            AvatarComboSaveExecuteSend sendData = new AvatarComboSaveExecuteSend();
            sendData.item_id_list = smileAvatarManager[currentAvatarIdx].itemIds.ToArray();
            sendData.color_data = smileAvatarManager[currentAvatarIdx].PartsColor.ConvertColorData();
            sendData.position_data = smileAvatarManager[currentAvatarIdx].PartsPosition.ConvertPositionData();
            WWWClient client = new WWWClient(this, StaticManager.URL_AVATAR_COMBO_SAVE_EXECUTE);
            client.AddData("crypt", WWWEncryption.EncryptWWW(sendData));
            client.OnDone = new WWWClient.FinishedDelegate(AvatarComboSaveExecuteOnDOne);
            client.Request();
        }

        /// <summary>
        /// The modal is closed before the result is checked. In combo mode, OK reloads the list in
        /// the same mode so the new combo appears.
        /// </summary>
        public void AvatarComboSaveExecuteOnDOne(WWW www)
        {
            EnableModal(false, false);
            AvatarComboSaveExecuteReceive resultData = WWWEncryption.DecryptWWW<AvatarComboSaveExecuteReceive>(www.text);

            if (resultData.result == StaticManager.WWW_STATUS_SUCCESS)
            {
                var popup = Popup.Show("保存しました。", PopupType.OK);
                if (codeMode > 0)
                {
                    popup.OnClickOk += () =>
                    {
                        DispCode(codeMode);
                    };
                }
            }
            else
            {
                GoToTitle(resultData.result, resultData.message);
            }
        }
        #endregion

        #region 顔パーツポジションチェンジ
        /// <summary>
        /// Disables the button for the part's current position: 0 disables middle, 1 disables up, 2
        /// disables down. Any other value leaves the buttons unchanged.
        /// </summary>
        private void SetFaceMoveEnable(int idx)
        {
            switch (idx)
            {
                case 0:
                    faceMoveUp.isEnabled = true;
                    faceMoveMiddle.isEnabled = false;
                    faceMoveDown.isEnabled = true;
                    break;
                case 1:
                    faceMoveUp.isEnabled = false;
                    faceMoveMiddle.isEnabled = true;
                    faceMoveDown.isEnabled = true;
                    break;
                case 2:
                    faceMoveUp.isEnabled = true;
                    faceMoveMiddle.isEnabled = true;
                    faceMoveDown.isEnabled = false;
                    break;
            }
        }
        #endregion

        #region カラーパレットに関する部分

        /// <summary>
        /// Shows the palette for the active face category only when the current avatar's worn item
        /// of that part has color_flag 1; looking up that item throws if it is missing from
        /// avatarItemData. Skin and cheek use one grid, and colorGrid2 is parked under archive.
        /// Eye, eyebrow, mouth and beard add colorGrid2 inside the palette scroll, 463 units right
        /// of colorGrid1. An item id of "0" hides the palette (and the cheek move controls).
        /// </summary>
        private void CheckColorPalletEnable()
        {
            switch (activeBtnCategory.subCategory1)
            {
                case "7001":
                    colorPalletManager.gameObject.SetActive(true);
                    colorGrid2.SetActive(false);
                    colorGrid2.transform.parent = archive.transform;
                    colorPalletManager.setColor(SmileAvatarDefine.ColorDic["7001"], smileAvatarManager[currentAvatarIdx].PartsColor.Skin);
                    break;
                case "7002":
                    if (smileAvatarManager[currentAvatarIdx].avatarItemData[smileAvatarManager[currentAvatarIdx].ItemId_Eye].color_flag == 1)
                    {
                        colorPalletManager.gameObject.SetActive(true);
                        colorGrid2.SetActive(true);
                        colorGrid2.transform.parent = colorPalletManager.uIScrollView.gameObject.transform;
                        colorGrid2.transform.localScale = Vector3.one;
                        colorGrid2.transform.localPosition = new Vector3(colorGrid1.transform.localPosition.x + 463f, colorGrid1.transform.localPosition.y, colorGrid1.transform.localPosition.z);
                        colorPalletManager.setColor(SmileAvatarDefine.ColorDic["7002"], smileAvatarManager[currentAvatarIdx].PartsColor.Eye);
                    }
                    else
                    {
                        colorPalletManager.gameObject.SetActive(false);
                    }
                    break;
                case "7003":
                    if (smileAvatarManager[currentAvatarIdx].avatarItemData[smileAvatarManager[currentAvatarIdx].ItemId_EyeBrow].color_flag == 1)
                    {
                        colorPalletManager.gameObject.SetActive(true);
                        colorGrid2.SetActive(true);
                        colorGrid2.transform.parent = colorPalletManager.uIScrollView.gameObject.transform;
                        colorGrid2.transform.localScale = Vector3.one;
                        colorGrid2.transform.localPosition = new Vector3(colorGrid1.transform.localPosition.x + 463f, colorGrid1.transform.localPosition.y, colorGrid1.transform.localPosition.z);
                        colorPalletManager.setColor(SmileAvatarDefine.ColorDic["7003"], smileAvatarManager[currentAvatarIdx].PartsColor.Eyebrow);
                    }
                    else
                    {
                        colorPalletManager.gameObject.SetActive(false);
                    }
                    break;
                case "7005":
                    if (smileAvatarManager[currentAvatarIdx].avatarItemData[smileAvatarManager[currentAvatarIdx].ItemId_Mouth].color_flag == 1)
                    {
                        colorPalletManager.gameObject.SetActive(true);
                        colorGrid2.SetActive(true);
                        colorGrid2.transform.parent = colorPalletManager.uIScrollView.gameObject.transform;
                        colorGrid2.transform.localScale = Vector3.one;
                        colorGrid2.transform.localPosition = new Vector3(colorGrid1.transform.localPosition.x + 463f, colorGrid1.transform.localPosition.y, colorGrid1.transform.localPosition.z);
                        colorPalletManager.setColor(SmileAvatarDefine.ColorDic["7005"], smileAvatarManager[currentAvatarIdx].PartsColor.Mouth);
                    }
                    else
                    {
                        colorPalletManager.gameObject.SetActive(false);
                    }
                    break;
                case "7007":
                    if (smileAvatarManager[currentAvatarIdx].ItemId_Cheek == "0")
                    {
                        colorPalletManager.gameObject.SetActive(false);
                        //カラーパレット表示非表示ボタンを出さない処理
                        faceMove.SetActive(false);
                    }
                    else
                    {
                        faceMove.SetActive(true);
                        if (smileAvatarManager[currentAvatarIdx].avatarItemData[smileAvatarManager[currentAvatarIdx].ItemId_Cheek].color_flag == 1)
                        {
                            colorPalletManager.gameObject.SetActive(true);
                            colorGrid2.SetActive(false);
                            colorGrid2.transform.parent = archive.transform;
                            colorPalletManager.setColor(SmileAvatarDefine.ColorDic["7007"], smileAvatarManager[currentAvatarIdx].PartsColor.Cheek);
                        }
                        else
                        {
                            colorPalletManager.gameObject.SetActive(false);
                        }
                    }
                    break;
                case "7010":
                    if (smileAvatarManager[currentAvatarIdx].ItemId_Hige == "0")
                    {
                        colorPalletManager.gameObject.SetActive(false);
                    }
                    else
                    {
                        if (smileAvatarManager[currentAvatarIdx].avatarItemData[smileAvatarManager[currentAvatarIdx].ItemId_Hige].color_flag == 1)
                        {
                            colorPalletManager.gameObject.SetActive(true);
                            colorGrid2.SetActive(true);
                            colorGrid2.transform.parent = colorPalletManager.uIScrollView.gameObject.transform;
                            colorGrid2.transform.localScale = Vector3.one;
                            colorGrid2.transform.localPosition = new Vector3(colorGrid1.transform.localPosition.x + 463f, colorGrid1.transform.localPosition.y, colorGrid1.transform.localPosition.z);
                            colorPalletManager.setColor(SmileAvatarDefine.ColorDic["7010"], smileAvatarManager[currentAvatarIdx].PartsColor.Hige);
                        }
                        else
                        {
                            colorPalletManager.gameObject.SetActive(false);
                        }
                    }
                    break;
                default:
                    colorPalletManager.gameObject.SetActive(false);
                    break;
            }
        }
        #endregion

        #region バネ部分
        /// <summary>
        /// 0 shows the single eight-item scroll; any other value shows the pair of four-item
        /// scrolls.
        /// </summary>
        private void ChangeScroll(int mode)
        {
            if (mode == 0)
            {
                scrollDisp0.SetActive(true);
                scrollDisp1.SetActive(false);
            }
            else
            {
                scrollDisp0.SetActive(false);
                scrollDisp1.SetActive(true);
            }
        }
        #endregion

        #region ルーム着替えdisp部分

        /// <summary>
        /// Sends the ids for one page of tmpAvatarItemData. Example with 11 items: page 1 starts at
        /// 8, and 8 + 8 &gt; 11 gives size 3, so ids 8 to 10 are sent. Page 0 of 5 items gives size
        /// 5.
        /// </summary>
        public void ItemAvatarGetMasterList(int page)
        {
            tmpPage = page;
            int from = page * 8;
            int size = 8;
            if (from + 8 > tmpAvatarItemData.Count)
            {
                size = tmpAvatarItemData.Count - from;
            }
            else if (tmpAvatarItemData.Count < size)
            {
                size = tmpAvatarItemData.Count;
            }
            ItemAvatarGetMasterListSend sendData = new ItemAvatarGetMasterListSend();
            sendData.item_id_list = new string[size];
            for (int i = from; i < from + size; i++)
            {
                sendData.item_id_list[i - from] = tmpAvatarItemData[i].item_id;
            }
            WWWClient client = new WWWClient(this, StaticManager.URL_ITEM_AVATAR_GET_MASTER_LIST);
            client.AddData("crypt", WWWEncryption.EncryptWWW(sendData));
            client.OnDone = new WWWClient.FinishedDelegate(ItemAvatarGetMasterListOnDOne);
            client.Request();
        }

        /// <summary>
        /// On success the first response ends the loading fade and shows the avatar name, then page
        /// tmpPage is filled. On failure the fade still ends so the error popup is visible.
        /// </summary>
        public void ItemAvatarGetMasterListOnDOne(WWW www)
        {
            ItemAvatarGetMasterListReceive resultData = WWWEncryption.DecryptWWW<ItemAvatarGetMasterListReceive>(www.text);

            if (resultData.result == StaticManager.WWW_STATUS_SUCCESS)
            {
                if (!loadFlag)
                {
                    SingletonMonoBehaviour<LoadingManager>.Instance.FadeOut(null);
                    ShowName();
                }
                loadFlag = true;

                CreateDisp(resultData.item_list, dispAreaTmp1[tmpPage]);
            }
            else
            {
                if (!loadFlag)
                {
                    SingletonMonoBehaviour<LoadingManager>.Instance.FadeOut(null);
                }
                loadFlag = true;
                GoToTitle(resultData.result, resultData.message);
            }
        }
        #endregion

        #region 汎用方法
        /// <summary>
        /// Creates ceil(total / pageCnt) pages; for example 13 items at 4 per page give pages of 4,
        /// 4, 4 and 1 tiles. The pool is grown first. Pages sit 640 units apart, and the grid
        /// offset and height follow the 8 or 4 layout. Each page is wired to its scroll, centering
        /// and this Closet, and only as many tiles as items are borrowed. Page 0 is indexed at the
        /// end, so a total of 0 throws.
        /// </summary>
        private void CreateDispArea(int totslCnt, int pageCnt, GameObject parentGm, UIScrollView sv, UICenterOnChild uiCenterOnChild, List<DispAreaManager> dispAreaTmp, string subCategory)
        {
            int i_max = Mathf.CeilToInt((float)totslCnt / (float)pageCnt);
            StockDispArea(i_max);
            for (var i = 0; i < i_max; i++)
            {
                DispAreaManager dispAreaManager = BorrowDispArea();
                dispAreaManager.gm.transform.parent = parentGm.transform;
                dispAreaManager.gm.transform.localPosition = new Vector3(640f * i, 0, 0);
                if (pageCnt == 8)
                {
                    dispAreaManager.dispGrid.gameObject.transform.SetLocalPositionY(62f);
                    dispAreaManager.uiWiget.height = 275;
                }
                else
                {
                    dispAreaManager.dispGrid.gameObject.transform.SetLocalPositionY(-5f);
                    dispAreaManager.uiWiget.height = 135;
                }

                dispAreaManager.gm.name = i.ToString();
                dispAreaManager.uiDragScrollView.scrollView = sv;
                dispAreaManager.page = i;
                dispAreaManager.pageCnt = pageCnt;
                dispAreaManager.subCategory = subCategory;
                dispAreaManager.itemScrollControl.closet = this;
                dispAreaManager.itemScrollControl.dispAreaManager = dispAreaManager;
                dispAreaManager.itemScrollControl.uiCenterOnChild = uiCenterOnChild;
                dispAreaTmp.Add(dispAreaManager);
                for (var k = 0; k < pageCnt; k++)
                {
                    if (i * pageCnt + k < totslCnt)
                    {
                        dispAreaManager.SetDisp(BorrowDisp());
                    }
                    else
                    {
                        break;
                    }
                }
            }
            dispAreaTmp[0].EnableLoadingRings();
            sv.ResetPosition();
        }

        /// <summary>
        /// Requests one page of a subcategory. subCategory 0 or 1 picks the id and the paging slot.
        /// On page 0 the worn items of that subcategory are collected so they can be shown first,
        /// and their data is fetched before the list. Over-fetch: count = pageCnt + (worn - found),
        /// because CreateDisp skips worn items it meets in the list. Example: 8 per page and 2
        /// worn, none met yet, gives count 10.
        /// </summary>
        public void GetSubcategoryItem(int subCategory, int page, int pageCnt)
        {
            tmpPage = page;
            string subcategoryId;
            if (subCategory == 0)
            {
                subcategoryId = activeBtnCategory.subCategory1;
            }
            else
            {
                subcategoryId = activeBtnCategory.subCategory2;
            }

            if (page == 0)
            {
                closetTmpCnt[subCategory].tmpWearItem.Clear();
                closetTmpCnt[subCategory].findCnt = 0;
                closetTmpCnt[subCategory].findWearCnt = 0;
                closetTmpCnt[subCategory].subcategoryId = subcategoryId;
                closetTmpCnt[subCategory].pageCnt = pageCnt;
                closetTmpCnt[subCategory].wearItemData = new ItemData[0];

                foreach (string key in smileAvatarManager[currentAvatarIdx].avatarItemData.Keys)
                {
                    if (smileAvatarManager[currentAvatarIdx].avatarItemData[key].subcategory_id == subcategoryId)
                    {
                        closetTmpCnt[subCategory].tmpWearItem.Add(key);
                        closetTmpCnt[subCategory].findWearCnt++;
                    }
                }

                if (closetTmpCnt[subCategory].tmpWearItem.Count > 0)
                {
                    ItemAvatarGetMasterListSend sendData = new ItemAvatarGetMasterListSend();
                    sendData.item_id_list = closetTmpCnt[subCategory].tmpWearItem.ToArray();

                    WWWClient client = new WWWClient(this, StaticManager.URL_ITEM_AVATAR_GET_MASTER_LIST);
                    client.AddData("crypt", WWWEncryption.EncryptWWW(sendData));
                    client.OnDone = new WWWClient.FinishedDelegate(ItemAvatarGetMasterListCategoryOnDOne);
                    client.Request();
                }
                else
                {
                    ItemAvatarGetListBySubcategorySend sendData = new ItemAvatarGetListBySubcategorySend();
                    sendData.subcategory_id = subcategoryId;
                    sendData.from = 0;
                    int cnt = pageCnt + (closetTmpCnt[subCategory].findWearCnt - closetTmpCnt[subCategory].findCnt);
                    sendData.count = (uint)cnt;
                    sendData.sort_key = sortKey;
                    sendData.sort_direction = sortDirection;
                    GetSubcategoryItemExec(sendData);
                }
            }
            else
            {
                ItemAvatarGetListBySubcategorySend sendData = new ItemAvatarGetListBySubcategorySend();
                sendData.subcategory_id = subcategoryId;
                // Worn items shown on page 0 took list positions that were never consumed.
                // Example: 8 per page, 2 worn, 1 met on page 0 means page 0 used 7 list entries,
                // so page 1 asks from 7 with count 9.
                int from = page * pageCnt - (closetTmpCnt[subCategory].findWearCnt - closetTmpCnt[subCategory].findCnt);
                sendData.from = (uint)from;
                int cnt = pageCnt + (closetTmpCnt[subCategory].findWearCnt - closetTmpCnt[subCategory].findCnt);
                sendData.count = (uint)cnt;
                sendData.sort_key = sortKey;
                sendData.sort_direction = sortDirection;
                GetSubcategoryItemExec(sendData);
            }
        }

        /// <summary>
        /// Finds the paging slot by comparing the first returned item's subcategory with slot 0;
        /// the list is non-empty because worn ids were requested. The worn items' data is stored
        /// for CreateDisp to place first, and then page 0 of the list is requested.
        /// </summary>
        public void ItemAvatarGetMasterListCategoryOnDOne(WWW www)
        {
            ItemAvatarGetMasterListReceive resultData = WWWEncryption.DecryptWWW<ItemAvatarGetMasterListReceive>(www.text);

            if (resultData.result == StaticManager.WWW_STATUS_SUCCESS)
            {
                ClosetTmpCnt tmpClosetData;
                if (resultData.item_list[0].subcategory_id == closetTmpCnt[0].subcategoryId)
                {
                    tmpClosetData = closetTmpCnt[0];
                }
                else
                {
                    tmpClosetData = closetTmpCnt[1];
                }
                tmpClosetData.wearItemData = resultData.item_list;
                ItemAvatarGetListBySubcategorySend sendData = new ItemAvatarGetListBySubcategorySend();
                sendData.subcategory_id = tmpClosetData.subcategoryId;
                sendData.from = 0;
                int cnt = tmpClosetData.pageCnt + (tmpClosetData.findWearCnt - tmpClosetData.findCnt);
                sendData.count = (uint)cnt;
                sendData.sort_key = sortKey;
                sendData.sort_direction = sortDirection;
                GetSubcategoryItemExec(sendData);
            }
            else
            {
                GoToTitle(resultData.result, resultData.message);
            }
        }

        private void GetSubcategoryItemExec(ItemAvatarGetListBySubcategorySend postData)
        {
            WWWClient client = new WWWClient(this, StaticManager.URL_ITEM_AVATAR_GET_LIST_BY_SUBCATEGORY);
            client.AddData("crypt", WWWEncryption.EncryptWWW(postData));
            client.OnDone = new WWWClient.FinishedDelegate(GetSubcategoryItemOnDOne);
            client.Request();
        }

        /// <summary>
        /// Routes the response: with no second subcategory it fills the eight-item scroll; if the
        /// response's subcategory matches subCategory1 it fills the upper four-item scroll;
        /// otherwise the lower one. Page 0 first builds the pages from total_item_count. An empty
        /// result shows that scroll's not-found label and lowers readyFlag in place of CreateDisp.
        /// </summary>
        public void GetSubcategoryItemOnDOne(WWW www)
        {
            ItemAvatarGetListBySubcategoryReceive resultData = WWWEncryption.DecryptWWW<ItemAvatarGetListBySubcategoryReceive>(www.text);

            if (resultData.result == StaticManager.WWW_STATUS_SUCCESS)
            {
                if (resultData.total_item_count > 0)
                {
                    if (activeBtnCategory.subCategory2 == string.Empty)
                    {
                        if (tmpPage == 0)
                        {
                            CreateDispArea((int)resultData.total_item_count, 8, ItemScroll0, uIScrollView0, uiCenterOnChild0, dispAreaTmp1, activeBtnCategory.subCategory1);
                            activeDispArea1 = dispAreaTmp1[0];
                        }
                        CreateDisp(resultData.item_list, dispAreaTmp1[tmpPage]);
                    }
                    else if (resultData.subcategory_id == activeBtnCategory.subCategory1)
                    {
                        if (tmpPage == 0)
                        {
                            CreateDispArea((int)resultData.total_item_count, 4, ItemScroll1, uIScrollView1, uiCenterOnChild1, dispAreaTmp1, activeBtnCategory.subCategory1);
                            activeDispArea1 = dispAreaTmp1[0];
                        }
                        CreateDisp(resultData.item_list, dispAreaTmp1[tmpPage]);
                    }
                    else
                    {
                        if (tmpPage == 0)
                        {
                            CreateDispArea((int)resultData.total_item_count, 4, ItemScroll2, uIScrollView2, uiCenterOnChild2, dispAreaTmp2, activeBtnCategory.subCategory2);
                            activeDispArea2 = dispAreaTmp2[0];
                        }
                        CreateDisp(resultData.item_list, dispAreaTmp2[tmpPage]);
                    }
                }
                else
                {
                    if (activeBtnCategory.subCategory2 == string.Empty)
                    {
                        labelNotFound0.SetActive(true);
                    }
                    else if (resultData.subcategory_id == activeBtnCategory.subCategory1)
                    {
                        labelNotFound1.SetActive(true);
                    }
                    else
                    {
                        labelNotFound2.SetActive(true);
                    }
                    readyFlag--;
                }
            }
            else
            {
                GoToTitle(resultData.result, resultData.message);
            }
        }

        public void EnableDisp1()
        {
            EnableDisp(activeDispArea1, dispAreaTmp1, true);
        }
        public void EnableDisp2()
        {
            EnableDisp(activeDispArea2, dispAreaTmp2, true);
        }
        /// <summary>
        /// Scroll 0 finished centering: the centered page becomes the active one, and its
        /// neighbours are hidden.
        /// </summary>
        public void DisableDisp0()
        {
            activeDispArea1 = uiCenterOnChild0.centeredObject.GetComponent<DispAreaManager>();
            EnableDisp(activeDispArea1, dispAreaTmp1, false);
        }
        public void DisableDisp1()
        {
            activeDispArea1 = uiCenterOnChild1.centeredObject.GetComponent<DispAreaManager>();
            EnableDisp(activeDispArea1, dispAreaTmp1, false);
        }
        public void DisableDisp2()
        {
            activeDispArea2 = uiCenterOnChild2.centeredObject.GetComponent<DispAreaManager>();
            EnableDisp(activeDispArea2, dispAreaTmp2, false);
        }

        /// <summary>
        /// Shows or hides only the pages directly before and after ds; nothing happens while the
        /// list is empty.
        /// </summary>
        private void EnableDisp(DispAreaManager ds, List<DispAreaManager> dsL, bool isEnable)
        {
            if (dsL.Count > 0)
            {
                if (ds.page > 0)
                {
                    dsL[ds.page - 1].EnableDisp(isEnable);
                }

                if (ds.page + 1 < dsL.Count)
                {
                    dsL[ds.page + 1].EnableDisp(isEnable);
                }
            }
        }

        /// <summary>
        /// Prefetches one page ahead: if the page after the given one exists and has not been
        /// filled, it shows a spinner and requests it. Worn-items pages use the master list, and
        /// other pages use subcategory paging with that page's own pageCnt. The page list is chosen
        /// by matching the page's subcategory against subCategory1.
        /// </summary>
        public void StartCreateDisp(DispAreaManager dispAreaManager)
        {
            List<DispAreaManager> dispAreaTmpL;
            int subCategory;
            if (activeBtnCategory.subCategory1 == dispAreaManager.subCategory)
            {
                subCategory = 0;
                dispAreaTmpL = dispAreaTmp1;
            }
            else
            {
                subCategory = 1;
                dispAreaTmpL = dispAreaTmp2;
            }

            int nextPage = dispAreaManager.page + 1;
            if (nextPage < dispAreaTmpL.Count && !dispAreaTmpL[nextPage].setFlag)
            {
                readyFlag++;
                dispAreaTmpL[nextPage].EnableLoadingRings();
                if (activeBtnCategory.subCategory1 == "0001")
                {
                    ItemAvatarGetMasterList(nextPage);
                }
                else
                {
                    GetSubcategoryItem(subCategory, nextPage, dispAreaTmpL[nextPage].pageCnt);
                }
            }
        }

        /// <summary>
        /// Fills one page. ii counts free slots, jj is the next slot and mm walks the response. On
        /// page 0 the worn items take the first slots. List entries that are worn items are skipped
        /// and counted in findCnt, which sets the next page's offset. Example, 4 per page and one
        /// worn W, response [A, W, B, C, D]: W goes to slot 0, A, B and C fill slots 1 to 3, W is
        /// skipped and D is unused.
        /// </summary>
        private void CreateDisp(ItemData[] closetItemDatas, DispAreaManager dispAreaManager)
        {
            ClosetTmpCnt tmpClosetData;
            int ii;
            int jj = 0;
            if (activeBtnCategory.subCategory1 == "0001")
            {
                ii = 8;
                tmpClosetData = closetTmpCnt[0];
            }
            else
            {
                // Outside "0001" the slot is picked from the first item's subcategory, so an empty
                // array throws here.
                if (closetTmpCnt[0].subcategoryId == closetItemDatas[0].subcategory_id)
                {
                    tmpClosetData = closetTmpCnt[0];
                }
                else
                {
                    tmpClosetData = closetTmpCnt[1];
                }


                if (tmpPage == 0)
                {
                    for (var i = 0; i < tmpClosetData.wearItemData.Length; i++)
                    {
                        readyFlag++;
                        StartCoroutine(setDisp(dispAreaManager, tmpClosetData.wearItemData[i], i));
                    }
                    jj = tmpClosetData.wearItemData.Length;
                    ii = tmpClosetData.pageCnt - tmpClosetData.wearItemData.Length;
                }
                else
                {
                    ii = tmpClosetData.pageCnt;
                }
            }

            int mm = 0;
            

            while (ii > 0)
            {
                if (mm < closetItemDatas.Length)
                {
                    bool flag = false;
                    for (int k = 0; k < tmpClosetData.tmpWearItem.Count; k++)
                    {
                        if (closetItemDatas[mm].item_id == tmpClosetData.tmpWearItem[k])
                        {
                            flag = true;
                            tmpClosetData.findCnt++;
                            break;
                        }
                    }

                    if (flag)
                    {
                        mm++;
                    }
                    else
                    {
                        readyFlag++;
                        StartCoroutine(setDisp(dispAreaManager, closetItemDatas[mm], jj));
                        mm++;
                        jj++;
                        ii--;
                    }
                }
                else
                {
                    break;
                }
            }

            // setFlag stops StartCreateDisp from requesting this page again, and readyFlag drops
            // to match the raise made when the page was requested.
            dispAreaManager.setFlag = true;
            readyFlag--;
        }

        /// <summary>
        /// Coroutine for one thumbnail: it waits until Unity's cache is ready, then loads the
        /// item's bundle from bundleURL under its version folder, with bundle_version as the cache
        /// version, and makes a centered sprite at 1 pixel per unit. A download error is logged and
        /// the tile keeps an empty sprite. The tile then gets a frame if the current avatar wears
        /// the item and a "new" badge unless the item was created before the last visit.
        /// </summary>
        private IEnumerator setDisp(DispAreaManager dispAreaManager, ItemData closetItemData, int cnt)
        {
            while (!Caching.ready)
            {
                yield return null;
            }
            Sprite sp = new Sprite();
            using (WWW www = WWW.LoadFromCacheOrDownload(StaticManager.bundleURL + "avatar/v" + closetItemData.bundle_version + "/avatar_" + closetItemData.item_id + "_disp", (int)closetItemData.bundle_version))
            {
                yield return www;
                if (www.error == null)
                {
                    AssetBundle bundle = www.assetBundle;
                    assetBundleTmp.Add(bundle);
                    Texture2D tex = bundle.LoadAsset(closetItemData.item_id + "_disp") as Texture2D;
                    Rect rect = new Rect(0, 0, tex.width, tex.height);
                    tex.filterMode = FilterMode.Bilinear;
                    sp = Sprite.Create(tex, rect, new Vector2(0.5f, 0.5f), 1);
                }
                else
                {
                    Debug.Log("ネットワークエラー\u3000：avatar_" + closetItemData.item_id + "_disp not found");
                }
            }
            DispManager dm = dispAreaManager.dispManager[cnt];
            dm.gameObject.SetActive(true);
            dm.loadingRings.SetActive(false);
            dm.dispSp.gameObject.SetActive(true);
            dm.dispSp.sprite2D = sp;
            dm.dispSp.MakePixelPerfect();
            dm.uiDragScrollView.scrollView = dispAreaManager.uiDragScrollView.scrollView;
            dm.dispSp.depth = 2;
            if (smileAvatarManager[currentAvatarIdx].avatarItemData.ContainsKey(closetItemData.item_id))
            {
                dm.frameSp.gameObject.SetActive(true);
                dm.frameSp.depth = 3;
            }
            else
            {
                dm.frameSp.gameObject.SetActive(false);
            }

            if (dtUnixEpoch.AddSeconds(closetItemData.max_created) < closetLastCheckDate)
            {
                dm.newSp.gameObject.SetActive(false);
            }
            else
            {
                dm.newSp.gameObject.SetActive(true);
                dm.frameSp.depth = 4;
            }

            // Copies left = owned minus loaded avatars wearing it. Example: total_count 3 worn by
            // avatars 0 and 2 shows 1 of 3.
            int tmpCnt = (int)closetItemData.total_count;
            for (var i = 0; i < avatarCnt; i++)
            {
                if (smileAvatarManager[i].avatarItemData.ContainsKey(closetItemData.item_id))
                {
                    tmpCnt -= 1;
                }
            }
            dm.InitLabelCnt(tmpCnt, (int)closetItemData.total_count);
            dm.labelCnt.gameObject.SetActive(true);
            dm.avatarItemData = closetItemData;
            // Registration lets ChangeClothes update this tile later; readyFlag drops to match the
            // raise made when the coroutine started.
            dispTmp.Add(closetItemData.item_id, dm);
            readyFlag--;
        }
        #endregion

        #region アバター部分
        /// <summary>
        /// アバターのdispチェンジ
        /// </summary>
        public void ChangeAvatarDisp()
        {
            // The avatar display flag is flipped and applied only when
            // avatarTweenManager.CheckMoving() returns true; otherwise the tap is ignored.
            if (avatarTweenManager.CheckMoving())
            {
                if (avatarDispEnable)
                {
                    avatarDispEnable = false;
                }
                else
                {
                    avatarDispEnable = true;
                }
                avatarTweenManager.PanelEnabled(avatarDispEnable, currentAvatarIdx);
            }
        }

        /// <summary>
        /// Resets the old avatar's motion, switches the index and hides the name and item labels.
        /// The item lists are rebuilt only in normal mode with positionMode 0, so frames and counts
        /// match the new avatar.
        /// </summary>
        public void ChangeCurrentAvatar(int i)
        {
            smileAvatarManager[currentAvatarIdx].MotionChange(0, 0);
            currentAvatarIdx = i;
            ts.PlayReverse();
            ReverseItemNameTween();
            if (codeMode == 0 && avatarTweenManager.positionMode == 0)
            {
                CategoryChange(activeBtnCategory);
            }
        }

        /// <summary>
        /// Plays motion 4 on the current avatar, shows its name and hides the name again after
        /// three seconds through LabelReverse.
        /// </summary>
        public void ShowName()
        {
            smileAvatarManager[currentAvatarIdx].MotionChange(4, 0);
            labelAvatarName.text = smileAvatarManager[currentAvatarIdx].AvatarGetReceive.avatar_data.name;
            ts.PlayForward();
            StartCoroutine(LabelReverse());
        }

        private IEnumerator LabelReverse()
        {
            yield return new WaitForSeconds(3f);
            ts.PlayReverse();
        }
        #endregion

        #region 着替え
        /// <summary>
        /// Changes one item on the current avatar if no change or save is running. For colorable
        /// face parts the load-complete callback rechecks the palette before unlocking, and other
        /// categories only unlock. Assigning with = replaces any earlier callback, including the
        /// startup chain's. The string ChangeItem returns decides how the tile, counts and name
        /// label update.
        /// </summary>
        public void ChangeClothes(DispManager dm)
        {
            if(avatarLoadable && !saveFlag)
            {
                avatarLoadable = false;
                changingFlag = true;
                if (activeBtnCategory.subCategory1 == "7001" ||
                activeBtnCategory.subCategory1 == "7002" ||
                activeBtnCategory.subCategory1 == "7003" ||
                activeBtnCategory.subCategory1 == "7005" ||
                activeBtnCategory.subCategory1 == "7007" ||
                activeBtnCategory.subCategory1 == "7010")
                {
                    smileAvatarManager[currentAvatarIdx].AvatarLoadComp = CheckColorPalletEnable;
                    smileAvatarManager[currentAvatarIdx].AvatarLoadComp += () => {
                        changingFlag = false;
                        AvatarLoaded();
                    };
                }
                else
                {
                    smileAvatarManager[currentAvatarIdx].AvatarLoadComp = () => {
                        changingFlag = false;
                        AvatarLoaded();
                    };

                }

                string tmpItemId = smileAvatarManager[currentAvatarIdx].ChangeItem(dm.avatarItemData, true);
                // null means nothing will report completion, so the lock is released right away.
                if (tmpItemId == null)
                {
                    changingFlag = false;
                    AvatarLoaded();
                }
                else if (tmpItemId == string.Empty)//新規追加
                {
                    dm.frameSp.gameObject.SetActive(true);
                    dm.UpLabelCnt(-1);
                    labelItemName.text = dm.avatarItemData.name.Replace("<br>", string.Empty);

                    BeginingItemNameTween();
                    changeFlag = true;
                }
                else if (tmpItemId == dm.avatarItemData.item_id)//削除
                {
                    dm.frameSp.gameObject.SetActive(false);
                    dm.UpLabelCnt(1);
                    ReverseItemNameTween();
                    changeFlag = true;
                }
                else if(tmpItemId == "-1")//アクセサリー装着数オーバー
                {
                    Popup.Show("アクセサリーの着用は\n最大５つまでです。", PopupType.OK);
                    changingFlag = false;
                    AvatarLoaded();
                }
                else if (tmpItemId == "-2")//アニメ可能数オーバー
                {
                    Popup.Show("アニメ付きアイテムの着用は\n最大３つまでです。", PopupType.OK);
                    changingFlag = false;
                    AvatarLoaded();
                }
                else//アイテム変更
                {
                    dm.frameSp.gameObject.SetActive(true);
                    dm.UpLabelCnt(-1);
                    if (dispTmp.ContainsKey(tmpItemId))
                    {
                        dispTmp[tmpItemId].frameSp.gameObject.SetActive(false);
                        dispTmp[tmpItemId].UpLabelCnt(1);
                    }
                    labelItemName.text = dm.avatarItemData.name.Replace("<br>", string.Empty);

                    BeginingItemNameTween();
                    changeFlag = true;
                }
            }
        }

        /// <summary>
        /// Starts the fade-in from the beginning; ItemNameTweenComp then schedules the delayed
        /// fade-out.
        /// </summary>
        private void BeginingItemNameTween()
        {
            tweenStatus = 1;
            tweenAlphaItemName.enabled = true;
            tweenAlphaItemName.delay = 0.0f;
            tweenAlphaItemName.PlayForward();
            tweenAlphaItemName.ResetToBeginning();
        }

        /// <summary>
        /// Status 0 makes the completion callback do nothing, so no delayed fade-out follows.
        /// </summary>
        private void ReverseItemNameTween()
        {
            tweenStatus = 0;
            tweenAlphaItemName.delay = 0.0f;
            tweenAlphaItemName.enabled = false;
            tweenAlphaItemName.PlayReverse();
        }

        /// <summary>
        /// After the fade-in, the same tween plays in reverse after a 3-second delay; after that
        /// fade-out the state returns to idle.
        /// </summary>
        private void ItemNameTweenComp()
        {
            if (tweenStatus == 1)
            {
                tweenStatus = 2;
                tweenAlphaItemName.enabled = false;
                tweenAlphaItemName.delay = 3.0f;
                tweenAlphaItemName.PlayReverse();
            }
            else if(tweenStatus == 2)
            {
                tweenStatus = 0;
            }
        }

        /// <summary>
        /// Choosing the already selected color does nothing. Other categories only move the palette
        /// selection without recoloring.
        /// </summary>
        public void ColorChange(int idx)
        {
            if (colorPalletManager.selectIdx != idx)
            {
                switch (activeBtnCategory.subCategory1)
                {
                    case "7001":
                        smileAvatarManager[currentAvatarIdx].ColorChangeSkin(idx);
                        break;
                    case "7002":
                        smileAvatarManager[currentAvatarIdx].ColorChangeEye(idx);
                        break;
                    case "7003":
                        smileAvatarManager[currentAvatarIdx].ColorChangeEyebrow(idx);
                        break;
                    case "7005":
                        smileAvatarManager[currentAvatarIdx].ColorChangeMouth(idx);
                        break;
                    case "7007":
                        smileAvatarManager[currentAvatarIdx].ColorChangeCheek(idx);
                        break;
                    case "7010":
                        smileAvatarManager[currentAvatarIdx].ColorChangeHige(idx);
                        break;
                }
                colorPalletManager.setColorSelect(idx);
                changeFlag = true;
            }
        }

        /// <summary>
        /// idx is the new position (0, 1 or 2) for the active face part; the buttons update to
        /// match and the change is marked for saving.
        /// </summary>
        public void FacePositionChenge(int idx)
        {
            switch (activeBtnCategory.subCategory1)
            {
                case "7002":
                    smileAvatarManager[currentAvatarIdx].PositionChangeEye(idx);
                    break;
                case "7003":
                    smileAvatarManager[currentAvatarIdx].PositionChangeEyebrow(idx);
                    break;
                case "7005":
                    smileAvatarManager[currentAvatarIdx].PositionChangeMouth(idx);
                    break;
                case "7004":
                    smileAvatarManager[currentAvatarIdx].PositionChangeNose(idx);
                    break;
                case "7007":
                    smileAvatarManager[currentAvatarIdx].PositionChangeCheek(idx);
                    break;
            }
            SetFaceMoveEnable(idx);
            changeFlag = true;
        }
        #endregion

        #region ソート
        /// <summary>
        /// 0 sorts newest first, anything else oldest first. The category is rebuilt from page 0
        /// because paging offsets depend on the order.
        /// </summary>
        public void SortExec(int status)
        {
            if (status == 0)
            {
                sortDirection = "desc";
                labelSort.text = "新着順";
            }
            else
            {
                sortDirection = "asc";
                labelSort.text = "古い順";
            }
            CategoryChange(activeBtnCategory);
        }
        #endregion

        #region セーブ
        /// <summary>
        /// Waits for any item change to finish and for avatar 0 to be loaded, then refuses the save
        /// if UnderwearEnabled() returns true for any loaded avatar. A refusal closes the modal and
        /// clears saveFlag so editing can resume.
        /// </summary>
        private IEnumerator SaveAvatarCheck()
        {
            while (changingFlag)
            {
                yield return null;
            }
            while (!smileAvatarManager[0].IsLoadAvatar)
            {
                yield return null;
            }
            bool underwear = false;
            for (int i = 0; i < avatarCnt; i++)
            {
                if (smileAvatarManager[i].UnderwearEnabled())
                {
                    underwear = true;
                    break;
                }
            }

            if (underwear)
            {
                EnableModal(false, false);
                saveFlag = false;
                Popup.Show("保存できません。\n\nセット服／スカート／ボトムス／を\n着用していないアバターがいます。", PopupType.OK);
            }
            else
            {
                SaveAvatarExec();
            }
        }

        /// <summary>
        /// In delete mode this button deletes the marked combos after confirmation. Otherwise it
        /// saves only when something changed, setting saveFlag first so edits are blocked while
        /// SaveAvatarCheck waits.
        /// </summary>
        public void SaveAvatar()
        {
            if (codeMode == 2)
            {
                Popup popup = Popup.Show("選択したコーデを削除します\nよろしいですか？", PopupType.OK_Cancel);
                popup.OnClickOk += () =>
                {
                    EnableModal(true, true);
                    AvatarComboDeleteExecute();
                };
            }
            else
            {
                if (changeFlag)
                {
                    saveFlag = true;
                    EnableModal(true, true);
                    StartCoroutine(SaveAvatarCheck());
                }
                else
                {
                    Popup.Show("変更がありません。", PopupType.OK);
                }
            }
        }

        /// <summary>
        /// Sends every loaded avatar at once with 1-based ids; avatarCnt 3 sends ids 1, 2 and 3
        /// with each avatar's items, colors and positions.
        /// </summary>
        public void SaveAvatarExec()
        {
            AvatarItemBatchSaveExecuteSend sendData = new AvatarItemBatchSaveExecuteSend();

            AvatarData[] avatarList = new AvatarData[avatarCnt];
            for (int i = 0; i < avatarCnt; i++)
            {
                AvatarData data = new AvatarData();
                data.avatar_id = (uint)i + 1;
                data.item_id_list = smileAvatarManager[i].itemIds.ToArray();
                data.color_data = smileAvatarManager[i].PartsColor.ConvertColorData();
                data.position_data = smileAvatarManager[i].PartsPosition.ConvertPositionData();
                avatarList[i] = data;
            }

            sendData.avatar_list = avatarList;

            WWWClient client = new WWWClient(this, StaticManager.URL_AVATAR_ITEM_BATCH_SAVE_EXECUTE);
            client.AddData("crypt", WWWEncryption.EncryptWWW(sendData));
            client.OnDone = new WWWClient.FinishedDelegate(SaveAvatarOnDOne);
            client.Request();
        }

        /// <summary>
        /// On success a thumbnail is rendered from avatar 0 with cameraThumbnail, and the modal
        /// stays up until that finishes. Then the flags are cleared and the user is asked whether
        /// to post. Accepting makes the avatar panel visible if it was hidden and opens the
        /// code-post area.
        /// </summary>
        public void SaveAvatarOnDOne(WWW www)
        {
            AvatarItemBatchSaveExecuteReceive resultData = WWWEncryption.DecryptWWW<AvatarItemBatchSaveExecuteReceive>(www.text);

            if (resultData.result == StaticManager.WWW_STATUS_SUCCESS)
            {
                AvatarThumbnail at = new AvatarThumbnail();
                at.InitData(cameraThumbnail, smileAvatarManager[0], this);
                at.mOnDone = () =>
                {
                    smileAvatarManager[currentAvatarIdx].MotionChange(4, 0);
                    saveFlag = false;
                    changeFlag = false;
                    EnableModal(false, false);
                    Popup popup = Popup.Show("保存しました\n着替えたコーデをマイノートへ\n投稿しますか？", PopupType.OK_Cancel);
                    popup.OnClickOk += () =>
                    {
                        if (!avatarDispEnable)
                        {
                            btnAvatarDisp.ChangeStatus(1);
                            avatarDispEnable = true;
                            avatarTweenManager.PanelEnabled(avatarDispEnable, currentAvatarIdx);
                        }
                        ShowCodePostArea();
                    };
                    smileAvatarManager[currentAvatarIdx].MotionChange(4, -1);
                };
                at.CreateThumbnail();
            }
            else
            {
                GoToTitle(resultData.result, resultData.message);
            }
        }

        /// <summary>
        /// Copies the marked combo ids into the request in dictionary order.
        /// </summary>
        public void AvatarComboDeleteExecute()
        {
            AvatarComboDeleteExecuteSend sendData = new AvatarComboDeleteExecuteSend();

            uint[] tmpIds = new uint[tmpComboData.Count];
            int i = 0;
            foreach (KeyValuePair<int, ComboData> comboData in tmpComboData)
            {
                tmpIds[i] = (uint)comboData.Key;
                i++;
            }

            sendData.combo_id_list = tmpIds;
            WWWClient client = new WWWClient(this, StaticManager.URL_AVATAR_COMBO_DELETE_EXECUTE);
            client.AddData("crypt", WWWEncryption.EncryptWWW(sendData));
            client.OnDone = new WWWClient.FinishedDelegate(AvatarComboDeleteExecuteOnDOne);
            client.Request();
        }

        /// <summary>
        /// After a successful delete, OK reopens the list in delete mode. Because codeMode is
        /// non-zero, DispCode tears the old list down through CloseCode, which also clears the
        /// marks.
        /// </summary>
        public void AvatarComboDeleteExecuteOnDOne(WWW www)
        {
            AvatarComboDeleteExecuteReceive resultData = WWWEncryption.DecryptWWW<AvatarComboDeleteExecuteReceive>(www.text);

            if (resultData.result == StaticManager.WWW_STATUS_SUCCESS)
            {
                EnableModal(false, false);
                Popup popup = Popup.Show("削除しました", PopupType.OK);
                popup.OnClickOk += () =>
                {
                    DispCode(2);
                };
            }
            else
            {
                GoToTitle(resultData.result, resultData.message);
            }
        }

        #endregion

        #region コードポスト領域で必要な表示
        /// <summary>
        /// Switches to the alternate top and bottom containers, hides the currency bar, moves the
        /// name panel and enlarges the avatar collider for the posting layout. CloseCodePostArea
        /// restores exactly these values.
        /// </summary>
        public void ShowCodePostArea()
        {
            CurrencyBar.SharedInstance.ViewMode = BarViewMode.Hide;
            ContainerBottom.SetActive(false);
            ContainerTop.SetActive(false);
            ContainerTopRIght.SetActive(false);
            ContainerBottom2.SetActive(true);
            ContainerTop2.SetActive(true);
            btnAngelEnable = false;
            panelAvatarName.transform.SetLocalPositionY(205f);
            avatarTweenCollider.size = new Vector3(640f, 650f, 0f);
            avatarTweenCollider.center = new Vector3(0f, 150f, 0f);

            avatarTweenManager.ChangeMode(1);
        }
        public void CloseCodePostArea()
        {
            CurrencyBar.SharedInstance.ViewMode = BarViewMode.GemOnly;
            ContainerBottom.SetActive(true);
            ContainerTop.SetActive(true);
            ContainerTopRIght.SetActive(true);
            ContainerBottom2.SetActive(false);
            ContainerTop2.SetActive(false);
            btnAngelEnable = true;
            panelAvatarName.transform.SetLocalPositionY(353f);
            avatarTweenCollider.size = new Vector3(640f, 500f, 0f);
            avatarTweenCollider.center = new Vector3(0f, 230f, 0f);

            avatarTweenManager.ChangeMode(0);

            // When the screen was opened straight into posting, the item panel was never loaded at
            // startup, so it is loaded here and the flag is reset.
            if (StaticManager.closetNoteFlag == 1)
            {
                StaticManager.closetNoteFlag = 0;
                ModeChange(1);
            }
        }
        #endregion

        /// <summary>
        /// Showing activates the panel and fades it in; hiding only fades it out and leaves the
        /// panel active. The spinner is switched independently.
        /// </summary>
        public void EnableModal(bool modalEnable, bool loadingRingsEnable)
        {
            if(modalEnable)
            {
                panelModal.SetActive(modalEnable);
                modalAlpha.PlayForward();
            }
            else
            {
                modalAlpha.PlayReverse();
            }
            loadingRings.SetActive(loadingRingsEnable);
        }

        public void TestMosion(int idx)
        {
            smileAvatarManager[currentAvatarIdx].MotionChange(idx, smileAvatarManager[currentAvatarIdx].AngleIdx);
        }

        #region 各アイテムデータのインスタンス生成、ストック、呼び出し

        #region DispArea
        /// <summary>
        /// Grows the pool until it holds at least cnt idle pages; it never shrinks. New pages are
        /// created under archive and initialized once.
        /// </summary>
        private void StockDispArea(int cnt)
        {
            if (dispAreaManagerStock.Count < cnt)
            {
                int num = cnt - dispAreaManagerStock.Count;
                for (var i = 0; i < num; i++)
                {
                    GameObject obj = NGUITools.AddChild(archive, dispArea);
                    DispAreaManager dam = obj.GetComponent<DispAreaManager>();
                    dam.init();
                    dispAreaManagerStock.Add(dam);
                }
            }
        }

        /// <summary>
        /// Takes the most recently returned page, or creates one when the pool is empty, and
        /// activates it.
        /// </summary>
        private DispAreaManager BorrowDispArea()
        {
            if (dispAreaManagerStock.Count == 0)
            {
                StockDispArea(1);
            }
            DispAreaManager dam = dispAreaManagerStock[dispAreaManagerStock.Count - 1];
            dispAreaManagerStock.RemoveAt(dispAreaManagerStock.Count - 1);
            dam.gm.SetActive(true);
            return dam;
        }

        /// <summary>
        /// Parks the page under archive, clears its tiles and deactivates it before pooling.
        /// </summary>
        private void ReturnDispArea(DispAreaManager dispAreaManager)
        {
            dispAreaManager.gm.transform.parent = archive.transform;
            dispAreaManager.ClearDisp();
            dispAreaManager.gm.SetActive(false);
            dispAreaManagerStock.Add(dispAreaManager);
        }
        #endregion

        #region Disp
        /// <summary>
        /// Grows the tile pool to at least cnt; each new tile is initialized with this Closet.
        /// </summary>
        private void StockDisp(int cnt)
        {
            if (dispManagerStock.Count < cnt)
            {
                int num = cnt - dispManagerStock.Count;
                for (var i = 0; i < num; i++)
                {
                    GameObject obj = NGUITools.AddChild(archive, disp);
                    DispManager dispManager = obj.GetComponent<DispManager>();
                    dispManager.init(this);
                    dispManagerStock.Add(dispManager);
                }
            }
        }

        private DispManager BorrowDisp()
        {
            if (dispManagerStock.Count == 0)
            {
                StockDisp(1);
            }
            DispManager dm = dispManagerStock[dispManagerStock.Count - 1];
            dispManagerStock.RemoveAt(dispManagerStock.Count - 1);
            dm.gm.SetActive(true);
            return dm;
        }

        /// <summary>
        /// Resets the sprite, badge, frame, count label and spinner so a reused tile starts blank
        /// for the next setDisp.
        /// </summary>
        private void ReturnDisp(DispManager dispManager)
        {
            dispManager.gm.transform.parent = archive.transform;
            dispManager.dispSp.sprite2D = null;
            dispManager.newSp.gameObject.SetActive(false);
            dispManager.frameSp.gameObject.SetActive(false);
            dispManager.labelCnt.gameObject.SetActive(false);
            dispManager.gm.SetActive(false);
            dispManager.loadingRings.SetActive(false);
            dispManagerStock.Add(dispManager);
        }
        #endregion

        #region DispAreaCode
        /// <summary>
        /// Same pooling as the item pages, for combo pages.
        /// </summary>
        private void StockDispAreaCode(int cnt)
        {
            if (dispAreaCodeManagerStock.Count < cnt)
            {
                int num = cnt - dispAreaCodeManagerStock.Count;
                for (var i = 0; i < num; i++)
                {
                    GameObject obj = NGUITools.AddChild(archive, dispAreaCode);
                    DispAreaCodeManager dacm = obj.GetComponent<DispAreaCodeManager>();
                    dacm.init();
                    dispAreaCodeManagerStock.Add(dacm);
                }
            }
        }

        private DispAreaCodeManager BorrowDispAreaCode()
        {
            if (dispAreaCodeManagerStock.Count == 0)
            {
                StockDispAreaCode(1);
            }
            DispAreaCodeManager dacm = dispAreaCodeManagerStock[dispAreaCodeManagerStock.Count - 1];
            dispAreaCodeManagerStock.RemoveAt(dispAreaCodeManagerStock.Count - 1);
            dacm.gameObject.SetActive(true);
            return dacm;
        }

        private void ReturnDispAreaCode(DispAreaCodeManager dispAreaCodeManager)
        {
            dispAreaCodeManager.gameObject.transform.parent = archive.transform;
            dispAreaCodeManager.ClearDisp();
            dispAreaCodeManager.gameObject.SetActive(false);
            dispAreaCodeManagerStock.Add(dispAreaCodeManager);
        }
        #endregion

        #region DispCode
        private void StockDispCode(int cnt)
        {
            if (dispCodeManagerStock.Count < cnt)
            {
                int num = cnt - dispCodeManagerStock.Count;
                for (var i = 0; i < num; i++)
                {
                    GameObject obj = NGUITools.AddChild(archive, dispCode);
                    DispCodeManager dispCodeManager = obj.GetComponent<DispCodeManager>();
                    dispCodeManager.init(this);
                    dispCodeManagerStock.Add(dispCodeManager);
                }
            }
        }

        private DispCodeManager BorrowDispCode()
        {
            if (dispCodeManagerStock.Count == 0)
            {
                StockDispCode(1);
            }
            DispCodeManager dcm = dispCodeManagerStock[dispCodeManagerStock.Count - 1];
            dispCodeManagerStock.RemoveAt(dispCodeManagerStock.Count - 1);
            dcm.gameObject.SetActive(true);
            return dcm;
        }

        /// <summary>
        /// Combo tiles are only reparented and deactivated; their state is kept until the next use
        /// sets it.
        /// </summary>
        private void ReturnDispCode(DispCodeManager dispCodeManager)
        {
            dispCodeManager.gameObject.transform.parent = archive.transform;
            dispCodeManager.gameObject.SetActive(false);
            dispCodeManagerStock.Add(dispCodeManager);
        }
        #endregion
        #endregion

        /// <summary>
        /// Releases the ChangeClothes lock; called from load callbacks and from the ChangeClothes
        /// paths that start no load.
        /// </summary>
        public void AvatarLoaded()
        {
            avatarLoadable = true;
        }

        /// <summary>
        /// Every failed server result ends here: the server message and code are shown, and OK
        /// fades out to the Title scene.
        /// </summary>
        private void GoToTitle(uint result, string message)
        {
            Popup popup = Popup.Show(message + "\n\n[error_code=" + result.ToString() + "]", PopupType.OK);
            popup.OnClickOk += () =>
            {
                SingletonMonoBehaviour<LoadingManager>.Instance.FadeIn(() =>
                {
                    CLifeSceneManager.LoadScene("Title");
                });
            };
        }

        /// <summary>
        /// Unloads any thumbnail bundles still held when the view is destroyed, together with their
        /// loaded assets.
        /// </summary>
        private void OnDestroy()
        {
            for (var i = 0; i < assetBundleTmp.Count; i++)
            {
                assetBundleTmp[i].Unload(true);
            }
        }
    }
}
