/*
 * Runs the star-piece trading scene. On start it hides both currency counters until the trade coin
 * manager reloads, waits for that manager to finish loading, then chains three server requests
 * (trade items, avatar items, room items) whose results fill _ReceiveData and set up the top and
 * item-to-star-piece bodies. One flag, _IsAllowButton, gates every click handler. It stays false
 * until loading and the fade-out finish, and each handler that opens a popup clears it and sets it
 * again from that popup's Closed event. Completed trades call _Reload, which repeats the coin
 * reload and the same request chain. SystemTradeUtil stores the item filters as JSON in
 * PlayerPrefs.
 */
using Common;
using Common.Purchase;
using Data;
using System;
using System.Collections;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Assertions;

namespace SystemTrade
{  
  /// <summary>
  /// Switching pages only toggles the two body views; the scene is left only by the back button on
  /// the top page.
  /// </summary>
  public class SceneSystemTrade : RequestBehaviour
  {
    /// <summary>
    /// Help text shown in an OK popup when help is pressed on the item-to-star-piece page.
    /// </summary>
    private const string _TEXT_HELP = "使用中の場合や\n1個しか所持していないアイテムは\n「星のかけら」にできません。\n\nファッションと家具の表示は\n右下の切り替えボタンで\n変更することができます。\n\n「フィルター」ボタンで\nアイテムの絞り込みができます。";
    /// <summary>
    /// Header line for the top page, set again when returning from the item-to-star-piece page.
    /// </summary>
    private const string _TEXT_ANIMAL_1 = "今しかない珍しいアイテムがあるから\nじっくり見てってくれよな";
    /// <summary>
    /// Header line shown while the item-to-star-piece page is active.
    /// </summary>
    private const string _TEXT_ANIMAL_2 = "重複しているアイテムを\n『星のかけら』と交換してやるよ";

    /// <summary>
    /// Holds the inspector-assigned references. TutorialView is a property, so Unity does not
    /// serialize it and it stays null unless code assigns it.
    /// </summary>
    [Serializable]
    private class UIComponents
    {
      public UIRoot root;
      
      public Common.CountLabel starPieceCountLabel;
      public Common.CountLabel starGrainCountLabel;

      public UIButton headerBackButton;
      public UIButton headerHelpButton;
      public UILabel headerAnimalLabel;

      public BodyTop bodyTop;
      public BodyItemToStarPiece bodyItemToStarPiece;

      public GameObject fadeRequesting;

      public TutorialView TutorialView { get; set; }
    }

    [SerializeField]
    private UIComponents _ui;

    [SerializeField]
    private TradeCoinManager _tradeCoinManager;

    /// <summary>
    /// These singletons are looked up on every access. _LM and _SPM are null-checked where they are
    /// used; _BM is not.
    /// </summary>
    private LoadingManager _LM { get { return Common.SingletonMonoBehaviour<LoadingManager>.Instance; } }
    private BgmManager _BM { get { return Common.SingletonMonoBehaviour<BgmManager>.Instance; } }
    private SpritePoolManager _SPM { get { return Common.SingletonMonoBehaviour<SpritePoolManager>.Instance; } }
    
    private enum TradePage
    {
      Top,
      ItemToStarPiece
    }

    /// <summary>
    /// Keeps the latest response of each list request; each request callback overwrites only its
    /// own slot.
    /// </summary>
    class ReceiveData
    {
      public SystemTradeGetTradeItemListReceive TradeItemList { get; set; }
      public SystemTradeGetAvatarItemListReceive AvatarItemList { get; set; }
      public SystemTradeGetRoomItemListReceive RoomItemList { get; set; }
    }
    private ReceiveData _ReceiveData { get; set; }

    /// <summary>
    /// Starts false, so every handler ignores clicks until the first load chain and fade-out
    /// complete.
    /// </summary>
    private bool _IsAllowButton { get; set; }

