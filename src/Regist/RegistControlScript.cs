/*
 * Runs a first-launch registration flow when the inherited login state has no ownerId; otherwise
 * it goes straight to the inherited LoginExec. Server calls are chained through WWWClient OnDone
 * callbacks. An index request yields an owner id and form key, which are kept in
 * registIndexReceive. The item list request fills the set and face item lists, and the register
 * request sends the built avatar and the nickname. Item tiles come from pre-made pools that each
 * tab reparents into grids, while FaceSpriteSet downloads a tab's sprites one item at a time into
 * per-part caches. panelType, completeNum and waterNum step the panels forward on each Next press,
 * and changingFlag, tabChangingFlag and registExecuteFlag block re-entry while loads or requests
 * are running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Common;
using Data;

using NCMB;

using Login;

using SmileAvatar;

namespace Regist
{
  /// <summary>
  /// Extends Login.Login and uses its ownerId, password, GetUA and LoginExec. Start runs base.Start
  /// before it checks ownerId, so anything the base sets up there is already in place.
  /// </summary>
  public class RegistControlScript : Login.Login
  {
    public int debugNum = 0;

    /// <summary>
    /// These ids are compared with ItemData.category_id and subcategory_id from the item list
    /// reply. Only items in category 7000 are kept, and 7001 to 7010 decide which part list, sprite
    /// cache and loaded flag an item belongs to. The subcategory ids are also the keys into
    /// SmileAvatarDefine.ColorDic when a palette is shown.
    /// </summary>
    public const string categoryFace = "7000";
    public const string subcategorySkin = "7001";
    public const string subcategoryEye = "7002";
    public const string subcategoryEyebrow = "7003";
    public const string subcategoryNose = "7004";
    public const string subcategoryMouth = "7005";
    public const string subcategoryEar = "7006";
    public const string subcategoryCheek = "7007";
    public const string subcategoryPaint = "7008";
    public const string subcategoryMole = "7009";
    public const string subcategoryMustache = "7010";

    public UIPlaySound buttonSound;

    public TypewriterEffectControl tEC;
    /// <summary>
    /// Two-press rule for the Opening panel: the first Next press calls tEC.OnClick and sets this
    /// flag, and the second press hides openingPanel and moves on.
    /// </summary>
    public bool tecFlag = false;
    /// <summary>
    /// The same two-press rule for later panels, by index: 0 Welcome, 1 Terms, 2 NameInput, 3
    /// Complete. The first press calls te.Finish on that balloon and sets its flag, and the next
    /// press advances. Both arrays need at least four entries.
    /// </summary>
    public BaloonTypewriterEffectControl[] bTECList;
    public bool[] btecFlagList;

    //RegistIndex受信用
    RegistIndexReceive registIndexReceive;
    //パスワード用の一時記録
    string tmpPassword;

    //Coroutine起動用にMonoBehaviourを格納
    public MonoBehaviour rootMono;


    //Panel
    ///パネルタイプの指定
    public PanelType panelType;
    /// <summary>
    /// The open tab. CoordinateCategoryPanelSet sets it from an int, and every palette and height
    /// handler reads it to decide which part a selection applies to.
    /// </summary>
    public CoordinateCategory coordinateCategory;
    public PartsHeight partsHeight;

    [SerializeField]
    public UILabel openingLabel0;
    [SerializeField]
    public UILabel openingLabel1;
    [SerializeField]
    public GameObject openingPanel;
    [SerializeField]
    public GameObject welcomePanel;
    [SerializeField]
    public GameObject makeAvatarPanel;
    [SerializeField]
    public GameObject termsPanel;
    [SerializeField]
    public GameObject nameInputPanel;
    [SerializeField]
    public GameObject completePanel;
    [SerializeField]
    public GameObject WaterPanel;
    [SerializeField]
    public GameObject privacyPolicyPopupPanel;
    [SerializeField]
    public GameObject termsPopupPanel;

    [SerializeField]
    public GameObject partsColorPanel;
    [SerializeField]
    public GameObject partsHeightPanel;

    [SerializeField]
    public ScrollCategoryButton sCB;

    [SerializeField]
    public PartsHeightPallet pHP;

    [SerializeField]
    public PartsColorPallet pCP;

    [SerializeField]
    public UIScrollView setScrollView;
    [SerializeField]
    public UIScrollView itemScrollView;
    [SerializeField]
    public UIScrollBar setScrollBar;
    [SerializeField]
    public UIScrollBar itemScrollBar;

    [SerializeField]
    public GameObject setDisp0;
    [SerializeField]
    public GameObject setDisp1;
    [SerializeField]
    public GameObject itemDisp0;
    [SerializeField]
    public GameObject itemDisp1;
    [SerializeField]
    public GameObject itemDisp2;
    [SerializeField]
    public GameObject itemDisp3;

    [SerializeField]
    public DispScrollControl dSC;

    [SerializeField]
    public UIGrid setGrid0;
    [SerializeField]
    public UIGrid setGrid1;

    [SerializeField]
    public UIGrid itemGrid0;
    [SerializeField]
    public UIGrid itemGrid1;
    [SerializeField]
    public UIGrid itemGrid2;
    [SerializeField]
    public UIGrid itemGrid3;

    [SerializeField]
    public UIGrid userImageGridForWater0;
    [SerializeField]
    public UIGrid userImageGridForWater1;

    [SerializeField]
    public UILabel itemNameLabel;
    [SerializeField]
    public TweenAlpha itemNameTweenAlpha;
    /// <summary>
    /// State of the item name fade: 0 is idle, 1 is fading in, 2 is waiting 3 seconds and then
    /// fading out. ItemNameTweenComp moves 1 to 2 and 2 to 0 each time the tween finishes.
    /// </summary>
    public int tweenStatus = 0;

    [SerializeField]
    public GameObject receiptPanel;

    /// <summary>
    /// Tile pools indexed by position. Set tiles serve the set tab, and single tiles are reused by
    /// every face tab. ReceiptMaker grows both pools, and tiles not in a grid are parked under
    /// receiptPanel.
    /// </summary>
    public List<ItemSet> itemSetReceipt;
    public List<ItemSingle> itemSingleReceipt;
    /// <summary>
    /// Growth step and low-water mark for the pools. ReceiptMaker adds makeReceipt set tiles when
    /// fewer than borderReceipt are free (receiptCount minus takeOutCount). It adds faceMakeReceipt
    /// single tiles when fewer than faceBorderReceipt are free.
    /// </summary>
    int makeReceipt = 8;
    int borderReceipt = 8;
    int faceMakeReceipt = 32;
    int faceBorderReceipt = 32;

    [SerializeField]
    public GameObject dispItem;
    [SerializeField]
    public GameObject dispCoordinate;

    [SerializeField]
    public UnityEngine.Camera cameraThumbnail;

    /// <summary>
    /// Raised at the end of SpriteSet once every set tile has its sprite; MakeAvatarWait polls it
    /// before building the avatar.
    /// </summary>
    public bool itemDispLoadedFlag = false;
    public bool itemChangeFlag = false; //カテゴリ変更中
    /// <summary>
    /// True from the start of an avatar build or item change until an AvatarLoadComp handler clears
    /// it. Next, Back, SaveAvatar and MakeAvatarStart do nothing while it is set.
    /// </summary>
    public bool changingFlag = false; //アイテム変更中
    public bool categoryChangeFlag = false; //カテゴリ変更中
    /// <summary>
    /// Set when the nickname confirm popup opens, so repeated Next presses neither stack popups nor
    /// send a second registration. It is cleared on Cancel, on an empty name and on a failed
    /// registration reply.
    /// </summary>
    public bool registExecuteFlag = false;

    public UIInput inputUserName;
    public UILabel labelUserName;
    public string registOwnerId;
    public string registFormKey;
    /// <summary>
    /// Shown to block input while a request or thumbnail is in progress. RegistExcute,
    /// SendTutorialGardenBatchWaterExecute and Complete step 9 turn it on.
    /// </summary>
    public GameObject panelModal;
    public TweenAlpha modalAlpha;
    public GameObject loadingRings;

    public SmileAvatarManager smileAvatarManager;
    /// <summary>
    /// Set once the first avatar build has started from the Welcome panel. Going Back and then
    /// forward again only re-shows makeAvatarPanel, instead of fading and rebuilding.
    /// </summary>
    public bool smileAvatarInitFlag = false;

    /// <summary>
    /// Holds palette and height choices so that a reopened tab can highlight them through
    /// pHP.SetHeightSelected. The register request itself takes colours and positions from
    /// smileAvatarManager instead.
    /// </summary>
    public AvatarData avatarData;
    public SetItemData[] setItemList;
    public ItemData[] faceItemList;

    /// <summary>
    /// Face items split by subcategory, in the order the server sent them. A tile's grid index
    /// equals the item's index here, except on the ear tab, whose tiles are filled in reverse.
    /// </summary>
    public List<ItemData> skinItemList;
    public List<ItemData> eyeItemList;
    public List<ItemData> eyebrowItemList;
    public List<ItemData> noseItemList;
    public List<ItemData> mouthItemList;
    public List<ItemData> earItemList;
    public List<ItemData> cheekItemList;
    public List<ItemData> paintItemList;
    public List<ItemData> moleItemList;
    public List<ItemData> mustacheItemList;

    public SelectedItemIcon selectedItemIcon;
    public ReceiptCount receiptCount;
    public ReceiptCount takeOutCount;

    /// <summary>
    /// Sprite caches that run parallel to the item lists by index. A failed download adds null, so
    /// later indices still line up with their items.
    /// </summary>
    public List<Sprite> setSpriteList;
    public List<Sprite> skinSpriteList;
    public List<Sprite> eyeSpriteList;
    public List<Sprite> eyebrowSpriteList;
    public List<Sprite> noseSpriteList;
    public List<Sprite> mouthSpriteList;
    public List<Sprite> earSpriteList;
    public List<Sprite> cheekSpriteList;
    public List<Sprite> paintSpriteList;
    public List<Sprite> moleSpriteList;
    public List<Sprite> mustacheSpriteList;

    /// <summary>
    /// The FaceSpriteSet step currently scheduled; non-null means a download chain is active, and
    /// CoordinateCategoryPanelSet uses that to ask the chain to stop. Each step stores its
    /// successor here, and the last step clears it.
    /// </summary>
    Coroutine spriteRequestCoroutine;
    /// <summary>
    /// Set when a part's chain reaches its last item. After that, the tab's coroutine repaints the
    /// tiles from the cache instead of downloading.
    /// </summary>
    bool skinSpriteLoaded = false;
    bool eyeSpriteLoaded = false;
    bool eyebrowSpriteLoaded = false;
    bool noseSpriteLoaded = false;
    bool mouthSpriteLoaded = false;
    bool earSpriteLoaded = false;
    bool cheekSpriteLoaded = false;
    bool paintSpriteLoaded = false;
    bool moleSpriteLoaded = false;
    bool mustacheSpriteLoaded = false;
    public bool spriteLoadingFlag = false;
    /// <summary>
    /// Raised by CoordinateCategoryPanelSet when the tab is switched during a download. The running
    /// FaceSpriteSet then keeps its sprite out of the cache, clears this flag and ends the chain.
    /// While it is set, further tab presses are ignored.
    /// </summary>
    public bool tabChangingFlag = false;

    /// <summary>
    /// Creates every container that ReceiptMaker and the server callbacks write into, so it must
    /// run before ReceiptMaker and before RegistIndex is sent. The sprite caches and loaded flags
    /// are not reset here.
    /// </summary>
    public void ListNew()
    {
      avatarData = new AvatarData();
      avatarData.color_data = new ColorData ();
      avatarData.position_data = new PositionData ();

      itemSetReceipt = new List<ItemSet>();
      itemSingleReceipt = new List<ItemSingle>();
      selectedItemIcon = new SelectedItemIcon();

      skinItemList = new List<ItemData>();
      eyeItemList = new List<ItemData>();
      eyebrowItemList = new List<ItemData> ();
      noseItemList = new List<ItemData>();
      mouthItemList = new List<ItemData>();
      earItemList = new List<ItemData> ();
      cheekItemList = new List<ItemData>();
      paintItemList = new List<ItemData> ();
      moleItemList = new List<ItemData>();
      mustacheItemList = new List<ItemData>();

      receiptCount = new ReceiptCount();
      takeOutCount = new ReceiptCount();
    }

    void ReceiptMaker()
    {
      // Free set tiles are the number made minus the number taken. Example: with both counts at 0,
      // 0 < 8, so tiles 0 to 7 are made and itemSet becomes 8. A later call with 8 made and 3
      // taken sees 5 < 8 and adds tiles 8 to 15.
      if(receiptCount.itemSet - takeOutCount.itemSet < borderReceipt){
        // Starting at the current count and writing itemSetReceipt[i] straight after Add relies on
        // the list length equalling receiptCount.itemSet.
        for(int i = receiptCount.itemSet; i < receiptCount.itemSet + makeReceipt; i++){
          itemSetReceipt.Add(new ItemSet());
          // NGUITools.AddChild instantiates the dispCoordinate prefab under receiptPanel, which is
          // the parking parent for tiles that are not in a visible grid.
          itemSetReceipt[i].iObject = NGUITools.AddChild(receiptPanel, dispCoordinate);
          // Passes the tile its pool index and a reference to this controller.
          itemSetReceipt[i].Init(i, this);
        }

        // The count moves by the whole step only after the loop, so the loop bound stays fixed
        // while tiles are added.
        receiptCount.itemSet += makeReceipt;
      }

      // The same rule for single tiles, with a step and mark of 32. From zero counts the first
      // call makes tiles 0 to 31, which is enough for a face tab of up to 32 items.
      if(receiptCount.itemSingle - takeOutCount.itemSingle < faceBorderReceipt ){
        for(int i = receiptCount.itemSingle; i < receiptCount.itemSingle + faceMakeReceipt; i++){
          itemSingleReceipt.Add(new ItemSingle());
          itemSingleReceipt[i].iObject = NGUITools.AddChild(receiptPanel, dispItem);
          itemSingleReceipt[i].Init(i, this);
        }

        receiptCount.itemSingle += faceMakeReceipt;
      }
      Debug.Log("<color=red>ReceiptMake End</color>");
    }

    protected override void Start()
    {
      // 親クラスの処理が走る
      base.Start();

      //ownerIdがなければ名前登録
      if(ownerId == string.Empty){
        // Kept hidden until MakeAvatarStart shows it after the Welcome panel.
        makeAvatarPanel.SetActive(false);

        // Routes every finish of the name tween into ItemNameTweenComp, which steps tweenStatus.
        EventDelegate.Set(itemNameTweenAlpha.onFinished,ItemNameTweenComp);

        //初期化
        ListNew();

        // Pools must exist before the item list reply arrives, because GetRegistGetItemAvatarList
        // writes set data into itemSetReceipt by position. The server's set list therefore must
        // not be longer than the set pool, which holds 8 after a first call from zero counts.
        ReceiptMaker();

        //index要求
        RegistIndex();

        //GridにTransform(GameObject)をはめる
        SetCoordinateInGrid();
      }else{
        // ownerIdがあったらログイン処理を行う
        LoginExec();
      }
    }

    public void RegistIndex(){
      //ownerIdなしでログインすると、ownerIdが取得できる
      WWWClient wwwClient = new WWWClient(this, StaticManager.URL_REGIST_INDEX);
      // Only the ssk field is sent, because there is no owner id yet. The reply goes to
      // RequestRegistGetItemAvatarList.
      wwwClient.AddData("ssk", WWWEncryption.Base64SSK);
      wwwClient.OnDone = RequestRegistGetItemAvatarList;
      wwwClient.Request();
    }

    public void RequestRegistGetItemAvatarList(WWW www){
      // The decrypted reply is kept in a field because RegistExcute and RegistEnd reuse its
      // owner_id and form_key later.
      registIndexReceive = WWWEncryption.DecryptWWW<RegistIndexReceive>(www.text);

      // On a non-success result only a popup is shown and the chain stops. Nothing retries, so the
      // item lists stay empty.
      if(registIndexReceive.result == StaticManager.WWW_STATUS_SUCCESS){
        tmpPassword = WWWEncryption.GenerateKey();

        //次の通信
        RegistGetItemAvatarListSend registGetItemAvatarListSend = new RegistGetItemAvatarListSend();
        // The owner id and form key from the index reply are sent back with the item list request.
        registGetItemAvatarListSend.owner_id = registIndexReceive.owner_id;
        registGetItemAvatarListSend.form_key = registIndexReceive.form_key;

        WWWClient wwwClient = new WWWClient(this, StaticManager.URL_REGIST_GET_ITEM_AVATAR_LIST);
        wwwClient.AddData("crypt", WWWEncryption.EncryptWWW(registGetItemAvatarListSend));
        wwwClient.OnDone = GetRegistGetItemAvatarList;	// ここから続く
        wwwClient.Request();
      }else{
        Popup.Show(registIndexReceive.message, PopupType.OK, 100, -5);
      }
    }

    public void GetRegistGetItemAvatarList(WWW www){
      RegistGetItemAvatarListReceive registGetItemAvatarListReceive = WWWEncryption.DecryptWWW<RegistGetItemAvatarListReceive>(www.text);

      if(registGetItemAvatarListReceive.result == StaticManager.WWW_STATUS_SUCCESS){
        // Each set tile i receives setItemList[i]; SpriteSet attaches that set's sprite later at
        // the same index.
        setItemList = registGetItemAvatarListReceive.set_item_list;

        for (int i = 0; i < setItemList.Length; i++) {
          itemSetReceipt[i].iScript.setItemData = setItemList[i];
        }

        faceItemList = registGetItemAvatarListReceive.face_item_list;
        for(int i = 0; i < faceItemList.Length; i++){
          // Items outside category 7000, or with a subcategory not listed here, fall through both
          // switches and are dropped. Within each part list the server order is kept, and that
          // order fixes tile and sprite indices.
          switch (faceItemList[i].category_id) {
              case categoryFace:
                  switch (faceItemList[i].subcategory_id) {
                  case subcategorySkin:
                    skinItemList.Add(faceItemList[i]);
                    break;

                  case subcategoryEye:
                    eyeItemList.Add(faceItemList[i]);
                    break;
                  case subcategoryEyebrow:
                    eyebrowItemList.Add(faceItemList[i]);
                    break;
                case subcategoryNose:
                  noseItemList.Add(faceItemList[i]);
                  break;
                case subcategoryMouth:
                  mouthItemList.Add(faceItemList[i]);
                  break;
                case subcategoryEar:
                  earItemList.Add(faceItemList[i]);
                  break;
                case subcategoryCheek:
                  cheekItemList.Add(faceItemList[i]);
                  break;
                case subcategoryPaint:
                  paintItemList.Add(faceItemList[i]);
                  break;
                case subcategoryMole:
                  moleItemList.Add(faceItemList[i]);
                  break;
                case subcategoryMustache:
                  mustacheItemList.Add(faceItemList[i]);
                  break;
                }
                break;
              }
        }

        //Setスプライト取得とItem表示
        LoadingManager.Instance.FadeOut(()=>{
          // OnFinishFadeOut starts the opening text only after the loading fade has ended.
          OnFinishFadeOut();
        });
        // Set sprites load in parallel with the fade and the opening text; itemDispLoadedFlag
        // marks when they are done.
        StartCoroutine(SpriteSet());

      }else{
        // Failure stops the flow here, with only the server message shown.
        Popup.Show(registGetItemAvatarListReceive.message, PopupType.OK, 100, -5);
      }
    }


    public void RegistExcute(){

      // An empty nickname sends nothing. registExecuteFlag is cleared so that the next Next press
      // can show the confirm popup again.
      if(inputUserName.value.Length > 0){
        // A fresh password is made for each attempt and held in tmpPassword until RegistEnd stores
        // it after a success.
        tmpPassword = WWWEncryption.GenerateKey();

        //次の通信
        RegistDataExecuteSend registDataExecuteSend = new RegistDataExecuteSend();
        registDataExecuteSend.owner_id = registIndexReceive.owner_id;
        registDataExecuteSend.form_key = registIndexReceive.form_key;
        registDataExecuteSend.password = tmpPassword;
        registDataExecuteSend.ua = GetUA();
        registDataExecuteSend.name = inputUserName.value;
        Debug.Log ("userName" + inputUserName.value);

        // Item ids, colours and positions come from the avatar currently built in
        // smileAvatarManager, not from avatarData.
        registDataExecuteSend.item_id_list = smileAvatarManager.itemIds.ToArray();
        registDataExecuteSend.color_data = smileAvatarManager.PartsColor.ConvertColorData ();
        registDataExecuteSend.position_data = smileAvatarManager.PartsPosition.ConvertPositionData ();

        //サーバに通知
        WWWClient wwwClient = new WWWClient(this, StaticManager.URL_REGIST_DATA_EXECUTE);
        wwwClient.AddData("crypt", WWWEncryption.EncryptWWW(registDataExecuteSend));
        wwwClient.OnDone = RegistEnd;	// ここから続く
        // The modal blocks input until RegistEnd hides it, either on failure or after the
        // thumbnail is made.
        panelModal.SetActive(true);
        wwwClient.Request();
      }else{
        registExecuteFlag = false;
        Popup.Show("ニックネームを入力してください。",PopupType.OK, 100, -5);

      }
    }


    /// <summary>
    /// Handles the register reply. On success it saves the credentials, builds the avatar thumbnail
    /// and only then opens the Complete panel; on failure it reopens the nickname confirm path.
    /// </summary>
    public void RegistEnd(WWW www){
      RegistDataExecuteReceive registDataExecuteReceive = WWWEncryption.DecryptWWW<RegistDataExecuteReceive>(www.text);

      if(registDataExecuteReceive.result == StaticManager.WWW_STATUS_SUCCESS)
      {
        //PlayerPrefsに保存
        PlayerPrefs.SetString("PASSWORD", tmpPassword);
        // The password is stored as generated, while the owner id is stored encrypted.
        PlayerPrefs.SetString("OWNERID", Encryption.EncryptString(registIndexReceive.owner_id));

        password = tmpPassword;
        // ownerId is read back from PlayerPrefs, so it holds the encrypted owner id;
        // SendLoginExecuteBeforeWater decrypts it before sending.
        ownerId = PlayerPrefs.GetString("OWNERID");

        // The thumbnail is built from cameraThumbnail and the current avatar, and the panel change
        // waits for its mOnDone callback.
        RegistAvatarThumbnail rAT = new RegistAvatarThumbnail ();
        rAT.InitData (cameraThumbnail,smileAvatarManager,rootMono);
        rAT.mOnDone = () => {
          // Moves one panel forward, never past Complete, then hides the modal and shows
          // completePanel.
          if(panelType < PanelType.Complete){
            panelType += 1;
          }
          panelModal.SetActive(false);
          completePanel.SetActive(true);
        };
        // The modal stays up while the thumbnail is created, so Next and Back cannot run in
        // between.
        rAT.CreateThumbnail ();
      }else{
        // Failure clears registExecuteFlag and the modal, so the user can edit the name and
        // confirm again.
        registExecuteFlag = false;
        Popup.Show(registDataExecuteReceive.message,PopupType.OK, 100, -5);
        panelModal.SetActive(false);
      }
    }


    /// <summary>
    /// Downloads one display sprite per set, one after another, then assigns all of them to set
    /// tiles in a single pass. Example: a set with shop_item_id 12 whose first item has
    /// bundle_version 3 is fetched from bundleURL + "shop/v3/shop_12_disp" with cache version 3.
    /// The texture asset "12_disp" is then loaded from that bundle.
    /// </summary>
    public IEnumerator SpriteSet() {
      string url = string.Empty;
      int ver = 0;
      string bundleName = string.Empty;
      //Set
      for (int i = 0; i < setItemList.Length; i++) {
        bundleName = setItemList[i].shop_item_id + "_disp";
        url = StaticManager.bundleURL + "shop/v" + setItemList[i].item_list[0].bundle_version + "/shop_" + setItemList[i].shop_item_id + "_disp";
        ver = (int)setItemList[i].item_list[0].bundle_version;
        // LoadFromCacheOrDownload reuses a cached bundle when the version number matches, and the
        // using block disposes the request after each set.
        using(var www = WWW.LoadFromCacheOrDownload(url, ver)) {
          yield return www;
          if(www.error == null){
            var bundle = www.assetBundle;
            // The sprite covers the whole texture with a bottom-left pivot (Vector2.zero).
            var tex = bundle.LoadAsset(bundleName) as Texture2D;
            Rect rect = new Rect(0f,0f,tex.width,tex.height);
            tex.filterMode = FilterMode.Bilinear;
            setSpriteList.Add(Sprite.Create(tex, rect, Vector2.zero));
            // Unload(false) frees the bundle but keeps the loaded texture that the new sprite
            // refers to.
            bundle.Unload(false);
          }else{
            Debug.Log("www.error:" + www.error);
            // A null entry keeps setSpriteList aligned with setItemList when a download fails.
            setSpriteList.Add(null);
          }
        }
      }

      // Sprites are applied only after every download has ended, so set tiles stay empty until the
      // slowest one returns.
      for (int i = 0; i < setItemList.Length; i++) {
        itemSetReceipt[i].iScript.itemImageSprite.sprite2D = setSpriteList[i];
        itemSetReceipt[i].iScript.itemImageSprite.MakePixelPerfect();
      }

      // Releases MakeAvatarWait.
      itemDispLoadedFlag = true;
    }

    /// <summary>
    /// One step of a face tab's download chain. It handles the item at index count, then starts
    /// itself for count + 1 and stores that step in spriteRequestCoroutine. A sprite already cached
    /// at that index is reused; otherwise the sprite is downloaded and appended. If tabChangingFlag
    /// is raised, the step leaves the cache unchanged, clears the flags and ends the chain. The
    /// last step marks the part as loaded and repaints every tile from the cache.
    /// </summary>
    IEnumerator FaceSpriteSet(List<ItemData> itemList, string sId/*サブカテゴリ*/, int count) {
      string url = string.Empty;
      int ver = 0;
      string bundleName = string.Empty;
      Sprite sprite2D = null;
      List<Sprite> spriteList = new List<Sprite>();

      // spriteList is pointed at the part's own cache list, so spriteList.Add below and the named
      // lists in the later switch write to the same list.
      switch (itemList[count].subcategory_id) {
        case subcategorySkin:
          spriteList = skinSpriteList;
          break;
        case subcategoryEye:
          spriteList = eyeSpriteList;
          break;
        case subcategoryEyebrow:
          spriteList = eyebrowSpriteList;
          break;
        case subcategoryNose:
          spriteList = noseSpriteList;
          break;
        case subcategoryMouth:
          spriteList = mouthSpriteList;
          break;
        case subcategoryEar:
          spriteList = earSpriteList;
          break;
        case subcategoryCheek:
          spriteList = cheekSpriteList;
          break;
        case subcategoryPaint:
          spriteList = paintSpriteList;
          break;
        case subcategoryMole:
          spriteList = moleSpriteList;
          break;
        case subcategoryMustache:
          spriteList = mustacheSpriteList;
          break;
      }

      // The lists are pre-sorted by subcategory and each shown caller passes the matching id, so
      // this check passes for every item they send.
      if (itemList[count].subcategory_id == sId) {
        // Waiting for the end of the frame spaces the steps out, so at most one item starts per
        // frame.
        yield return new WaitForEndOfFrame ();
        url = StaticManager.bundleURL + "avatar/v" + itemList[count].bundle_version + "/avatar_" + itemList[count].item_id + "_disp";
        ver = (int)itemList[count].bundle_version;
        bundleName = itemList[count].item_id + "_disp";
        //ここですでに持っているかを判定
        if (spriteList.Count <= count) {
          using(var www = WWW.LoadFromCacheOrDownload(url, ver)) {
            yield return www;
            if(www.error == null){
              var bundle = www.assetBundle;

              var tex = bundle.LoadAsset(bundleName) as Texture2D;
              Rect rect = new Rect(0f,0f,tex.width,tex.height);
              tex.filterMode = FilterMode.Bilinear;
              sprite2D = Sprite.Create(tex, rect, Vector2.zero);
              // A sprite that finishes downloading after a tab change is not cached, so the cache
              // only grows in index order and the next visit fetches that item again.
              if(!tabChangingFlag){
                switch (itemList[count].subcategory_id) {
                  case subcategorySkin:
                    skinSpriteList.Add(sprite2D);
                    break;
                  case subcategoryEye:
                    eyeSpriteList.Add(sprite2D);
                    break;
                  case subcategoryEyebrow:
                    eyebrowSpriteList.Add(sprite2D);
                    break;
                  case subcategoryNose:
                    noseSpriteList.Add(sprite2D);
                    break;
                  case subcategoryMouth:
                    mouthSpriteList.Add(sprite2D);
                    break;
                  case subcategoryEar:
                    earSpriteList.Add(sprite2D);
                    break;
                  case subcategoryCheek:
                    cheekSpriteList.Add(sprite2D);
                    break;
                  case subcategoryPaint:
                    paintSpriteList.Add(sprite2D);
                    break;
                  case subcategoryMole:
                    moleSpriteList.Add(sprite2D);
                    break;
                  case subcategoryMustache:
                    mustacheSpriteList.Add(sprite2D);
                    break;
                }
              }

              // Unload(false) keeps the texture that sprite2D uses.
              bundle.Unload(false);
            }else{
              Debug.Log("www.error:" + www.error);
              // On a failed download, null keeps the indices aligned, unless the tab has changed.
              if(!tabChangingFlag){
                spriteList.Add(null);
              }
            }
          }
        }else{
          // Cached path: the tile is painted at once from the part's cache.
          Debug.Log("<color=red>NotRequest!!</color>:" + count);
          if (!tabChangingFlag) {
            itemSingleReceipt[count].iScript.loadingRings.SetActive(false);
            switch (itemList[count].subcategory_id) {
              case subcategorySkin:
                itemSingleReceipt[count].iScript.itemImageSprite.sprite2D = skinSpriteList[count];
                break;
              case subcategoryEye:
                itemSingleReceipt[count].iScript.itemImageSprite.sprite2D = eyeSpriteList[count];
                break;
              case subcategoryEyebrow:
                itemSingleReceipt[count].iScript.itemImageSprite.sprite2D = eyebrowSpriteList[count];
                break;
              case subcategoryNose:
                itemSingleReceipt[count].iScript.itemImageSprite.sprite2D = noseSpriteList[count];
                break;
              case subcategoryMouth:
                itemSingleReceipt[count].iScript.itemImageSprite.sprite2D = mouthSpriteList[count];
                break;
              case subcategoryEar:
                itemSingleReceipt[count].iScript.itemImageSprite.sprite2D = earSpriteList[count];
                break;
              case subcategoryCheek:
                itemSingleReceipt[count].iScript.itemImageSprite.sprite2D = cheekSpriteList[count];
                break;
              case subcategoryPaint:
                itemSingleReceipt[count].iScript.itemImageSprite.sprite2D = paintSpriteList[count];
                break;
              case subcategoryMole:
                itemSingleReceipt[count].iScript.itemImageSprite.sprite2D = moleSpriteList[count];
                break;
              case subcategoryMustache:
                itemSingleReceipt[count].iScript.itemImageSprite.sprite2D = mustacheSpriteList[count];
                break;
            }
            itemSingleReceipt[count].iScript.itemImageSprite.MakePixelPerfect();
          }
        }
      }

      // Tab change: this step ends the chain instead of scheduling the next index, and it resets
      // both flags so the new tab's coroutine can run.
      if (tabChangingFlag) {
        Debug.Log("<color=red>STOP!!</color>:" + count);
        tabChangingFlag = false;
        spriteLoadingFlag = false;
        spriteRequestCoroutine = null;
      }else{
        // True when this step has just appended the entry for count. Example: count 2 with a cache
        // that now has 3 entries gives 2 <= 2, and the tile gets sprite2D, which is null if the
        // download failed. When the item came from the cache, the tile was already painted above.
        if (spriteList.Count - 1 <= count) {
          itemSingleReceipt[count].iScript.loadingRings.SetActive(false);
          itemSingleReceipt[count].iScript.itemImageSprite.sprite2D = sprite2D;
          itemSingleReceipt[count].iScript.itemImageSprite.MakePixelPerfect();
        }

        count += 1;

        // The chain continues by starting a new coroutine rather than looping, so
        // spriteRequestCoroutine always holds the newest step.
        if (count < itemList.Count) {
          spriteRequestCoroutine = StartCoroutine(FaceSpriteSet(itemList, sId, count));
        }else{
          Debug.Log("<color=red>End</color>");
          spriteLoadingFlag = false;
          // The last item is done. The part is marked loaded, so its tab coroutine repaints from
          // the cache next time, and every tile of the part is painted again in one pass.
          switch (sId) {
            case subcategorySkin:
              skinSpriteLoaded = true;
              for (int i = 0; i < skinItemList.Count; i++) {
                itemSingleReceipt [i].iScript.loadingRings.SetActive (false);
                itemSingleReceipt [i].iScript.itemImageSprite.sprite2D = skinSpriteList [i];
                itemSingleReceipt [i].iScript.itemImageSprite.MakePixelPerfect ();
              }
              break;
            case subcategoryEye:
              eyeSpriteLoaded = true;
              for (int i = 0; i < eyeItemList.Count; i++) {
                itemSingleReceipt [i].iScript.loadingRings.SetActive (false);
                itemSingleReceipt [i].iScript.itemImageSprite.sprite2D = eyeSpriteList [i];
                itemSingleReceipt [i].iScript.itemImageSprite.MakePixelPerfect ();
              }
              break;
            case subcategoryEyebrow:
              eyebrowSpriteLoaded = true;
              for (int i = 0; i < eyebrowItemList.Count; i++) {
                itemSingleReceipt [i].iScript.loadingRings.SetActive (false);
                itemSingleReceipt [i].iScript.itemImageSprite.sprite2D = eyebrowSpriteList [i];
                itemSingleReceipt [i].iScript.itemImageSprite.MakePixelPerfect ();
              }
              break;
            case subcategoryNose:
              noseSpriteLoaded = true;
              for (int i = 0; i < noseItemList.Count; i++) {
                itemSingleReceipt [i].iScript.loadingRings.SetActive (false);
                itemSingleReceipt [i].iScript.itemImageSprite.sprite2D = noseSpriteList [i];
                itemSingleReceipt [i].iScript.itemImageSprite.MakePixelPerfect ();
              }
              break;
            case subcategoryMouth:
              mouthSpriteLoaded = true;
              for (int i = 0; i < mouthItemList.Count; i++) {
                itemSingleReceipt [i].iScript.loadingRings.SetActive (false);
                itemSingleReceipt [i].iScript.itemImageSprite.sprite2D = mouthSpriteList [i];
                itemSingleReceipt [i].iScript.itemImageSprite.MakePixelPerfect ();
              }
              break;
            case subcategoryEar:
              earSpriteLoaded = true;
              for (int i = 0; i < earItemList.Count; i++) {
                itemSingleReceipt [i].iScript.loadingRings.SetActive (false);
                // Ear tiles hold their items in reverse order (see SetEarSpriteInGrid), so tile i
                // takes the sprite of earItemList[Count - 1 - i]. With 5 ears, tile 0 shows sprite
                // 4.
                itemSingleReceipt [i].iScript.itemImageSprite.sprite2D = earSpriteList[earItemList.Count - 1 - i];
                itemSingleReceipt [i].iScript.itemImageSprite.MakePixelPerfect ();
              }
              break;
            case subcategoryCheek:
              cheekSpriteLoaded = true;
              for (int i = 0; i < cheekItemList.Count; i++) {
                itemSingleReceipt [i].iScript.loadingRings.SetActive (false);
                itemSingleReceipt [i].iScript.itemImageSprite.sprite2D = cheekSpriteList [i];
                itemSingleReceipt [i].iScript.itemImageSprite.MakePixelPerfect ();
              }
              break;
            case subcategoryPaint:
              paintSpriteLoaded = true;
              for (int i = 0; i < paintItemList.Count; i++) {
                itemSingleReceipt [i].iScript.loadingRings.SetActive (false);
                itemSingleReceipt [i].iScript.itemImageSprite.sprite2D = paintSpriteList [i];
                itemSingleReceipt [i].iScript.itemImageSprite.MakePixelPerfect ();
              }
              break;
            case subcategoryMole:
              moleSpriteLoaded = true;
              for (int i = 0; i < moleItemList.Count; i++) {
                itemSingleReceipt [i].iScript.loadingRings.SetActive (false);
                itemSingleReceipt [i].iScript.itemImageSprite.sprite2D = moleSpriteList [i];
                itemSingleReceipt [i].iScript.itemImageSprite.MakePixelPerfect ();
              }
              break;
            case subcategoryMustache:
              mustacheSpriteLoaded = true;
              for (int i = 0; i < mustacheItemList.Count; i++) {
                itemSingleReceipt [i].iScript.loadingRings.SetActive (false);
                itemSingleReceipt [i].iScript.itemImageSprite.sprite2D = mustacheSpriteList [i];
                itemSingleReceipt [i].iScript.itemImageSprite.MakePixelPerfect ();
              }
              break;
            }
          // Clearing it tells CoordinateCategoryPanelSet that no chain is running.
          spriteRequestCoroutine = null;
        }
      }
    }

    //アバター初期表示
    public void MakeAvatarStart()
    {
      // Ignored while another avatar change is running; changingFlag stays set until the load
      // handler below clears it.
      if(!changingFlag){
        changingFlag = true;

        // avatarData starts with skin colour 2 and the items of the first set, so setItemList must
        // hold at least one set.
        avatarData.color_data.skin = 2;
        avatarData.item_list = setItemList[0].item_list;
        welcomePanel.SetActive(false);
        makeAvatarPanel.SetActive(true);
        Debug.Log("MakeAvatarStart");

        //AvatarLoadCompに動きを追加。アバター表示後の動きはこの上に記述
        smileAvatarManager.AvatarLoadComp = () =>
        {
          // Runs once the avatar model is built: it opens the Set tab, starts the category buttons
          // and the colour palette, and lifts the loading fade. The handler is assigned with =,
          // which replaces any earlier one, while item changes add theirs with +=.
          changingFlag = false;
          CoordinateCategoryPanelSet((int)CoordinateCategory.Set);
          sCB.SCBStart();

          pCP.PCPStart();

          LoadingManager.Instance.FadeOut();
        };

        //アバターモデルを作る処理
        smileAvatarManager.InitSmileAvatarData(setItemList[0].item_list, true);
      }

    }

    /// <summary>
    /// Polls every frame until SpriteSet has finished, so the set tiles have sprites before the
    /// avatar panel opens. It is started from the Welcome panel inside the fade-in callback.
    /// </summary>
    public IEnumerator MakeAvatarWait(){
      while(!itemDispLoadedFlag) {
        yield return null;
      }
      Debug.Log("itemDispLoaded!");

      MakeAvatarStart ();
    }


    //アバターアイテム
    public void AvatarItemSingle(ItemData d)
    {
      // "<br>" markers in item names are removed for the one-line name label.
      itemNameLabel.text = d.name.Replace("<br>",string.Empty);

      //アバター変更後の動きもこの上に
      smileAvatarManager.AvatarLoadComp += () =>
        {
          Debug.Log("ItemLoadComp");
          changingFlag = false;
        };

      //アイテムの変更処理
      Debug.Log("ChangeItem");
      // The added handler clears changingFlag once the new item has loaded. A null id from
      // ChangeItem clears the flag at once instead of waiting for that handler.
      var id = smileAvatarManager.ChangeItem(d, true);
      if (id == null) {
        Debug.Log ("UOON");
        changingFlag = false;
      }

      // The colour palette follows the chosen item's color_flag and the open tab.
      ColorPalletSwitch(d);
    }

    //TweenAlphaBegin
    public void BeginingItemNameTween() {
      Debug.Log ("BeginingItemNameTween");

      // PlayForward followed by ResetToBeginning restarts the fade-in from its start even if a
      // fade is mid-way. Example: a tap at status 2, during the 3-second wait, sets status 1
      // again. The next finish then starts a fresh wait, keeping the name visible for another full
      // 3 seconds.
      tweenStatus = 1;
      itemNameTweenAlpha.enabled = true;
      itemNameTweenAlpha.delay = 0f;
      itemNameTweenAlpha.PlayForward ();
      itemNameTweenAlpha.ResetToBeginning ();
    }
    //TweenAlphaReverse
    public void ReverseItemNameTween(){
      // Status 0 makes the next finish callback do nothing, so this fade-out is not followed by
      // any further step.
      tweenStatus = 0;
      itemNameTweenAlpha.delay = 0f;
      itemNameTweenAlpha.enabled = false;
      itemNameTweenAlpha.PlayReverse ();
    }


    /// <summary>
    /// Called by the tween on every finish. After a fade-in (status 1) it plays the fade-out after
    /// a 3-second delay and moves to status 2. After that fade-out it returns to 0.
    /// </summary>
    void ItemNameTweenComp(){
      
      if(tweenStatus == 1){
        tweenStatus = 2;
        itemNameTweenAlpha.enabled = false;
        itemNameTweenAlpha.delay = 3f;
        itemNameTweenAlpha.PlayReverse();
      }else if(tweenStatus == 2){
        tweenStatus = 0;
      }
    }

    /// <summary>
    /// Fades the name out at once and leaves tweenStatus unchanged.
    /// </summary>
    public void SameItemNameTween(){

      //TweenReverse
      itemNameTweenAlpha.enabled = false;
      itemNameTweenAlpha.delay = 0f;
      itemNameTweenAlpha.PlayReverse();
    }

    //アバターセット
    public void AvatarItemSet(SetItemData d)
    {
      // All items are removed first, and only set items not already in avatarItemData are queued.
      // ItemLoadAll then starts loading them, and the added handler clears changingFlag once they
      // are in.
      smileAvatarManager.AllOutItem (false);
      itemNameLabel.text = d.name.Replace("<br>",string.Empty);
      BeginingItemNameTween ();

      for (int i = 0; i < d.item_list.Length; i++) {
        if (!smileAvatarManager.avatarItemData.ContainsKey (d.item_list [i].item_id)) {
          smileAvatarManager.ChangeItem (d.item_list [i],false);
        }
      }

      //アバターセット表示後の動きはこの上に記述
      smileAvatarManager.AvatarLoadComp += () =>
      {
        Debug.Log("SetLoadComp");
        changingFlag = false;
      };

      smileAvatarManager.ItemLoadAll();
    }

    /// <summary>
    /// Shows the palette only when the item has color_flag 1 and the open tab has colours: Skin,
    /// Eye, Eyebrow, Mouth, Cheek or Mustache. Each of these passes its subcategory's colour table
    /// from ColorDic and the part's current colour to highlight. Any other tab hides the palette.
    /// </summary>
    public void ColorPalletSwitch(ItemData d){
      if(d.color_flag == 1){
        partsColorPanel.SetActive(true);

        switch (coordinateCategory) {
          case CoordinateCategory.Skin:
            pCP.SetColorPallet(SmileAvatarDefine.ColorDic [subcategorySkin], (uint)smileAvatarManager.PartsColor.Skin);
            break;

          case CoordinateCategory.Eye:
            pCP.SetColorPallet(SmileAvatarDefine.ColorDic [subcategoryEye], (uint)smileAvatarManager.PartsColor.Eye);
            break;
          case CoordinateCategory.Eyebrow:
            pCP.SetColorPallet(SmileAvatarDefine.ColorDic [subcategoryEyebrow], (uint)smileAvatarManager.PartsColor.Eyebrow);
            break;
          case CoordinateCategory.Mouth:
            pCP.SetColorPallet(SmileAvatarDefine.ColorDic [subcategoryMouth], (uint)smileAvatarManager.PartsColor.Mouth);
            break;
          case CoordinateCategory.Cheek:
            pCP.SetColorPallet(SmileAvatarDefine.ColorDic [subcategoryCheek], (uint)smileAvatarManager.PartsColor.Cheek);
            break;
          case CoordinateCategory.Mustache:
            // The mustache colour is read from PartsColor.Hige.
            pCP.SetColorPallet(SmileAvatarDefine.ColorDic [subcategoryMustache], (uint)smileAvatarManager.PartsColor.Hige);
            break;

          default:
            Debug.Log ("default");
            partsColorPanel.SetActive(false);
            break;
        }
      }else{
        partsColorPanel.SetActive(false);
      }
    }

    /// <summary>
    /// Applies a palette colour to the part of the open tab; tabs without colours ignore the call.
    /// PartsColorChange records the same choice in avatarData.
    /// </summary>
    public void PartsColorSelect(uint colorNum){
      switch (coordinateCategory) {
        case CoordinateCategory.Skin:
          smileAvatarManager.ColorChangeSkin ((int)colorNum);
          break;

        case CoordinateCategory.Eye:
          smileAvatarManager.ColorChangeEye ((int)colorNum);
          break;
        case CoordinateCategory.Eyebrow:
          smileAvatarManager.ColorChangeEyebrow ((int)colorNum);
          break;
        case CoordinateCategory.Mouth:
          smileAvatarManager.ColorChangeMouth ((int)colorNum);
          break;
        case CoordinateCategory.Cheek:
          smileAvatarManager.ColorChangeCheek ((int)colorNum);
          break;
        case CoordinateCategory.Mustache:
          smileAvatarManager.ColorChangeHige ((int)colorNum);
          break;

      }
    }

    /// <summary>
    /// Moves the part of the open tab to a height step; only Eye, Eyebrow, Nose, Mouth and Cheek
    /// respond. PartsHeightSet records the choice in avatarData.
    /// </summary>
    public void PartsHeightSelect(uint heightNum){
      switch (coordinateCategory) {

        case CoordinateCategory.Eye:
          smileAvatarManager.PositionChangeEye ((int)heightNum);
          break;
        case CoordinateCategory.Eyebrow:
          smileAvatarManager.PositionChangeEyebrow ((int)heightNum);
          break;
        case CoordinateCategory.Nose:
          smileAvatarManager.PositionChangeNose ((int)heightNum);
          break;
        case CoordinateCategory.Mouth:
          smileAvatarManager.PositionChangeMouth ((int)heightNum);
          break;
        case CoordinateCategory.Cheek:
          smileAvatarManager.PositionChangeCheek ((int)heightNum);
          break;
      }
    }

    /// <summary>
    /// Fills the set tab: tiles 0 to 3 go into setGrid0, tiles 4 to 7 into setGrid1, and any
    /// further tiles are parked under receiptPanel. Example: tile 5 lands in setGrid1.
    /// </summary>
    void SetCoordinateInGrid(){
      for (int i = 0; i < itemSetReceipt.Count; i++) {
        if(i < 4){
          itemSetReceipt[i].iObject.transform.parent = setGrid0.transform;
        }else if(i < 8){
          itemSetReceipt[i].iObject.transform.parent = setGrid1.transform;
        }else{
          itemSetReceipt[i].iObject.transform.parent = receiptPanel.transform;
        }

        itemSetReceipt[i].iScript.itemImageSprite.MakePixelPerfect();

        // Setting transform.parent keeps the world scale, so the local scale is reset to one after
        // each reparent.
        itemSetReceipt[i].iObject.transform.localScale = Vector3.one;
      }

      Debug.Log ("SetCoordinateInGrid End");
    }

    /// <summary>
    /// Fills the face grid for skin: tile i gets skinItemList[i] and goes into grid i / 8, so tile
    /// 19 goes into itemGrid2 and tiles 24 and up into itemGrid3. Unused tiles are parked under
    /// receiptPanel. The sprite coroutine then starts, and ItemDispActivate shows as many pages as
    /// the count needs. The single-tile pool must hold at least skinItemList.Count tiles.
    /// </summary>
    public void SetSkinSpriteInGrid(){
      spriteLoadingFlag = true;
      Debug.Log("SkinItemList.Count:" + skinItemList.Count);
      for (int i = 0; i < skinItemList.Count; i++) {
        itemSingleReceipt[i].iScript.itemData = skinItemList [i];
        if(i < 8){
          itemSingleReceipt[i].iObject.transform.parent = itemGrid0.transform;
        }else if(i < 16){
          itemSingleReceipt[i].iObject.transform.parent = itemGrid1.transform;
        }else if(i < 24){
          itemSingleReceipt[i].iObject.transform.parent = itemGrid2.transform;
        }else{
          itemSingleReceipt[i].iObject.transform.parent = itemGrid3.transform;
        }
        itemSingleReceipt[i].iObject.transform.localScale = Vector3.one;
      }

      for (int i = skinItemList.Count; i < itemSingleReceipt.Count; i++) {
        itemSingleReceipt[i].iObject.transform.parent = receiptPanel.transform;

        itemSingleReceipt[i].iObject.transform.localScale = Vector3.one;
      }

      //非同期(最初に一つコールしておかないと正常に動かなくなってしまう)
      StartCoroutine(SkinCoroutine());
      ItemDispActivate(skinItemList.Count);
    }


    /// <summary>
    /// If a chain is running, this waits one frame only, not until that chain ends. A first visit
    /// starts a new chain at index 0. Later visits paint every tile from skinSpriteList and clear
    /// spriteLoadingFlag.
    /// </summary>
    IEnumerator SkinCoroutine(){
      if(spriteRequestCoroutine != null){
        yield return null;
      }
      bool first = false;
      if(!skinSpriteLoaded){
        first = true;
        spriteRequestCoroutine = StartCoroutine(FaceSpriteSet(skinItemList,subcategorySkin, 0));
      }

      if(!first){
        for (int i = 0; i < skinItemList.Count; i++) {
          itemSingleReceipt[i].iScript.loadingRings.SetActive(false);
          itemSingleReceipt[i].iScript.itemImageSprite.sprite2D = skinSpriteList[i];
          itemSingleReceipt[i].iScript.itemImageSprite.MakePixelPerfect();
        }
        spriteLoadingFlag = false;
      }

      yield return new WaitForEndOfFrame ();
    }

    /// <summary>
    /// The eye counterpart of SetSkinSpriteInGrid, using eyeItemList and EyeCoroutine.
    /// </summary>
    public void SetEyeSpriteInGrid(){
      Debug.Log("EyeItemList.Count:" + eyeItemList.Count);
      spriteLoadingFlag = true;

      for (int i = 0; i < eyeItemList.Count; i++) {
        itemSingleReceipt[i].iScript.itemData = eyeItemList [i];

        if(i < 8){
          itemSingleReceipt[i].iObject.transform.parent = itemGrid0.transform;
        }else if(i < 16){
          itemSingleReceipt[i].iObject.transform.parent = itemGrid1.transform;
        }else if(i < 24){
          itemSingleReceipt[i].iObject.transform.parent = itemGrid2.transform;
        }else{
          itemSingleReceipt[i].iObject.transform.parent = itemGrid3.transform;
        }

        itemSingleReceipt[i].iObject.transform.localScale = Vector3.one;
      }

      for (int i = eyeItemList.Count; i < itemSingleReceipt.Count; i++) {
        itemSingleReceipt[i].iObject.transform.parent = receiptPanel.transform;

        itemSingleReceipt[i].iObject.transform.localScale = Vector3.one;
      }

      //非同期
      StartCoroutine(EyeCoroutine());

      ItemDispActivate(eyeItemList.Count);
    }

    /// <summary>
    /// The same pattern as SkinCoroutine, with eyeSpriteLoaded and eyeSpriteList.
    /// </summary>
    IEnumerator EyeCoroutine(){
      if(spriteRequestCoroutine != null){
        yield return null;
      }
      bool first = false;
      if(!eyeSpriteLoaded){
        first = true;
        spriteRequestCoroutine = StartCoroutine(FaceSpriteSet(eyeItemList,subcategoryEye, 0));
      }

      if(!first){
        for (int i = 0; i < eyeItemList.Count; i++) {
          itemSingleReceipt[i].iScript.loadingRings.SetActive(false);
          itemSingleReceipt[i].iScript.itemImageSprite.sprite2D = eyeSpriteList[i];
          itemSingleReceipt[i].iScript.itemImageSprite.MakePixelPerfect();
        }
        spriteLoadingFlag = false;
      }
      yield return new WaitForEndOfFrame ();
    }

    /// <summary>
    /// The eyebrow counterpart of SetSkinSpriteInGrid.
    /// </summary>
    public void SetEyeBrowSpriteInGrid(){
      spriteLoadingFlag = true;
      Debug.Log("EyebrowItemList.Count:" + eyebrowItemList.Count);
      for (int i = 0; i < eyebrowItemList.Count; i++) {
        itemSingleReceipt[i].iScript.itemData = eyebrowItemList [i];

        if(i < 8){
          itemSingleReceipt[i].iObject.transform.parent = itemGrid0.transform;
        }else if(i < 16){
          itemSingleReceipt[i].iObject.transform.parent = itemGrid1.transform;
        }else if(i < 24){
          itemSingleReceipt[i].iObject.transform.parent = itemGrid2.transform;
        }else{
          itemSingleReceipt[i].iObject.transform.parent = itemGrid3.transform;
        }

        itemSingleReceipt[i].iObject.transform.localScale = Vector3.one;
      }

      for (int i = eyebrowItemList.Count; i < itemSingleReceipt.Count; i++) {
        itemSingleReceipt[i].iObject.transform.parent = receiptPanel.transform;

        itemSingleReceipt[i].iObject.transform.localScale = Vector3.one;
      }

      //非同期
      StartCoroutine(EyebrowCoroutine());

      ItemDispActivate(eyebrowItemList.Count);
    }

    /// <summary>
    /// The same pattern as SkinCoroutine, with the eyebrow cache and flag.
    /// </summary>
    IEnumerator EyebrowCoroutine(){
      if(spriteRequestCoroutine != null){
        yield return null;
      }
      bool first = false;
      if(!eyebrowSpriteLoaded){
        first = true;
        spriteRequestCoroutine = StartCoroutine(FaceSpriteSet(eyebrowItemList,subcategoryEyebrow, 0));
      }

      if(!first){
        for (int i = 0; i < eyebrowItemList.Count; i++) {
          itemSingleReceipt[i].iScript.loadingRings.SetActive(false);
          itemSingleReceipt[i].iScript.itemImageSprite.sprite2D = eyebrowSpriteList[i];
          itemSingleReceipt[i].iScript.itemImageSprite.MakePixelPerfect();
        }
        spriteLoadingFlag = false;
      }

      yield return new WaitForEndOfFrame ();
    }

    /// <summary>
    /// The nose counterpart of SetSkinSpriteInGrid.
    /// </summary>
    public void SetNoseSpriteInGrid(){
      spriteLoadingFlag = true;
      Debug.Log("NoseItemList.Count:" + noseItemList.Count);
      for (int i = 0; i < noseItemList.Count; i++) {
        itemSingleReceipt[i].iScript.itemData = noseItemList [i];
        if(i < 8){
          itemSingleReceipt[i].iObject.transform.parent = itemGrid0.transform;
        }else if(i < 16){
          itemSingleReceipt[i].iObject.transform.parent = itemGrid1.transform;
        }else if(i < 24){
          itemSingleReceipt[i].iObject.transform.parent = itemGrid2.transform;
        }else{
          itemSingleReceipt[i].iObject.transform.parent = itemGrid3.transform;
        }
        itemSingleReceipt[i].iObject.transform.localScale = Vector3.one;
      }

      for (int i = noseItemList.Count; i < itemSingleReceipt.Count; i++) {
        itemSingleReceipt[i].iObject.transform.parent = receiptPanel.transform;

        itemSingleReceipt[i].iObject.transform.localScale = Vector3.one;
      }

      //非同期
      StartCoroutine(NoseCoroutine());

      ItemDispActivate(noseItemList.Count);
    }

    /// <summary>
    /// The same pattern as SkinCoroutine, with the nose cache and flag.
    /// </summary>
    IEnumerator NoseCoroutine(){
      if(spriteRequestCoroutine != null){
        yield return null;
      }
      bool first = false;
      if(!noseSpriteLoaded){
        first = true;
        spriteRequestCoroutine = StartCoroutine(FaceSpriteSet(noseItemList,subcategoryNose, 0));
      }

      if(!first){
        for (int i = 0; i < noseItemList.Count; i++) {
          itemSingleReceipt[i].iScript.loadingRings.SetActive(false);
          itemSingleReceipt[i].iScript.itemImageSprite.sprite2D = noseSpriteList[i];
          itemSingleReceipt[i].iScript.itemImageSprite.MakePixelPerfect();
        }
        spriteLoadingFlag = false;
      }
      yield return new WaitForEndOfFrame ();
    }

    /// <summary>
    /// The mouth counterpart of SetSkinSpriteInGrid.
    /// </summary>
    public void SetMouthSpriteInGrid(){
      spriteLoadingFlag = true;
      Debug.Log("MouthItemList.Count:" + mouthItemList.Count);
      for (int i = 0; i < mouthItemList.Count; i++) {
        itemSingleReceipt[i].iScript.itemData = mouthItemList [i];

        if(i < 8){
          itemSingleReceipt[i].iObject.transform.parent = itemGrid0.transform;
        }else if(i < 16){
          itemSingleReceipt[i].iObject.transform.parent = itemGrid1.transform;
        }else if(i < 24){
          itemSingleReceipt[i].iObject.transform.parent = itemGrid2.transform;
        }else{
          itemSingleReceipt[i].iObject.transform.parent = itemGrid3.transform;
        }

        itemSingleReceipt[i].iObject.transform.localScale = Vector3.one;
      }

      for (int i = mouthItemList.Count; i < itemSingleReceipt.Count; i++) {
        itemSingleReceipt[i].iObject.transform.parent = receiptPanel.transform;

        itemSingleReceipt[i].iObject.transform.localScale = Vector3.one;
      }

      //非同期
      StartCoroutine(MouthCoroutine());
      ItemDispActivate(mouthItemList.Count);
    }

    /// <summary>
    /// The same pattern as SkinCoroutine, with the mouth cache and flag.
    /// </summary>
    IEnumerator MouthCoroutine(){
      if(spriteRequestCoroutine != null){
        yield return null;
      }
      bool first = false;
      if(!mouthSpriteLoaded){
        first = true;
        spriteRequestCoroutine = StartCoroutine(FaceSpriteSet(mouthItemList,subcategoryMouth, 0));
      }

      if(!first){
        for (int i = 0; i < mouthItemList.Count; i++) {
          itemSingleReceipt[i].iScript.loadingRings.SetActive(false);
          itemSingleReceipt[i].iScript.itemImageSprite.sprite2D = mouthSpriteList[i];
          itemSingleReceipt[i].iScript.itemImageSprite.MakePixelPerfect();
        }
        spriteLoadingFlag = false;
      }
      yield return new WaitForEndOfFrame ();
    }

    /// <summary>
    /// Fills the ear tiles in reverse: tile i holds earItemList[Count - 1 - i], so with 5 ears tile
    /// 0 holds the last ear. Grid placement and parking follow the skin version.
    /// </summary>
    public void SetEarSpriteInGrid(){
      Debug.Log("EarItemList.Count:" + earItemList.Count);
      for (int i = 0; i < earItemList.Count; i++) {
        itemSingleReceipt[i].iScript.itemData = earItemList [earItemList.Count - 1 - i];

        if(i < 8){
          itemSingleReceipt[i].iObject.transform.parent = itemGrid0.transform;
        }else if(i < 16){
          itemSingleReceipt[i].iObject.transform.parent = itemGrid1.transform;
        }else if(i < 24){
          itemSingleReceipt[i].iObject.transform.parent = itemGrid2.transform;
        }else{
          itemSingleReceipt[i].iObject.transform.parent = itemGrid3.transform;
        }

        itemSingleReceipt[i].iObject.transform.localScale = Vector3.one;
      }

      for (int i = earItemList.Count; i < itemSingleReceipt.Count; i++) {
        itemSingleReceipt[i].iObject.transform.parent = receiptPanel.transform;

        itemSingleReceipt[i].iObject.transform.localScale = Vector3.one;
      }

      //非同期
      //ここ用のコールを追加していかないと、他のアコーディオンを開くとこのアコーディオンのグラフィックがロードされなくなる
      StartCoroutine(EarCoroutine());
      ItemDispActivate(earItemList.Count);
    }

    IEnumerator EarCoroutine(){
      if(spriteRequestCoroutine != null){
        yield return null;
      }
      bool first = false;
      if(!earSpriteLoaded){
        first = true;
        spriteRequestCoroutine = StartCoroutine(FaceSpriteSet(earItemList,subcategoryEar, 0));
      }

      if(!first){
        for (int i = 0; i < earItemList.Count; i++) {
          itemSingleReceipt[i].iScript.loadingRings.SetActive(false);
          // The reverse lookup matches the reversed tile order set in SetEarSpriteInGrid.
          itemSingleReceipt[i].iScript.itemImageSprite.sprite2D = earSpriteList[earItemList.Count - 1 - i];
          itemSingleReceipt[i].iScript.itemImageSprite.MakePixelPerfect();
        }
        spriteLoadingFlag = false;
      }

      yield return new WaitForEndOfFrame ();
    }

    /// <summary>
    /// The cheek counterpart of SetSkinSpriteInGrid.
    /// </summary>
    public void SetCheekSpriteInGrid(){

      spriteLoadingFlag = true;
      Debug.Log("CheekItemList.Count:" + cheekItemList.Count);
      for (int i = 0; i < cheekItemList.Count; i++) {
        itemSingleReceipt[i].iScript.itemData = cheekItemList [i];

        if(i < 8){
          itemSingleReceipt[i].iObject.transform.parent = itemGrid0.transform;
        }else if(i < 16){
          itemSingleReceipt[i].iObject.transform.parent = itemGrid1.transform;
        }else if(i < 24){
          itemSingleReceipt[i].iObject.transform.parent = itemGrid2.transform;
        }else{
          itemSingleReceipt[i].iObject.transform.parent = itemGrid3.transform;
        }

        itemSingleReceipt[i].iObject.transform.localScale = Vector3.one;
      }

      for (int i = cheekItemList.Count; i < itemSingleReceipt.Count; i++) {
        itemSingleReceipt[i].iObject.transform.parent = receiptPanel.transform;

        itemSingleReceipt[i].iObject.transform.localScale = Vector3.one;
      }

      //非同期
      StartCoroutine(CheekCoroutine());
      ItemDispActivate(cheekItemList.Count);
    }

    /// <summary>
    /// The same pattern as SkinCoroutine, with the cheek cache and flag.
    /// </summary>
    IEnumerator CheekCoroutine(){
      if(spriteRequestCoroutine != null){
        yield return null;
      }
      bool first = false;
      if(!cheekSpriteLoaded){
        first = true;
        spriteRequestCoroutine = StartCoroutine(FaceSpriteSet(cheekItemList,subcategoryCheek, 0));
      }

      if(!first){
        for (int i = 0; i < cheekItemList.Count; i++) {
          itemSingleReceipt[i].iScript.loadingRings.SetActive(false);
          itemSingleReceipt[i].iScript.itemImageSprite.sprite2D = cheekSpriteList[i];
          itemSingleReceipt[i].iScript.itemImageSprite.MakePixelPerfect();
        }
        spriteLoadingFlag = false;
      }

      yield return new WaitForEndOfFrame ();
    }

    /// <summary>
    /// The paint counterpart of SetSkinSpriteInGrid.
    /// </summary>
    public void SetPaintSpriteInGrid(){
      Debug.Log("PaintItemList.Count:" + paintItemList.Count);
      for (int i = 0; i < paintItemList.Count; i++) {
        itemSingleReceipt[i].iScript.itemData = paintItemList [i];

        if(i < 8){
          itemSingleReceipt[i].iObject.transform.parent = itemGrid0.transform;
        }else if(i < 16){
          itemSingleReceipt[i].iObject.transform.parent = itemGrid1.transform;
        }else if(i < 24){
          itemSingleReceipt[i].iObject.transform.parent = itemGrid2.transform;
        }else{
          itemSingleReceipt[i].iObject.transform.parent = itemGrid3.transform;
        }

        itemSingleReceipt[i].iObject.transform.localScale = Vector3.one;
      }

      for (int i = paintItemList.Count; i < itemSingleReceipt.Count; i++) {
        itemSingleReceipt[i].iObject.transform.parent = receiptPanel.transform;

        itemSingleReceipt[i].iObject.transform.localScale = Vector3.one;
      }

      //非同期
      StartCoroutine(PaintCoroutine());
      ItemDispActivate(paintItemList.Count);
    }

    /// <summary>
    /// The same pattern as SkinCoroutine, with the paint cache and flag.
    /// </summary>
    IEnumerator PaintCoroutine(){
      if(spriteRequestCoroutine != null){
        yield return null;
      }
      bool first = false;
      if(!paintSpriteLoaded){
        first = true;
        spriteRequestCoroutine = StartCoroutine(FaceSpriteSet(paintItemList,subcategoryPaint, 0));
      }

      if(!first){
        for (int i = 0; i < paintItemList.Count; i++) {
          itemSingleReceipt[i].iScript.loadingRings.SetActive(false);
          itemSingleReceipt[i].iScript.itemImageSprite.sprite2D = paintSpriteList[i];
          itemSingleReceipt[i].iScript.itemImageSprite.MakePixelPerfect();
        }
        spriteLoadingFlag = false;
      }
      yield return new WaitForEndOfFrame ();
    }

    /// <summary>
    /// The mole counterpart of SetSkinSpriteInGrid.
    /// </summary>
    public void SetMoleSpriteInGrid(){
      spriteLoadingFlag = true;
      Debug.Log("MoleItemList.Count:" + moleItemList.Count);
      for (int i = 0; i < moleItemList.Count; i++) {
        itemSingleReceipt[i].iScript.itemData = moleItemList [i];

        if(i < 8){
          itemSingleReceipt[i].iObject.transform.parent = itemGrid0.transform;
        }else if(i < 16){
          itemSingleReceipt[i].iObject.transform.parent = itemGrid1.transform;
        }else if(i < 24){
          itemSingleReceipt[i].iObject.transform.parent = itemGrid2.transform;
        }else{
          itemSingleReceipt[i].iObject.transform.parent = itemGrid3.transform;
        }

        itemSingleReceipt[i].iObject.transform.localScale = Vector3.one;
      }

      for (int i = moleItemList.Count; i < itemSingleReceipt.Count; i++) {
        itemSingleReceipt[i].iObject.transform.parent = receiptPanel.transform;

        itemSingleReceipt[i].iObject.transform.localScale = Vector3.one;
      }

      //非同期
      StartCoroutine(MoleCoroutine());
      ItemDispActivate(moleItemList.Count);
    }

    /// <summary>
    /// The same pattern as SkinCoroutine, with the mole cache and flag.
    /// </summary>
    IEnumerator MoleCoroutine(){
      if(spriteRequestCoroutine != null){
        yield return null;
      }
      bool first = false;
      if(!moleSpriteLoaded){
        first = true;
        spriteRequestCoroutine = StartCoroutine(FaceSpriteSet(moleItemList,subcategoryMole, 0));
      }

      if(!first){
        for (int i = 0; i < moleItemList.Count; i++) {
          itemSingleReceipt[i].iScript.loadingRings.SetActive(false);
          itemSingleReceipt[i].iScript.itemImageSprite.sprite2D = moleSpriteList[i];
          itemSingleReceipt[i].iScript.itemImageSprite.MakePixelPerfect();
        }
        spriteLoadingFlag = false;
      }
      yield return new WaitForEndOfFrame ();
    }

    /// <summary>
    /// The mustache counterpart of SetSkinSpriteInGrid.
    /// </summary>
    public void SetMustacheSpriteInGrid(){
      spriteLoadingFlag = true;
      Debug.Log("MustacheItemList.Count:" + mustacheItemList.Count);
      for (int i = 0; i < mustacheItemList.Count; i++) {
        itemSingleReceipt[i].iScript.itemData = mustacheItemList [i];

        if(i < 8){
          itemSingleReceipt[i].iObject.transform.parent = itemGrid0.transform;
        }else if(i < 16){
          itemSingleReceipt[i].iObject.transform.parent = itemGrid1.transform;
        }else if(i < 24){
          itemSingleReceipt[i].iObject.transform.parent = itemGrid2.transform;
        }else{
          itemSingleReceipt[i].iObject.transform.parent = itemGrid3.transform;
        }

        itemSingleReceipt[i].iObject.transform.localScale = Vector3.one;
      }

      for (int i = mustacheItemList.Count; i < itemSingleReceipt.Count; i++) {
        itemSingleReceipt[i].iObject.transform.parent = receiptPanel.transform;

        itemSingleReceipt[i].iObject.transform.localScale = Vector3.one;
      }

      //非同期
      StartCoroutine(MustacheCoroutine());
      ItemDispActivate(mustacheItemList.Count);
    }

    /// <summary>
    /// The same pattern as SkinCoroutine, with the mustache cache and flag.
    /// </summary>
    IEnumerator MustacheCoroutine(){
      if(spriteRequestCoroutine != null){
        yield return null;
      }
      bool first = false;
      if(!mustacheSpriteLoaded){
        first = true;
        spriteRequestCoroutine = StartCoroutine(FaceSpriteSet(mustacheItemList,subcategoryMustache, 0));
      }

      if(!first){
        for (int i = 0; i < mustacheItemList.Count; i++) {
          itemSingleReceipt[i].iScript.loadingRings.SetActive(false);
          itemSingleReceipt[i].iScript.itemImageSprite.sprite2D = mustacheSpriteList[i];
          itemSingleReceipt[i].iScript.itemImageSprite.MakePixelPerfect();
        }
        spriteLoadingFlag = false;
      }
      yield return new WaitForEndOfFrame ();
    }

    /// <summary>
    /// Always shows the first set page, and shows the second too when there are 4 or more sets.
    /// Values of 8 and up change only the log text.
    /// </summary>
    public void SetDispActivate(int i){
      if(i < 4){
        setDisp0.SetActive(true);
        setDisp1.SetActive(false);
      }else if(i < 8){
        setDisp0.SetActive(true);
        setDisp1.SetActive(true);
      }else if(i < 12){
        setDisp0.SetActive(true);
        setDisp1.SetActive(true);
        Debug.Log("<color=red> set 8~12</color>");
      } else {
        setDisp0.SetActive(true);
        setDisp1.SetActive(true);
        Debug.Log("<color=red> set 12~... </color>");
      }
    }


    /// <summary>
    /// Pages of 8 tiles are placed 640 units apart in the item scroll view, and pages not needed
    /// are parked under receiptPanel. Example: 12 items show pages 0 and 1 at x 0 and x 640, while
    /// 25 or more show all four, up to x 1920. Zero items still show page 0.
    /// </summary>
    public void ItemDispActivate(int i){
      if(i < 9){
        itemDisp0.transform.parent = itemScrollView.transform;
        itemDisp0.transform.localPosition = Vector3.zero;
        itemDisp1.transform.parent = receiptPanel.transform;
        itemDisp2.transform.parent = receiptPanel.transform;
        itemDisp3.transform.parent = receiptPanel.transform;
      }else if(i < 17){
        itemDisp0.transform.parent = itemScrollView.transform;
        itemDisp0.transform.localPosition = Vector3.zero;
        itemDisp1.transform.parent = itemScrollView.transform;
        itemDisp1.transform.localPosition = Vector3.right * 640f;
        itemDisp2.transform.parent = receiptPanel.transform;
        itemDisp3.transform.parent = receiptPanel.transform;
      }else if(i < 25){
        itemDisp0.transform.parent = itemScrollView.transform;
        itemDisp0.transform.localPosition = Vector3.zero;
        itemDisp1.transform.parent = itemScrollView.transform;
        itemDisp1.transform.localPosition = Vector3.right * 640f;
        itemDisp2.transform.parent = itemScrollView.transform;
        itemDisp2.transform.localPosition = Vector3.right * 1280f;
        itemDisp3.transform.parent = receiptPanel.transform;
      }else{
        itemDisp0.transform.parent = itemScrollView.transform;
        itemDisp0.transform.localPosition = Vector3.right * 0f;
        itemDisp1.transform.parent = itemScrollView.transform;
        itemDisp1.transform.localPosition = Vector3.right * 640f;
        itemDisp2.transform.parent = itemScrollView.transform;
        itemDisp2.transform.localPosition = Vector3.right * 1280f;
        itemDisp3.transform.parent = itemScrollView.transform;
        itemDisp3.transform.localPosition = Vector3.right * 1920f;
      }
    }

    //カテゴリ切り替え
    public void CoordinateCategoryPanelSet(int categoryNum)
    {
      // Ignored while an earlier stop request is still pending.
      if(!tabChangingFlag){
        if(spriteRequestCoroutine != null){
          Debug.Log("<color=blue>Change!!</color>");
          // A running download chain is asked to stop; it ends at its next step and clears
          // tabChangingFlag itself.
          tabChangingFlag = true;
          spriteLoadingFlag = false;
        }

        buttonSound.Play();
        // categoryChangeFlag is true only while this method body runs.
        categoryChangeFlag = true;
        coordinateCategory = (CoordinateCategory)categoryNum;
        sCB.AllReset();
        for (int i = 0; i < itemSetReceipt.Count; i++) {
          itemSetReceipt[i].iScript.selectedFrame.SetActive(false);
          itemSetReceipt[i].iScript.selected = false;
        }
        // Every single tile is reset to its loading rings, with no sprite and no selection, before
        // the new tab's data is put in.
        for (int i = 0; i < itemSingleReceipt.Count; i++) {
          itemSingleReceipt[i].iScript.loadingRings.SetActive(true);
          itemSingleReceipt[i].iScript.itemImageSprite.sprite2D = null;

          itemSingleReceipt[i].iScript.selectedFrame.SetActive(false);
          itemSingleReceipt[i].iScript.selected = false;
        }

        switch (coordinateCategory) {
          case CoordinateCategory.None:
            break;

          case CoordinateCategory.Set:
            //床下のウィンドウ切り替え
            partsHeightPanel.SetActive(false);
            partsColorPanel.SetActive(false);

            //set - Selectedを表示
            if (selectedItemIcon.set >= 0) {
              // selectedItemIcon holds the selected tile index for each tab. A negative value
              // means nothing is chosen, so no frame is shown.
              itemSetReceipt[selectedItemIcon.set].iScript.selectedFrame.SetActive(true);
              itemSetReceipt[selectedItemIcon.set].iScript.selected = true;
            } else {
              //何もしない
            }
            sCB.Set();
            break;
          case CoordinateCategory.Skin:
            //床下のウィンドウ切り替え
            partsHeightPanel.SetActive(false);
            partsColorPanel.SetActive(true);

            SetSkinSpriteInGrid ();

            if (selectedItemIcon.skin >= 0) {
              itemSingleReceipt[selectedItemIcon.skin].iScript.selectedFrame.SetActive(true);
              itemSingleReceipt[selectedItemIcon.skin].iScript.selected = true;
              ColorPalletSwitch (skinItemList[selectedItemIcon.skin]);

              // Scrolls the item view to the page that holds the selected tile.
              dSC.ItemScrollPage (selectedItemIcon.skin);
            } else {
            }

            sCB.Skin ();
            break;
          case CoordinateCategory.Eye:
            partsHeightPanel.SetActive(true);
            partsColorPanel.SetActive(true);

            SetEyeSpriteInGrid ();

            if (selectedItemIcon.eye >= 0) {
              itemSingleReceipt[selectedItemIcon.eye].iScript.selectedFrame.SetActive(true);
              itemSingleReceipt[selectedItemIcon.eye].iScript.selected = true;
              ColorPalletSwitch (eyeItemList[selectedItemIcon.eye]);

              dSC.ItemScrollPage (selectedItemIcon.eye);
            } else {
            }

            // The height highlight is restored from avatarData, which PartsHeightSet keeps up to
            // date.
            pHP.SetHeightSelected (avatarData.position_data.eye);
            sCB.Eye ();
            break;
          case CoordinateCategory.Eyebrow:
            partsHeightPanel.SetActive(true);
            partsColorPanel.SetActive(true);

            SetEyeBrowSpriteInGrid ();

            if (selectedItemIcon.eyebrow >= 0) {
              itemSingleReceipt[selectedItemIcon.eyebrow].iScript.selectedFrame.SetActive(true);
              itemSingleReceipt[selectedItemIcon.eyebrow].iScript.selected = true;
              ColorPalletSwitch (eyebrowItemList[selectedItemIcon.eyebrow]);

              dSC.ItemScrollPage (selectedItemIcon.eyebrow);
            } else {
            }

            pHP.SetHeightSelected (avatarData.position_data.eyebrow);
            sCB.Eyebrow ();
            break;
          case CoordinateCategory.Nose:
            partsHeightPanel.SetActive(true);
            partsColorPanel.SetActive(false);

            SetNoseSpriteInGrid ();

            if (selectedItemIcon.nose >= 0) {
              itemSingleReceipt[selectedItemIcon.nose].iScript.selectedFrame.SetActive(true);
              itemSingleReceipt[selectedItemIcon.nose].iScript.selected = true;
              ColorPalletSwitch (noseItemList[selectedItemIcon.nose]);

              dSC.ItemScrollPage (selectedItemIcon.nose);
            } else {
            }

            pHP.SetHeightSelected (avatarData.position_data.nose);
            sCB.Nose ();
            break;
          case CoordinateCategory.Mouth:
            partsHeightPanel.SetActive(true);
            partsColorPanel.SetActive(true);

            SetMouthSpriteInGrid ();

            if (selectedItemIcon.mouth >= 0) {
              itemSingleReceipt[selectedItemIcon.mouth].iScript.selectedFrame.SetActive(true);
              itemSingleReceipt[selectedItemIcon.mouth].iScript.selected = true;
              ColorPalletSwitch (mouthItemList[selectedItemIcon.mouth]);

              dSC.ItemScrollPage (selectedItemIcon.mouth);
            } else {
            }
            pHP.SetHeightSelected (avatarData.position_data.mouth);
            sCB.Mouth ();
            break;
          case CoordinateCategory.Ear:
            partsHeightPanel.SetActive(false);
            partsColorPanel.SetActive(false);

            SetEarSpriteInGrid ();

            if (selectedItemIcon.ear >= 0) {
              itemSingleReceipt[selectedItemIcon.ear].iScript.selectedFrame.SetActive(true);
              itemSingleReceipt[selectedItemIcon.ear].iScript.selected = true;
              ColorPalletSwitch (earItemList[selectedItemIcon.ear]);

              dSC.ItemScrollPage (selectedItemIcon.ear);
            } else {
            }

            sCB.Ear ();
            break;
          case CoordinateCategory.Cheek:
            // The cheek tab shows the height panel only once a cheek is chosen, and it hides the
            // palette when none is.
            if (selectedItemIcon.cheek >= 0) {
              partsHeightPanel.SetActive(true);
            } else {
              partsHeightPanel.SetActive(false);
            }

            SetCheekSpriteInGrid ();

            if (selectedItemIcon.cheek >= 0) {
              itemSingleReceipt[selectedItemIcon.cheek].iScript.selectedFrame.SetActive(true);
              itemSingleReceipt[selectedItemIcon.cheek].iScript.selected = true;
              ColorPalletSwitch (cheekItemList[selectedItemIcon.cheek]);

              dSC.ItemScrollPage (selectedItemIcon.cheek);
            } else {
              // No cheek is chosen, so the palette shown by any earlier tab is hidden.
              partsColorPanel.SetActive(false);
            }

            pHP.SetHeightSelected (avatarData.position_data.cheek);
            sCB.Cheek ();
            break;
          case CoordinateCategory.Paint:
            partsHeightPanel.SetActive(false);
            partsColorPanel.SetActive(false);

            SetPaintSpriteInGrid ();

            if (selectedItemIcon.paint >= 0) {
              itemSingleReceipt[selectedItemIcon.paint].iScript.selectedFrame.SetActive(true);
              itemSingleReceipt[selectedItemIcon.paint].iScript.selected = true;
              ColorPalletSwitch (paintItemList[selectedItemIcon.paint]);

              dSC.ItemScrollPage (selectedItemIcon.paint);
            } else {
            }

            sCB.Paint ();
            break;
          case CoordinateCategory.Mole:
            partsHeightPanel.SetActive(false);
            partsColorPanel.SetActive(false);

            SetMoleSpriteInGrid ();

            if (selectedItemIcon.mole >= 0) {
              itemSingleReceipt[selectedItemIcon.mole].iScript.selectedFrame.SetActive(true);
              itemSingleReceipt[selectedItemIcon.mole].iScript.selected = true;
              ColorPalletSwitch (moleItemList[selectedItemIcon.mole]);

              dSC.ItemScrollPage (selectedItemIcon.mole);
            } else {
            }

            sCB.Mole ();
            break;
          case CoordinateCategory.Mustache:
            partsHeightPanel.SetActive(false);

            SetMustacheSpriteInGrid ();

            if (selectedItemIcon.mustache >= 0) {
              itemSingleReceipt[selectedItemIcon.mustache].iScript.selectedFrame.SetActive(true);
              itemSingleReceipt[selectedItemIcon.mustache].iScript.selected = true;
              ColorPalletSwitch (mustacheItemList[selectedItemIcon.mustache]);

              dSC.ItemScrollPage (selectedItemIcon.mustache);
            } else {
              partsColorPanel.SetActive(false);
            }
            sCB.Mustache ();
            break;

          default:
            break;
        }

        //アイテムの表示切り替え
        if(coordinateCategory == 0){
          // Category value 0 shows the set scroll view. Every other value shows the item scroll
          // view and repositions all four item grids after the tiles have moved.
          setScrollView.gameObject.SetActive(true);
          setScrollBar.gameObject.SetActive(true);
          itemScrollView.gameObject.SetActive(false);
          itemScrollBar.gameObject.SetActive(false);
          setGrid0.Reposition ();
          setGrid1.Reposition ();
        }else{
          setScrollView.gameObject.SetActive(false);
          setScrollBar.gameObject.SetActive(false);
          itemScrollView.gameObject.SetActive(true);
          itemScrollBar.gameObject.SetActive(true);
          itemGrid0.Reposition ();
          itemGrid1.Reposition ();
          itemGrid2.Reposition ();
          itemGrid3.Reposition ();
        }

        // Lowered once the grids and views have been switched.
        categoryChangeFlag = false;
      }
    }

    //パーツの高さのセット
    public void PartsHeightSet(uint partsHeightNum){
      //アバターに反映
      buttonSound.Play();
      // Records the height choice in avatarData and moves the highlight; tabs without heights
      // ignore the call. The avatar itself is moved by PartsHeightSelect.
      switch (coordinateCategory) {
        case CoordinateCategory.None:
          break;
        case CoordinateCategory.Set:
          break;
        case CoordinateCategory.Skin:
          break;
        case CoordinateCategory.Eye:
          avatarData.position_data.eye = partsHeightNum;
          pHP.SetHeightSelected (partsHeightNum);
          break;
        case CoordinateCategory.Eyebrow:
          avatarData.position_data.eyebrow = partsHeightNum;
          pHP.SetHeightSelected (partsHeightNum);
          break;
        case CoordinateCategory.Nose:
          avatarData.position_data.nose = partsHeightNum;
          pHP.SetHeightSelected (partsHeightNum);
          break;
        case CoordinateCategory.Mouth:
          avatarData.position_data.mouth = partsHeightNum;
          pHP.SetHeightSelected (partsHeightNum);
          break;
        case CoordinateCategory.Ear:
          break;
        case CoordinateCategory.Cheek:
          avatarData.position_data.cheek = partsHeightNum;
          pHP.SetHeightSelected (partsHeightNum);
          break;
        case CoordinateCategory.Paint:
          break;
        case CoordinateCategory.Mole:
          break;
        case CoordinateCategory.Mustache:
          break;
        default:
          break;
      }
    }


    //色の変更
    public void PartsColorChange(uint partsColorNum){
      //アバターに反映
      Debug.Log("PartsColorChange:" + partsColorNum);
      // Records the colour choice in avatarData and moves the palette highlight. Nose, Ear, Paint,
      // Mole and Set ignore it, and the avatar itself is recoloured by PartsColorSelect.
      switch (coordinateCategory) {
        case CoordinateCategory.None:
          break;
        case CoordinateCategory.Set:
          break;
        case CoordinateCategory.Skin:
          avatarData.color_data.skin = partsColorNum;
          pCP.SetColorSelected (partsColorNum);
          break;
        case CoordinateCategory.Eye:
          avatarData.color_data.eye = partsColorNum;
          pCP.SetColorSelected (partsColorNum);
          break;
        case CoordinateCategory.Eyebrow:
          avatarData.color_data.eyebrow = partsColorNum;
          pCP.SetColorSelected (partsColorNum);
          break;
        case CoordinateCategory.Nose:
          break;
        case CoordinateCategory.Mouth:
          avatarData.color_data.mouth = partsColorNum;
          pCP.SetColorSelected (partsColorNum);
          break;
        case CoordinateCategory.Ear:
          break;
        case CoordinateCategory.Cheek:
          avatarData.color_data.cheek = partsColorNum;
          pCP.SetColorSelected (partsColorNum);
          break;
        case CoordinateCategory.Paint:
          break;
        case CoordinateCategory.Mole:
          break;
        case CoordinateCategory.Mustache:
          avatarData.color_data.mustache = partsColorNum;
          pCP.SetColorSelected (partsColorNum);
          break;
        default:
          break;
      }
    }

    //アバター保存の確認
    public void SaveAvatar(){
      // Asks for confirmation only when no avatar change is running. OK waits for the avatar to
      // finish loading and then presses Next, which opens the terms panel.
      if(!changingFlag){
        Popup p = Popup.Show("このアバターで始めます。\nよろしいですか？", PopupType.OK_Cancel, 100, -5);

        p.OnClickOk += () =>
        {
          StartCoroutine(SaveAvatarCheck());
        };
      }
    }

    //アバター保存
    IEnumerator SaveAvatarCheck() {

      // Polls every frame until smileAvatarManager reports the avatar as loaded.
      while(!smileAvatarManager.IsLoadAvatar) {
        yield return null;
      }

      SaveAvatarData ();
    }

    public void SaveAvatarData(){
      // Reuses the Next handler, so the MakeAvatar case opens the terms panel and steps panelType
      // forward.
      NextButtonOnClick();
    }

    //WATER
    private void SendLoginExecuteBeforeWater(){
      // Logs in with the credentials just registered, so the tutorial watering requests can
      // follow; it is started at Complete step 1.
      LoginExecuteSend loginExecuteSend = new LoginExecuteSend();

      // ownerId holds the encrypted value read from PlayerPrefs in RegistEnd, so it is decrypted
      // here.
      loginExecuteSend.owner_id = Encryption.DecryptString(ownerId);

      loginExecuteSend.password = password;
      loginExecuteSend.ua = GetUA();
      // device_token comes from NCMB.NCMBManager._token.
      loginExecuteSend.device_token = NCMB.NCMBManager._token;

      WWWClient wwwClient = new WWWClient(this, StaticManager.URL_LOGIN_EXECUTE);
      wwwClient.AddData("ssk", WWWEncryption.Base64SSK);
      wwwClient.AddData("crypt", WWWEncryption.EncryptWWW(loginExecuteSend));
      wwwClient.OnDone = CheckLoginExecuteBeforeWater;	// ここから続く
      wwwClient.Request();
    }


    private void CheckLoginExecuteBeforeWater (WWW www){
      LoginExecuteReceive loginExecuteReceive = WWWEncryption.DecryptWWW<LoginExecuteReceive>(www.text);

      if(loginExecuteReceive.result == StaticManager.WWW_STATUS_SUCCESS)
      {
        //ログインExecuteで取得した共通項目を登録
        StaticManager.timeout =  loginExecuteReceive.timeout;
        // The reply's timeout, asset timeout, retry count and user id are stored globally before
        // the next request is made.
        StaticManager.assetTimeout = loginExecuteReceive.asset_timeout;
        StaticManager.assetRetry = loginExecuteReceive.asset_retry;
        StaticManager.userID = loginExecuteReceive.user_id;

        //お世話できるユーザーの一覧を受け取った後、お世話する
        RequestTutorialGardenGetWaterCandidateList();
      }
      else
      {
        Debug.Log("エラー：リトライ");
        // Any non-success reply sends the same login again at once.
        SendLoginExecuteBeforeWater();
      }
    }

    private void RequestTutorialGardenGetWaterCandidateList(){
      TutorialGardenGetWaterCandidateListSend send = new TutorialGardenGetWaterCandidateListSend();

      // The candidate request carries an empty send object.
      WWWClient wwwClient = new WWWClient(this, StaticManager.URL_TUTORIAL_GARDEN_GET_WATER_CANDIDATE_LIST);
      wwwClient.AddData("crypt", WWWEncryption.EncryptWWW(send));
      wwwClient.OnDone = GetTutorialGardenGetWaterCandidateList;	// ここから続く
      wwwClient.Request();
    }

    /// <summary>
    /// Ids of the users shown for watering. They are copied from the candidate reply and sent as
    /// one batch by SendTutorialGardenBatchWaterExecute.
    /// </summary>
    public uint[] userIdList;

    /// <summary>
    /// Set once the candidate reply succeeds; Complete step 8 does not advance until then.
    /// </summary>
    bool getUserImageListCompleteFlag = false;

    private void GetTutorialGardenGetWaterCandidateList(WWW www){
      TutorialGardenGetWaterCandidateListReceive receive = WWWEncryption.DecryptWWW<TutorialGardenGetWaterCandidateListReceive>(www.text);

      if(receive.result == StaticManager.WWW_STATUS_SUCCESS)
      {
        getUserImageListCompleteFlag = true;
        // Only a non-empty list starts the image downloads.
        if(receive.user_image_list.Length > 0){
          userIdList = new uint[receive.user_image_list.Length];
          for(int i = 0; i < userIdList.Length; i++){
            userIdList[i] = receive.user_image_list[i].user_id;
          }
          StartCoroutine(RequestUserImage(receive.user_image_list));
        }else{
          // With no candidates, the Complete steps later skip the Water panel and go straight to
          // LoginExec.
          NoUserImageListFlag = true;
        }
      }
      else
      {
        Popup p = Popup.Show(receive.message, PopupType.OK, 100, -5);
        // The error popup is parented to this object, with local position zero and scale one.
        p.transform.parent = this.transform;
        p.transform.localPosition = Vector3.zero;
        p.transform.localScale = Vector3.one;
      }
    }

    bool NoUserImageListFlag = false;
    /// <summary>
    /// Set by Complete step 9. RequestUserImage waits for it, so the Water panel appears only after
    /// both the downloads and that press.
    /// </summary>
    bool WaitOnClickComplete = false;

    /// <summary>
    /// Image slots by candidate position; there must be at least as many slots as candidates.
    /// </summary>
    public UI2DSprite[] userImageSpriteList;

    /// <summary>
    /// Downloads each candidate image one after another. A success builds a sprite with a centre
    /// pivot, 1 pixel per unit and a full-rect mesh, then activates the slot's parent. A failure
    /// leaves that slot unchanged.
    /// </summary>
    IEnumerator RequestUserImage(UserImageData[] userImageList){
      WWW www = null;
      for(int i = 0; i < userImageList.Length; i++){
        www = new WWW(StaticManager.GetAvatarImageURL(userImageList[i].right_image_filename, 1));
        using(www){
          yield return www;
          if (www.error == null) {
            Texture2D tex = www.texture;
            userImageSpriteList[i].sprite2D = Sprite.Create(tex, new Rect(0f,0f,tex.width,tex.height), new Vector2(0.5f,0.5f), 1f, 1, SpriteMeshType.FullRect);
            userImageSpriteList[i].transform.parent.gameObject.SetActive(true);
          }else{
            Debug.Log("Error");
          }
        }
      }

      while(!WaitOnClickComplete){
        yield return null;
      }

      panelModal.SetActive(false);
      WaterPanel.SetActive (true);
      // panelType is set directly to Water, since Next steps never go past Complete.
      panelType = PanelType.Water;
      userImageGridForWater0.Reposition();
      userImageGridForWater1.Reposition();

      // With fewer than 6 images, the first grid is moved to local y 60.
      if(userImageList.Length < 6){
        userImageGridForWater0.transform.SetLocalPositionY (60);
      }
    }

    /// <summary>
    /// 0 before the batch water request succeeds and 1 after it. At 0 the Next button sends the
    /// request; at 1 it fades to LoginExec.
    /// </summary>
    public int waterNum = 0;

    public UISprite waterUISprite;
    public UILabel waterButtonLabel;

    void SendTutorialGardenBatchWaterExecute(){
      panelModal.SetActive(true);
      TutorialGardenBatchWaterExecuteSend send = new TutorialGardenBatchWaterExecuteSend ();
      // All candidate ids are copied into a single request.
      send.user_id_list = new uint[userIdList.Length];
      for(int i = 0; i < userIdList.Length; i++){
        send.user_id_list [i] = userIdList [i];
      }

      WWWClient wwwClient = new WWWClient(this, StaticManager.URL_TUTORIAL_GARDEN_BATCH_WATER_EXECUTE);
      wwwClient.AddData("crypt", WWWEncryption.EncryptWWW(send));
      wwwClient.OnDone = CheckTutorialGardenBatchWaterExecute;	// ここから続く
      wwwClient.Request();
    }

    void CheckTutorialGardenBatchWaterExecute(WWW www){
      Debug.Log ("www.text" + www.text);
      TutorialGardenBatchWaterExecuteReceive receive = WWWEncryption.DecryptWWW<TutorialGardenBatchWaterExecuteReceive>(www.text);

      if(receive.result == StaticManager.WWW_STATUS_SUCCESS)
      {
        // Success advances waterNum, hides the candidate grids and changes the button label and
        // background, so the next press leaves the tutorial.
        waterNum += 1;
        userImageGridForWater0.gameObject.SetActive(false);
        userImageGridForWater1.gameObject.SetActive(false);
        panelModal.SetActive(false);
        waterButtonLabel.text = "次へ";
        waterUISprite.spriteName = "bg_signup12";
      }
      else
      {
        // A failure leaves waterNum at 0, so the next Next press sends the batch again.
        Popup p = Popup.Show(receive.message, PopupType.OK, 100, -5);
        p.transform.parent = this.transform;
        p.transform.localScale = Vector3.one;
        p.transform.localPosition = Vector3.zero;
      }

    }
    //ここまでWATER
    public int completeNum = 0;

    //Complete
    public UILabel completeBaloonLabel;
    public UILabel completeTipsLabel;
    public UILabel completeButtonLabel;
    public UISprite completeUISprite;

    //Goddess
    public UISprite goddessSprite;

    //次へ進むボタン
    public void NextButtonOnClick()
    {
      // Ignored while an avatar change is running.
      if(!changingFlag){
        buttonSound.Play();
        switch (panelType) {
          case PanelType.Opening:
            if (!tecFlag) {
              tEC.OnClick ();
              tecFlag = true;
            } else {
              openingPanel.SetActive (false);
              welcomePanel.SetActive (true);
              // Each forward step is capped at Complete; only RequestUserImage moves panelType to
              // Water.
              if (panelType < PanelType.Complete) {
                panelType += 1;
              }
            }
            break;
          case PanelType.Welcome:
            if (!btecFlagList [0]) {
              bTECList [0].te.Finish ();
              btecFlagList [0] = true;
            } else {
              //アバター初期化を開いたら、もう一度は呼び出さないように調整
              if (smileAvatarInitFlag) {
                welcomePanel.SetActive (false);
                makeAvatarPanel.SetActive (true);
              } else {
                // First time: fade in, mark the avatar as started, wait for the set sprites, and
                // let MakeAvatarStart build the avatar and fade out. panelType moves forward
                // straight away, before the avatar is ready.
                LoadingManager.Instance.FadeIn(() => {
                  smileAvatarInitFlag = true;
                  StartCoroutine (MakeAvatarWait ());
                });
              }

              if (panelType < PanelType.Complete) {
                panelType += 1;
              }
            }
            break;
          // The terms panel is opened without hiding the avatar panel; this case is reached
          // through SaveAvatarData.
          case PanelType.MakeAvatar:
            //UI
            termsPanel.SetActive(true);

            //Complete
            if (panelType < PanelType.Complete) {
              panelType += 1;
            }
            break;
          case PanelType.Terms:
            if (!btecFlagList [1]) {
              bTECList [1].te.Finish ();
              btecFlagList [1] = true;
            } else {
              //UI
              termsPanel.SetActive(false);
              nameInputPanel.SetActive(true);

              //Complete
              if (panelType < PanelType.Complete) {
                panelType += 1;
              }
            }
            break;
          case PanelType.NameInput:
            if (!btecFlagList [2]) {
              bTECList [2].te.Finish ();
              btecFlagList [2] = true;
            } else if(!registExecuteFlag){
              registExecuteFlag = true;
              //名前の確認案内
              Popup p = Popup.Show ("このニックネームで始めます。\nよろしいですか？", PopupType.OK_Cancel, 100, -5);

              // OK sends the registration; RegistEnd later opens the Complete panel.
              p.OnClickOk += () => {
                //OKを押したら下を実行
                RegistExcute ();
              };

              p.OnClickCancel += () => {
                registExecuteFlag = false;
              };
            }
            break;
          case PanelType.Complete:

            // Complete steps: case 0 finishes balloon 3 and then starts visitFade, whose forward
            // end moves the count to 1. Case 1 starts the login for watering and chocoFade. Cases
            // 3 to 7 each swap the background and add one. Case 8 waits for the candidate reply,
            // and case 9 leaves the panel.
            switch (completeNum) {
            case 0:
              if (!btecFlagList [3]) {
                bTECList [3].te.Finish ();
                btecFlagList [3] = true;
              } else {
                visitFade.gameObject.SetActive (true);
                visitFade.value = 0;
                visitFade.PlayForward ();
              }
              break;

            // Adds one to reach 2. OnFinishChocoFade's fade-out end also adds one, so completeNum
            // reaches 3 either that way or through case 2.
            case 1:
              SendLoginExecuteBeforeWater ();

              chocoFade.gameObject.SetActive (true);
              chocoFade.value = 0f;
              chocoFade.PlayForward ();
              completeUISprite.spriteName = "bg_signup04";
              completeNum +=1;
              break;

            // Reached only if Next is pressed while completeNum is still 2, that is, before
            // chocoFade's fade-out ends. It shows the robot and balloon itself, and both routes
            // end at 3.
            case 2:
              chocoFade.gameObject.SetActive (false);
              chocoRobo.SetActive (true);
              chocoBaloon.SetActive (true);
              completeNum += 1;
              break;

            case 3:
              chocoRobo.SetActive (false);
              chocoBaloon.SetActive (false);
              completeUISprite.spriteName = "bg_signup05";
              completeNum += 1;
              break;

            case 4:
              completeUISprite.spriteName = "bg_signup06";
              completeNum += 1;
              break;
            case 5:
              completeUISprite.spriteName = "bg_signup07";
              completeNum += 1;
              break;
            case 6:
              completeUISprite.spriteName = "bg_signup08";
              completeNum += 1;
              break;
            case 7:
              completeUISprite.spriteName = "bg_signup09";
              completeNum += 1;
              break;
            // Advances only after the candidate reply has succeeded; pressing earlier does
            // nothing. The background differs for the no-candidate and candidate cases.
            case 8:
              if (getUserImageListCompleteFlag) {
                if (NoUserImageListFlag) {
                  //WATERにいかない
                  completeUISprite.spriteName = "bg_signup08_0";
                  completeNum += 1;
                } else {
                  //WATERに行く場合はユーザー所得完了を待つ
                  completeUISprite.spriteName = "bg_signup10";
                  completeNum += 1;
                }
              }
              break;
            case 9:
              // With no candidates the flow fades to LoginExec. Otherwise the modal and
              // WaitOnClickComplete release RequestUserImage, and if images are still downloading
              // the modal stays up until they finish.
              if (NoUserImageListFlag) {
                //LoginExecまでに戻る
                LoadingManager.Instance.FadeIn(()=>{
                  LoginExec ();
                });
              } else {
                panelModal.SetActive (true);
                WaitOnClickComplete = true;
              }
              break;

            }
            break;
          case PanelType.Water:
            switch (waterNum) {
            case 0:
              SendTutorialGardenBatchWaterExecute ();
              break;

            case 1:
              //LoginExecまでに戻る
              LoadingManager.Instance.FadeIn(()=>{
                LoginExec ();
              });
              break;
            }
            break;
          }
        Debug.Log ("+panelType:" + panelType.ToString());
      }
    }

    //戻るボタン
    public void BackButtonOnClick()
    {
      // Back loads the Title scene from Opening. From other panels it hides the current one and
      // shows the previous one, then steps panelType back unless it is already at Opening. Water
      // has no panel case here, so only panelType changes.
      if(!changingFlag){
        buttonSound.Play();
        switch (panelType) {
          case PanelType.Opening:
            //タイトルに戻る
            CLifeSceneManager.LoadScene("Title");
            break;
          case PanelType.Welcome:
            welcomePanel.SetActive(false);
            openingPanel.SetActive(true);
            break;
          case PanelType.MakeAvatar:
            makeAvatarPanel.SetActive(false);
            welcomePanel.SetActive(true);
            break;
          case PanelType.Terms:
            termsPanel.SetActive(false);
            makeAvatarPanel.SetActive(true);
            break;
          case PanelType.NameInput:
            nameInputPanel.SetActive(false);
            termsPanel.SetActive(true);
            break;
          case PanelType.Complete:
            completePanel.SetActive(false);
            nameInputPanel.SetActive(true);
            break;
        }

        if (panelType > PanelType.Opening) {
          panelType -= 1;
        }

        Debug.Log ("-panelType:" + panelType.ToString());
      }
    }

    public void DisAgree(){
      Popup.Show ("同意いただけない場合は、\nアプリをご利用いただけません。",PopupType.OK, 100, -5);
    }

    //プライバシーポリシー
    public void PrivacyPolicyButtonOnClick(){
      // Opens the page through Application.OpenURL; the popup panels are closed only by the Close
      // methods.
      Application.OpenURL ("http://www.studio.example/privacy/");
    }

    public void PrivacyPolicyClose(){
      privacyPolicyPopupPanel.SetActive (false);
    }

    //利用規約
    public void TermsButtonOnClick(){
      Application.OpenURL ("http://app.studio.example/terms/");
    }

    public void TermsClose(){
      termsPopupPanel.SetActive (false);
    }

    //Opening
    public void OnFinishFadeOut(){
      // The label is activated now, and Typewrite raises its alpha to full after the end of this
      // frame.
      openingLabel0.gameObject.SetActive (true);
      StartCoroutine(Typewrite ());
    }

    IEnumerator Typewrite(){
      yield return new WaitForEndOfFrame ();
      openingLabel0.alpha = 1f;
    }

    /// <summary>
    /// Shows the second opening label and raises its alpha after the end of the frame, in the same
    /// way as the first.
    /// </summary>
    public void OnFinishedTypeWrite(){
      openingLabel1.gameObject.SetActive (true);
      StartCoroutine(TypewriteWait ());
    }

    IEnumerator TypewriteWait(){
      yield return new WaitForEndOfFrame ();
      openingLabel1.alpha = 1f;
    }

    //Complete
    public TweenAlpha visitFade;
    /// <summary>
    /// The finish handlers read value: above 0.5 is taken as the end of the forward play, anything
    /// else as the end of the reverse.
    /// </summary>
    public TweenAlpha chocoFade;

    /// <summary>
    /// Shown during Complete steps 2 to 3 and hidden at step 3.
    /// </summary>
    public GameObject chocoRobo;
    public GameObject chocoBaloon;

    public void OnFinishVisitFade() {
      // At the forward end the labels and the goddess sprite are hidden, the background becomes
      // bg_signup03, completeNum goes from 0 to 1, and the fade plays back. At the reverse end the
      // fade is disabled and hidden.
      if (visitFade.value > 0.5f) {
        completeBaloonLabel.gameObject.SetActive (false);
        completeTipsLabel.gameObject.SetActive (false);
        goddessSprite.gameObject.SetActive (false);
        completeUISprite.spriteName = "bg_signup03";
        completeNum += 1;
        Debug.Log ("visitFadeIn");
        visitFade.PlayReverse ();
      } else {
        Debug.Log ("visitFadeOut");
        visitFade.enabled = false;
        visitFade.gameObject.SetActive (false);
      }
    }


    public void OnFinishChocoFade(){

      //FadeInOutと呼ばれる
      if (chocoFade.value > 0.5f) {
        // At the forward end the robot is shown and the fade plays back. At the reverse end the
        // fade is hidden, the balloon is shown and completeNum goes from 2 to 3.
        Debug.Log ("Fade In");
        chocoRobo.SetActive (true);
        chocoFade.PlayReverse ();
      } else {
        Debug.Log ("Fade Out");
        chocoFade.enabled = false;
        chocoFade.gameObject.SetActive (false);
        chocoBaloon.SetActive (true);
        completeUISprite.spriteName = "bg_signup04";
        completeNum += 1;
      }
    }
  }
}
