/*
 * Displays a list row made of a background, an icon, three text labels, a footer line and an
 * optional loading indicator. Each display value is kept in a serialized field and pushed to its
 * widget by a matching _RefreshUI_ method. Every public setter returns early when the value is
 * unchanged; otherwise it calls only the refresh methods for that value. Start runs most of the
 * refresh methods once, so Inspector values reach the widgets. Refresh methods skip any widget
 * that is not assigned, and the loading indicator exists only after LoadLoadingRings has created
 * it.
 */
using UnityEngine;


namespace Common
{
    /// <summary>
    /// 基本的なリストアイテムの実装.
    /// </summary>
    public class BaseListItem_S1_L3 : BaseBehaviour
    {
        /// <summary>
        /// ローディングのPrefabのパス.
        /// </summary>
        private const string _PREFAB_PATH_LOADING = "Prefabs/Common/LoadingRings";


        // Interface of UI.
        [System.Serializable]
        private class UIComponents
        {
            public UISprite bg;
            public UI2DSprite icon;
            public UILabel label1;
            public UILabel label2;
            public UILabel label3;
            public UISprite footerLine;
            /// <summary>
            /// As a property rather than a field, this is not filled from the Inspector. It stays
            /// null until LoadLoadingRings assigns the instantiated indicator, and every use of it
            /// checks for null first.
            /// </summary>
            public UISprite LoadingRings { get; set; }
        }


        // Editor.
        [SerializeField]
        private UIComponents _ui = null;

        /// <summary>
        /// Base depth for the row; _RefreshUI_Depth stacks the other widgets at fixed offsets above
        /// it.
        /// </summary>
        [SerializeField]
        private int _Depth = 0;

        [SerializeField]
        private bool _IsShowLoading = false;

        [SerializeField]
        private bool _IsShowFooterLine = false;

        [SerializeField]
        private Sprite _Icon = null;

        [SerializeField]
        private string _Text1 = null;

        [SerializeField]
        private string _Text2 = null;

        [SerializeField]
        private string _Text3 = null;

        /// <summary>
        /// Vertical distance between adjacent labels: label1 sits at +spacing, label2 at 0 and
        /// label3 at -spacing. With the default 32 that gives 32, 0 and -32.
        /// </summary>
        [SerializeField]
        private int _LabelSpacingY = 32;

        /// <summary>
        /// Together with _IconHeightMax, this is the box an icon is scaled down to fit. The setters
        /// keep both at least 1, so the ratios in _RefreshUI_Icon never divide by zero.
        /// </summary>
        [SerializeField]
        private int _IconWidthMax = 120;

        [SerializeField]
        private int _IconHeightMax = 120;

        [SerializeField]
        private Color _BackgroundColor = "f2f2f2".ToColor();

        [SerializeField]
        private Color _TextColor1 = "383c3c".ToColor();

        [SerializeField]
        private Color _TextColor2 = "383c3c".ToColor();

        [SerializeField]
        private Color _TextColor3 = "383c3c".ToColor();


        /// <summary>
        /// 深度を変更します.
        /// </summary>
        public int Depth
        {
            get { return _Depth; }

            set
            {
                // Skipping equal values avoids re-running the refresh for nothing. Every setter in
                // this class follows the same pattern.
                if (this._Depth == value)
                {
                    return;
                }
                this._Depth = value;
                this._RefreshUI_Depth();
            }
        }

        /// <summary>
        /// ローディング中かどうか.
        /// </summary>
        public bool IsShowLoading
        {
            get { return _IsShowLoading; }

            set
            {
                if (this._IsShowLoading == value)
                {
                    return;
                }
                this._IsShowLoading = value;
                this._RefreshUI_IsShowLoading();
            }
        }

        /// <summary>
        /// フッターラインを表示するかどうか.
        /// </summary>
        public bool IsShowFooterLine
        {
            get { return _IsShowFooterLine; }

            set
            {
                if (this._IsShowFooterLine == value)
                {
                    return;
                }
                this._IsShowFooterLine = value;
                this._RefreshUI_IsShowFooterLine();
            }
        }

        /// <summary>
        /// ラベルの行幅を変更・取得します.
        /// </summary>
        public int LabelSpacingY
        {
            get { return this._LabelSpacingY; }
            // Only this setter repositions the labels. Start does not call
            // _RefreshUI_LabelSpacingY, so the serialized spacing reaches the label positions only
            // when the value changes.
            set
            {
                if (this._LabelSpacingY == value)
                {
                    return;
                }
                this._LabelSpacingY = value;
                this._RefreshUI_LabelSpacingY();
            }
        }

        /// <summary>
        /// アイコンを変更・取得します.
        /// </summary>
        public Sprite Icon
        {
            get { return _Icon; }

            set
            {
                if (this._Icon == value)
                {
                    return;
                }
                this._Icon = value;
                // A different sprite triggers the native-size reset and the fit to the icon box in
                // _RefreshUI_Icon.
                this._RefreshUI_Icon();
            }
        }