    /// <summary>
    /// Null-safe wrapper, so a scene without a header label still switches pages without error.
    /// </summary>
    private string _HeaderAnimalLabelText
    {
      get { return _ui.headerAnimalLabel != null ? _ui.headerAnimalLabel.text : null; }
      set { if (_ui.headerAnimalLabel != null) _ui.headerAnimalLabel.text = value; }
    }

    private TradePage _TradePage { get; set; }

    /// <summary>
    /// Setting Count to -1 makes the DisplayCondition check 0 &lt;= -1 fail, which hides each
    /// counter. After the reload sets a real value such as 12, the condition passes and the label
    /// shows.
    /// </summary>
    private IEnumerator Start()
    {
      _ui.starGrainCountLabel.DisplayCondition = () => {
        return 0 <= _ui.starGrainCountLabel.Count;
      };
      _ui.starGrainCountLabel.Count = -1;

      _ui.starPieceCountLabel.DisplayCondition = () => {
        return 0 <= _ui.starPieceCountLabel.Count;
      };
      _ui.starPieceCountLabel.Count = -1;

      // This coin reload runs on its own; _Start does not use this callback and instead polls
      // IsLoaded before sending the item requests.
      _tradeCoinManager.Reload(() => {
        _ui.starPieceCountLabel.Count = _tradeCoinManager.StarPieceCount;
        _ui.starGrainCountLabel.Count = _tradeCoinManager.StarGrainCount;
      });

      CurrencyBar.SharedInstance.ViewMode = BarViewMode.Hide;

      IsStart = true;

      // Waits one frame before the load coroutine begins.
      yield return null;

      StartCoroutine(_Start());
    }

    /// <summary>
    /// Releases the pooled sprites when the scene object is destroyed, and skips this if the pool
    /// manager no longer exists.
    /// </summary>
    private void OnDestroy()
    {
      SpritePoolManager sm = _SPM;
      if ( sm == null ) return;

      sm.Clear(false);
    }

    /// <summary>
    /// On the top page this leaves the scene. On the item page it only switches back to the top
    /// view.
    /// </summary>
    private void _OnClickHeaderBackButton()
    {
      if (!_IsAllowButton) return;

      switch (_TradePage)
      {
        case TradePage.Top:
          // Not set back to true, because the scene is being left; this stops a second press from
          // starting another load.
          _IsAllowButton = false;
          if (_LM != null)
          {
            _LM.FadeIn(() =>
            {
              CLifeSceneManager.LoadPrevScene();
            });
          }
          else
          {
            CLifeSceneManager.LoadPrevScene();
          }
          break;
        case TradePage.ItemToStarPiece:
          _TradePage = TradePage.Top;
          _HeaderAnimalLabelText = _TEXT_ANIMAL_1;
          _ui.bodyItemToStarPiece.IsActive = false;
          _ui.bodyTop.IsActive = true;
          break;
      }
    }

    private void _OnClickHeaderHelpButton()
    {
      if (!_IsAllowButton) return;

      // Falls back to this object's transform when no UIRoot is assigned; the same pattern is used
      // by every popup handler.
      Transform parent = _ui.root != null ? _ui.root.transform : transform;

      switch (_TradePage)
      {
        case TradePage.Top:
          // With a TutorialView assigned, this branch shows it and sets no close callback that
          // restores the flag; the slide popup branch restores it on close.
          _IsAllowButton = false;
          if( _ui.TutorialView != null ){
             _ui.TutorialView.gameObject.SetActive(true);
          }else{
            View_SlideScrollPop.Create("ガチャ交易所とは？", _HELP_URLS, () => {
              _IsAllowButton = true;
            }, true);
          }
          break;
        case TradePage.ItemToStarPiece:
          _IsAllowButton = false;
          // SetParent with false keeps the popup's local layout values under the new parent.
          Popup popup = Popup.Show(_TEXT_HELP, PopupType.OK, 100, -5);
          popup.transform.SetParent(parent, false);
          popup.OnClickOk += () => {
            _IsAllowButton = true;
          };
          break;
      }
    }

