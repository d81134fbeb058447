/*
 * Shows a coin shop series sample image in a widget whose height follows the image, with a loading
 * ring drawn beneath it. Show instantiates the prefab and runs _SetupComponents, which adds the
 * ring and makes sure a UIWidget exists; the rest of the class relies on that widget. Setup loads
 * the series image asynchronously and raises OnFinishedSetup once the widget height is final, or
 * at once for null data. The held sprite pool is released when it is replaced or cleared, and on
 * destroy.
 */
using UnityEngine;
using System;

using Common;
using Data;

namespace CoinShop
{
    /// <summary>
    /// コインショップサンプルコンテナ.
    /// </summary>
    public class CoinShopSampleContainer : MonoBehaviour, IPoolReceiver
    {
        #region Events

        public event Action OnFinishedSetup;

        #endregion

        #region Consts

        const string _PREFAB_PATH = "Prefabs/CoinShop/CoinShopSampleContainer";
        const string _PREFAB_PATH_LOADING = "Prefabs/Common/LoadingRings";

        /// <summary>
        /// Padding added to the loaded sprite's height: a 380 pixel sprite gives a widget 400 high.
        /// </summary>
        const int _MARGIN = 20;

        /// <summary>
        /// Widget height whenever no sprite is shown.
        /// </summary>
        const int _DEFAULT_HEIGHT = 400;

        #endregion

        #region SerializeField

        [SerializeField]
        UI2DSprite _sprite;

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
                if (_Depth == value)
                {
                    return;
                }
                _Depth = value;
                _RefreshUI_Depth();
            }
        }

        #endregion

        #region Components

        UIWidget _Widget { get; set; }

        UISprite _LoadingRings { get; set; }

        #endregion

        public bool IsSuspended { get; set; }

        SpritePool _SpritePool { get; set; }

        void OnDestroy()
        {
            _ClearSprite();
            _ReleaseSpritePool();
        }

        /// <summary>
        /// 表示.
        /// </summary>
        /// <returns>The show.</returns>
        /// <param name="parent">Parent.</param>
        public static CoinShopSampleContainer Show(Transform parent)
        {
            var prefab = Resources.Load<CoinShopSampleContainer>(_PREFAB_PATH);
            var view = GameObject.Instantiate(prefab) as CoinShopSampleContainer;
            view.transform.SetParent(parent, false);

            view._SetupComponents();

            return view;
        }

        void _SetupComponents()
        {
            var prefab = Resources.Load<UISprite>(_PREFAB_PATH_LOADING);
            _LoadingRings = GameObject.Instantiate(prefab) as UISprite;
            _LoadingRings.transform.SetParent(transform, false);
            // The ring sits one above the container depth and the sprite two above, so a loaded
            // image is drawn over the ring.
            _LoadingRings.depth = _Depth + 1;

            _Widget = GetComponent<UIWidget>();
            if (_Widget == null)
            {
                _Widget = gameObject.AddComponent<UIWidget>();
            }
        }

        /// <summary>
        /// セットアップします.
        /// </summary>
        /// <param name="shopItemData">Shop item data.</param>
        public void Setup(ShopSeriesData shopItemData)
        {
            if (shopItemData != null)
            {
                var url = DataExtension.GetBundleUrl_CoinTrade_Series(shopItemData);
                var assetName = DataExtension.GetBundleName_CoinTrade_Series(shopItemData);

                var spriteManager = SingletonMonoBehaviour<SpritePoolManager>.Instance;
                if (spriteManager == null)
                {
                    // With no SpritePoolManager instance, Setup returns before loading and
                    // OnFinishedSetup is not raised.
                    return;
                }

                spriteManager.Load(this, url, 1, FilterMode.Bilinear, spritePool =>
                {
                    // The old sprite and pool go first; if the new pool is null, the widget stays
                    // at the default height.
                    _ClearSprite();
                    _ReleaseSpritePool();

                    if (spritePool != null)
                    {
                        _SpritePool = spritePool;
                        _sprite.sprite2D = spritePool[assetName];
                        // MakePixelPerfect sizes the sprite to its source, so its height is known
                        // before the widget height is set from it.
                        _sprite.MakePixelPerfect();
                        _Widget.height = _sprite.height + _MARGIN;
                    }

                    // The event has no default handler, so it is null until subscribed and must be
                    // checked before it is raised.
                    if (OnFinishedSetup == null)
                    {
                        return;
                    }

                    OnFinishedSetup();
                });
            }
            else
            {
                _ClearSprite();
                _ReleaseSpritePool();

                if (OnFinishedSetup == null)
                {
                    return;
                }

                // Null data also raises OnFinishedSetup, so listeners hear back from both branches
                // except when the manager is missing.
                OnFinishedSetup();
            }
        }

        /// <summary>
        /// UI部品の表示深度を更新.
        /// </summary>
        void _RefreshUI_Depth()
        {
            if (_Widget != null)
            {
                _Widget.depth = _Depth;
            }

            if (_LoadingRings != null)
            {
                _LoadingRings.depth = _Depth + 1;
            }

            if (_sprite != null)
            {
                _sprite.depth = _Depth + 2;
            }
        }

        void _ClearSprite()
        {
            if (_sprite != null)
            {
                _sprite.sprite2D = null;
            }
            // Reads _Widget without a check, so this method and OnDestroy need _SetupComponents to
            // have run, which Show does.
            _Widget.height = _DEFAULT_HEIGHT;
        }

        void _ReleaseSpritePool()
        {
            // Returns early when nothing is held, so a second call does nothing.
            if (_SpritePool == null)
            {
                return;
            }
            _SpritePool.Release();
            _SpritePool = null;
        }
    }
}
