/*
 * Runs the gacha screen: a banner list of gacha themes, a tabbed menu of categories for the chosen
 * theme, gem and ticket draws, and the SpriteStudio animation that reveals the drawn items. Start
 * wires events and object pools, loads the sound-effect bundle, and only then requests the theme
 * list; CreateList and CheckLoadBanner then build one banner per theme in turn. A banner click
 * calls ShowMenu, whose response is turned into tabs and scroll areas by CreateMenu. A confirmed
 * purchase returns a win list that _LaunchGachaAnimation converts into shown rarities and a label
 * queue, and play-end callbacks plus taps (tracked by animCnt) then step the animation until
 * GachaEnd reopens the menu. Animation user data is buffered by GachaControl and applied each
 * frame in Update.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Common;
using Common.Purchase;
using Data;
using JsonFx.Json;

namespace Gacha
{
    /// <summary>
    /// A ViewBase screen holding all gacha state; most public fields are scene references, and
    /// Start groups several of them into private arrays and dictionaries for indexed access.
    /// </summary>
    public class Gacha : ViewBase
    {
        /// <summary>
        /// 0 while the banner list is shown, 1 once ShowMenu has opened a theme; BackSean reads it
        /// to choose between leaving the scene and returning to the list.
        /// </summary>
        private int pageStatus;
        public GameObject header;

        public GameObject gachaList;
        public GameObject menu;
        public GameObject bg;
        public UIGrid gridList;
        public UIScrollView scrollViewList;
        public GameObject banner;
        /// <summary>
        /// Banner sprites keyed by bundle name, kept for the life of the screen so rebuilding the
        /// list after BackSean reuses them instead of downloading again.
        /// </summary>
        private Dictionary<string, Sprite> spriteLists;

        public UI2DSprite spriteMenu;
        public Tab tab0;
        public Tab tab1;
        public Tab tab2;
        /// <summary>
        /// Filled in Start from tab0 to tab2; index i shows category i and pairs with
        /// scrollAreas[i].
        /// </summary>
        public Tab[] tabs;
        public GameObject scrollArea;
        /// <summary>
        /// Index 0 is the scene's own scrollArea; Start clones it twice as inactive siblings at the
        /// same position.
        /// </summary>
        private ScrollArea[] scrollAreas; // 最大３
        public UIDragScrollView uIDragScrollView;
        public CommonButton btnTicket;
        public CommonButton btnMenu;

        /// <summary>
        /// Pool of idle ItemDisp objects parented under archive; see StockItemDisp, BorrowItemDisp
        /// and ReturnItemDisp.
        /// </summary>
        private List<ItemDisp> itemDispStock;
        /// <summary>
        /// Idle pooled banners, parented under archive.
        /// </summary>
        private List<Banner> bannerStock;
        /// <summary>
        /// Banners currently placed in gridList, handed back to bannerStock by BackSean.
        /// </summary>
        private List<Banner> tmpBanner;

        public GameObject archive;
        public GameObject itemDispGm;

        public GameObject modal;
        public UISprite spriteModal;
        public TweenAlpha tweenAlphaModal;

        public GameObject panelDisp;
        public UISprite spriteModalDisp;
        public UI2DSprite spriteDisp;
        public TweenAlpha tweenAlphaModalDisp;
        public TweenAlpha tweenAlphaDisp;
        public TweenScale tweenScaleDisp;
        public UILabel labelItemName;
        /// <summary>
        /// Frames cycled by Update while dispAnimeFlag is 1; replaced on every PopDisp call.
        /// </summary>
        private List<Sprite> dispSpriteAnim;
        /// <summary>
        /// Seconds since the item display's frame cycle restarted; Update wraps it back to zero
        /// after 2 seconds.
        /// </summary>
        private float sumDeltaTime;
        private int dispAnimeFlag; // 0:無し 1:あり

        public Script_SpriteStudio_Root gachaARoot;
        public Script_SpriteStudio_Root gachaBRoot;
        public Script_SpriteStudio_Root gachaCRoot;
        public Script_SpriteStudio_Root gachaDRoot;
        public GameObject panelGacha;
        /// <summary>
        /// Tap state read by AnimationOnClickEvent: -1 before Update first stops the idle roots, 0
        /// waiting to start the reveal, 1 a result card is up, 2 an eleven-draw segment is playing,
        /// 3 every queued segment has played.
        /// </summary>
        private int animCnt;
        /// <summary>
        /// Either single or multi; it is also passed to IndexGetAnimation as the animation name on
        /// the A, B and C roots, so those animations must exist under these names.
        /// </summary>
        private string gachaMode;

        private int gachacCnt;
        public GameObject panelResultDisp;
        public UI2DSprite resultDisp;
        public UILabel labelResultName;
        /// <summary>
        /// Rarity the animation shows for each draw, one entry for single and eleven for multi; it
        /// can be lower than the item's real rarity, see CheckStepup.
        /// </summary>
        private int[] dispRare;
        /// <summary>
        /// Win list of the current draw, kept so gacha2Loop and the name helpers can read items
        /// after _LaunchGachaAnimation returns.
        /// </summary>
        private WinItemData[] _WinItemList { get; set; }
        public Script_SpriteStudio_Root instance07Root;
        /// <summary>
        /// Eleven roots filled in Start in order, so index i animates draw i.
        /// </summary>
        private Script_SpriteStudio_Root[] instance11bRoots;
        public Script_SpriteStudio_Root instance11bRoot1;
        public Script_SpriteStudio_Root instance11bRoot2;
        public Script_SpriteStudio_Root instance11bRoot3;
        public Script_SpriteStudio_Root instance11bRoot4;
        public Script_SpriteStudio_Root instance11bRoot5;
        public Script_SpriteStudio_Root instance11bRoot6;
        public Script_SpriteStudio_Root instance11bRoot7;
        public Script_SpriteStudio_Root instance11bRoot8;
        public Script_SpriteStudio_Root instance11bRoot9;
        public Script_SpriteStudio_Root instance11bRoot10;
        public Script_SpriteStudio_Root instance11bRoot11;
        /// <summary>
        /// Same ordering as instance11bRoots; Animation5 sets root i from draw i's shown and real
        /// rarity.
        /// </summary>
        private Script_SpriteStudio_Root[] instance11cRoots;
        public Script_SpriteStudio_Root instance11cRoot1;
        public Script_SpriteStudio_Root instance11cRoot2;
        public Script_SpriteStudio_Root instance11cRoot3;
        public Script_SpriteStudio_Root instance11cRoot4;
        public Script_SpriteStudio_Root instance11cRoot5;
        public Script_SpriteStudio_Root instance11cRoot6;
        public Script_SpriteStudio_Root instance11cRoot7;
        public Script_SpriteStudio_Root instance11cRoot8;
        public Script_SpriteStudio_Root instance11cRoot9;
        public Script_SpriteStudio_Root instance11cRoot10;
        public Script_SpriteStudio_Root instance11cRoot11;
        /// <summary>
        /// Keys disp1 to disp11 must match the part names that send alpha user data, because Update
        /// looks slots up by part name; _LaunchGachaAnimation assigns items to slots in this
        /// dictionary's enumeration order.
        /// </summary>
        private Dictionary<string, UI2DSprite> gachacDisps;
        public UI2DSprite gachacDisp1;
        public UI2DSprite gachacDisp2;
        public UI2DSprite gachacDisp3;
        public UI2DSprite gachacDisp4;
        public UI2DSprite gachacDisp5;
        public UI2DSprite gachacDisp6;
        public UI2DSprite gachacDisp7;
        public UI2DSprite gachacDisp8;
        public UI2DSprite gachacDisp9;
        public UI2DSprite gachacDisp10;
        public UI2DSprite gachacDisp11;

        /// <summary>
        /// Audio source index to sound-effect number, filled by GachaControl, then played and
        /// cleared by Update; within one frame a later entry for the same source replaces the
        /// earlier one.
        /// </summary>
        private Dictionary<int, uint> seActionTmp;
        /// <summary>
        /// Part name to alpha in the range 0 to 1, buffered by GachaControl and applied then
        /// cleared by Update.
        /// </summary>
        private Dictionary<string, float> effectActionTmp;
        /// <summary>
        /// Eleven-draw script: pairs of start and end labels for gachaCRoot, interleaved with a
        /// disp marker followed by a draw index that tells gacha2Loop to show a result card.
        /// </summary>
        private Queue<string> gachaRoot2Queue;
        /// <summary>
        /// Set once the currency bar reports wallet data; the ticket list button does nothing
        /// before that.
        /// </summary>
        private bool _IsReceivedGemBarData { get; set; }

        /// <summary>
        /// Used both in the sound bundle's URL folder and as its cache version for
        /// LoadFromCacheOrDownload, so raising it makes Unity fetch the bundle again.
        /// </summary>
        const int SEVersion = 1;
        public AudioSource[] audioSources;
        /// <summary>
        /// Clips keyed by asset file name without folder or .wav extension, for example gachase_3,
        /// which is the form Update builds.
        /// </summary>
        private Dictionary<string, AudioClip> gachaSE;

        /// <summary>
        /// Theme list from the latest response; CreateList reads it one entry at a time.
        /// </summary>
        private ShopGachaThemeData[] shopGachaThemeData;
        /// <summary>
        /// Index of the theme CreateList is building; reset to 0 on each theme list response and
        /// advanced by CheckLoadBanner.
        /// </summary>
        private int loadCnt;
        /// <summary>
        /// Selected tab; also picks the scroll area whose prices and item sprites a draw uses.
        /// </summary>
        private int nowIdx;
        /// <summary>
        /// Theme and category of the open menu, kept so GachaEnd can reopen the same menu after a
        /// draw.
        /// </summary>
        private string gachaThemeId;
        private string gachaCategoryId;
        /// <summary>
        /// End label of the segment gachaCRoot is playing; a tap in state 2 jumps to it.
        /// </summary>
        private string tmpEndLabel;
        /// <summary>
        /// 0 when a gem purchase may start, 1 while its popup or request is pending, so repeated
        /// taps are ignored.
        /// </summary>
        private int btnClickStatus;
        /// <summary>
        /// Set by a banner click so the next CreateMenu selects the banner's category tab;
        /// CreateMenu clears it, so menu reloads after a draw keep nowIdx.
        /// </summary>
        private bool _IsClickBanner { get; set; }

        /// <summary>
        /// Write-only switch for every UIButton on this object and its children, except those whose
        /// name contains BtnTab, which are left as ChangeTab set them.
        /// </summary>
        public override bool IsEnableButton
        {
            set
            {
                foreach (var uiButton in gameObject.GetComponentsInChildrenAndMyself<UIButton>()) {
                    if (uiButton.gameObject.name.Contains("BtnTab")) {
                        continue;
                    }
                    
                    uiButton.isEnabled = value;
                }

            }
        }

        /// <summary>
        /// Runs once: sets up the currency bar, resets state, builds the indexed collections and
        /// pools, then starts LoadSE, which itself requests the theme list when done.
        /// </summary>
        private void Start()
        {
            CurrencyBar.SharedInstance.ViewMode = BarViewMode.GemOnly;

            {
                // Lets the currency bar switch this screen's buttons through IsEnableButton.
                CurrencyBar.SharedInstance.SetEnabledButtonEvent += (bActive) =>
                {
                    IsEnableButton = bActive;
                };

                // Unlocks OnClickHeaderTicketViewButton once wallet data has arrived.
                CurrencyBar.SharedInstance.DidUpdateWalletData   += () =>
                {
                    _IsReceivedGemBarData = true;
                };
            }
            BgmManager.Instance.Play(5, true);

            pageStatus = 0;
            nowIdx = 0;
            // -1 makes Update stop all four roots the first time gachaBRoot is seen playing.
            animCnt = -1;
            dispAnimeFlag = 0;
            btnClickStatus = 0;

            // All four main roots send their animation user data to GachaControl.
            gachaARoot.FunctionUserData = new Library_SpriteStudio.FunctionCallBackUserData(GachaControl);
            gachaBRoot.FunctionUserData = new Library_SpriteStudio.FunctionCallBackUserData(GachaControl);
            gachaCRoot.FunctionUserData = new Library_SpriteStudio.FunctionCallBackUserData(GachaControl);
            gachaDRoot.FunctionUserData = new Library_SpriteStudio.FunctionCallBackUserData(GachaControl);
            // Modal
            NGUITools.AddChild(modal, Resources.Load("Prefabs/Common/LoadingRings") as GameObject);

            // タブ
            tabs = new Tab[3];
            tabs[0] = tab0;
            tabs[1] = tab1;
            tabs[2] = tab2;

            // Scroll
            scrollAreas = new ScrollArea[3];
            scrollAreas[0] = scrollArea.GetComponent<ScrollArea>();
            // Clones 1 and 2 share the original's parent and position, so switching tabs only
            // changes which one is active.
            for (int i = 1; i < 3; i++)
            {
                GameObject tmpSclArea = NGUITools.AddChild(scrollArea.transform.parent.gameObject, scrollArea);
                tmpSclArea.transform.localPosition = scrollArea.transform.localPosition;
                tmpSclArea.SetActive(false);
                scrollAreas[i] = tmpSclArea.GetComponent<ScrollArea>();
            }
            // Every scroll area forwards its four button events here; the ticket handlers read the
            // sender to know which area was pressed.
            foreach (var s in scrollAreas)
            {
                if (s != null)
                {
                    s.OnClickTicketRarity3 += _OnClickGachaButton_TicketRarity3;
                    s.OnClickTicketNormal  += _OnClickGachaButton_TicketNormal;
                    s.OnClickGemOne        += _OnClickGachaButton_GemOne;
                    s.OnClickGemEleven     += _OnClickGachaButton_GemEleven;
                }
            }

            // 格納
            itemDispStock = new List<ItemDisp>();
            // Prefills 40 item displays and 10 banners; borrowing from an empty pool adds five
            // more at a time.
            StockItemDisp(40);

            // 格納
            bannerStock = new List<Banner>();
            StockBanner(10);
            tmpBanner = new List<Banner>();

            // 画像保存用
            spriteLists = new Dictionary<string, Sprite>();

            instance11bRoots = new Script_SpriteStudio_Root[]{
                instance11bRoot1, instance11bRoot2, instance11bRoot3, instance11bRoot4, instance11bRoot5,
                instance11bRoot6, instance11bRoot7, instance11bRoot8, instance11bRoot9, instance11bRoot10,
                instance11bRoot11
            };

            instance11cRoots = new Script_SpriteStudio_Root[]{
                instance11cRoot1, instance11cRoot2, instance11cRoot3, instance11cRoot4, instance11cRoot5,
                instance11cRoot6, instance11cRoot7, instance11cRoot8, instance11cRoot9, instance11cRoot10,
                instance11cRoot11
            };

            gachacDisps = new Dictionary<string, UI2DSprite>(){
                {"disp1", gachacDisp1}, {"disp2", gachacDisp2}, {"disp3", gachacDisp3}, {"disp4", gachacDisp4}, {"disp5", gachacDisp5},
                {"disp6", gachacDisp6}, {"disp7", gachacDisp7}, {"disp8", gachacDisp8}, {"disp9", gachacDisp9}, {"disp10", gachacDisp10},
                {"disp11", gachacDisp11}
            };
            // サイズ変更
            foreach(KeyValuePair<string, UI2DSprite> sp in gachacDisps){
                // Every result slot is forced to 172 by 172 regardless of the sprite later
                // assigned.
                sp.Value.width = 172;
                sp.Value.height = 172;
            }

            // エフェクト用
            effectActionTmp = new Dictionary<string, float>();
            seActionTmp = new Dictionary<int, uint>();

            gachaRoot2Queue = new Queue<string>();
            gachaSE = new Dictionary<string, AudioClip>();

            // PlayerPrefs.GetFloat returns 0 when SEVolume was never saved, so in that case the
            // sources start at zero volume.
            for (int i = 0; i < audioSources.Length; i++){
                audioSources[i].volume = PlayerPrefs.GetFloat("SEVolume");
            }

            // 回転リスト
            dispSpriteAnim = new List<Sprite>();

            // Starts on the banner list with the ticket button visible and the menu button hidden.
            gachaList.SetActive(true);
            menu.SetActive(false);
            btnTicket.gameObject.SetActive(true);
            btnMenu.gameObject.SetActive(false);
            // The theme list is requested at the end of LoadSE, so the list waits for the sound
            // bundle whether it loaded or failed.
            StartCoroutine(LoadSE());
        }

        /// <summary>
        /// Downloads, or reads from cache, the sound bundle, registers each clip under its file
        /// name, then starts the theme list request.
        /// </summary>
        private IEnumerator LoadSE()
        {
            string url = StaticManager.bundleURL + "gacha/v" + SEVersion + "/gachase";
            using (WWW www = WWW.LoadFromCacheOrDownload(url, SEVersion))
            {
                // Yields until the request finishes.
                while (!www.isDone)
                {
                    yield return www;
                }

                if (www.error == null)
                {
                    AssetBundle loadedBundle = www.assetBundle;
                    foreach (string asset in loadedBundle.GetAllAssetNames())
                    {
                        AudioClip clip = loadedBundle.LoadAsset(asset) as AudioClip;
                        // Keeps the text after the last slash: a path ending in /gachase_3.wav
                        // gives gachase_3.wav, and the next line removes .wav.
                        string tmpName = asset.Substring(asset.LastIndexOf("/")+1, asset.Length - asset.LastIndexOf("/")-1);
                        // Dictionary.Add throws if two assets share a file name.
                        gachaSE.Add(tmpName.Replace(".wav", string.Empty), clip);
                    }

                    // Unload(false) frees the bundle but keeps the clips already loaded from it,
                    // so gachaSE stays usable.
                    loadedBundle.Unload(false);
                }
                else
                {
                    Debug.Log(www.error + " : " + url);
                }
            }

            ShopGachaGetThemeList();
        }

        /// <summary>
        /// Runs every frame: stops the idle animation once, applies buffered alpha and sound user
        /// data, and steps the item display's frame cycle.
        /// </summary>
        private void Update()
        {
            
            {
                // animCnt is set to -1 only in Start, so this stop runs at most once per screen.
                if (animCnt == -1 && gachaBRoot.AnimationCheckPlay())
                {
                    gachaARoot.AnimationStop();
                    gachaBRoot.AnimationStop();
                    gachaCRoot.AnimationStop();
                    gachaDRoot.AnimationStop();

                    animCnt = 0;
                }

                // Applying here rather than inside GachaControl means the last value sent for a
                // part during a frame wins.
                if (effectActionTmp != null && effectActionTmp.Count > 0)
                {
                    foreach (KeyValuePair<string, float> itr in effectActionTmp)
                    {
                        // This part name drives the single result card; any other name must be a
                        // gachacDisps key or the lookup throws.
                        if(itr.Key == "05_item_2_2"){
                            resultDisp.alpha = itr.Value;
                        }else{
                            gachacDisps[itr.Key].alpha = itr.Value;
                        }
                    }
                    effectActionTmp.Clear();
                }

                // Each entry plays gachase_N on the audio source at its key; for example an entry
                // 1 to 7 plays gachase_7 on audioSources[1].
                if (seActionTmp != null)
                {
                    foreach (KeyValuePair<int, uint> itr in seActionTmp)
                    {
                        audioSources[itr.Key].clip = gachaSE["gachase_" + itr.Value];
                        audioSources[itr.Key].Play();
                    }
                    seActionTmp.Clear();
                }

                // The cycle lasts 2 seconds, after which the timer resets and frame 0 is shown.
                if(dispAnimeFlag == 1){
                    sumDeltaTime += Time.deltaTime;
                    if(sumDeltaTime > 2.0f){
                        sumDeltaTime = 0.0f;
                        spriteDisp.sprite2D = dispSpriteAnim[0];
                    }else{
                        float gapTime = 0.1f;
                        // More than 10 frames play one frame per 0.1 s through the whole cycle: at
                        // 1.57 s the index is floor(1.57 / 0.1) = 15.
                        if(dispSpriteAnim.Count > 10){
                            int tmpTime = Mathf.FloorToInt(sumDeltaTime/gapTime);
                            spriteDisp.sprite2D = dispSpriteAnim[tmpTime];
                        }else{
                            // 10 or fewer frames play through twice per cycle, restarting after 1
                            // s: at 1.25 s the index is floor(0.25 / 0.1) = 2.
                            int tmpTime = 0;
                            if(sumDeltaTime > 1.0f){
                                tmpTime = Mathf.FloorToInt((sumDeltaTime-1)/gapTime);
                            }else{
                                tmpTime = Mathf.FloorToInt(sumDeltaTime/gapTime);
                            }
                            spriteDisp.sprite2D = dispSpriteAnim[tmpTime];
                        }
                    }
                }
            }
        }

        //
        // ガチャ一覧
        //
        private void ShopGachaGetThemeList()
        {
            // Shows the modal and posts the encrypted theme list request; the modal stays until
            // CheckLoadBanner finishes the last banner or ErrorCheck handles a failure.
            EnableModal();

            WWWClient www = new WWWClient(this, StaticManager.URL_SHOP_GACHA_GET_THEME_LIST, false);
            ShopGachaGetThemeListSend send = new ShopGachaGetThemeListSend();
            www.AddData("crypt", WWWEncryption.EncryptWWW(send));
            www.OnDone = new WWWClient.FinishedDelegate(ShopGachaGetThemeListDone);
            www.Request();


        }
        /// <summary>
        /// Decrypts the response; on success stores the themes and starts building banners from
        /// index 0, otherwise ErrorCheck chooses between a message and returning to the title.
        /// </summary>
        public void ShopGachaGetThemeListDone(WWW www)
        {
            ShopGachaGetThemeListReceive receive = WWWEncryption.DecryptWWW<ShopGachaGetThemeListReceive>(www.text, true);

            if (receive.result == StaticManager.WWW_STATUS_SUCCESS)
            {
                shopGachaThemeData = receive.shop_gacha_theme_list;

                loadCnt = 0;

                StartCoroutine(CreateList());

            }
            else
            {
                ErrorCheck(receive.result, receive.message);
            }
        }

        /// <summary>
        /// Builds the banner for theme loadCnt, from the cached sprite when present or by
        /// downloading the theme's list bundle, then calls CheckLoadBanner to move on to the next
        /// theme.
        /// </summary>
        private IEnumerator CreateList()
        {
            // This first name is always replaced by one of the two branches below.
            string bundleName = "gacha_" + shopGachaThemeData[loadCnt].shop_gacha_theme_id + "_list";
            var theme = shopGachaThemeData[loadCnt];
            
            // Category 0000 means the bundle is named by theme only, e.g. gacha_T1_list; any other
            // category is added to the name, e.g. gacha_T1_C2_list.
            if (theme.initial_gacha_category_id == "0000")
            {
                bundleName = string.Format("gacha_{0}_list", theme.shop_gacha_theme_id);
            }
            else
            {
                bundleName = string.Format("gacha_{0}_{1}_list", theme.shop_gacha_theme_id, theme.initial_gacha_category_id);
            }
            
            // Cache hit: no download, same banner setup as the download branch.
            if (spriteLists.ContainsKey(bundleName))
            {
                Banner banner = BorrowBanner();
                gridList.AddChild(banner.gameObject.transform);
                // A zero max discount hides the discount badge; otherwise the badge shows the
                // round label and the rate.
                if (shopGachaThemeData[loadCnt].max_discount_rate == 0)
                {
                    banner.discount.SetActive(false);
                }
                else
                {
                    banner.discount.SetActive(true);
                    banner.labelDiscountCount.text = shopGachaThemeData[loadCnt].gacha_round_label;
                    banner.labelDiscount.text = shopGachaThemeData[loadCnt].max_discount_rate.ToString();
                }
                banner.gachaThemeId = shopGachaThemeData[loadCnt].shop_gacha_theme_id;
                banner.gachaCategoryId = shopGachaThemeData[loadCnt].initial_gacha_category_id;
                banner.btn.normalSprite2D = spriteLists[bundleName];
                banner.spriteBanner.sprite2D = spriteLists[bundleName];

                banner.spriteBanner.MakePixelPerfect();

                banner.gameObject.SetActive(true);

                tmpBanner.Add(banner);
            }
            else
            {
                // The theme's bundle_version picks both the URL folder and the cache version.
                string url = StaticManager.bundleURL + "gacha/v" + shopGachaThemeData[loadCnt].bundle_version + "/" + bundleName;
                using (WWW www = WWW.LoadFromCacheOrDownload(url, (int)shopGachaThemeData[loadCnt].bundle_version))
                {
                    while (!www.isDone)
                    {
                        yield return www;
                    }

                    if (www.error == null)
                    {
                        AssetBundle loadedBundle = www.assetBundle;
                        Banner banner = BorrowBanner();
                        gridList.AddChild(banner.gameObject.transform);
                        if (shopGachaThemeData[loadCnt].max_discount_rate == 0)
                        {
                            banner.discount.SetActive(false);
                        }
                        else
                        {
                            banner.discount.SetActive(true);
                            banner.labelDiscountCount.text = shopGachaThemeData[loadCnt].gacha_round_label;
                            banner.labelDiscount.text = shopGachaThemeData[loadCnt].max_discount_rate.ToString();
                        }
                        banner.gachaThemeId = shopGachaThemeData[loadCnt].shop_gacha_theme_id;
                        banner.gachaCategoryId = shopGachaThemeData[loadCnt].initial_gacha_category_id;
                        // The texture inside the bundle has the same name as the bundle.
                        Sprite sp = CreateSprite(loadedBundle.LoadAsset(bundleName) as Texture2D);
                        // Cached for later list rebuilds; the cache-hit branch above keeps this
                        // Add from seeing the same name twice.
                        spriteLists.Add(bundleName, sp);
                        banner.btn.normalSprite2D = sp;
                        banner.spriteBanner.sprite2D = sp;

                        banner.spriteBanner.MakePixelPerfect();

                        banner.gameObject.SetActive(true);

                        tmpBanner.Add(banner);

                        loadedBundle.Unload(false);
                    }
                    else
                    {
                        // A failed download only logs; no banner is added for that theme and
                        // loading still moves on.
                        Debug.Log(www.error + " : " + url);
                    }
                }
            }

            // Reached from both branches, so each CreateList call advances the chain by exactly
            // one theme.
            CheckLoadBanner();
        }

        /// <summary>
        /// Advances loadCnt and starts the next CreateList, or after the last theme lays out the
        /// grid, resets scrolling, fades the modal out and fades the loading screen out.
        /// </summary>
        private void CheckLoadBanner()
        {
            loadCnt++;

            if (loadCnt < shopGachaThemeData.Length)
            {
                StartCoroutine(CreateList());
            }
            else
            {
                gridList.Reposition();
                scrollViewList.ResetPosition();

                DisableModal();
                LoadingManager.Instance.FadeOut();
            }
        }

        /// <summary>
        /// Marks the click so CreateMenu selects the banner's category, with tab 0 as the fallback.
        /// </summary>
        public void OnClickBanner(string themeId, string categoryId)
        {
            _IsClickBanner = true;
            nowIdx = 0;
            ShowMenu(themeId, categoryId);
        }

        //
        // メニュー
        //
        public void ShowMenu(string themeId, string categoryId)
        {
            // Also reached from GachaEnd after a draw; records the theme and category before
            // requesting that theme's category list.
            pageStatus = 1;
            gachaThemeId = themeId;
            gachaCategoryId = categoryId;
            EnableModal();

            WWWClient www = new WWWClient(this, StaticManager.URL_SHOP_GACHA_GET_CATEGORY_LIST, false);
            ShopGachaGetCategoryListSend send = new ShopGachaGetCategoryListSend();
            send.gacha_theme_id = themeId;
            www.AddData("crypt", WWWEncryption.EncryptWWW(send));
            www.OnDone = new WWWClient.FinishedDelegate(ShopGachaGetCategoryListDone);
            www.Request();
        }
        /// <summary>
        /// On success builds the menu in CreateMenu, otherwise passes the code to ErrorCheck.
        /// </summary>
        public void ShopGachaGetCategoryListDone(WWW www)
        {
            ShopGachaGetCategoryListReceive receive = WWWEncryption.DecryptWWW<ShopGachaGetCategoryListReceive>(www.text, true);

            if (receive.result == StaticManager.WWW_STATUS_SUCCESS)
            {
                StartCoroutine(CreateMenu(receive));
            }
            else
            {
                ErrorCheck(receive.result, receive.message);
            }
        }

        /// <summary>
        /// Picks the starting tab, loads the info image and the theme bundle, fills up to three
        /// tabs and one scroll area per category, then switches from list to menu and opens the
        /// chosen tab.
        /// </summary>
        private IEnumerator CreateMenu(ShopGachaGetCategoryListReceive data)
        {
            {
                // Only a banner click with a specific category searches for it: if that category
                // is at index 1 of the list, nowIdx becomes 1; if it is absent, nowIdx stays 0.
                if (_IsClickBanner && gachaCategoryId != "0000")
                {
                    for (int i = 0; i < data.shop_gacha_category_list.Length; i++)
                    {
                        ShopGachaCategoryData val = data.shop_gacha_category_list[i];
                        if (val.shop_gacha_category_id == gachaCategoryId)
                        {
                            nowIdx = i;
                            break;
                        }
                    }
                    // Falls back to the first tab when the index is past the end of the list.
                    if (data.shop_gacha_category_list.Length <= nowIdx)
                    {
                        nowIdx = 0;
                    }
                }
                _IsClickBanner = false;
            }


            // An empty filename clears the info image; otherwise it is downloaded from the
            // image/info folder and the collider and scroll view are matched to its size.
            if (data.shop_gacha_theme_data.filename == string.Empty)
            {
                spriteInfo.sprite2D = null;
            }
            else
            {
                using (WWW www = new WWW(StaticManager.dlServerURL + "image/info/" + data.shop_gacha_theme_data.filename))
                {
                    yield return www;
                    if (www.error != null)
                    {
                        Debug.Log(www.error);
                    }
                    SetTexToSprite(spriteInfo, www.texture);
                    spriteInfoCollider.size = new Vector3(spriteInfo.width, spriteInfo.height);
                    uiScrollViewInfo.ResetPosition();
                }
            }

            // アセットバンドル
            string bundleName = "gacha_" + data.shop_gacha_theme_data.shop_gacha_theme_id;
            string url = StaticManager.bundleURL + "gacha/v" + data.shop_gacha_theme_data.bundle_version + "/" + bundleName;
            // The theme data's bundle_version gives both folder and cache version, as in
            // CreateList.
            using (WWW www = WWW.LoadFromCacheOrDownload(url, (int)data.shop_gacha_theme_data.bundle_version))
            {
                while (!www.isDone)
                {
                    yield return www;
                }

                if (www.error == null)
                {
                    AssetBundle loadedBundle = www.assetBundle;
                    // The bundle's title texture becomes the menu header.
                    spriteMenu.sprite2D = CreateSprite(loadedBundle.LoadAsset("title") as Texture2D);

                    // Three tab slots: a slot with a category is shown and initialised, the rest
                    // are hidden; ChangeTab below sets the final button states.
                    for (int i = 0; i < 3; i++){
                        if (i < data.shop_gacha_category_list.Length)
                        {
                            tabs[i].gameObject.SetActive(true);
                            tabs[i].InitTab(data.shop_gacha_category_list[i]);
                            if(i == 0){
                                tabs[i].DisableBtn();
                            }else{
                                tabs[i].EnableBtn();
                            }
                        }
                        else
                        {
                            tabs[i].gameObject.SetActive(false);
                        }
                    }

                    // Scroll area i reads its category and sprites from the bundle, so this must
                    // run before the Unload below.
                    for (int i = 0; i < data.shop_gacha_category_list.Length; i++)
                    {
                        scrollAreas[i].InitScrollArea(i, data, loadedBundle);
                    }

                    // Unload(false) keeps every asset already loaded from the bundle.
                    loadedBundle.Unload(false);
                }
                else
                {
                    Debug.Log(www.error + " : " + url);
                }
            }
            // Runs whether or not the bundle loaded, so the menu always opens once the response
            // arrives.
            DisableModal();
            gachaList.SetActive(false);
            menu.SetActive(true);
            btnTicket.gameObject.SetActive(true);
            btnMenu.gameObject.SetActive(true);
            // nowIdx is the banner's category, 0, or the tab that was open before a draw.
            ChangeTab(nowIdx);
        }

        /// <summary>
        /// Makes tab idx current: its button disabled and its scroll area active and driving the
        /// shared drag view; every other tab is enabled with its area hidden.
        /// </summary>
        public void ChangeTab(int idx)
        {
            nowIdx = idx;

            for (int i = 0; i < tabs.Length; i++)
            {
                if (i == idx)
                {
                    tabs[i].DisableBtn();
                    scrollAreas[i].gameObject.SetActive(true);
                    uIDragScrollView.scrollView = scrollAreas[i].uIScrollView;
                    scrollAreas[i].uIScrollView.ResetPosition();
                }
                else
                {
                    tabs[i].EnableBtn();
                    scrollAreas[i].gameObject.SetActive(false);
                }
            }
        }

        //
        // <アイテム情報表示処理>
        //
        public void PopDisp(Sprite sp, string name, List<Sprite> sps)
        {
            // A non-empty frame list starts Update's 2-second cycle from frame 0; an empty list
            // shows sp as a still image.
            if(sps.Count > 0){
                sumDeltaTime = 0.0f;
                spriteDisp.sprite2D = sps[0];
                dispAnimeFlag = 1;
            }else{
                spriteDisp.sprite2D = sp;
            }
            labelItemName.text = name;
            // Stored in both cases; DisableDisp stops the cycle by clearing dispAnimeFlag.
            dispSpriteAnim = sps;
            EnableDisp();
        }

        //
        // ガチャ１連
        //
        public void ShopGachaPurchaseExecuteOne()
        {
            // Single gem draw for the current tab, checked against that draw's sell_price; the
            // guard ignores taps while a purchase is pending.
            if (btnClickStatus == 0)
            {
                btnClickStatus = 1;
                gachaMode = "single";
                CheckWallet(scrollAreas[nowIdx].ShopGachaDataOne.shop_gacha_id, scrollAreas[nowIdx].ShopGachaDataOne.sell_price);
            }
        }

        //
        // ガチャ１１連
        //
        public void ShopGachaPurchaseExecuteEleven()
        {
            // Eleven-draw version, checked against the eleven-draw data's normal_price.
            if (btnClickStatus == 0)
            {
                btnClickStatus = 1;
                gachaMode = "multi";
                CheckWallet(scrollAreas[nowIdx].ShopGachaDataEleven.shop_gacha_id, scrollAreas[nowIdx].ShopGachaDataEleven.normal_price);
            }
        }

        /// <summary>
        /// Compares the bar's gem count with price: short funds offer the gem shop, enough funds
        /// ask for confirmation and on OK start the purchase. Every path but that OK resets
        /// btnClickStatus; the OK path keeps it at 1 until the response arrives.
        /// </summary>
        public void CheckWallet(string id, uint price)
        {
            if (CurrencyBar.SharedInstance.Gem < price)
            {
                Popup shopPopup = Popup.Show("所持ジェムが不足しています。\n\nジェムショップへ\n移動しますか？", PopupType.OK_Cancel, 100, -5f);
                shopPopup.OnClickOk += () =>
                {
                    btnClickStatus = 0;
                    CurrencyBar.SharedInstance.OpenGemShop();
                };
                shopPopup.OnClickCancel += () =>
                {
                    btnClickStatus = 0;
                };
            }
            else
            {
                Popup ynPopup = Popup.Show(price.ToString() + "ジェムを使って\nガチャを回します。\nよろしいですか？", PopupType.OK_Cancel, 100, -5f);
                ynPopup.OnClickOk += () =>
                {
                    ShopGachaPurchaseExecute(id);
                };
                ynPopup.OnClickCancel += () =>
                {
                    btnClickStatus = 0;
                };
            }
        }

        /// <summary>
        /// Posts the encrypted purchase for the given shop_gacha_id with the modal up.
        /// </summary>
        public void ShopGachaPurchaseExecute(string id)
        {
            EnableModal();

            WWWClient www = new WWWClient(this, StaticManager.URL_SHOP_GACHA_PURCHASE_EXECUTE, false);
            ShopGachaPurchaseExecuteSend send = new ShopGachaPurchaseExecuteSend();
            send.shop_gacha_id = id;
            www.AddData("crypt", WWWEncryption.EncryptWWW(send));
            www.OnDone = new WWWClient.FinishedDelegate(ShopGachaPurchaseExecuteDone);
            www.Request();
        }

        /// <summary>
        /// btnClickStatus is cleared before the result check so either outcome allows another
        /// attempt; success updates the wallet from the response and starts the reveal.
        /// </summary>
        public void ShopGachaPurchaseExecuteDone(WWW www)
        {
            ShopGachaPurchaseExecuteReceive receive = WWWEncryption.DecryptWWW<ShopGachaPurchaseExecuteReceive>(www.text, true);

            btnClickStatus = 0;

            if (receive.result == StaticManager.WWW_STATUS_SUCCESS)
            {
                // ウォレット反映
                CurrencyBar.SharedInstance.UpdateFrom(receive.wallet_data);
                _LaunchGachaAnimation(receive.win_item_list);
            }
            else
            {
                ErrorCheck(receive.result, receive.message);
            }
        }

        /// <summary>
        /// Prepares the reveal for one or eleven items: stores the list, chooses each shown rarity,
        /// fills the result sprites and, for eleven, builds gachaRoot2Queue; then plays BGM 6 with
        /// Animation0 as its callback. dontStepup makes each shown rarity equal the real one.
        /// </summary>
        private void _LaunchGachaAnimation(WinItemData[] win_item_list, bool dontStepup=false)
        {
            _WinItemList = win_item_list;

            // Resets the tap state before the chain starts.
            animCnt = 0;

            gachaRoot2Queue.Clear();

            resultDisp.alpha = 0.0f;

            // ガチャ演出
            if (win_item_list.Length == 1)
            {
                if (dontStepup)
                {
                    dispRare = new int[]{(int)(win_item_list[0].rarity)};
                }
                else
                {
                    // 1連目 出目取得
                    dispRare = new int[]{CheckStepup(win_item_list[0].rarity, false)};
                }

                // Item sprites are looked up in the current tab's tmpSprites by item type followed
                // by item_id.
                resultDisp.sprite2D = scrollAreas[nowIdx].tmpSprites[win_item_list[0].type.ToString() + win_item_list[0].item_id];
                labelResultName.text = win_item_list[0].name.Replace("<br>", "\n");
            }
            else
            {
                // 11連目 出目取得
                dispRare = new int[11];
                // This branch covers every list length other than 1 and reads indexes 0 to 10.
                for (int i = 0; i < dispRare.Length; i++)
                {
                    // Every draw begins with its start label, so the queue always opens with a
                    // label pair.
                    gachaRoot2Queue.Enqueue("06-" + (i + 1).ToString() + "-s");
                    if (dontStepup)
                    {
                        dispRare[i] = (int)win_item_list[i].rarity;
                    }
                    else if (i == 10)
                    {
                        dispRare[i] = CheckStepup(win_item_list[i].rarity, true);
                    }
                    else
                    {
                        dispRare[i] = CheckStepup(win_item_list[i].rarity);
                    }

                    // Real minus shown rarity: 0 plays su1, 1 plays su2, 2 plays no extra segment;
                    // e.g. real 3 shown 2 gives 1, so su2.
                    int tmpResult = (int)win_item_list[i].rarity - dispRare[i];
                    if (tmpResult >= 0 && tmpResult <= 2)
                    {
                        switch (tmpResult)
                        {
                            case 0:
                                gachaRoot2Queue.Enqueue("06-" + (i + 1).ToString() + "-su1");
                                // A new item queues a result card (disp plus index) instead of the
                                // d and e pair; e.g. draw 5, difference 0, new gives 06-5-s,
                                // 06-5-su1, disp, 4.
                                if (win_item_list[i].new_flag == 1)
                                {
                                    gachaRoot2Queue.Enqueue("disp");
                                    gachaRoot2Queue.Enqueue(i.ToString());
                                    // After the last draw's card an e-to-e pair remains, so
                                    // gacha2Loop still plays that draw's end segment.
                                    if (i == dispRare.Length - 1)
                                    {
                                        gachaRoot2Queue.Enqueue("06-" + (i + 1).ToString() + "-e");
                                        gachaRoot2Queue.Enqueue("06-" + (i + 1).ToString() + "-e");
                                    }
                                }
                                else
                                {
                                    // Labels are consumed two at a time, so each draw adds an even
                                    // number of labels before any disp marker; here d and e form
                                    // the second pair.
                                    gachaRoot2Queue.Enqueue("06-" + (i + 1).ToString() + "-d");
                                    gachaRoot2Queue.Enqueue("06-" + (i + 1).ToString() + "-e");
                                }
                                break;
                            case 1:
                                gachaRoot2Queue.Enqueue("06-" + (i + 1).ToString() + "-su2");
                                if (win_item_list[i].new_flag == 1)
                                {
                                    gachaRoot2Queue.Enqueue("disp");
                                    gachaRoot2Queue.Enqueue(i.ToString());
                                    if (i == dispRare.Length - 1)
                                    {
                                        gachaRoot2Queue.Enqueue("06-" + (i + 1).ToString() + "-e");
                                        gachaRoot2Queue.Enqueue("06-" + (i + 1).ToString() + "-e");
                                    }
                                }
                                else
                                {
                                    gachaRoot2Queue.Enqueue("06-" + (i + 1).ToString() + "-d");
                                    gachaRoot2Queue.Enqueue("06-" + (i + 1).ToString() + "-e");
                                }
                                break;
                            case 2:
                                // With difference 2 the start label pairs directly with d or e:
                                // new gives s, d, disp, i, and not new gives only s, e.
                                if (win_item_list[i].new_flag == 1)
                                {
                                    gachaRoot2Queue.Enqueue("06-" + (i + 1).ToString() + "-d");
                                    gachaRoot2Queue.Enqueue("disp");
                                    gachaRoot2Queue.Enqueue(i.ToString());
                                    if (i == dispRare.Length - 1)
                                    {
                                        gachaRoot2Queue.Enqueue("06-" + (i + 1).ToString() + "-e");
                                        gachaRoot2Queue.Enqueue("06-" + (i + 1).ToString() + "-e");
                                    }
                                }
                                else
                                {
                                    gachaRoot2Queue.Enqueue("06-" + (i + 1).ToString() + "-e");
                                }
                                break;
                        }
                    }
                    else
                    {
                        // Differences outside 0 to 2, such as real rarity 0 shown as 1, queue the
                        // same labels as difference 0.
                        gachaRoot2Queue.Enqueue("06-" + (i + 1).ToString() + "-su1");
                        if (win_item_list[i].new_flag == 1)
                        {
                            gachaRoot2Queue.Enqueue("disp");
                            gachaRoot2Queue.Enqueue(i.ToString());
                            if (i == dispRare.Length - 1)
                            {
                                gachaRoot2Queue.Enqueue("06-" + (i + 1).ToString() + "-e");
                                gachaRoot2Queue.Enqueue("06-" + (i + 1).ToString() + "-e");
                            }
                        }
                        else
                        {
                            gachaRoot2Queue.Enqueue("06-" + (i + 1).ToString() + "-d");
                            gachaRoot2Queue.Enqueue("06-" + (i + 1).ToString() + "-e");
                        }
                    }
                }
                // Assigns win_item_list[0] to [10] to the slots in the dictionary's enumeration
                // order and hides them until alpha user data raises them.
                int tmpI = 0;
                foreach(KeyValuePair<string, UI2DSprite> sp in gachacDisps){
                    sp.Value.sprite2D = scrollAreas[nowIdx].tmpSprites[win_item_list[tmpI].type.ToString() + win_item_list[tmpI].item_id];
                    sp.Value.alpha = 0;
                    tmpI++;
                }
            }

            // The reveal starts only when BgmManager calls Animation0.
            BgmManager.Instance.Play(6, true, Animation0);
        }

        /// <summary>
        /// Returns the rarity to show first. Real 2 shows 2 for rolls up to 15 and 1 otherwise, or
        /// always 2 when rareFlag is set. Real 3 shows 3 up to 90, 2 up to 95, else 1; with
        /// rareFlag, 3 up to 95, else 2. Any other rarity shows 1. E.g. real 3 with a roll of 92.4
        /// shows 2.
        /// </summary>
        private int CheckStepup(uint rarity, bool rareFlag = false)
        {
            int tmpRare = 0;
            // The float overload of UnityEngine.Random.Range includes both ends, 0 and 100.
            float randomRare = UnityEngine.Random.Range(0.0f, 100.0f);
            switch (rarity)
            {
                case 2:
                    if (rareFlag)
                    {
                        tmpRare = 2;
                    }
                    else if (randomRare <= 15)
                    {
                        tmpRare = 2;
                    }
                    else
                    {
                        tmpRare = 1;
                    }
                    break;
                case 3:
                    if (rareFlag)
                    {
                        if (randomRare <= 95)
                        {
                            tmpRare = 3;
                        }
                        else
                        {
                            tmpRare = 2;
                        }
                    }
                    else
                    {
                        if (randomRare <= 90)
                        {
                            tmpRare = 3;
                        }
                        else if (randomRare <= 95)
                        {
                            tmpRare = 2;
                        }
                        else
                        {
                            tmpRare = 1;
                        }
                    }
                    break;
                default:
                    tmpRare = 1;
                    break;
            }

            return tmpRare;
        }

        /// <summary>
        /// BGM callback: hides the modal, header, menu, background and currency bar, then plays
        /// gachaARoot from 01-s to 01-e with Animation1 as its end callback.
        /// </summary>
        public void Animation0(bool isPlayStart, bool isChangeLoop)
        {
            DisableModal();
            header.SetActive(false);
            menu.SetActive(false);
            bg.SetActive(false);
            CurrencyBar.SharedInstance.ViewMode = BarViewMode.Hide;

            gachaARoot.FlagHideForce = false;
            gachaARoot.FunctionPlayEnd = Animation1;

            // アニメーションを指定して再生を開始します。
            gachaARoot.AnimationPlay(gachaARoot.IndexGetAnimation(gachaMode), 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NORMAL, "01-s", 0, "01-e", 0);

        }

        /// <summary>
        /// Hides A, shows B, sets each nut root to the animation for its shown rarity through
        /// GetPalm3NutR, and plays B from 02-s to 02-e, ending in Animation2.
        /// </summary>
        public bool Animation1(Script_SpriteStudio_Root InstanceRoot, GameObject ObjectControl)
        {
            gachaARoot.FlagHideForce = true;

            gachaBRoot.FlagHideForce = false;
            gachaBRoot.FunctionPlayEnd = Animation2;

            // ヤシノミ設定
            if (gachaMode == "single"){
                // Single uses one root and dispRare[0]; multi sets all eleven roots from
                // dispRare[0] to [10].
                instance07Root.AnimationPlay(instance07Root.IndexGetAnimation(GetPalm3NutR(0)), -1,-1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE);
            }else{
                for(int i = 0; i < instance11bRoots.Length; i++){
                    instance11bRoots[i].AnimationPlay(instance11bRoots[i].IndexGetAnimation(GetPalm3NutR(i)), -1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE);
                }
            }

            // アニメーションを指定して再生を開始します。
            gachaBRoot.AnimationPlay(gachaBRoot.IndexGetAnimation(gachaMode), 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NORMAL, "02-s", 0, "02-e", 0);
            return true;
        }

        /// <summary>
        /// Switches back to A with no end callback for segment 03 and shows panelGacha for a tap;
        /// animCnt is 0 here, so that tap starts segment 04.
        /// </summary>
        public bool Animation2(Script_SpriteStudio_Root InstanceRoot, GameObject ObjectControl)
        {
            gachaARoot.FlagHideForce = false;

            gachaBRoot.FlagHideForce = true;
            gachaARoot.FunctionPlayEnd = null;
            gachaARoot.AnimationPlay(gachaARoot.IndexGetAnimation(gachaMode), -1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, "03-s", 0, "03-e", 0);

            panelGacha.SetActive(true);

            return true;
        }

        /// <summary>
        /// Tap handler whose action depends on animCnt; see that field for the states.
        /// </summary>
        public void AnimationOnClickEvent(){
            // State 0: plays A from 04-s to 04-e, ending in Animation4, and moves to state 1.
            if(animCnt == 0){
                panelGacha.SetActive(false);

                gachaARoot.FunctionPlayEnd = Animation4;
                gachaARoot.AnimationPlay(gachaARoot.IndexGetAnimation(gachaMode), 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NORMAL, "04-s", 0, "04-e", 0);
                animCnt = 1;

            }else if(animCnt == 1){
                // State 1: single closes the result card and leaves through BGM 5 and GachaEnd;
                // multi closes the card, shows the slots again and resumes the queue.
                panelGacha.SetActive(false);
                if(gachaMode == "single"){
                    gachaDRoot.AnimationStop();
                    gachaDRoot.FlagHideForce = true;
                    panelResultDisp.SetActive(false);
                    resultDisp.gameObject.SetActive(false);
                    header.SetActive(true);
                    bg.SetActive(true);

                    CurrencyBar.SharedInstance.ViewMode = BarViewMode.GemOnly;

                    BgmManager.Instance.Play(5, true, GachaEnd);
                }else{
                    foreach (KeyValuePair<string, UI2DSprite> sp in gachacDisps){
                        sp.Value.gameObject.SetActive(true);
                    }

                    gachaDRoot.AnimationStop();
                    gachaDRoot.FlagHideForce = true;
                    panelResultDisp.SetActive(false);
                    resultDisp.gameObject.SetActive(false);
                    gachaCRoot.FlagHideForce = false;
                    // Called directly with null arguments, which gacha2Loop does not read.
                    gacha2Loop(null, null);
                }
            }else if(animCnt == 2){
                // State 2: replays the current segment from its end label to its end label, so the
                // tap skips to the segment's end and its end callback continues the queue.
                gachaCRoot.AnimationStop();
                gachaCRoot.AnimationPlay(gachaCRoot.IndexGetAnimation(gachaMode), 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, tmpEndLabel, 0, tmpEndLabel, 0);
            }else{
                panelGacha.SetActive(false);
                gachaCRoot.AnimationStop();
                gachaCRoot.FlagHideForce = true;
                foreach (KeyValuePair<string, UI2DSprite> sp in gachacDisps){
                    sp.Value.gameObject.SetActive(false);
                }

                header.SetActive(true);
                bg.SetActive(true);

                CurrencyBar.SharedInstance.ViewMode = BarViewMode.GemOnly;

                BgmManager.Instance.Play(5, true, GachaEnd);
            }
        }

        /// <summary>
        /// BGM callback that reopens the same theme's menu; _IsClickBanner is false here, so the
        /// tab used for the draw stays selected.
        /// </summary>
        public void GachaEnd(bool isPlayStart, bool isChangeLoop)
        {
            ShowMenu(gachaThemeId, gachaCategoryId);
        }

        /// <summary>
        /// Stops and hides A, then plays B from 05-s to 05-e, ending in Animation5.
        /// </summary>
        public bool Animation4(Script_SpriteStudio_Root InstanceRoot, GameObject ObjectControl)
        {
            gachaARoot.AnimationStop();
            gachaARoot.FlagHideForce = true;

            gachaBRoot.FlagHideForce = false;
            gachaBRoot.FunctionPlayEnd = Animation5;

            // アニメーションを指定して再生を開始します。
            gachaBRoot.AnimationPlay(gachaBRoot.IndexGetAnimation(gachaMode), 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NORMAL, "05-s", 0, "05-e", 0);

            return true;
        }

        /// <summary>
        /// Hides B and shows C. Single plays the C animation named by GetDispRareName1(0), ending
        /// in Animation6. Multi sets each 11c root from its shown and real rarity, shows the slots,
        /// enters state 2 and plays the first label pair, with gacha2Loop as the end callback for
        /// every later segment.
        /// </summary>
        public bool Animation5(Script_SpriteStudio_Root InstanceRoot, GameObject ObjectControl)
        {
            gachaBRoot.AnimationStop();
            gachaBRoot.FlagHideForce = true;

            gachaCRoot.FlagHideForce = false;

            if (gachaMode == "single")
            {
                gachaCRoot.FunctionPlayEnd = Animation6;
                gachaCRoot.AnimationPlay(gachaCRoot.IndexGetAnimation(GetDispRareName1(0)), 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE);
            }
            else
            {
                gachaCRoot.FunctionPlayEnd = gacha2Loop;
                // The bound is instance11bRoots.Length, which is 11 like instance11cRoots.
                for (int i = 0; i < instance11bRoots.Length; i++){
                    instance11cRoots[i].AnimationPlay(instance11cRoots[i].IndexGetAnimation(GetDispRareName1(i)), 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE);
                }
                foreach (KeyValuePair<string, UI2DSprite> sp in gachacDisps){
                    sp.Value.gameObject.SetActive(true);
                    
                }

                animCnt = 2;
                panelGacha.SetActive(true);
                // The first two entries are always draw 1's start label and its partner.
                string tmpLabel = gachaRoot2Queue.Dequeue();
                tmpEndLabel = gachaRoot2Queue.Dequeue();
                gachaCRoot.AnimationPlay(gachaCRoot.IndexGetAnimation(gachaMode), 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, tmpLabel, 0, tmpEndLabel, 0);
            }

            return true;
        }

        //
        // 11回ガチャのループ
        //
        public bool gacha2Loop(Script_SpriteStudio_Root InstanceRoot, GameObject ObjectControl)
        {
            // Advances the eleven-draw queue after each C segment or when a result card is closed:
            // an empty queue moves to state 3 and waits for the final tap, a disp marker shows the
            // card for the index that follows, and otherwise the next label pair plays.
            if (gachaRoot2Queue.Count == 0)
            {
                animCnt = 3;
                panelGacha.SetActive(true);
                return true;
            }
            else if (gachaRoot2Queue.Peek() == "disp")
            {
                // Card state 1: C and the slots are hidden while D plays the card chosen by
                // GetDispRareName2, ending in Animation7, which re-enables the tap panel.
                animCnt = 1;
                panelGacha.SetActive(false);
                foreach (KeyValuePair<string, UI2DSprite> sp in gachacDisps)
                {
                    sp.Value.gameObject.SetActive(false);
                }

                resultDisp.alpha = 0.0f;
                gachaCRoot.AnimationStop();
                gachaCRoot.FlagHideForce = true;

                gachaDRoot.FlagHideForce = false;

                panelResultDisp.SetActive(true);
                resultDisp.gameObject.SetActive(true);

                gachaDRoot.FunctionPlayEnd = Animation7;

                gachaRoot2Queue.Dequeue(); // disp
                // The entry after disp is always a draw index written by _LaunchGachaAnimation.
                int idx = int.Parse(gachaRoot2Queue.Dequeue());

                resultDisp.sprite2D = scrollAreas[nowIdx].tmpSprites[_WinItemList[idx].type.ToString() + _WinItemList[idx].item_id];
                labelResultName.text = _WinItemList[idx].name.Replace("<br>", "\n");
                gachaDRoot.AnimationPlay(gachaDRoot.IndexGetAnimation(GetDispRareName2(idx)), 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE);

                return true;
            }
            else
            {
                animCnt = 2;
                panelGacha.SetActive(true);
                // Labels come in start and end pairs, so two are taken here.
                string tmpLabel = gachaRoot2Queue.Dequeue();
                tmpEndLabel = gachaRoot2Queue.Dequeue();
                gachaCRoot.AnimationPlay(gachaCRoot.IndexGetAnimation(gachaMode), 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, tmpLabel, 0, tmpEndLabel, 0);

            }

            return true;
        }


        /// <summary>
        /// End of the single rarity animation: hides C and plays item 0's result card on D, ending
        /// in Animation7; animCnt is still 1 from the earlier tap, so the next tap leaves the
        /// reveal.
        /// </summary>
        public bool Animation6(Script_SpriteStudio_Root InstanceRoot, GameObject ObjectControl)
        {
            if(gachaMode == "single"){
                gachaCRoot.AnimationStop();
                gachaCRoot.FlagHideForce = true;

                gachaDRoot.FlagHideForce = false;
                panelResultDisp.SetActive(true);
                resultDisp.gameObject.SetActive(true);

                gachaDRoot.FunctionPlayEnd = Animation7;

                gachaDRoot.AnimationPlay(gachaDRoot.IndexGetAnimation(GetDispRareName2(0)), 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE);
            }else{
                panelGacha.SetActive(true);
            }

            return true;
        }

        /// <summary>
        /// Re-enables the tap panel once a result card has finished.
        /// </summary>
        public bool Animation7(Script_SpriteStudio_Root InstanceRoot, GameObject ObjectControl)
        {
            panelGacha.SetActive(true);
            return true;
        }

        //
        // 補助
        //
        private string GetPalm3NutR(int idx){
            // Maps shown rarity 1, 2 and 3 to nut_1, nut_2 and nut_3; any other value gives nut_1.
            string returnStr = string.Empty;
            switch(dispRare[idx]){
                case 1:
                    returnStr = "nut_1";
                    break;
                case 2:
                    returnStr = "nut_2";
                    break;
                case 3:
                    returnStr = "nut_3";
                    break;
                default:
                    returnStr = "nut_1";
                    break;
            }
            return returnStr;
        }

        /// <summary>
        /// Builds single_ or nut_ followed by shown and real rarity, e.g. shown 1 real 3 in multi
        /// gives nut_1-3. Shown 2 with any real rarity but 3 gives 2-2, shown 3 always gives 3-3,
        /// and any other shown value gives 1-1.
        /// </summary>
        private string GetDispRareName1(int idx){
            string rareLabel = string.Empty;
            if(gachaMode == "single"){
                rareLabel = "single_";
            }else{
                rareLabel = "nut_";
            }

            string returnStr = string.Empty;

            switch(dispRare[idx]){
                case 1:
                    switch(_WinItemList[idx].rarity){
                        case 3:
                            returnStr = rareLabel + "1-3";
                            break;
                        case 2:
                            returnStr = rareLabel + "1-2";
                            break;
                        default:
                            returnStr = rareLabel + "1-1";
                            break;
                    }
                    break;
                case 2:
                    switch(_WinItemList[idx].rarity){
                        case 3:
                            returnStr = rareLabel + "2-3";
                            break;
                        case 2:
                            returnStr = rareLabel + "2-2";
                            break;
                        default:
                            returnStr = rareLabel + "2-2";
                            break;
                    }
                    break;
                case 3:
                    returnStr = rareLabel + "3-3";
                    break;
                default:
                    returnStr = rareLabel + "1-1";
                    break;
            }

            return returnStr;
        }

        /// <summary>
        /// Card animation from real rarity and new flag: rare3, rare2, or rare1 for any other
        /// rarity, with _new appended when new_flag is 1.
        /// </summary>
        private string GetDispRareName2(int idx){
            string returnStr = string.Empty;

            switch(_WinItemList[idx].rarity){
                case 3:
                    if(_WinItemList[idx].new_flag == 1){
                        returnStr = "rare3_new";
                    }else{
                        returnStr = "rare3";
                    }
                    break;
                case 2:
                    if(_WinItemList[idx].new_flag == 1){
                        returnStr = "rare2_new";
                    }else{
                        returnStr = "rare2";
                    }
                    break;
                default:
                    if(_WinItemList[idx].new_flag == 1){
                        returnStr = "rare1_new";
                    }else{
                        returnStr = "rare1";
                    }
                    break;
            }

            return returnStr;
        }

        /// <summary>
        /// SpriteStudio user-data callback shared by the four main roots. Text starting with a
        /// stores Number / 100 as the alpha of the sending part, e.g. 50 gives 0.5. Text starting
        /// with s stores Number as the sound to play: plain s targets audio source 0, and s_N
        /// targets source N - 1, e.g. s_3 uses source 2. Update applies both.
        /// </summary>
        public void GachaControl(
            Script_SpriteStudio_Root InstanceRoot,
            string PartsName,
            int PartsID,
            int AnimationNo,
            int FrameNoDecode,
            int FrameNoKeyData,
            Library_SpriteStudio.Data.AttributeUserData Data,
            bool FlagWayBack)
        {
            if (Data.IsText)
            {
                // Substring(0,1) requires the text to be non-empty.
                if (Data.Text.Substring(0,1) == "a")
                {
                    if(effectActionTmp.ContainsKey(PartsName)){
                        effectActionTmp[PartsName] = Data.Number / 100.0f;
                    }else{
                        effectActionTmp.Add(PartsName, Data.Number / 100.0f);
                    }
                }

                if (Data.Text.Substring(0,1) == "s")
                {
                    if (Data.Text.Length == 1)
                    {
                        if (seActionTmp.ContainsKey(0))
                        {
                            seActionTmp [0] = Data.Number;
                        }
                        else
                        {
                            seActionTmp.Add(0, Data.Number);
                        }
                    }
                    else
                    {
                        // Only the part after the first underscore is parsed as the source number.
                        string[] tmpStr = Data.Text.Split(new string[] { "_" }, StringSplitOptions.None);
                        int tmpInt = int.Parse(tmpStr [1]) - 1;
                        if (seActionTmp.ContainsKey(tmpInt))
                        {
                            seActionTmp [tmpInt] = Data.Number;
                        }
                        else
                        {
                            seActionTmp.Add(tmpInt, Data.Number);
                        }
                    }
                }
            }
        }

        //
        // モーダル
        //
        public void EnableModal()
        {
            // Activates the blocking modal and fades it in; DisableModal only fades it out, and
            // OnFinishedModal deactivates it.
            modal.gameObject.SetActive(true);
            tweenAlphaModal.PlayForward();
        }
        public void DisableModal()
        {
            tweenAlphaModal.PlayReverse();
        }
        /// <summary>
        /// Deactivates only when alpha is under 0.5, so a finished fade-in leaves the modal on and
        /// a finished fade-out turns it off.
        /// </summary>
        public void OnFinishedModal()
        {
            if (0.5f > spriteModal.alpha)
            {
                modal.gameObject.SetActive(false);
            }
        }

        //
        // 表示
        //
        public void EnableDisp()
        {
            // Activates the item panel and plays its backdrop fade, item fade and scale forward.
            panelDisp.gameObject.SetActive(true);
            tweenAlphaModalDisp.PlayForward();
            tweenAlphaDisp.PlayForward();
            tweenScaleDisp.PlayForward();
        }
        /// <summary>
        /// Stops the frame cycle at once, then plays the three tweens back; OnFinishedDisp
        /// deactivates the panel.
        /// </summary>
        public void DisableDisp()
        {
            dispAnimeFlag = 0;
            tweenAlphaModalDisp.PlayReverse();
            tweenAlphaDisp.PlayReverse();
            tweenScaleDisp.PlayReverse();
        }
        /// <summary>
        /// Same alpha rule as OnFinishedModal, applied to the item panel's backdrop.
        /// </summary>
        public void OnFinishedDisp()
        {
            if (0.5f > spriteModalDisp.alpha)
            {
                panelDisp.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Info image shown in the menu's info panel; CreateMenu sets its sprite and sizes the
        /// collider to match.
        /// </summary>
        public UI2DSprite spriteInfo;
        public UIScrollView uiScrollViewInfo;
        public BoxCollider spriteInfoCollider;
        public GameObject panelInfo;
        /// <summary>
        /// Hides the currency bar while the info panel is open; DisablePanelInfo restores gem-only
        /// mode.
        /// </summary>
        public void EnablePanelInfo()
        {
            CurrencyBar.SharedInstance.ViewMode = BarViewMode.Hide;
            panelInfo.SetActive(true);
            uiScrollViewInfo.ResetPosition();
        }
        public void DisablePanelInfo()
        {
            CurrencyBar.SharedInstance.ViewMode = BarViewMode.GemOnly;
            panelInfo.SetActive(false);
        }

        //
        // 戻る
        //
        public void BackSean()
        {
            // From the list, fades out and loads the previous scene; from the menu, returns every
            // placed banner to the pool and rebuilds the list, which reuses cached sprites.
            if(pageStatus == 0){
                LoadingManager.Instance.FadeIn(() =>
                    {
                        CLifeSceneManager.LoadPrevScene();
                    }
                );
            }else{
                pageStatus = 0;

                // Returned before the reload so CreateList can borrow the same banners again.
                for (int i = 0; i < tmpBanner.Count; i++)
                {
                    ReturnBanner(tmpBanner[i]);
                }
                tmpBanner.Clear();
                ShopGachaGetThemeList();
                gachaList.SetActive(true);
                menu.SetActive(false);
                btnTicket.gameObject.SetActive(true);
                btnMenu.gameObject.SetActive(false);
            }
        }

        //
        // エラー処理
        //
        private void ErrorCheck(uint result, string message)
        {
            // Codes 4 and 301 show a sale-period message and fade the modal out, keeping the user
            // on this screen; any other code goes to GoToTitle.
            switch (result)
            {
                case 4:     // 0004：パーミッション不足    
                case 301:   // 0301：対象ガチャが販売期間外
                    Popup.Show("販売期間外です", PopupType.OK, 100, -5f);
                    DisableModal();
                    break;
                default:
                    GoToTitle(result, message);
                    break;
            }
        }

        /// <summary>
        /// Shows the server message followed by its code; pressing OK fades out and loads the Title
        /// scene.
        /// </summary>
        private void GoToTitle(uint result, string message)
        {
            Popup errorPopup = Popup.Show(message + "\n\n[error_code=" + result + "]", PopupType.OK, 100, -5f);
            errorPopup.OnClickOk += () =>
            {
                LoadingManager.Instance.FadeIn(
                    () =>
                    {
                        CLifeSceneManager.LoadScene("Title");
                    }
                );
            };
        }

        //
        // ストック
        //
        public void StockItemDisp(int cnt)
        {
            // Tops the pool up to cnt entries by cloning itemDispGm under archive, e.g. 37 idle
            // with cnt 40 adds 3; a pool already that large is left alone.
            if (itemDispStock.Count < cnt)
            {
                int tmpCnt = cnt - itemDispStock.Count;
                for (int i = 0; i < tmpCnt; i++)
                {
                    GameObject tmpItem = NGUITools.AddChild(archive, itemDispGm) as GameObject;
                    ItemDisp tmpItemSc = tmpItem.GetComponent<ItemDisp>();
                    itemDispStock.Add(tmpItemSc);
                }
            }
        }

        /// <summary>
        /// Takes the last pooled display, adding five first if the pool is empty, and activates it.
        /// </summary>
        public ItemDisp BorrowItemDisp()
        {
            if (itemDispStock.Count == 0)
            {
                StockItemDisp(5);
            }
            ItemDisp tmpX = itemDispStock[itemDispStock.Count - 1];
            itemDispStock.RemoveAt(itemDispStock.Count - 1);
            tmpX.gameObject.SetActive(true);
            return tmpX;
        }

        /// <summary>
        /// Reparents under archive and hides before pooling, so a returned display leaves whatever
        /// grid held it.
        /// </summary>
        public void ReturnItemDisp(ItemDisp itemDisp)
        {
            itemDisp.gameObject.transform.parent = archive.transform;
            itemDisp.gameObject.SetActive(false);
            itemDispStock.Add(itemDisp);
        }

        //
        // バナー
        //
        public void StockBanner(int cnt)
        {
            // Same top-up rule as StockItemDisp, cloning the scene's banner template.
            if (bannerStock.Count < cnt)
            {
                int tmpCnt = cnt - bannerStock.Count;
                for (int i = 0; i < tmpCnt; i++)
                {
                    GameObject tmpGm = NGUITools.AddChild(archive, banner.gameObject) as GameObject;
                    Banner tmpSc = tmpGm.GetComponent<Banner>();
                    bannerStock.Add(tmpSc);
                }
            }
        }

        /// <summary>
        /// Unlike BorrowItemDisp, the banner comes back inactive; CreateList activates it after
        /// setting its sprites.
        /// </summary>
        public Banner BorrowBanner()
        {
            if (bannerStock.Count == 0)
            {
                StockBanner(5);
            }
            Banner tmpX = bannerStock[bannerStock.Count - 1];
            bannerStock.RemoveAt(bannerStock.Count - 1);
            return tmpX;
        }

        /// <summary>
        /// Clears the button sprite before pooling; the banner sprite is overwritten on the next
        /// borrow.
        /// </summary>
        public void ReturnBanner(Banner bannerSc)
        {
            bannerSc.gameObject.transform.parent = archive.transform;
            bannerSc.btn.normalSprite2D = null;
            bannerSc.gameObject.SetActive(false);
            bannerStock.Add(bannerSc);
        }

        /// <summary>
        /// Wraps the whole texture in a sprite with centre pivot, 1 pixel per unit, a full-rect
        /// mesh and bilinear filtering, then sizes the widget to it.
        /// </summary>
        private void SetTexToSprite(UI2DSprite sp, Texture2D tex)
        {
            Rect rect = new Rect(0, 0, tex.width, tex.height);
            tex.filterMode = FilterMode.Bilinear;
            sp.sprite2D = Sprite.Create(tex, rect, new Vector2(0.5f, 0.5f), 1f, 1, SpriteMeshType.FullRect);
            sp.MakePixelPerfect();
        }

        /// <summary>
        /// Same sprite creation as SetTexToSprite without touching a widget; the texture's filter
        /// mode is changed in place.
        /// </summary>
        private Sprite CreateSprite(Texture2D tex)
        {
            Rect rect = new Rect(0, 0, tex.width, tex.height);
            tex.filterMode = FilterMode.Bilinear;
            Sprite sprite = Sprite.Create(tex, rect, new Vector2(0.5f, 0.5f), 1f, 1, SpriteMeshType.FullRect);
            return sprite;
        }

        /// <summary>
        /// Header menu with three destinations: ButtonId 0, 1 and 2 fade out to Closet, RoomLayout
        /// and SystemTrade, and the popup closes after any click.
        /// </summary>
        public void OnClickHeaderMenuButton()
        {
            MenuPopup menuPopup = MenuPopup.Show(transform);
            menuPopup.Depth = 30;
            menuPopup.AddButton("クローゼットへ");
            menuPopup.AddButton("家具レイアウトへ");
            menuPopup.AddButton("交易所へ");
            menuPopup.OnClickButton += (sender, e) =>
            {
                LoadingManager loadingManager = LoadingManager.Instance;
                switch (menuPopup.ButtonId)
                {
                    case 0:
                        loadingManager.FadeIn(
                            () =>
                            {
                                CLifeSceneManager.LoadScene("Closet");
                            }
                        );
                        break;
                    case 1:
                        loadingManager.FadeIn(
                            () =>
                            {
                                CLifeSceneManager.LoadScene("RoomLayout");
                            }
                        );
                        break;
                    case 2:
                        loadingManager.FadeIn(
                            () =>
                            {
                                CLifeSceneManager.LoadScene("SystemTrade");
                            }
                        );
                        break;
                }
                menuPopup.Close();
            };
        }
        /// <summary>
        /// Ignored until the currency bar has reported wallet data, because the view is filled from
        /// its ticket list.
        /// </summary>
        public void OnClickHeaderTicketViewButton()
        {
            if (!_IsReceivedGemBarData) return;
            TicketListView view = TicketListView.Show(transform);
            view.Setup(CurrencyBar.SharedInstance.GachaTicketList);
            view.Depth = 30;
        }

        /// <summary>
        /// The sender is the ScrollArea whose button was pressed, so its rarity-3 ticket data is
        /// used.
        /// </summary>
        private void _OnClickGachaButton_TicketRarity3(object sender, EventArgs e)
        {
            ScrollArea sa = sender as ScrollArea;
            _CheckTicket(sa.TicketGachaDataRarity3, sa.TicketNameRarity3);
        }

        /// <summary>
        /// Same as the rarity-3 handler, using the sender's normal ticket data.
        /// </summary>
        private void _OnClickGachaButton_TicketNormal(object sender, EventArgs e)
        {
            ScrollArea sa = sender as ScrollArea;
            _CheckTicket(sa.TicketGachaDataNormal, sa.TicketNameNormal);
        }

        /// <summary>
        /// Asks to confirm spending data.gacha_ticket_count of the named ticket; on OK posts the
        /// ticket purchase, refreshes the wallet and starts the reveal. A gacha_count of 1 plays as
        /// single, any other count as multi, and rarity 3 tickets skip CheckStepup so the shown
        /// rarity is the real one.
        /// </summary>
        private void _CheckTicket(TicketGachaData data, string ticketName)
        {
            Popup shopPopup = Popup.Show(string.Format("{0}を\n{1}枚消費して\nガチャをまわします。\nよろしいですか？", ticketName, data.gacha_ticket_count), PopupType.OK_Cancel, 100, -5f);
            shopPopup.OnClickOk += () =>
            {
                EnableModal();

                gachaMode = (data.gacha_count == 1) ? "single" : "multi";

                TicketGachaPurchaseExecuteSend send = new TicketGachaPurchaseExecuteSend();
                send.ticket_gacha_id = data.ticket_gacha_id;
                string url = StaticManager.URL_TICKET_GACHA_PURCHASE_EXECUTE;
                WWWClient www = new WWWClient(this, url, false);
                www.AddData("crypt", WWWEncryption.EncryptWWW(send));
                www.OnDone = (WWW _www) =>
                {
                    // Reset on every response, as in the gem flow.
                    btnClickStatus = 0;
                    if (string.IsNullOrEmpty(_www.error))
                    {
                        TicketGachaPurchaseExecuteReceive receive = WWWEncryption.DecryptWWW<TicketGachaPurchaseExecuteReceive>(_www.text, true);

                        if (receive.result == StaticManager.WWW_STATUS_SUCCESS)
                        {
                            // The reveal waits for the wallet refresh and does not start if that
                            // refresh fails.
                            CurrencyBar.SharedInstance.UpdateWallet((bSucess) =>
                            {
                                if (!bSucess)
                                {
                                    return;
                                }

                                bool bDontStepup = (data.rarity == 3);
                                _LaunchGachaAnimation(receive.win_item_list, bDontStepup);
                            });
                        }
                        else
                        {
                            Debug.LogError(string.Format("[ERROR] url = {0}\nreceive.result = {1}\nreceive.message = {2}", _www.url, receive.result, receive.message));
                            ErrorCheck(receive.result, receive.message);
                        }
                    }
                    else
                    {
                        Debug.LogError(string.Format("[ERROR] url = {0}\n{1}", _www.url, _www.error));
                    }
                };
                www.Request();
            };
            shopPopup.OnClickCancel += () =>
            {
                btnClickStatus = 0;
            };
        }
        

        /// <summary>
        /// The gem handlers ignore the sender and use the current tab's scroll area through nowIdx.
        /// </summary>
        private void _OnClickGachaButton_GemOne(object sender, EventArgs e)
        {
            ShopGachaPurchaseExecuteOne();
        }

        private void _OnClickGachaButton_GemEleven(object sender, EventArgs e)
        {
            ShopGachaPurchaseExecuteEleven();
        }
    }
}
