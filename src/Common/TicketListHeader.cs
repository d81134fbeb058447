/*
 * Builds a list header from a panel, a background, a title label and two button groups, and lets
 * callers add buttons to either side at run time. Each setter stores its value and reapplies only
 * the affected part: panel depth, label text, button layout or background size. Buttons are built
 * in code as GameObjects with a collider, a sprite widget and a CommonButton.
 * _RefreshUI_ButtonGroup then re-places every child of both groups by offset and spacing. Start
 * only marks the component started, so serialized values reach the widgets through the setters.
 */
using System;

using UnityEngine;


namespace Common
{
    /// <summary>
    /// チケットリストのヘッダー.
    /// </summary>
    public class TicketListHeader : BaseBehaviour
    {
        /// <summary>
        /// Prefabのパス.
        /// </summary>
        private const string _PREFAB_PATH = "Prefabs/Common/Ticket/TicketListHeader";


        // Interface of UI.
        [Serializable]
        private class UIComponents
        {
            public UIPanel panel;
            public UISprite bg;
            public UILabel label;
            public GameObject leftButtonGroup;
            public GameObject rightButtonGroup;
        }


        // Editor.
        [SerializeField]
        private UIComponents _ui = null;

        [SerializeField]
        private int _Depth = 0;

        [SerializeField]
        private string _Text = null;

        /// <summary>
        /// Distance of each button group from the header's centre: the left group sits at -offset
        /// and the right group at +offset.
        /// </summary>
        [SerializeField]
        private int _ButtonOffset = 280;

        /// <summary>
        /// Step between neighbouring buttons within a group; each group steps toward the centre.
        /// </summary>
        [SerializeField]
        private int _ButtonSpacing = 64;

        /// <summary>
        /// Background width, which _RefreshUI_Bg splits into left and right anchor offsets with the
        /// half-width rounded up.
        /// </summary>
        [SerializeField]
        private int _HeaderWidth = 640;

        /// <summary>
        /// Background height, applied as a negative bottom anchor offset.
        /// </summary>
        [SerializeField]
        private int _HeaderHeight = 94;


        /// <summary>
        /// 深度を変更・取得します.
        /// </summary>
        public int Depth
        {
            get { return _Depth; }

            set
            {
                if (this._Depth == value)
                {
                    return;
                }
                this._Depth = value;
                this._RefreshUI_Depth();
            }
        }

        /// <summary>
        /// テキストを変更・取得します.
        /// </summary>
        public string Text
        {
            get { return this._Text; }

            set
            {
                if (this._Text == value)
                {
                    return;
                }
                this._Text = value;
                this._RefreshUI_Text();
            }
        }

        /// <summary>
        /// ボタン配置オフセットを変更・取得します.
        /// </summary>
        public int ButtonOffset
        {
            get { return this._ButtonOffset; }

            set
            {
                if (this._ButtonOffset == value)
                {
                    return;
                }
                // Offset and spacing share one relayout, which repositions every button already
                // added.
                this._ButtonOffset = value;
                this._RefreshUI_ButtonGroup();
            }
        }

        /// <summary>
        /// ボタン間隔を変更・取得します.
        /// </summary>
        public int ButtonSpacing
        {
            get { return this._ButtonSpacing; }

            set
            {
                if (this._ButtonSpacing == value)
                {
                    return;
                }
                this._ButtonSpacing = value;
                this._RefreshUI_ButtonGroup();
            }
        }

        /// <summary>
        /// ヘッダーの幅を変更・取得します.
        /// </summary>
        public int HeaderWidth
        {
            get { return this._HeaderWidth; }

            set
            {
                if (this._HeaderWidth == value)
                {
                    return;
                }
                this._HeaderWidth = value;
                this._RefreshUI_Bg();
            }
        }

        /// <summary>
        /// ヘッダーの高さを変更・取得します.
        /// </summary>
        public int HeaderHeight
        {
            get { return this._HeaderHeight; }

            set
            {
                if (this._HeaderHeight == value)
                {
                    return;
                }
                this._HeaderHeight = value;
                this._RefreshUI_Bg();
            }
        }


