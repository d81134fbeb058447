/*
 * Shows a gem-priced gacha draw button. The static Show loads one of two prefabs by Type,
 * instantiates it under a parent and returns the component for the caller to fill. The setters for
 * Depth, Description, CountText, Price and DefaultPrice store the value and, only when it changed,
 * push it into the matching NGUI widget in the serialized UI group. Start wires the button's click
 * to the Click event. The strike-through list price is compared against the stored price, so Price
 * should be assigned before DefaultPrice.
 */
using System;
using UnityEngine;
using Common;


namespace Gacha
{
    /// <summary>
    /// ガチャボタン（ジェム）
    /// </summary>
    public class GachaButtonGem : MonoBehaviour
    {
        /// <summary>
        /// Loading Prefab パス
        /// </summary>
        const string _PREFAB_PATH_ONE = "Prefabs/Gacha/GachaButtonGemOne";
        const string _PREFAB_PATH_ELEVEN = "Prefabs/Gacha/GachaButtonGemEleven";
        const string _PREFAB_PATH_LOADING = "Prefabs/Common/LoadingRings";
        /// <summary>
        /// ガチャタイプ
        /// </summary>
        public enum Type
        {
            One,
            Eleven
        }
        /// <summary>
        /// UI パーツ
        /// </summary>
        [Serializable]
        class UIComponents
        {
            /// <summary>
            /// These widget references are assigned in the prefab, and every refresh method skips
            /// any reference left unassigned.
            /// </summary>
            public UIWidget widget;
            public UISprite spriteBg;
            public UISprite spriteGem;
            public UILabel labelDescription;
            public UILabel labelGachaCount;
            public UILabel labelPrice;
            public UILabel labelPriceStrike;
            public UIButton button;
        }
        /// <summary>
        /// クリック時
        /// </summary>
        public event System.EventHandler Click;
        /// <summary>表示深度</summary>
        public int Depth
        {
            get
            {
                return _Depth;
            }
            set
            {
                // Equal values return early, so assigning the same depth again never touches the
                // widgets; the other setters below follow the same pattern.
                if (_Depth == value) {
                    return;
                }
                _Depth = value;
                _RefreshUI_Depth();
            }
        }
        /// <summary>表示深度</summary>
        [SerializeField]
        int _Depth;
        /// <summary>説明文</summary>
        public string Description
        {
            get
            {
                return _Description;
            }
            set
            {
                if (_Description == value) {
                    return;
                }
                _Description = value;
                _RefreshUI_Description();
            }
        }
        /// <summary>説明文</summary>
        [SerializeField]
        string _Description;
        /// <summary>ガチャボタンの文字1</summary>
        public string CountText
        {
            get
            {
                return _CountText;
            }
            set
            {
                if (_CountText == value) {
                    return;
                }
                _CountText = value;
                _RefreshUI_CountText();
            }
        }
        /// <summary>ガチャボタンの文字1</summary>
        [SerializeField]
        string _CountText;
        /// <summary>ガチャボタンの文字2</summary>
        public int Price
        {
            get
            {
                return _Price;
            }
            set
            {
                if (_Price == value) {
                    return;
                }
                _Price = value;
                // Only the price label is refreshed here; the strike label is recomputed only when
                // DefaultPrice changes.
                _RefreshUI_Price();
            }
        }
        /// <summary>ガチャボタンの文字2</summary>
        [SerializeField]
        int _Price;
        /// <summary>ガチャボタンの文字3</summary>
        public int DefaultPrice
        {
            get
            {
                return _DefaultPrice;
            }
            set
            {
                if (_DefaultPrice == value) {
                    return;
                }
                _DefaultPrice = value;
                _RefreshUI_DefaultPrice();
            }
        }
        /// <summary>ガチャボタンの文字3</summary>
        [SerializeField]
        int _DefaultPrice;

        /// <summary>
        /// Widget references that the refresh methods write into.
        /// </summary>
        [SerializeField]
        UIComponents _ui;

