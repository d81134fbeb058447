/*
 * Drives a popup that trades copies of one owned avatar or room item for star pieces. Show builds
 * the popup and a nested item button. Setup fills the labels and the spin button's limit from the
 * item data and the current balance, and each spin change recomputes the balance preview from the
 * rarity rate. Pressing OK leads through one or two confirmation popups, sends the exchange
 * request, shows a result popup, then raises TradeCompleted and closes. One shared flag gates both
 * buttons: it stays off until the fade-in tween finishes and while a trade is pending, and closing
 * reverses the tweens before the object destroys itself.
 */
using UnityEngine;
using System;
using Common;
using Data;

namespace SystemTrade
{
    public class TradeItemToStarPiecePopup : RequestBehaviour
    {
        #region serialize members
        /// <summary>
        /// Groups the prefab's serialized references; any of them may be left unassigned, so every
        /// use is null-checked.
        /// </summary>
        [Serializable]
        private class UIComponents
        {
            public UIPanel panel;
            public TweenAlpha tweenerFadeAlpha;
            public TweenAlpha tweenerPopupAlpha;
            public TweenScale tweenerPopupScale;
            public UIButton headerCloseButton;
            public UIButton footerOkButton;
            public GameObject itemButtonContainer;
            public UILabel itemNameLabel;
            public UILabel itemFreeCountTitleLabel;
            public UILabel itemFreeCountLabel;
            public UILabel itemTotalCountTitleLabel;
            public UILabel itemTotalCountLabel;
            public SpinButton spinButton;
            public UILabel starPieceBeforeLabel;
            public UILabel starPieceAfterLabel;
            public GameObject confirmGroup;
            public GameObject cannotTradeGroup;
            public GameObject requestingFade;
            /// <summary>
            /// As an auto-property rather than a field, Unity does not serialize it; Show fills it
            /// at runtime with the nested item container.
            /// </summary>
            public TradeMyItemContainer ItemButton { get; set; }
        }

        [SerializeField] private UIComponents _ui;
        /// <summary>
        /// Backing value for Depth; only assignment through the property pushes it to the panel.
        /// </summary>
        [SerializeField] private int _Depth;
        #endregion

        #region public static method
        private const string _PREFAB_PATH = "Prefabs/SystemTrade/TradeItemToStarPiecePopup";

        /// <summary>
        /// Loads the prefab from Resources and instantiates it under parent, keeping its local
        /// transform because worldPositionStays is false. It then creates the item button inside
        /// itemButtonContainer. Setup must still be called before the popup is usable.
        /// </summary>
        public static TradeItemToStarPiecePopup Show(Transform parent)
        {
            var prefab = Resources.Load<TradeItemToStarPiecePopup>(_PREFAB_PATH);

            var instance = Instantiate(prefab) as TradeItemToStarPiecePopup;
            instance.transform.SetParent(parent, false);

            if (instance._ui != null && instance._ui.itemButtonContainer != null)
                instance._ui.ItemButton = TradeMyItemContainer.Show(instance._ui.itemButtonContainer.transform);

            return instance;
        }
        #endregion

        #region public event
        /// <summary>
        /// Each event starts with an empty handler so it can be raised without a null check.
        /// </summary>
        public event EventHandler OnClickCloseButton = (sender, e) => { };
        public event EventHandler Opening = (sender, e) => { };
        public event EventHandler Opened = (sender, e) => { };
        public event EventHandler Closing = (sender, e) => { };
        public event EventHandler Closed = (sender, e) => { };
        public event EventHandler TradeCompleted = (sender, e) => { };
        #endregion

        #region private properties
        /// <summary>
        /// Gate for both buttons: false until the fade-in finishes, cleared when OK starts a trade
        /// or Close runs, and restored only when a confirmation is cancelled.
        /// </summary>
        private bool _IsAllowButton { get; set; }

        private ItemType _ItemType { get; set; }
        private Data.ItemData _ItemData { get; set; }
        /// <summary>
        /// Balance before the trade, as passed to Setup; every preview adds the trade's yield to
        /// it.
        /// </summary>
        private int _StarPieceCount { get; set; }

