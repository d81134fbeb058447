/*
 * Displays one price row in a buy-item popup: a description label, a price label and a background
 * sprite, all optional references held in a serialized UIComponents group. Show loads a prefab
 * variant chosen by popup type, instantiates it and parents it without changing its local
 * transform. Each public property stores its value and calls the matching _RefreshUI_ method, but
 * only when the value actually changes, so assigning the value already stored pushes nothing to
 * the widgets. Description and its color share one refresh, while Price, PriceUnit and PriceColor
 * share another that rewrites text and color together.
 */
namespace Common
{
    using System;
    using UnityEngine;

    /// <summary>
    /// 表示スロット値段.
    /// </summary>
    public class BuyItemPopup_PriceContainer : MonoBehaviour
    {
        #region 定数

        /// <summary>
        /// プレハブのパス.
        /// </summary>
        private const string _PREFAB_PATH = "Prefabs/Common/BuyItemPopup/PriceContainer";

        #endregion

        #region Serializable

        /// <summary>
        /// Widget references filled in on the prefab; every refresh method checks each one for null
        /// and skips the missing ones.
        /// </summary>
        [Serializable]
        private class UIComponents
        {
            public UILabel labelDescription;
            public UILabel labelPrice;
            public UISprite sprite;
        }

        #endregion

        #region フィールド

        [SerializeField]
        private BuyItemPopup_PriceContainer.UIComponents _ui;

        [SerializeField]
        private int _Depth;

        [SerializeField]
        private string _Description;

        [SerializeField]
        private int _Price;

        [SerializeField]
        private string _PriceUnit;

        /// <summary>
        /// Both colors default to the same value parsed by StringExt.ToColor from a hex string, and
        /// reach a label only when the matching refresh runs.
        /// </summary>
        [SerializeField]
        private Color _DescriptionColor = StringExt.ToColor("383c3c");

        [SerializeField]
        private Color _PriceColor = StringExt.ToColor("383c3c");

        #endregion

        #region プロパティ

        /// <summary>
        /// 深度.
        /// </summary>
        public int Depth
        {
            get
            {
                return _Depth;
            }
            set
            {
                if (_Depth == value)
                {
                    return;
                }

                _Depth = value;
                // A new depth restacks all three widgets in one call, keeping the labels above the
                // sprite.
                _RefreshUI_Depth();
            }
        }

        /// <summary>
        /// 説明.
        /// </summary>
        public string Description
        {
            get
            {
                return _Description;
            }
            set
            {
                if (_Description == value)
                {
                    return;
                }

                _Description = value;
                _RefreshUI_Description();
            }
        }

        /// <summary>
        /// 値段.
        /// </summary>
        public int Price
        {
            get
            {
                return _Price;
            }
            set
            {
                if (_Price == value)
                {
                    return;
                }

                _Price = value;
                _RefreshUI_Price();
            }
        }

        /// <summary>
        /// 値段の単位.
        /// </summary>
        public string PriceUnit
        {
            get
            {
                return _PriceUnit;
            }
            set
            {
                if (_PriceUnit == value)
                {
                    return;
                }

                _PriceUnit = value;
                _RefreshUI_Price();
            }
        }

        /// <summary>
        /// 説明の文字の色.
        /// </summary>
        public Color DescriptionColor
        {
            get
            {
                return _DescriptionColor;
            }
            set
            {
                if (_DescriptionColor == value)
                {
                    return;
                }

                _DescriptionColor = value;
                _RefreshUI_Description();
            }
        }

        /// <summary>
        /// 値段の文字の色.
        /// </summary>
        public Color PriceColor
        {
            get
            {
                return _PriceColor;
            }
            set
            {
                if (_PriceColor == value)
                {
                    return;
                }

                _PriceColor = value;
                _RefreshUI_Price();
            }
        }

        #endregion

        #region 関数

        /// <summary>
        /// 表示します.
        /// </summary>
        /// <returns>インスタンス</returns>
        public static BuyItemPopup_PriceContainer Show(Transform parent, BuyItemPopupType type)
        {
            // The popup type's string form is appended right after the path with no separator, so
            // each type needs its own prefab named that way; if none exists, Resources.Load gives
            // null and Instantiate throws.
            var prefab = Resources.Load<BuyItemPopup_PriceContainer>(string.Format("{0}{1}", _PREFAB_PATH, type));
            var instance = Instantiate(prefab);
            // Passing false keeps the prefab's local position, rotation and scale instead of
            // preserving its world placement under the new parent.
            instance.transform.SetParent(parent, false);
            return instance;
        }

        #region _RefreshUI_*

        /// <summary>
        /// UIを更新します： Depth.
        /// </summary>
        private void _RefreshUI_Depth()
        {
            if (_ui.labelDescription != null)
            {
                // Labels sit 100 above the base depth so they draw over the sprite; for Depth 5
                // the sprite gets 5 and both labels get 105.
                _ui.labelDescription.depth = _Depth + 100;
            }

            if (_ui.labelPrice != null)
            {
                _ui.labelPrice.depth = _Depth + 100;
            }

            if (_ui.sprite != null)
            {
                _ui.sprite.depth = _Depth;
            }
        }

        /// <summary>
        /// UIを更新します： Description.
        /// </summary>
        private void _RefreshUI_Description()
        {
            if (_ui.labelDescription != null)
            {
                _ui.labelDescription.text = _Description;
                _ui.labelDescription.color = _DescriptionColor;
            }
        }

        /// <summary>
        /// UIを更新します： Price.
        /// </summary>
        private void _RefreshUI_Price()
        {
            if (_ui.labelPrice != null)
            {
                // N0 adds group separators and drops decimals, with the unit appended directly:
                // Price 1200 and unit "G" give "1,200G" (the separator follows the current
                // culture), and a null unit adds nothing.
                _ui.labelPrice.text = _Price.ToString("N0") + _PriceUnit;
                _ui.labelPrice.color = _PriceColor;
            }
        }

        #endregion

        #endregion
    }
}
