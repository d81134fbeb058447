/*
 * Shows one item as a button with its rarity, free and total counts, a cover when it cannot be
 * traded, and an image. Show builds the container together with its button. Setup copies the item
 * data onto the button and loads the item image asynchronously through the sprite pool manager.
 * The container owns the resulting sprite pool and releases it when it is replaced or destroyed,
 * re-raises button clicks as its own Click event, and forwards Depth to the button.
 */
using System;
using UnityEngine;
using Common;
using Data;

namespace SystemTrade
{
    public class TradeMyItemContainer : BaseBehaviour, IPoolReceiver
    {
        #region serialize members
        [Serializable] private class UIComponents
        {
            /// <summary>
            /// Runtime-only reference set by Show; Unity does not serialize auto-properties.
            /// </summary>
            public TradeMyItemButton Button { get; set; }
        }

        [SerializeField] UIComponents _ui;
        [SerializeField] private int _Depth;
        #endregion

        #region public static method
        private const string _PREFAB_PATH = "Prefabs/SystemTrade/TradeMyItemContainer";

        /// <summary>
        /// Instantiates the prefab under parent and creates the item button as a child of the
        /// container itself.
        /// </summary>
        public static TradeMyItemContainer Show(Transform parent)
        {
            var prefab = Resources.Load<TradeMyItemContainer>(_PREFAB_PATH);

            var instance = Instantiate(prefab) as TradeMyItemContainer;
            instance.transform.SetParent(parent, false);

            if (instance._ui != null)
                instance._ui.Button = TradeMyItemButton.Show(instance.transform);

            return instance;
        }
        #endregion

        #region public event
        public event EventHandler Click = (sender, e) => { };
        #endregion

        #region private properties
        private SpritePoolManager _SPM { get { return SpritePoolManager.Instance; } }
        /// <summary>
        /// Pool holding this item's image; this object owns it and releases it when a newer load
        /// replaces it or on destroy.
        /// </summary>
        private SpritePool _SpritePool { get; set; }
        private int _LoadRequest;
        #endregion

        #region public properties
        public ItemType ItemType { get; private set; }
        public Data.ItemData ItemData { get; private set; }

        public int Depth
        {
            get
            {
                return _Depth;
            }
            set
            {
                if (_Depth == value)
                    return;

                _Depth = value;
                _RefreshUI_Depth();
            }
        }
        #endregion

        public bool IsSuspended { get; set; }

        private void Start()
        {
            IsStart = true;

            if (_ui.Button != null)
                _ui.Button.Click += _TradeMyItemButton_Click;
        }

        private void OnDestroy()
        {
            if (_SpritePool != null)
            {
                _SpritePool.Release();
                _SpritePool = null;
            }
        }

        private void _TradeMyItemButton_Click(object sender, EventArgs e)
        {
            // Re-raises the click with the container as sender, so listeners can read its ItemType
            // and ItemData.
            Click(this, EventArgs.Empty);
        }

        #region public method
        public void Setup(ItemType itemType, Data.ItemData itemData)
        {
            ItemType = itemType;
            ItemData = itemData;
            if (_ui.Button != null)
            {
                _ui.Button.Rarity = (int)itemData.rarity;
                _ui.Button.Count = (int)itemData.free_count;
                _ui.Button.CountMax = (int)itemData.total_count;
                // The cover marks items that cannot be traded; the sprite is cleared so the
                // previous item's image is not shown while the new one loads.
                _ui.Button.IsShowCover = !itemData.IsAllowTrade();
                _ui.Button.ItemSprite = null;

                string bundleUrl = null;
                switch (itemType)
                {
                    case ItemType.Avatar: bundleUrl = itemData.GetBundleUrl_AvatarDisp(); break;
                    case ItemType.Room: bundleUrl = itemData.GetBundleUrl_InteriorDisp(); break;
                    // An unknown type keeps the counts just set but loads no image.
                    default: _DebugLogError("itemType is unknown."); return;
                }

                int version = (int)itemData.bundle_version;
                int request = ++_LoadRequest;
                _SPM.Load(this, bundleUrl, version, FilterMode.Bilinear, (spritePool) =>
                    {
                        // Only the most recent Setup may set the image; an older result is released.
                        if (request != _LoadRequest)
                        {
                            spritePool.Release();
                            return;
                        }
                        // A later Setup may finish loading after an earlier one. The previous pool
                        // is therefore detached from the button and released before the new one is
                        // kept.
                        if (_SpritePool != null)
                        {
                            _ui.Button.ItemSprite = null;
                            _SpritePool.Release();
                        }
                        _SpritePool = spritePool;
                        // The sprite key is the item id followed by "_disp".
                        _ui.Button.ItemSprite = _SpritePool[itemData.item_id + "_disp"];
                    });
            }
        }
        #endregion

        #region private method
        private void _RefreshUI_Depth()
        {
            if (_ui.Button != null)
                _ui.Button.Depth = _Depth;
        }
        #endregion
    }
}