        public int Depth
        {
            get
            {
                return _Depth;
            }
            set
            {
                // Skips the panel update when the depth is unchanged.
                if (_Depth == value)
                    return;

                _Depth = value;
                _RefreshUI_Depth();
            }
        }

        private int _FreeCount
        {
            get
            {
                // Caps the tradeable quantity one below the total so at least one copy is always
                // kept. For example, free 5 and total 5 give 4, while free 2 and total 5 give 2.
                // Without item data the count is 0.
                return _ItemData != null ? Mathf.Min((int)_ItemData.free_count, (int)_ItemData.total_count - 1) : 0;
            }
        }

        private int _SpinButtonCount
        {
            get
            {
                // Quantity currently selected in the spin button, or 0 when none is assigned.
                return _ui.spinButton != null ? _ui.spinButton.Count : 0;
            }
        }
        #endregion

        private void Start()
        {
            IsStart = true;

            if (_ui.headerCloseButton != null)
                _ui.headerCloseButton.SetOnClickMethod(_OnClickCloseButton);

            if (_ui.footerOkButton != null)
                _ui.footerOkButton.SetOnClickMethod(_OnClickOkButton);

            if (_ui.spinButton != null)
                _ui.spinButton.ChangeCount += _SpinButton_ChangeCount;

            if (_ui.tweenerFadeAlpha != null)
                _ui.tweenerFadeAlpha.SetOnFinished(new EventDelegate(this, "_OnFinishedTweenFadeAlpha_FadeIn"));  // 開始処理

            Opening(this, EventArgs.Empty);
        }

        private void _OnClickCloseButton()
        {
            // Ignores clicks during the fade-in, while a trade is pending, or after closing has
            // begun.
            if (_IsAllowButton == false)
                return;

            OnClickCloseButton(this, EventArgs.Empty);

            Close();
        }

        private void _OnClickOkButton()
        {
            if (_IsAllowButton == false)
                return;

            // Relies on item data stored by Setup; for an untradeable item, OK just closes the
            // popup.
            if (_ItemData.IsAllowTrade() == true)
            {
                // Blocks further clicks at once so a double tap cannot queue a second trade.
                _IsAllowButton = false;

                var count = 0;
                var starPieceCount = 0;
                if (_ui.spinButton != null)
                {
                    count = _SpinButtonCount;
                    // Example: 3 copies of a rarity 2 item yield 3 × 10 = 30 star pieces.
                    starPieceCount = count * _GetStarPieceRate((int)_ItemData.rarity);
                }

                // The item name's <br> markers become line breaks; the quantity and yield captured
                // here are also what the result popup reports.
                var message = string.Format("{0}\n{1}個を\n星のかけら{2}個と\n交換しますか？",
                                            _ItemData.name.Replace("<br>", "\n").Replace("<BR>", "\n"),
                                            count,
                                            starPieceCount);
                var popup = Popup.Show(message, PopupType.OK_Cancel, 100, -5.0f);
                popup.transform.SetParent(transform, false);

                // The request is sent only after this OK; the result popup's own OK is what raises
                // TradeCompleted and closes this popup.
                popup.OnClickOk += () =>
                    {
                        Action requestOnDone = () =>
                            {
                                var localMessage = string.Format("星のかけら\n{0}個と\n交換しました。", starPieceCount);
                                var localPopup = Popup.Show(localMessage, PopupType.OK, 100, -5.0f);
                                localPopup.transform.SetParent(transform, false);
                                localPopup.OnClickOk += () =>
                                    {
                                        TradeCompleted(this, EventArgs.Empty);
                                        Close();
                                    };
                            };
                        // ★３以上のアイテムは確認ダイアログを表示する
                        if (3u <= _ItemData.rarity)
                        {
                            // Builds one star per rarity level, so rarity 3 shows three stars.
                            var rarityStr = new string('★', (int)_ItemData.rarity);
                            var rareMessage = rarityStr + "のアイテムですが\n交換してもよろしいですか？";
                            var confirmPopup = Popup.Show(rareMessage, PopupType.OK_Cancel, 100, -5.0f);
                            confirmPopup.transform.SetParent(transform, false);

                            confirmPopup.OnClickOk += () => _RequestSystemTradeExchangeItemToCoinExecute(requestOnDone);
                            // Cancelling either confirmation re-enables the buttons; after a
                            // completed request the flag stays off until the popup is destroyed.
                            confirmPopup.OnClickCancel += () => _IsAllowButton = true;
                        }
                        else
                        {
                            _RequestSystemTradeExchangeItemToCoinExecute(requestOnDone);
                        }
                    };

                popup.OnClickCancel += () => _IsAllowButton = true;
            }
            else
            {
                Close();
            }
        }