    /// <summary>
    /// Image list for the top page's help slide popup, built from the download server base address.
    /// </summary>
    private static readonly string[] _HELP_URLS = {StaticManager.dlServerURL + "image/tutorial/tutorial10_1.png",
                                                   StaticManager.dlServerURL + "image/tutorial/tutorial10_2.png"};

    /// <summary>
    /// Shows the grain-to-piece exchange popup with the current counts and the manager's exchange
    /// data. A finished trade reloads only the coin counts, not the item lists.
    /// </summary>
    private void _BodyTop_OnClickGrainToPieceButton(object sender, EventArgs e)
    {
      if (!_IsAllowButton) return;
      _IsAllowButton = false;

      Transform parent = _ui.root != null ? _ui.root.transform : transform;

      TradeGrainToPiecePopup popup = TradeGrainToPiecePopup.Show(parent);
      
      int starPieceCount = _tradeCoinManager.StarPieceCount;
      int starGrainCount = _tradeCoinManager.StarGrainCount;
      TradeCoinExchangeData exchangeData = _tradeCoinManager.ExchangeData_FromGrain;
      popup.Setup(starGrainCount, starPieceCount, exchangeData);

      popup.TradeCompleted += (sender2, e2) => {
        _tradeCoinManager.Reload(() => {
          _ui.starPieceCountLabel.Count = _tradeCoinManager.StarPieceCount;
          _ui.starGrainCountLabel.Count = _tradeCoinManager.StarGrainCount;
        });
      };
      popup.Closed += (sender2, e2) => {
        _IsAllowButton = true;
      };
    }
    
    /// <summary>
    /// Opens no popup, so the flag is only checked and never cleared here.
    /// </summary>
    private void _BodyTop_OnClickItemToStarPieceButton(object sender, EventArgs e)
    {
      if (!_IsAllowButton) return;

      _TradePage = TradePage.ItemToStarPiece;
      _HeaderAnimalLabelText = _TEXT_ANIMAL_2;
      _ui.bodyTop.IsActive = false;
      _ui.bodyItemToStarPiece.IsActive = true;
    }
    
    /// <summary>
    /// The menu's ButtonId follows the order of AddButton calls: 0 loads the Closet scene and 1
    /// loads RoomLayout. Without a LoadingManager no scene is loaded and the menu just closes.
    /// </summary>
    private void _BodyTop_OnClickMenuButton(object sender, EventArgs e)
    {
      if (!_IsAllowButton) return;
      _IsAllowButton = false;

      Transform parent = _ui.root != null ? _ui.root.transform : transform;

      MenuPopup menu = MenuPopup.Show(parent);
      menu.AddButton("クローゼットへ");
      menu.AddButton("家具レイアウトへ");
      menu.OnClickButton += (sender2, e2) => {
        if (_LM != null)
        {
          switch (menu.ButtonId)
          {
            case 0:
              _LM.FadeIn(() => {
                CLifeSceneManager.LoadScene("Closet");
              });
              break;

            case 1:
              _LM.FadeIn(() => {
                CLifeSceneManager.LoadScene("RoomLayout");
              });
              break;
          }
        }
        menu.Close();
      };
      menu.Closed += (sender2, e2) => {
				_IsAllowButton = true;
      };
    }

    /// <summary>
    /// The filter view is created by the body. Its Closed event re-enables the buttons.
    /// </summary>
    private void _BodyItemToStarPiece_OnClickFilterButton(object sender, EventArgs e)
    {
      if (!_IsAllowButton) return;
      _IsAllowButton = false;

      Transform parent = _ui.root != null ? _ui.root.transform : transform;

      ItemFilterView itemFilterView = _ui.bodyItemToStarPiece.ShowItemFilterView(parent);
      itemFilterView.Closed += (sender2, e2) => {
				_IsAllowButton = true;
      };
    }

    /// <summary>
    /// This handler and the two paging handlers below act directly on the body, so they only check
    /// the gate.
    /// </summary>
    private void _BodyItemToStarPiece_OnClickChangeItemTypeButton(object sender, EventArgs e)
    {
      if (!_IsAllowButton) return;

      _ui.bodyItemToStarPiece.ChangeItemType();
    }

