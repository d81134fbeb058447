/*
 * Shows one coin shop item as a large item button plus a price button. It must be built through
 * Show, so that _SetupComponents creates and wires the buttons. Setup fills both buttons from
 * ShopItemData, or blanks them for null, and starts an asynchronous sprite load whose pool is held
 * until replaced or destroyed. Clicks on the two buttons come out as the two public events, and
 * the depth and Y position properties push changed values to the buttons. ShowItemDetailView
 * builds a detail view from the loaded pool's sprites.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Common;
using Data;

namespace CoinShop
{
    /// <summary>
    /// コインショップアイテムコンテナ.
    /// </summary>
    public class CoinShopItemContainer : MonoBehaviour, IPoolReceiver
    {
        #region Events

        /// <summary>
        /// Starting each event with an empty handler lets the click methods raise it without a null
        /// check.
        /// </summary>
        public event EventHandler OnClickItemDispLargeButton = (sender, e) => { };
        public event EventHandler OnClickPriceButton = (sender, e) => { };

        #endregion

        #region Consts

        const string _PREFAB_PATH = "Prefabs/CoinShop/CoinShopItemContainer";
        const string _PREFAB_PATH_LOADING = "Prefabs/Common/LoadingRings";

        #endregion

        #region SerializeField

        [SerializeField]
        private int _Depth;

        /// <summary>
        /// 表示深度.
        /// </summary>
        /// <value>The depth.</value>
        public int Depth
        {
            get { return _Depth; }
            set
            {
                // Equal values return early, so the buttons are touched only on a change; the two
                // position properties work the same way.
                if (_Depth == value)
                {
                    return;
                }
                _Depth = value;
                _RefreshUI_Depth();
            }
        }

        [SerializeField]
        int _ItemButtonPositionY;

        /// <summary>
        /// アイテムボタンのＹ座標.
        /// </summary>
        /// <value>The item button position y.</value>
        public int ItemButtonPositionY
        {
            get { return _ItemButtonPositionY; }
            set
            {
                if (_ItemButtonPositionY == value)
                {
                    return;
                }
                _ItemButtonPositionY = value;
                _RefreshUI_ItemButtonPositionY();
            }
        }

        [SerializeField]
        int _StarPieceButtonPositionY;

        /// <summary>
        /// スターのかけらボタンのＹ座標.
        /// </summary>
        /// <value>The star piece button position y.</value>
        public int StarPieceButtonPositionY
        {
            get { return _StarPieceButtonPositionY; }
            set
            {
                if (_StarPieceButtonPositionY == value)
                {
                    return;
                }
                _StarPieceButtonPositionY = value;
                _RefreshUI_StarPieceButtonPositionY();
            }
        }

        #endregion

        #region Components

        ItemDispLargeButton ItemDispLargeButton { get; set; }

        PriceButton PriceButton { get; set; }

        /// <summary>
        /// Looks up the shared sprite pool manager each time it is read.
        /// </summary>
        Common.SpritePoolManager _SPM { get { return SingletonMonoBehaviour<SpritePoolManager>.Instance; } }

        #endregion

        public ShopItemData ShopItemData { get; set; }

        public bool IsSuspended { get; set; }

        int _Money { get; set; }

        SpritePool _SpritePool { get; set; }

        /// <summary>
        /// Key of the large image in the pool, and also the base for the numbered keys in
        /// ShowItemDetailView.
        /// </summary>
        string _SpritePoolKey { get; set; }

        void OnDestroy()
        {
            // Releases the held pool once and clears both fields, so nothing refers to it
            // afterwards.
            if (_SpritePool != null)
            {
                _SpritePool.Release();
                _SpritePool = null;
                _SpritePoolKey = null;
            }
        }

        void _TradeItemButton_Click()
        {
            // Raises the event with this container as sender, so handlers can read its
            // ShopItemData.
            this.OnClickItemDispLargeButton(this, EventArgs.Empty);
        }

        void _TradeStarPieceButton_Click()
        {
            this.OnClickPriceButton(this, EventArgs.Empty);
        }

        /// <summary>
        /// 表示.
        /// </summary>
        /// <returns>The show.</returns>
        /// <param name="parent">Parent.</param>
        public static CoinShopItemContainer Show(Transform parent)
        {
            var prefab = Resources.Load<CoinShopItemContainer>(_PREFAB_PATH);
            var view = GameObject.Instantiate(prefab) as CoinShopItemContainer;
            // Passing false keeps the prefab's local position, rotation and scale under the new
            // parent instead of its world values.
            view.transform.SetParent(parent, false);

            view._SetupComponents();

            return view;
        }

        void _SetupComponents()
        {
            ItemDispLargeButton = ItemDispLargeButton.Show(transform);
            ItemDispLargeButton.Click += _TradeItemButton_Click;

            PriceButton = PriceButton.Show(transform, PriceButtonType.CoinShop);
            PriceButton.Click += _TradeStarPieceButton_Click;

            // The position setters only store values while the buttons are missing, so the stored
            // Y values are applied here once the buttons exist.
            _RefreshUI_ItemButtonPositionY();
            _RefreshUI_StarPieceButtonPositionY();
        }

        /// <summary>
        /// セットアップします.
        /// </summary>
        /// <param name="shopItemData">Shop item data.</param>
        /// <param name="money">Money.</param>
        public void Setup(ShopItemData shopItemData, int money)
        {
            ShopItemData = shopItemData;
            _Money = money;

            if (shopItemData != null)
            {
                if (ItemDispLargeButton != null)
                {
                    ItemDispLargeButton.ItemSprite = null;
                    ItemDispLargeButton.IsAnimation = Data.DataExtension.IsAnimation(shopItemData.item_data);
                    ItemDispLargeButton.IsGet = Data.DataExtension.IsGet(shopItemData.item_data);
                    ItemDispLargeButton.Rarity = (int)shopItemData.item_data.rarity;
                    // Turns "<br>" and "<BR>" in the name into line breaks; other casings such as
                    // "<Br>" stay as text.
                    ItemDispLargeButton.Name = shopItemData.name.Replace("<br>", "\n").Replace("<BR>", "\n");

                    var url = DataExtension.GetBundleUrl_CoinTrade_DispLarge(shopItemData);
                    var version = (int)shopItemData.bundle_version;

                    // The callback may run later. It swaps in the new pool and releases any
                    // earlier one, so each container holds one pool at a time.
                    _SPM.Load(this, url, version, FilterMode.Bilinear, spritePool =>
                    {
                        if (_SpritePool != null)
                        {
                            // Clearing the button's sprite before releasing the old pool keeps it
                            // from showing a sprite from the released pool.
                            ItemDispLargeButton.ItemSprite = null;
                            _SpritePool.Release();
                        }

                        _SpritePool = spritePool;
                        _SpritePoolKey = DataExtension.GetBundleName_CoinTrade_DispLarge(shopItemData);

                        // A null pool leaves the button with no sprite and still becomes
                        // _SpritePool, so ShowItemDetailView then returns null.
                        var sprite = spritePool == null ? null : spritePool[_SpritePoolKey];
                        ItemDispLargeButton.ItemSprite = sprite;
                    });
                }

                if (PriceButton != null)
                {
                    // The price is cast to int, and the button is enabled for every non-null item.
                    PriceButton.Price = (int)shopItemData.price;
                    PriceButton.IsEnableButton = true;
                }
            }
            else
            {
                // Null data blanks the item button and disables the price button; a pool from an
                // earlier Setup stays held.
                if (ItemDispLargeButton != null)
                {
                    ItemDispLargeButton.ItemSprite = null;
                    ItemDispLargeButton.IsAnimation = false;
                    ItemDispLargeButton.IsGet = false;
                    ItemDispLargeButton.Rarity = 0;
                    ItemDispLargeButton.Name = null;
                }

                if (PriceButton != null)
                {
                    PriceButton.Price = 0;
                    PriceButton.IsEnableButton = false;
                }
            }
        }

        /// <summary>
        /// アイテム詳細ビューの表示.
        /// </summary>
        /// <returns>The item detail view.</returns>
        /// <param name="parent">Parent.</param>
        public ItemDetailView ShowItemDetailView(Transform parent)
        {
            ItemDetailView itemDetailView = null;

            // Returns null until a sprite pool has been loaded, so callers must check the result.
            if (_SpritePool != null)
            {
                itemDetailView = ItemDetailView.Show(parent);

                if (ItemDispLargeButton != null)
                {
                    itemDetailView.Name = ItemDispLargeButton.Name;
                }

                var list = new List<Sprite>();
                var count = _SpritePool.SpriteCount;
                // A pool with zero or one sprite shows only the entry under the key. With more,
                // the keys are numbered from 0: a count of 3 gives "key_0" and "key_1".
                if (count <= 1)
                {
                    list.Add(_SpritePool[_SpritePoolKey]);
                }
                else
                {
                    for (var i = 0; i < count - 1; i++)
                    {
                        var key = string.Format("{0}_{1}", _SpritePoolKey, i);
                        list.Add(_SpritePool[key]);
                    }
                }

                itemDetailView.SpriteList = list;
            }

            return itemDetailView;
        }

        /// <summary>
        /// UI部品の表示深度を更新.
        /// </summary>
        void _RefreshUI_Depth()
        {
            // Buttons that do not exist yet are skipped.
            if (ItemDispLargeButton != null)
            {
                ItemDispLargeButton.Depth = _Depth;
            }

            if (PriceButton != null)
            {
                PriceButton.Depth = _Depth;
            }
        }

        /// <summary>
        /// UI部品のy座標を更新.
        /// </summary>
        void _RefreshUI_ItemButtonPositionY()
        {
            if (ItemDispLargeButton != null)
            {
                ItemDispLargeButton.transform.SetLocalPositionY(_ItemButtonPositionY);
            }
        }

        /// <summary>
        /// UI部品のスターのかけらボタンのy座標を更新.
        /// </summary>
        void _RefreshUI_StarPieceButtonPositionY()
        {
            if (PriceButton != null)
            {
                PriceButton.transform.SetLocalPositionY(_StarPieceButtonPositionY);
            }
        }
    }
}