        /// <summary>
        /// Runs when the fade tween finishes playing forward. It unlocks the buttons and swaps the
        /// same tween's finish callback to the fade-out handler, so the next finish, caused by
        /// Close's reverse play, ends the popup.
        /// </summary>
        private void _OnFinishedTweenFadeAlpha_FadeIn()  // 開始処理
        {
            _IsAllowButton = true;

            if (_ui.tweenerFadeAlpha != null)
                _ui.tweenerFadeAlpha.SetOnFinished(new EventDelegate(this, "_OnFinishedTweenFadeAlpha_FadeOut"));  // 終了処理

            Opened(this, EventArgs.Empty);
        }

        private void _OnFinishedTweenFadeAlpha_FadeOut() // 終了処理
        {
            Closed(this, EventArgs.Empty);
            // Destroys the whole popup, including the nested item container.
            Destroy(gameObject);
        }

        /// <summary>
        /// Updates the after-trade preview. Example: balance 100, rarity 2 and count 3 give 100 +
        /// 30 = 130.
        /// </summary>
        private void _SpinButton_ChangeCount(object sender, EventArgs e)
        {
            var spinButton = sender as SpinButton;

            var starPieceRate = _GetStarPieceRate((int)_ItemData.rarity);
            var starPieceCount = spinButton.Count * starPieceRate;

            _SetStarPieceAfter(_StarPieceCount + starPieceCount);
        }
        #region public method
        /// <summary>
        /// Stores the item type, item data and balance used by every later preview and by the
        /// request. Null item data is logged and leaves the popup unfilled. For a tradeable item,
        /// the after label starts by previewing a trade of one copy.
        /// </summary>
        public void Setup(ItemType itemType, Data.ItemData itemData, int starPieceCount)
        {
            if (itemData == null)
            {
                _DebugLogError("itemData is null.");
                return;
            }

            _ItemType = itemType;
            _ItemData = itemData;
            _StarPieceCount = starPieceCount;

            if (_ui.ItemButton != null)
                _ui.ItemButton.Setup(itemType, itemData);

            if (_ui.itemNameLabel != null)
                _ui.itemNameLabel.text = _ItemData.name.Replace("<br>", "\n").Replace("<BR>", "\n");

            if (itemData.IsAllowTrade() == true)
            {
                _SetItemFreeCount(_FreeCount);
                _SetItemTotalCount((int)_ItemData.total_count);
                _SetStarPieceBefore(starPieceCount);
                _SetStarPieceAfter(starPieceCount + _GetStarPieceRate((int)_ItemData.rarity));
            }
            else
            {
                // An untradeable item swaps the confirmation controls for the cannot-trade group
                // and leaves the star piece labels untouched.
                if (_ui.confirmGroup != null)
                    _ui.confirmGroup.SetActive(false);
                if (_ui.cannotTradeGroup != null)
                    _ui.cannotTradeGroup.SetActive(true);

                _SetItemFreeCount(_FreeCount);
                _SetItemTotalCount((int)_ItemData.total_count);
            }
        }

        /// <summary>
        /// Reverses all three tweens. The object is destroyed only when the fade tween's reverse
        /// play finishes, so Closing is always raised before Closed.
        /// </summary>
        public void Close()
        {
            _IsAllowButton = false;

            _TweenerPlayReverse(_ui.tweenerFadeAlpha);
            _TweenerPlayReverse(_ui.tweenerPopupAlpha);
            _TweenerPlayReverse(_ui.tweenerPopupScale);

            Closing(this, EventArgs.Empty);
        }
        #endregion