    private void _BodyItemToStarPiece_OnClickPrevPageButton(object sender, EventArgs e)
    {
      if (!_IsAllowButton) return;

      _ui.bodyItemToStarPiece.MovePrevPage();
    }

    private void _BodyItemToStarPiece_OnClickNextPageButton(object sender, EventArgs e)
    {
      if (!_IsAllowButton) return;

      _ui.bodyItemToStarPiece.MoveNextPage();
    }

    /// <summary>
    /// The sender is the clicked TradeItemContainer, which builds its own detail view under the
    /// chosen parent.
    /// </summary>
    private void _TradeItemContainer_OnClickTradeItemButton(object sender, EventArgs e)
    {
      if (!_IsAllowButton) return;
      _IsAllowButton = false;

			Transform parent = _ui.root != null ? _ui.root.transform : transform;

			TradeItemContainer button = sender as TradeItemContainer;
      ItemDetailView itemDetailView = button.ShowTradeItemDetailView(parent);
      itemDetailView.Closed += (sender2, e2) => {
        _IsAllowButton = true;
      };
    }
    
    /// <summary>
    /// Buying an item with star pieces. The popup shows the current star piece balance, and the
    /// data of the clicked container supplies the item, the price and the display bundle.
    /// </summary>
    private void _TradeItemContainer_OnClickTradeStarPieceButton(object sender, EventArgs e)
    {
      if (!_IsAllowButton) return;
      _IsAllowButton = false;

			Transform parent = _ui.root != null ? _ui.root.transform : transform;

			TradeItemContainer button = sender as TradeItemContainer;
      BuyItemPopup popup = BuyItemPopup.Show(parent, BuyItemPopupType.SystemTrade);

      int starPieceCount = _tradeCoinManager.StarPieceCount;
      TradeItemData data = button.TradeItemData;
      // trade_coin_count and bundle_version are cast to int to fit the SetupInfo fields.
      popup.Setup(new BuyItemPopup.SetupInfo
      {
        Money = starPieceCount,
        MoneyName = "星のかけら",

        ItemData = data.item_data,
        ItemName = data.name,
        ItemPrice = (int)data.trade_coin_count,

        BundleVersion = (int)data.bundle_version,
        BundleName = data.GetBundleName_SystemTrade_DispLarge(),
        BundleUrl = data.GetBundleUrl_SystemTrade_DispLarge(),

        CompletedText = "きせかえアイテム内に送りましたので\nご確認ください。"
      });
      // After a purchase, _Reload refreshes the coins and all three lists so the bought item and
      // the new balance show.
      popup.TradeCompleted += (sender2, e2) => {
        _Reload();
      };
      // The popup raises this when the user confirms. The request uses the item id of the clicked
      // container, and CompleteExchange is called only after the server responds.
      popup.OnRequestExchange += (BuyItemPopup p) => {
        SystemTradeExchangeCoinToItemExecuteSend sendData = new SystemTradeExchangeCoinToItemExecuteSend();
        sendData.trade_coin_id = "000001";
        sendData.trade_item_id = button.TradeItemData.trade_item_id;

        string url = StaticManager.URL_SYSTEM_TRADE_EXCHANGE_COIN_TO_ITEM_EXECUTE;

        // The overlay covers the screen for the duration of the request and is hidden before the
        // popup is told the exchange is done.
        if (_ui.fadeRequesting != null) _ui.fadeRequesting.SetActive(true);

        _CommonSend<SystemTradeExchangeCoinToItemExecuteReceive>(sendData, url, (receive) => {
          if (_ui.fadeRequesting != null) _ui.fadeRequesting.SetActive(false);

          p.CompleteExchange();
        });
      };
      popup.Closed += (sender2, e2) => {
				_IsAllowButton = true;
      };
    }
    
