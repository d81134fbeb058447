/*
 * Runs the coin shop screen. On start it clears the sprite and audio pools, sets the currency bar
 * to coins only, plays BGM, wires the header buttons and requests the shop list, then builds the
 * first series as a grid of item containers. _IsAllowButton is the shared lock: the series popup,
 * the item detail view and the buy popup each clear it while open, and their close or completion
 * handlers set it again. A purchase goes from the price button to BuyItemPopup and the exchange
 * request. On completion a fresh list request rebuilds the current series with the new coin count.
 */
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Common;
using Common.Purchase;
using Data;

namespace CoinShop {

    public class SceneCoinShop : RequestBehaviour {

        // 定数
        const string _PREFAB_DIR = "Prefabs/CoinShop/";
        const string _PREFAB_PATH_SCROLL_VIEW_CONTAINER = "Prefabs/CoinShop/ScrollViewContainer";

        private const string _HELP_VIEW_TITLE = "コインショップとは？";
        /// <summary>
        /// Two help images, passed in this order to the help view; the array is built once from the
        /// download server base URL.
        /// </summary>
        private static readonly string[] _HELP_VIEW_URL = {StaticManager.dlServerURL + "image/tutorial/tutorial15_1.png", StaticManager.dlServerURL + "image/tutorial/tutorial15_2.png"}; 

		const int _BGM_ID = 5;


        // インスペクタ参照
        [SerializeField]
        UIComponents _ui;

        Dictionary<string, MonoBehaviour> _CachedPrefabDic {get; set;} = new Dictionary<string, MonoBehaviour>();

        // インスタンス参照
		View_SlideScrollPop _HelpView {get; set;}
        
        /// <summary>
        /// Stays false until the first list response arrives, so item and series clicks are ignored
        /// until then.
        /// </summary>
        bool _IsAllowButton {get; set;}

		/// <summary>
		/// Latest list response. The series popup, the item containers and the purchase popup all
		/// read it, and it is replaced after every completed trade.
		/// </summary>
		ShopRoomGetListReceive _ReceiveData {get; set;}

        ShopSeriesData _CurrentShopSeriesData {get; set;}

        ShopItemData _CurrentShopItemData {get; set;}

        // private メソッド

        IEnumerator Start() {
            // Setup is deferred by one frame; the pool managers may be absent, and the
            // null-conditional calls then skip them.
            yield return null;

            var spritePoolManager = SingletonMonoBehaviour<SpritePoolManager>.Instance;
            spritePoolManager?.Clear(false);

            var audioClipPoolManager = SingletonMonoBehaviour<AudioClipPoolManager>.Instance;
            audioClipPoolManager?.Clear(false);

            _Start();
        }

        void _Start() {
            // 通貨バーの表示モード変更
            var currencyBar = CurrencyBar.SharedInstance;
            if(currencyBar != null) {
                currencyBar.ViewMode = BarViewMode.CoinOnly;
                currencyBar.UpdateWallet();
                currencyBar.IsEnableButton = false;
            }

            _PlayBgm(_BGM_ID);

            _RegisterEvents();

            // The first series is shown. If the list is null or empty, _SetupSeries receives null
            // and the view stays empty.
            _RequestShopRoomGetList(receive => {
                _ReceiveData = receive;
                _SetupSeries(receive.shop_series_list?.FirstOrDefault());

                _IsAllowButton = true;

                SingletonMonoBehaviour<LoadingManager>.Instance?.FadeOut(_OnFinishedFadeOut);
            });
		}

        void _OnFinishedFadeOut() {
            // The key records that the help has been shown, so it opens automatically only on the
            // first visit; it is written before the view opens.
            if (!PlayerPrefs.HasKey("TUTORIAL_CHECK_COINSHOP")) {
                PlayerPrefs.SetInt("TUTORIAL_CHECK_COINSHOP", 1);
                _ShowHelpView();
            }
        }

        void _OnClickHeaderBackButton() {
            Debug.Log("シーン遷移");

            // Back and help do not check _IsAllowButton, so they still respond while a popup is
            // open.
            SingletonMonoBehaviour<LoadingManager>.Instance?.FadeIn(CLifeSceneManager.LoadPrevScene);
        }

        void _OnClickHeaderHelpButton() {
            _ShowHelpView();
        }

        void _OnClickHeaderSeriesButton() {
            if (!_IsAllowButton) {
                return;
            }
            // Unlocking happens in _ListPopup_Closed rather than in the click handler, so both
            // picking a series and dismissing end the lock.
            _IsAllowButton = false;

            var popup = ListPopup.Show(_ui.root);
            popup.HeaderTitle = "シリーズ選択";
            foreach (var series in _ReceiveData.shop_series_list) {
                // Each button carries its series as Context, which _ListPopup_Click casts back to
                // ShopSeriesData.
                popup.AddButton(series.series_name).Context = series;
            }
            popup.Click += _ListPopup_Click;
            popup.Closed += _ListPopup_Closed;
        }