        /****************************************
         * public
         ****************************************/
        /// <summary>
        /// 開始時
        /// </summary>
        void Start()
        {
            if (_ui.button != null) {
                // SetOnClickMethod registers _OnClickButton with the button; with no UIButton
                // assigned, nothing ever raises Click.
                _ui.button.SetOnClickMethod(_OnClickButton);
            }
        }

        /// <summary>
        /// ガチャボタン（ジェム）を表示
        /// </summary>
        /// <param name="parent">親オブジェクトの Transform</param>
        public static GachaButtonGem Show(Transform parent, Type type)
        {
            var path = default(string);
            // One and Eleven map to their own prefab paths; any other value returns null without
            // loading anything.
            switch (type) {
            case Type.One:
                path = _PREFAB_PATH_ONE;
                break;
            case Type.Eleven:
                path = _PREFAB_PATH_ELEVEN;
                break;
            default:
                return null;
            }
            // ガチャボタンをロード
            var gachaButtonGem  = Resources.Load<GachaButtonGem>(path);
            // Instantiate clones the prefab loaded from a Resources folder, and SetParent with
            // false keeps the prefab's local position, rotation and scale under the new parent
            // instead of preserving its world pose.
            var gachaButtonGem2 = Instantiate(gachaButtonGem);
            gachaButtonGem2.transform.SetParent(parent, false);
            // 戻り値用コンポーネントを宣言
            return gachaButtonGem2;
        }

        /****************************************
         * private
         ****************************************/
        /// <summary>
        /// ボタンを押した
        /// </summary>
        void _OnClickButton()
        {
            // Raises Click with this button as sender and EventArgs.Empty; the check skips raising
            // it when no handler is attached.
            if (Click == null) {
                return;
            }
            Click(this, EventArgs.Empty);
        }

        /// <summary>
        /// 表示深度を設定
        /// </summary>
        /// <param name="widget"></param>
        /// <param name="depth"></param>
        void _SetDepth(UIWidget widget, int depth)
        {
            if (widget == null) {
                return;
            }
            // Depths are offsets from _Depth: with _Depth 10 and offset 3, the widget gets depth
            // 13.
            widget.depth = _Depth + depth;
        }

        /// <summary>
        /// 表示深度を更新
        /// </summary>
        void _RefreshUI_Depth()
        {
            // Backgrounds sit at the base depth, the gem sprite one above, and all four labels
            // three above, so text draws over the gem, since NGUI renders higher depth on top.
            _SetDepth(_ui.widget, +0);
            _SetDepth(_ui.spriteBg, +0);
            _SetDepth(_ui.spriteGem, +1);
            _SetDepth(_ui.labelDescription, +3);
            _SetDepth(_ui.labelGachaCount, +3);
            _SetDepth(_ui.labelPrice, +3);
            _SetDepth(_ui.labelPriceStrike, +3);
        }

        /// <summary>
        /// 説明文を更新
        /// </summary>
        void _RefreshUI_Description()
        {
            if (_ui.labelDescription != null) {
                _ui.labelDescription.text = _Description;
            }
        }

        /// <summary>
        ///購入所持数を更新
        /// </summary>
        void _RefreshUI_CountText()
        {
            if (_ui.labelGachaCount != null) {
                _ui.labelGachaCount.text = _CountText;
            }
        }

        /// <summary>
        /// 購入額を更新
        /// </summary>
        void _RefreshUI_Price()
        {
            if (_ui.labelPrice != null) {
                // The price is written as the plain integer string, with no separators or currency
                // text added.
                _ui.labelPrice.text = _Price.ToString();
            }
        }

        /// <summary>
        /// 定価を更新
        /// </summary>
        void _RefreshUI_DefaultPrice()
        {
            if (_ui.labelPriceStrike != null) {
                // The list price appears only when it is positive and differs from the price:
                // DefaultPrice 300 with Price 250 gives "[s]300[-]", while 300 with 300, or
                // DefaultPrice 0, clears the label.
                if (0 < _DefaultPrice && _Price != DefaultPrice) {
                    _ui.labelPriceStrike.text = string.Format("[s]{0}[-]", _DefaultPrice);
                } else {
                    _ui.labelPriceStrike.text = string.Empty;
                }
            }
        }
    }
}