    /// <summary>
    /// Trading one of the user's own items for star pieces. The clicked container supplies the item
    /// type and data, and a finished trade triggers the same full reload as a purchase.
    /// </summary>
    private void _TradeMyItemContainer_Click(object sender, EventArgs e)
    {
      if (!_IsAllowButton) return;
      _IsAllowButton = false;

			Transform parent = _ui.root != null ? _ui.root.transform : transform;
      
      TradeMyItemContainer button = sender as TradeMyItemContainer;
      TradeItemToStarPiecePopup popup = TradeItemToStarPiecePopup.Show(parent);
      
      int starPieceCount = _tradeCoinManager.StarPieceCount;
      popup.Setup(button.ItemType, button.ItemData, starPieceCount);
      popup.TradeCompleted += (sender2, e2) => {
        _Reload();
      };
      popup.Closed += (sender2, e2) => {
				_IsAllowButton = true;
      };
    }
    
    /// <summary>
    /// Status callback for movie rewards. vars holds the status, the app id and the ad network key,
    /// in that order; each status is only logged, and no reward is granted here.
    /// </summary>
    private void MovieRewardCallback( ArrayList vars )
    {
      AdfurikunMovieRewardUtility.ADF_MovieStatus status = (AdfurikunMovieRewardUtility.ADF_MovieStatus)vars[0];
      string appId = vars[1] as string;
      string adnetworkKey = vars[2] as string;

      GameObject rewardObject = GameObject.Find("AdfurikunMovieRewardUtility");
      AdfurikunMovieRewardUtility rewardUtility = rewardObject.GetComponent<AdfurikunMovieRewardUtility>();
      
      switch( status )
      {
        case AdfurikunMovieRewardUtility.ADF_MovieStatus.PREPARE_NG:
          Debug.Log( "" + appId + ":準備が未完了" );
          break;
        case AdfurikunMovieRewardUtility.ADF_MovieStatus.PREPARE_OK:
          Debug.Log( "" + appId + ":準備完了" );
          break;
        case AdfurikunMovieRewardUtility.ADF_MovieStatus.PLAY_START:
          Debug.Log( "" + appId + ":再生開始(" + adnetworkKey + ")" );
          break;
        case AdfurikunMovieRewardUtility.ADF_MovieStatus.PLAY_FINISH:
          Debug.Log( "" + appId + ":再生完了" );
          break;
        case AdfurikunMovieRewardUtility.ADF_MovieStatus.PLAY_FAILURE:
          Debug.Log( "" + appId + ":再生失敗" );
          break;
        case AdfurikunMovieRewardUtility.ADF_MovieStatus.CLOSE_FINISH:
          Debug.Log( "" + appId + ":動画を閉じた" );
          break;
        default:
          break;
      }
    }

    private IEnumerator _Start()
    {
      // The reward utility lookup uses null-conditional calls, so a scene without that object
      // skips registering this gameObject as the callback target.
      GameObject rewardObject = GameObject.Find("AdfurikunMovieRewardUtility");
      AdfurikunMovieRewardUtility rewardUtility = rewardObject?.GetComponent<AdfurikunMovieRewardUtility>(); 
      rewardUtility?.setMovieRewardSrcObject(gameObject);

      // Created before any request, because every request callback writes into it.
      _ReceiveData = new ReceiveData();

      // Handlers are wired before the bodies are set up, so clicks raised after setup reach this
      // scene.
      _StartUI();

      _PlayBgm(5);

      // The overlay stays up until all three lists have arrived.
      if (_ui.fadeRequesting != null) _ui.fadeRequesting.SetActive(true);

      // Polls once per frame until the coin manager reports it has loaded.
      while (!_tradeCoinManager.IsLoaded)
      {
        yield return null;
      }

      // The requests run one after another, so all three _ReceiveData slots are filled before
      // either body is set up.
      _RequestSystemTradeGetTradeItemList(() => {
        _RequestSystemTradeGetAvatarItemList(() => {
          _RequestSystemTradeGetRoomItemList(() => {
            if (_ui.fadeRequesting != null) _ui.fadeRequesting.SetActive(false);

            _ui.bodyTop.Setup(_ReceiveData.TradeItemList);
            // The first setup opens the item page at page index 0; _Reload passes the current
            // index instead.
            _ui.bodyItemToStarPiece.Setup(_ReceiveData.AvatarItemList, _ReceiveData.RoomItemList, 0);

            // Buttons unlock only after the fade-out finishes, or at once when there is no
            // LoadingManager.
            if (_LM != null)
            {
              _LM.FadeOut(() => {
                _IsAllowButton = true;
              });
            }
            else
            {
              _IsAllowButton = true;
            }
          });
        });
      });
    }