        void _ListPopup_Click(ListPopup popup, IListPopupButton button) {
            var shopSeriesData = button.Context as ShopSeriesData;
            _SetupSeries(shopSeriesData);
            // The grid is rebuilt for the chosen series before the popup is closed.
            popup.Close();
        }

        void _ListPopup_Closed(object sender, System.EventArgs e) {
            _IsAllowButton = true;
        }

        void _CoinShopItemContainer_OnClickItemDispLargeButton(object sender, System.EventArgs e) {
            if (!_IsAllowButton) {
                return;
            }

            // inspector参照してない場合には、自身のtransformを使うようにしてください.
            Transform root = _ui.root != null ? _ui.root.transform : this.transform;

			CoinShopItemContainer container = sender as CoinShopItemContainer;

            var itemDetailView = container.ShowItemDetailView(root);
            // Null means no detail view opened, so the lock stays off and later clicks still work.
            if (itemDetailView != null) {
                _IsAllowButton = false;
                itemDetailView.Closed += (sender2, e2) => {
                    _IsAllowButton = true;
                };
            }
        }

        void _CoinShopItemContainer_OnClickPriceButton(object sender, System.EventArgs e) {
            if (!_IsAllowButton) {
                return;
            }
            _IsAllowButton = false;

			CoinShopItemContainer container = sender as CoinShopItemContainer;
            // The exchange and trade handlers only receive the popup, so the chosen item is kept
            // here until _BuyItemPopup_Closed clears it.
            _CurrentShopItemData = container.ShopItemData;
			// The coin balance comes from the last list response, not from the currency bar.
			int coinCount = (int)_ReceiveData.wallet_data.coin_count;

            // inspector参照してない場合には、自身のtransformを使うようにしてください.
            Transform root = _ui.root != null ? _ui.root.transform : this.transform;

			BuyItemPopup popup = BuyItemPopup.Show(root, BuyItemPopupType.CoinShop);
			popup.Setup(new BuyItemPopup.SetupInfo {
                Money = coinCount,
                MoneyName = "コイン",
                ItemData = _CurrentShopItemData.item_data,
                ItemName = _CurrentShopItemData.name,
                ItemPrice = (int)_CurrentShopItemData.price,
                BundleVersion = (int)_CurrentShopItemData.bundle_version,
                BundleName = _CurrentShopItemData.GetBundleName_CoinTrade_DispLarge(),
                BundleUrl = _CurrentShopItemData.GetBundleUrl_CoinTrade_DispLarge(),
                CompletedText = "インテリアに送りましたので\nご確認ください。"
            });
			popup.OnRequestExchange += _BuyItemPopup_OnRequestExchange;
			popup.TradeCompleted += _BuyItemPopup_TradeCompleted;
			popup.Closed += _BuyItemPopup_Closed;
        }

		void _BuyItemPopup_OnRequestExchange(BuyItemPopup popup) {
			string url = StaticManager.URL_SHOP_ROOM_PURCHASE_EXECUTE;
			var sendData = new ShopRoomPurchaseExecuteSend();
			sendData.shop_item_id = _CurrentShopItemData.shop_item_id;
			_ui.fadeRequesting?.SetActive(true);
            // The response body is not read; its arrival only tells the popup to show its
            // completed state.
            this._CommonSend<SystemTradeExchangeCoinToItemExecuteReceive>(sendData, url, receive => {
                _ui.fadeRequesting?.SetActive(false);
            	popup.CompleteExchange();
            });
		}

		void _BuyItemPopup_TradeCompleted(object sender, System.EventArgs e) {
            CurrencyBar.SharedInstance?.UpdateWallet();

            _RequestShopRoomGetList(receive => {
                _ReceiveData = receive;
                // Keeps the user on the same series by id after the refresh. If that series is
                // gone it falls back to the first, or to null when the list is empty.
                _CurrentShopSeriesData = receive.shop_series_list.FirstOrDefault(x => x.shop_series_id == _CurrentShopSeriesData.shop_series_id);
                if (_CurrentShopSeriesData == null) {
                    _CurrentShopSeriesData = receive.shop_series_list?.FirstOrDefault();
                }
                _SetupSeries(_CurrentShopSeriesData);
                // The lock reopens only after the grid has been rebuilt with the refreshed coin
                // count.
                _IsAllowButton = true;
            });
		}

		void _BuyItemPopup_Closed(object sender, System.EventArgs e) {
			_IsAllowButton = true;
            // Clearing the item here means a later exchange needs a new price button click.
            _CurrentShopItemData = null;
		}

		/// <summary>BGMの再生.</summary>
		void _PlayBgm(int bgmId) {
			var bgmManager = SingletonMonoBehaviour<BgmManager>.Instance;
			bgmManager?.Play(bgmId);
		}

		/// <summary>コールバックの登録.</summary>
		void _RegisterEvents() {
            _ui.headerBackButton?.SetOnClickMethod(_OnClickHeaderBackButton);
            _ui.headerHelpButton?.SetOnClickMethod(_OnClickHeaderHelpButton);
            _ui.headerSeriesButton?.SetOnClickMethod(_OnClickHeaderSeriesButton);
		}