        /// <summary>
        /// 起動時の処理.
        /// </summary>
        private void Start()
        {
            this.IsStart = true;
        }


        /// <summary>
        /// チケットリストのヘッダーを表示します.
        /// </summary>
        /// <param name="parent">親.</param>
        /// <returns>表示したアイテム.</returns>
        public static TicketListHeader Show(Transform parent)
        {
            // Loads the prefab from Resources, clones it and attaches it under parent, keeping its
            // local transform (worldPositionStays false).
            var obj = Resources.Load<TicketListHeader>(_PREFAB_PATH);
            var clone = Instantiate(obj) as TicketListHeader;
            clone.transform.SetParent(parent, false);
            return clone;
        }

        /// <summary>
        /// 背景のアトラスを設定します.
        /// </summary>
        /// <param name="atlas"></param>
        public void SetBgAtlas(UIAtlas atlas)
        {
            if (this._ui.bg != null)
            {
                // Only the background changes here. Buttons added later through the
                // spriteName-only overloads use this atlas, while buttons already added keep
                // theirs.
                this._ui.bg.atlas = atlas;
            }
        }

        /// <summary>
        /// 左にボタンを追加します.
        /// </summary>
        /// <param name="spriteName">スプライト名.</param>
        /// <returns>ボタン.</returns>
        public UIButton AddLeftButton(string spriteName)
        {
            // Takes the background's atlas; if bg is unassigned, the atlas passed on is null.
            return this._AddButton(
                this._ui.leftButtonGroup?.transform,
                this._ui.bg?.atlas,
                spriteName
            );
        }

        /// <summary>
        /// 右にボタンを追加します.
        /// </summary>
        /// <param name="spriteName">スプライト名.</param>
        /// <returns>ボタン.</returns>
        public UIButton AddRightButton(string spriteName)
        {
            return this._AddButton(
                this._ui.rightButtonGroup?.transform,
                this._ui.bg?.atlas,
                spriteName
            );
        }

        /// <summary>
        /// 左にボタンを追加します.
        /// </summary>
        /// <param name="atlas">アトラス.</param>
        /// <param name="spriteName">スプライト名.</param>
        /// <returns>ボタン.</returns>
        public UIButton AddLeftButton(UIAtlas atlas, string spriteName)
        {
            // Lets a button use a different atlas from the background.
            return this._AddButton(
                this._ui.leftButtonGroup?.transform,
                atlas,
                spriteName
            );
        }

        /// <summary>
        /// 右にボタンを追加します.
        /// </summary>
        /// <param name="atlas">アトラス.</param>
        /// <param name="spriteName">スプライト名.</param>
        /// <returns>ボタン.</returns>
        public UIButton AddRightButton(UIAtlas atlas, string spriteName)
        {
            return this._AddButton(
                this._ui.rightButtonGroup?.transform,
                atlas,
                spriteName
            );
        }

        /// <summary>
        /// 左にボタンを追加します.
        /// </summary>
        /// <param name="sprite">表示するスプライト.</param>
        /// <returns>ボタン.</returns>
        public UIButton AddLeftButton(Sprite sprite)
        {
            // The Sprite overloads build a UI2DSprite button instead of an atlas sprite.
            return this._AddButton(
                this._ui.leftButtonGroup?.transform,
                sprite
            );
        }

        /// <summary>
        /// 右にボタンを追加します.
        /// </summary>
        /// <param name="sprite">表示するスプライト.</param>
        /// <returns>ボタン.</returns>
        public UIButton AddRightButton(Sprite sprite)
        {
            return this._AddButton(
                this._ui.rightButtonGroup?.transform,
                sprite
            );
        }