    private void _StartUI()
    {
      _ui.headerBackButton.SetOnClickMethod(_OnClickHeaderBackButton);

      _ui.headerHelpButton.SetOnClickMethod(_OnClickHeaderHelpButton);

      _ui.bodyTop.OnClickGrainToPieceButton += _BodyTop_OnClickGrainToPieceButton;
      _ui.bodyTop.OnClickItemToStarPieceButton += _BodyTop_OnClickItemToStarPieceButton;
      _ui.bodyTop.OnClickMenuButton += _BodyTop_OnClickMenuButton;
      _ui.bodyTop.TradeItemContainer_OnClickTradeItemButton += _TradeItemContainer_OnClickTradeItemButton;
      _ui.bodyTop.TradeItemContainer_OnClickTradeStarPieceButton += _TradeItemContainer_OnClickTradeStarPieceButton;

      _ui.bodyItemToStarPiece.OnClickFilterButton += _BodyItemToStarPiece_OnClickFilterButton;
      _ui.bodyItemToStarPiece.OnClickChangeItemTypeButton += _BodyItemToStarPiece_OnClickChangeItemTypeButton;
      _ui.bodyItemToStarPiece.OnClickPrevPageButton += _BodyItemToStarPiece_OnClickPrevPageButton;
      _ui.bodyItemToStarPiece.OnClickNextPageButton += _BodyItemToStarPiece_OnClickNextPageButton;
      _ui.bodyItemToStarPiece.TradeMyItemContainer_Click += _TradeMyItemContainer_Click;
    }

    private void _PlayBgm(int no)
    {
      _BM.Play(no, true, null);
    }

    /// <summary>
    /// Blocks the buttons and reloads the coins first; the item lists are requested only from the
    /// coin reload callback, so counters and lists update together.
    /// </summary>
    private void _Reload()
    {
      _IsAllowButton = false;

      if (_ui.fadeRequesting != null) _ui.fadeRequesting.SetActive(true);

      _tradeCoinManager.Reload(() => {
        _ui.starPieceCountLabel.Count = _tradeCoinManager.StarPieceCount;
        _ui.starGrainCountLabel.Count = _tradeCoinManager.StarGrainCount;

        _RequestSystemTradeGetTradeItemList(() => {
          _RequestSystemTradeGetAvatarItemList(() => {
            _RequestSystemTradeGetRoomItemList(() => {
              if (_ui.fadeRequesting != null) _ui.fadeRequesting.SetActive(false);

              _ui.bodyTop.Setup(_ReceiveData.TradeItemList);
              // Passing the body's current PageIndex keeps the user on the same page after a
              // trade.
              _ui.bodyItemToStarPiece.Setup(_ReceiveData.AvatarItemList, _ReceiveData.RoomItemList, _ui.bodyItemToStarPiece.PageIndex);

              _IsAllowButton = true;
            });
          });
        });
      });
    }

    private void _RequestSystemTradeGetTradeItemList(System.Action onReceived)
    {
      _DebugLog( "<Request> 交易アイテム一覧を取得 : " + Time.time );

      string url = StaticManager.URL_SYSTEM_TRADE_GET_TRADE_ITEM_LIST;

      SystemTradeGetTradeItemListSend sendData = new SystemTradeGetTradeItemListSend();
      sendData.trade_coin_id = "000001";

      _CommonSend<SystemTradeGetTradeItemListReceive>(sendData, url, (receive) => {
        _DebugLog( "<Request> 交易アイテム一覧を取得 -> 完了 : " + Time.time );
        _ReceiveData.TradeItemList = receive;

        if (onReceived != null) onReceived();
      });
    }
    