        /// <summary>
        /// アイコンの幅の最大値を変更・取得します.
        /// </summary>
        public int IconWidthMax
        {
            get { return this._IconWidthMax; }

            set
            {
                if (this._IconWidthMax == value)
                {
                    return;
                }
                // The comparison uses the raw value, but the stored value is clamped to at least
                // 1. For example, setting 0 stores 1, and setting 0 again compares 0 with 1 and
                // refreshes again.
                this._IconWidthMax = Mathf.Max(1, value);
                this._RefreshUI_Icon();
            }
        }

        /// <summary>
        /// アイコンの高さの最大値を変更・取得します.
        /// </summary>
        public int IconHeightMax
        {
            get { return this._IconHeightMax; }

            set
            {
                if (this._IconHeightMax == value)
                {
                    return;
                }
                // Same clamping as IconWidthMax; a new limit re-fits the current icon immediately.
                this._IconHeightMax = Mathf.Max(1, value);
                this._RefreshUI_Icon();
            }
        }

        /// <summary>
        /// テキスト1を変更・取得します.
        /// </summary>
        public string Text1
        {
            get { return _Text1; }

            set
            {
                if (this._Text1 == value)
                {
                    return;
                }
                this._Text1 = value;
                this._RefreshUI_Text1();
            }
        }

        /// <summary>
        /// テキスト2を変更・取得します.
        /// </summary>
        public string Text2
        {
            get { return _Text2; }

            set
            {
                if (this._Text2 == value)
                {
                    return;
                }
                this._Text2 = value;
                this._RefreshUI_Text2();
            }
        }

        /// <summary>
        /// テキスト3を変更・取得します.
        /// </summary>
        public string Text3
        {
            get { return _Text3; }

            set
            {
                if (this._Text3 == value)
                {
                    return;
                }
                this._Text3 = value;
                this._RefreshUI_Text3();
            }
        }

        /// <summary>
        /// 背景色を変更・取得します.
        /// </summary>
        public Color BackgroundColor
        {
            get { return _BackgroundColor; }

            set
            {
                if (this._BackgroundColor == value)
                {
                    return;
                }
                this._BackgroundColor = value;
                this._RefreshUI_Background();
            }
        }

        /// <summary>
        /// テキストカラー1を変更・取得します.
        /// </summary>
        public Color TextColor1
        {
            get { return _TextColor1; }

            set
            {
                if (this._TextColor1 == value)
                {
                    return;
                }
                this._TextColor1 = value;
                // Text and color share _RefreshUI_Text1, so changing the color also reassigns the
                // same text.
                this._RefreshUI_Text1();
            }
        }

        /// <summary>
        /// テキストカラー2を変更・取得します.
        /// </summary>
        public Color TextColor2
        {
            get { return _TextColor2; }

            set
            {
                if (this._TextColor2 == value)
                {
                    return;
                }
                this._TextColor2 = value;
                this._RefreshUI_Text2();
            }
        }

        /// <summary>
        /// テキストカラー3を変更・取得します.
        /// </summary>
        public Color TextColor3
        {
            get { return _TextColor3; }

            set
            {
                if (this._TextColor3 == value)
                {
                    return;
                }
                this._TextColor3 = value;
                this._RefreshUI_Text3();
            }
        }


        /// <summary>
        /// 起動時の処理.
        /// </summary>
        private void Start()
        {
            // The indicator is halved in X and Y only if LoadLoadingRings ran before Start. An
            // indicator created later keeps its prefab scale and is not layered or hidden until
            // Depth or IsShowLoading changes.
            if (this._ui.LoadingRings != null)
            {
                this._ui.LoadingRings.transform.SetLocalScale(0.5f, 0.5f, 1f);
            }
            // Each refresh writes different widget properties, so the order of these calls does
            // not change the result. IsStart is set only after all of them have run.
            this._RefreshUI_Depth();
            this._RefreshUI_IsShowLoading();
            this._RefreshUI_IsShowFooterLine();
            this._RefreshUI_Icon();
            this._RefreshUI_Background();
            this._RefreshUI_Text1();
            this._RefreshUI_Text2();
            this._RefreshUI_Text3();
            this.IsStart = true;
        }

        /// <summary>
        /// ローディングを読み込みます.
        /// </summary>
        public void LoadLoadingRings()
        {
            // Creates the indicator at most once; later calls keep the existing instance.
            if (this._ui.LoadingRings == null)
            {
                var prefab = Resources.Load<UISprite>(_PREFAB_PATH_LOADING);
                var clone = Instantiate(prefab) as UISprite;
                // Parenting under the icon with worldPositionStays false makes the indicator move
                // with the icon and keep its prefab-local transform. With no icon assigned, the
                // null parent puts it at the scene root.
                clone.transform.SetParent(this._ui.icon?.transform, false);
                this._ui.LoadingRings = clone;
            }
        }