        /// <summary>
        /// ボタンを追加します.
        /// </summary>
        /// <param name="parent">追加先.</param>
        /// <param name="atlas">使用するアトラス.</param>
        /// <param name="spriteName">使用するスプライト名.</param>
        /// <returns>追加したボタン.</returns>
        private UIButton _AddButton(Transform parent, UIAtlas atlas, string spriteName)
        {
            // The parent must be non-null because its layer is read first. The button copies that
            // layer, so it sits on the same layer as its group.
            var obj = new GameObject("Button");
            obj.layer = parent.gameObject.layer;
            obj.transform.SetParent(parent, false);

            // The collider must exist before ResizeCollider is called, so that it can be fitted to
            // the sprite's pixel-perfect size.
            obj.AddComponent<BoxCollider>();

            var sprite = obj.AddComponent<UISprite>();
            // Atlas sprites draw at depth 1, while Sprite-based buttons use depth 2.
            sprite.depth = 1;
            sprite.atlas = atlas;
            sprite.spriteName = spriteName;
            sprite.MakePixelPerfect();
            sprite.ResizeCollider();

            var button = obj.AddComponent<CommonButton>();
            // The button's tweens act on this same GameObject, so press effects apply to the
            // sprite just added.
            button.tweenTarget = obj;

            // The relayout runs after each addition so the new button gets its slot. Being the
            // last child, it lands farthest from the group's origin, toward the centre.
            this._RefreshUI_ButtonGroup();
            return button;
        }

        /// <summary>
        /// ボタンを追加します.
        /// </summary>
        /// <param name="parent">追加先.</param>
        /// <param name="sprite">表示するスプライト.</param>
        /// <returns>追加したボタン.</returns>
        private UIButton _AddButton(Transform parent, Sprite sprite)
        {
            var obj = new GameObject("Button");
            obj.layer = parent.gameObject.layer;
            obj.transform.SetParent(parent, false);

            obj.AddComponent<BoxCollider>();

            var image = obj.AddComponent<UI2DSprite>();
            image.depth = 2;
            image.sprite2D = sprite;
            image.MakePixelPerfect();
            image.ResizeCollider();

            var button = obj.AddComponent<CommonButton>();
            button.tweenTarget = obj;

            this._RefreshUI_ButtonGroup();
            return button;
        }


        /// <summary>
        /// 深度の表示内容を更新します.
        /// </summary>
        private void _RefreshUI_Depth()
        {
            if (this._ui.panel != null)
            {
                this._ui.panel.depth = this._Depth;
            }
        }

        /// <summary>
        /// テキストの表示内容を更新します.
        /// </summary>
        private void _RefreshUI_Text()
        {
            if (this._ui.label != null)
            {
                this._ui.label.text = this._Text;
            }
        }

        /// <summary>
        /// ボタングループの表示内容を更新します.
        /// </summary>
        private void _RefreshUI_ButtonGroup()
        {
            // Positions depend only on sibling order. With offset 280 and spacing 64, the left
            // group sits at -280 with children at 0, 64 and 128 inside it. The right group sits at
            // 280 with children at 0, -64 and -128, so both sides grow toward the centre.
            var group = this._ui.leftButtonGroup;
            if (group != null)
            {
                group.transform.SetLocalPositionX(-this._ButtonOffset);
                // Every child counts, including any placed in the prefab, not only the buttons
                // created by _AddButton.
                for (int i = 0; i < group.transform.childCount; ++i)
                {
                    var button = group.transform.GetChild(i);
                    button.transform.SetLocalPositionX(this._ButtonSpacing * i);
                }
            }
            group = this._ui.rightButtonGroup;
            if (group != null)
            {
                group.transform.SetLocalPositionX(this._ButtonOffset);
                for (int i = 0; i < group.transform.childCount; ++i)
                {
                    var button = group.transform.GetChild(i);
                    button.transform.SetLocalPositionX(-this._ButtonSpacing * i);
                }
            }
        }

        /// <summary>
        /// 背景の表示内容を更新します.
        /// </summary>
        private void _RefreshUI_Bg()
        {
            if (this._ui.bg != null)
            {
                // The half-width rounds up: 640 gives offsets -320 and 320, and 641 gives -321 and
                // 321, so the background is never narrower than HeaderWidth.
                var halfWidth = Mathf.CeilToInt(this._HeaderWidth / 2f);
                this._ui.bg.leftAnchor.absolute = -halfWidth;
                this._ui.bg.rightAnchor.absolute = halfWidth;
                // Only the bottom edge follows HeaderHeight; the top anchor keeps its existing
                // offset.
                this._ui.bg.bottomAnchor.absolute = -this._HeaderHeight;
            }
        }
    }
}