    private void _RequestSystemTradeGetAvatarItemList(System.Action onReceived)
    {
      string url = StaticManager.URL_SYSTEM_TRADE_GET_AVATAR_ITEM_LIST;

      SystemTradeGetAvatarItemListSend sendData = new SystemTradeGetAvatarItemListSend();
      sendData.trade_coin_id = "000001";
      sendData.from = 0;
      // Starting at 0 with a count of uint.MaxValue asks for the whole list in one response,
      // sorted descending by max_created.
      sendData.count = uint.MaxValue;
      sendData.sort_direction = "desc";
      sendData.sort_key = "max_created";

      _CommonSend<SystemTradeGetAvatarItemListReceive>(sendData, url, (receive) => {
        _ReceiveData.AvatarItemList = receive;

        if (onReceived != null) onReceived();
      });
    }

    private void _RequestSystemTradeGetRoomItemList(System.Action onReceived)
    {
      string url = StaticManager.URL_SYSTEM_TRADE_GET_ROOM_ITEM_LIST;

      SystemTradeGetRoomItemListSend sendData = new SystemTradeGetRoomItemListSend();
      sendData.trade_coin_id = "000001";
      sendData.from = 0;
      // Uses the same whole-list range and descending max_created order as the avatar request.
      sendData.count = uint.MaxValue;
      sendData.sort_direction = "desc";
      sendData.sort_key = "max_created";

      _CommonSend<SystemTradeGetRoomItemListReceive>(sendData, url, (receive) => {
        _ReceiveData.RoomItemList = receive;

        if (onReceived != null) onReceived();
      });
    }
  }

  /// <summary>
  /// Keeps one filter per item type, each under its own PlayerPrefs key.
  /// </summary>
  static class SystemTradeUtil
  {
    private const string _PPKEY_FILTER_AVATAR = "SYSTEMTRADE_FILTER_AVATAR";
    private const string _PPKEY_FILTER_ROOM = "SYSTEMTRADE_FILTER_ROOM";

    /// <summary>
    /// On the first call no key exists, so a default ItemFilter for Avatar is created and saved at
    /// once. Every later call reads that JSON back.
    /// </summary>
    public static ItemFilter LoadFilterAvatar()
    {
      ItemFilter itemFilter = null;
      
      if (PlayerPrefs.HasKey(_PPKEY_FILTER_AVATAR))
      {
        itemFilter = JsonUtility.FromJson<ItemFilter>(PlayerPrefs.GetString(_PPKEY_FILTER_AVATAR));
      }
      else
      {
        itemFilter = new ItemFilter(Data.ItemType.Avatar);
        SaveFilterAvatar(itemFilter);
      }

      return itemFilter;
    }
    
    /// <summary>
    /// A null filter is ignored, so the stored value is left as it was.
    /// </summary>
    public static void SaveFilterAvatar(ItemFilter itemFilter)
    {
      if (itemFilter == null) return;

      string json = JsonUtility.ToJson(itemFilter);
      PlayerPrefs.SetString(_PPKEY_FILTER_AVATAR, json);
    }

    /// <summary>
    /// Same first-call default behaviour as the avatar filter, using the room key and
    /// ItemType.Room.
    /// </summary>
    public static ItemFilter LoadFilterRoom()
    {
      ItemFilter itemFilter = null;
      
      if (PlayerPrefs.HasKey(_PPKEY_FILTER_ROOM))
      {
        itemFilter = JsonUtility.FromJson<ItemFilter>(PlayerPrefs.GetString(_PPKEY_FILTER_ROOM));
      }
      else
      {
        itemFilter = new ItemFilter(Data.ItemType.Room);
        SaveFilterRoom(itemFilter);
      }

      return itemFilter;
    }
    
    public static void SaveFilterRoom(ItemFilter itemFilter)
    {
      if (itemFilter == null) return;

      string json = JsonUtility.ToJson(itemFilter);
      PlayerPrefs.SetString(_PPKEY_FILTER_ROOM, json);
    }
  }
}