        /// <summary>
        /// 深度の表示内容を更新します.
        /// </summary>
        private void _RefreshUI_Depth()
        {
            // Layers from back to front: bg at Depth, icon and footer line at Depth+1, loading
            // indicator at Depth+2, labels at Depth+3. For example, Depth 10 gives 10, 11, 12 and
            // 13, so the indicator draws over the icon and the text over everything.
            if (this._ui.bg != null)
            {
                this._ui.bg.depth = this._Depth;
            }
            if (this._ui.icon != null)
            {
                this._ui.icon.depth = this._Depth + 1;
            }
            if (this._ui.label1 != null)
            {
                this._ui.label1.depth = this._Depth + 3;
            }
            if (this._ui.label2 != null)
            {
                this._ui.label2.depth = this._Depth + 3;
            }
            if (this._ui.label3 != null)
            {
                this._ui.label3.depth = this._Depth + 3;
            }
            if (this._ui.footerLine != null)
            {
                this._ui.footerLine.depth = this._Depth + 1;
            }
            if (this._ui.LoadingRings != null)
            {
                this._ui.LoadingRings.depth = this._Depth + 2;
            }
        }

        /// <summary>
        /// ローディング中かどうかの表示内容を更新します.
        /// </summary>
        private void _RefreshUI_IsShowLoading()
        {
            if (this._ui.LoadingRings != null)
            {
                // Showing or hiding is done by activating the indicator's GameObject, so it does
                // nothing until the indicator has been loaded.
                this._ui.LoadingRings.gameObject.SetActive(this._IsShowLoading);
            }
        }

        /// <summary>
        /// フッターラインを表示するかどうかの表示内容を更新します.
        /// </summary>
        private void _RefreshUI_IsShowFooterLine()
        {
            if (this._ui.footerLine != null)
            {
                this._ui.footerLine.gameObject.SetActive(this._IsShowFooterLine);
            }
        }

        /// <summary>
        /// ラベルの行幅の表示内容を更新します.
        /// </summary>
        private void _RefreshUI_LabelSpacingY()
        {
            if (this._ui.label1 != null)
            {
                this._ui.label1.transform.SetLocalPositionY(this._LabelSpacingY);
            }
            if (this._ui.label2 != null)
            {
                this._ui.label2.transform.SetLocalPositionY(0f);
            }
            if (this._ui.label3 != null)
            {
                this._ui.label3.transform.SetLocalPositionY(-this._LabelSpacingY);
            }
        }

        /// <summary>
        /// アイコンの表示内容を更新します.
        /// </summary>
        private void _RefreshUI_Icon()
        {
            if (this._ui.icon != null)
            {
                this._ui.icon.sprite2D = this._Icon;
                if (this._Icon != null)
                {
                    // MakePixelPerfect first resets the widget to the sprite's native size. The
                    // fit below therefore starts from the real dimensions, not from the previous
                    // icon's size.
                    this._ui.icon.MakePixelPerfect();
                    float width = (float)this._ui.icon.width / this.IconWidthMax;
                    float height = (float)this._ui.icon.height / this.IconHeightMax;
                    // The larger overflow ratio wins and is floored at 1, so icons are only shrunk
                    // and keep their aspect ratio. A 240x180 icon in a 120x120 box gives ratios 2
                    // and 1.5, scale 2, and becomes 120x90. A 60x60 icon gives scale 1 and stays
                    // 60x60.
                    float scale = Mathf.Max(1, Mathf.Max(width, height));
                    this._ui.icon.width = Mathf.RoundToInt(this._ui.icon.width / scale);
                    this._ui.icon.height = Mathf.RoundToInt(this._ui.icon.height / scale);
                }
                else
                {
                    // With no sprite, the widget is reduced to 2x2 instead of keeping the previous
                    // icon's size.
                    this._ui.icon.width = 2;
                    this._ui.icon.height = 2;
                }
            }
        }

        /// <summary>
        /// 背景色の表示内容を更新します.
        /// </summary>
        private void _RefreshUI_Background()
        {
            if (this._ui.bg != null)
            {
                this._ui.bg.color = this._BackgroundColor;
            }
        }

        /// <summary>
        /// テキスト1の表示内容を更新します.
        /// </summary>
        private void _RefreshUI_Text1()
        {
            if (this._ui.label1 != null)
            {
                this._ui.label1.text = this._Text1;
                this._ui.label1.color = this._TextColor1;
            }
        }

        /// <summary>
        /// テキスト2の表示内容を更新します.
        /// </summary>
        private void _RefreshUI_Text2()
        {
            if (this._ui.label2 != null)
            {
                this._ui.label2.text = this._Text2;
                this._ui.label2.color = this._TextColor2;
            }
        }

        /// <summary>
        /// テキスト3の表示内容を更新します.
        /// </summary>
        private void _RefreshUI_Text3()
        {
            if (this._ui.label3 != null)
            {
                this._ui.label3.text = this._Text3;
                this._ui.label3.color = this._TextColor3;
            }
        }
    }
}