        #region private method
        private void _RequestSystemTradeExchangeItemToCoinExecute(Action onDone)
        {
            #region check _ItemData sanity
            // These guards return before the requesting fade is shown, so nothing has to be hidden
            // again.
            if (_ItemData == null)
            {
                _DebugLogError("_ItemData is null.");
                return;
            }

            if (_ui.spinButton == null)
            {
                _DebugLogError("_ui.spinButton is null.");
                return;
            }
            #endregion

            #region setup request data
            var data = new Data.SystemTradeExchangeItemToCoinExecuteSend();
            data.trade_coin_id = "000001";
            // The server identifies item kinds by number; an unknown type logs an error and sends
            // no request.
            switch (_ItemType)
            {
                case ItemType.Avatar: data.item_type = 11; break;
                case ItemType.Room: data.item_type = 12; break;
                default: _DebugLogError("Unknown item type."); return;
            }
            data.item_id = _ItemData.item_id;
            // The quantity is read again from the spin button at send time rather than taken from
            // the confirmation message.
            data.item_count = (uint)_ui.spinButton.Count;
            #endregion

            #region set up request parameters
            var uri = Common.StaticManager.URL_SYSTEM_TRADE_EXCHANGE_ITEM_TO_COIN_EXECUTE;
            #endregion

            // Covers the popup while the request is pending; the response callback hides it again
            // before onDone shows the result popup.
            if (_ui.requestingFade != null)
                _ui.requestingFade.SetActive(true);

            _CommonSend<Data.SystemTradeExchangeItemToCoinExecuteReceive>(data, uri, (Data.SystemTradeExchangeItemToCoinExecuteReceive receive) =>
                {
                    if (_ui.requestingFade != null)
                        _ui.requestingFade.SetActive(false);

                    onDone();
                });
        }

        /// <summary>
        /// Star pieces per copy by rarity: 1 gives 1, 2 gives 10, 3 gives 50, and any other rarity
        /// gives 0.
        /// </summary>
        private int _GetStarPieceRate(int rarity)
        {
            var starPieceRate = 0;
            switch (rarity)
            {
                case 1: starPieceRate = 1; break;
                case 2: starPieceRate = 10; break;
                case 3: starPieceRate = 50; break;
            }

            return starPieceRate;
        }

        private void _SetItemFreeCount(int count)
        {
            // A positive count becomes the spin button's maximum; zero or less leaves the maximum
            // unchanged and turns the title and value red.
            if (0 < count)
            {
                if (_ui.itemFreeCountLabel != null)
                    _ui.itemFreeCountLabel.text = count.ToString("N0") + "個";

                if (_ui.spinButton != null)
                    _ui.spinButton.CountMax = count;
            }
            else
            {
                if (_ui.itemFreeCountTitleLabel != null)
                    _ui.itemFreeCountTitleLabel.color = "eb5f5f".ToColor();
                if (_ui.itemFreeCountLabel != null)
                {
                    _ui.itemFreeCountLabel.text = count.ToString("N0") + "個";
                    _ui.itemFreeCountLabel.color = "eb5f5f".ToColor();
                }
            }
        }

        private void _SetItemTotalCount(int count)
        {
            if (_ui.itemTotalCountLabel != null)
                _ui.itemTotalCountLabel.text = count.ToString("N0") + "個";
        }

        private void _SetStarPieceBefore(int count)
        {
            if (_ui.starPieceBeforeLabel != null)
                _ui.starPieceBeforeLabel.text = count.ToString("N0") + "個";
        }

        private void _SetStarPieceAfter(int count)
        {
            if (_ui.starPieceAfterLabel != null)
                _ui.starPieceAfterLabel.text = count.ToString("N0") + "個";
        }

        private void _RefreshUI_Depth()
        {
            if (_ui.panel != null)
                _ui.panel.depth = _Depth;
        }

        private void _TweenerPlayForward(UITweener tweener)
        {
            if (tweener != null)
                tweener.PlayForward();
        }

        private void _TweenerPlayReverse(UITweener tweener)
        {
            if (tweener != null)
                tweener.PlayReverse();
        }
        #endregion
    }
}