		/// <summary>ショップルーム(トレード以外)取得リスト.</summary>
		void _RequestShopRoomGetList(System.Action<ShopRoomGetListReceive> onReceived) {
			string url = StaticManager.URL_SHOP_ROOM_GET_LIST;
			var sendData = new ShopRoomGetListSend();
			// The overlay covers the screen while the request is in flight and is hidden before
			// onReceived runs.
			_ui.fadeRequesting?.SetActive(true);
            this._CommonSend<ShopRoomGetListReceive>(sendData, url, receive => {
                _ui.fadeRequesting?.SetActive(false);
				onReceived?.Invoke(receive);
			});
		}

        void _SetupSeries(ShopSeriesData shopSeriesData) {
            _CurrentShopSeriesData = shopSeriesData;
            // A null series gives a null label and an empty grid.
            _ui.headerSeriesButtonLabel.text = shopSeriesData?.series_name;
            // Old children are destroyed before new ones are added, so switching series does not
            // stack items.
            _DestroyScrollViewContents();
            _SetupScrollViewContents(shopSeriesData);
        }

        void _DestroyScrollViewContents() {
            _ui.scrollViewTable?.transform.DestroyChildren();
        }

        void _SetupScrollViewContents(ShopSeriesData shopSeriesData) {
            if (shopSeriesData == null) {
                return;
            }

            // A sample container heads the table. When its own setup finishes it repositions the
            // table and resets the scroll again, in addition to the reset at the end of this
            // method.
            var container = CoinShopSampleContainer.Show(_ui.scrollViewTable.GetComponent<UITable>().transform);
            container.Setup(shopSeriesData);
            container.OnFinishedSetup += () => {
                _ui.scrollViewTable.Reposition();
                _ui.scrollView.ResetPosition();
            };

            UIWidget containerWidget = null;
            var shopItemList = shopSeriesData.shop_item_list;
            for (int i = 0; i < shopItemList.Length; i++) {
                // Three items per row. For i = 4, ix = 1 and iy = 1, so the item is the middle one
                // of the second row. A new row widget is created whenever ix is 0, which is at i =
                // 0, 3, 6 and so on.
                int ix = i % 3;
                int iy = i / 3;
                if (ix <= 0) {
                    containerWidget = _CreateTradeItemContainerWidget(iy);
                }

                var shopItemData = shopItemList[i];
                var shopRoomItemContainer = CoinShopItemContainer.Show(containerWidget.transform);
                shopRoomItemContainer.OnClickItemDispLargeButton += _CoinShopItemContainer_OnClickItemDispLargeButton;
                shopRoomItemContainer.OnClickPriceButton += _CoinShopItemContainer_OnClickPriceButton;
                // ix 0, 1 and 2 give x offsets of -200, 0 and 200 inside the 640-wide row.
                shopRoomItemContainer.transform.SetLocalPositionX(200 * (ix - 1));
                shopRoomItemContainer.Depth = 1;
                // The current coin count is passed so each container can compare it with its
                // price.
                shopRoomItemContainer.Setup(shopItemData, (int)_ReceiveData.wallet_data.coin_count);
            }

            // 再配置とスクロール位置の復帰 
            _ui.scrollViewTable.Reposition();
            _ui.scrollView.ResetPosition();
        }

        UIWidget _CreateTradeItemContainerWidget(int y) {
            var go = new GameObject();
            go.layer = LayerMask.NameToLayer("UI");
            go.transform.SetParent(_ui.scrollViewTable.GetComponent<UITable>().transform, false);
            // Rows step 370 units down, matching the widget height; row 2 sits at -740.
            go.transform.SetLocalPositionY(-370 * y);
            // The collider is resized to the 640 by 370 widget, and UIDragScrollView lets drags on
            // empty row space scroll the view.
            go.AddComponent<BoxCollider>();
            var widget = go.AddComponent<UIWidget>();
            widget.depth = 0;
            widget.width = 640;
            widget.height = 370;
            widget.ResizeCollider();
            var uiDragScrollView = go.AddComponent<UIDragScrollView>();
            uiDragScrollView.scrollView = _ui.scrollView;
            return widget;
        }

        void _ShowHelpView() {
            // Created on first use; later calls reactivate the same view instead of creating
            // another.
            if (_HelpView == null) {
                bool isExistsCloseButton = false;
                _HelpView = View_SlideScrollPop.Create(_HELP_VIEW_TITLE, _HELP_VIEW_URL, null, isExistsCloseButton);
            }
            else {
                _HelpView.gameObject.SetActive(true);
            }
        }

        // サブクラス

        [System.Serializable]
        class UIComponents {
            // ヘッダー
            public Transform root;
            public UIButton headerBackButton;
            public UIButton headerHelpButton;
            public UIButton headerSeriesButton;
            public UILabel headerSeriesButtonLabel;

            // スクロールビュー
            public UIScrollView scrollView;
            public UITable scrollViewTable;

            // ロック オーバーレイ
            public GameObject fadeRequesting;

            public UILabel coinLabel;
        }
    }
}
