/*
 * Shows a modal popup with an image and either a single OK button or OK and Cancel buttons; Show
 * creates it from a Resources prefab. On start, the buttons are wired and the fade and popup
 * objects are activated. Clicks are ignored until the fade-in finishes. The first accepted click
 * blocks further clicks, raises OnClickOk or OnClickCancel and then closes the popup. The
 * PopupType and Sprite setters rearrange the buttons and size the image and frame; these refreshes
 * run only from the setters, not at start.
 */
using System;

using UnityEngine;



namespace Common
{
    /// <summary>
    /// Spriteのポップアップ.
    /// </summary>
    public class SpritePopup : BasePopup
    {
        /// <summary>
        /// Prefabのパス.
        /// </summary>
        private const string _PREFAB_PATH = "Prefabs/Common/SpritePopup";

        /// <summary>
        /// ポップアップの高さ最小値.
        /// </summary>
        private const int _POPUP_HEIGHT_MIN = 364;

        /// <summary>
        /// ポップアップの高さ最大値.
        /// </summary>
        private const int _POPUP_HEIGHT_MAX = 1092;

        /// <summary>
        /// 画像の横幅最大値.
        /// </summary>
        private const float _SPRITE_WIDTH_MAX = 550f;

        /// <summary>
        /// 画像の高さ最大値.
        /// </summary>
        private const float _SPRITE_HEIGHT_MAX = 884f;


        // Interface of UI.
        [Serializable]
        private class UIComponents
        {
            public UISprite fade;
            public UISprite popup;
            public UI2DSprite sprite;
            public UIButton buttonOk;
            public UIButton buttonCancel;
            public UISprite spriteOk;
            public UISprite spriteCancel;
            public UILabel labelOk;
            public UILabel labelCancel;
        }


        /// <summary>
        /// OKボタンを押した時に呼ばれます.
        /// </summary>
        public event Action OnClickOk = null;

        /// <summary>
        /// CANCELボタンを押した時に呼ばれます.
        /// </summary>
        public event Action OnClickCancel = null;


        // Editor.
        [SerializeField]
        private UIComponents _ui = null;

        /// <summary>
        /// Defaults to OK. Because the setter skips equal values, assigning OK to a fresh popup
        /// does not run _RefreshUI_PopupType.
        /// </summary>
        [SerializeField]
        private PopupType _PopupType = PopupType.OK;

        [SerializeField]
        private Sprite _Sprite = null;


        /// <summary>
        /// ポップアップのタイプを変更・取得します.
        /// </summary>
        public PopupType PopupType
        {
            get { return _PopupType; }

            set
            {
                if (this._PopupType == value)
                {
                    return;
                }
                this._PopupType = value;
                this._RefreshUI_PopupType();
            }
        }

        /// <summary>
        /// 画像を変更・取得します.
        /// </summary>
        public Sprite Sprite
        {
            get { return _Sprite; }

            set
            {
                if (this._Sprite == value)
                {
                    return;
                }
                this._Sprite = value;
                this._RefreshUI_Sprite();
            }
        }


        /// <summary>
        /// クリック可能かどうか.
        /// </summary>
        private bool _IsAllowClick { get; set; }


        /// <summary>
        /// 起動時の処理.
        /// </summary>
        protected override void _Unity_Start()
        {
            // The click handlers wired below check _IsAllowClick, which stays false until
            // _OnFinishedFadeIn, so taps during the fade-in are dropped.
            this.IsStart = true;
            {
                if (this._ui.buttonOk != null)
                {
                    this._ui.buttonOk.SetOnClickMethod(this._OnClickOkButton);
                }
                if (this._ui.buttonCancel != null)
                {
                    this._ui.buttonCancel.SetOnClickMethod(this._OnClickCancelButton);
                }
                if (this._ui.fade != null)
                {
                    this._ui.fade.gameObject.SetActive(true);
                }
                if (this._ui.popup != null)
                {
                    this._ui.popup.gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// フェードイン終了時の処理.
        /// </summary>
        protected override void _OnFinishedFadeIn()
        {
            // Clicks become allowed only once the fade-in has completed.
            this._IsAllowClick = true;
            base._OnFinishedFadeIn();
        }


        /// <summary>
        /// OKボタンを押した時の処理.
        /// </summary>
        private void _OnClickOkButton()
        {
            if (!this._IsAllowClick)
            {
                return;
            }
            // Cleared before the event and Close run, so a second tap on either button while
            // closing is ignored and only one handler fires.
            this._IsAllowClick = false;

            if (this.OnClickOk != null)
            {
                // Subscribers run before Close, while the popup is still open.
                this.OnClickOk.Invoke();
            }
            this.Close();
        }

        /// <summary>
        /// CANCELボタンを押した時の処理.
        /// </summary>
        private void _OnClickCancelButton()
        {
            if (!this._IsAllowClick)
            {
                return;
            }
            this._IsAllowClick = false;

            if (this.OnClickCancel != null)
            {
                this.OnClickCancel.Invoke();
            }
            this.Close();
        }


        /// <summary>
        /// Spriteポップアップを表示します.
        /// </summary>
        /// <param name="parent">親.</param>
        /// <returns>表示したSpriteポップアップ.</returns>
        public static SpritePopup Show(Transform parent)
        {
            var obj = Resources.Load<SpritePopup>(_PREFAB_PATH);
            var clone = Instantiate(obj) as SpritePopup;
            clone.transform.SetParent(parent, false);
            return clone;
        }


        /// <summary>
        /// ポップアップのタイプの表示内容を更新します.
        /// </summary>
        private void _RefreshUI_PopupType()
        {
            // Both buttons must be assigned or nothing changes. Past this check, spriteOk,
            // spriteCancel, labelOk and labelCancel are used directly and are expected to be
            // assigned as well.
            if (this._ui.buttonOk == null || this._ui.buttonCancel == null)
            {
                return;
            }
            switch (this._PopupType)
            {
                case PopupType.OK:
                    this._ui.spriteOk.leftAnchor.relative = 0.5f;
                    // Anchoring both sides at the centre (relative 0.5) with offsets of plus and
                    // minus half the width centres the OK sprite. The halving is integer division,
                    // so a 241-wide sprite gets -120 and 120.
                    this._ui.spriteOk.leftAnchor.absolute = -(this._ui.spriteOk.width / 2);
                    this._ui.spriteOk.rightAnchor.relative = 0.5f;
                    this._ui.spriteOk.rightAnchor.absolute = (this._ui.spriteOk.width / 2);
                    this._ui.spriteOk.gameObject.SetActive(true);
                    this._ui.spriteCancel.gameObject.SetActive(false);
                    this._ui.labelOk.text = "OK";
                    break;
                case PopupType.OK_Cancel:
                    this._ui.spriteOk.leftAnchor.relative = 0.5f;
                    // Same centred anchoring shifted 122 units right, and the Cancel sprite is
                    // activated alongside it.
                    this._ui.spriteOk.leftAnchor.absolute = -(this._ui.spriteOk.width / 2) + 122;
                    this._ui.spriteOk.rightAnchor.relative = 0.5f;
                    this._ui.spriteOk.rightAnchor.absolute = (this._ui.spriteOk.width / 2) + 122;
                    this._ui.spriteOk.gameObject.SetActive(true);
                    this._ui.spriteCancel.gameObject.SetActive(true);
                    this._ui.labelOk.text = "はい";
                    this._ui.labelCancel.text = "いいえ";
                    break;
            }
        }

        /// <summary>
        /// 画像の表示内容を更新します.
        /// </summary>
        private void _RefreshUI_Sprite()
        {
            if (this._ui.sprite == null)
            {
                return;
            }
            this._ui.sprite.sprite2D = this._Sprite;
            if (this._Sprite != null)
            {
                this._ui.sprite.MakePixelPerfect();
                // Each factor is capped at 1 so images are only shrunk, and taking the smaller one
                // keeps the aspect ratio. A 1100x600 image gives factors 0.5 and 1, so it becomes
                // 550x300.
                var scaleX = Mathf.Min(1f, _SPRITE_WIDTH_MAX / this._ui.sprite.width);
                var scaleY = Mathf.Min(1f, _SPRITE_HEIGHT_MAX / this._ui.sprite.height);
                var scale = Mathf.Min(scaleX, scaleY);
                this._ui.sprite.width = Mathf.RoundToInt(this._ui.sprite.width * scale);
                this._ui.sprite.height = Mathf.RoundToInt(this._ui.sprite.height * scale);
                // The frame height is the image height plus 208, clamped to 364..1092. A 300-high
                // image gives 508; an image at the full 884 gives exactly 1092.
                this._ui.popup.height = Mathf.Clamp(
                    this._ui.sprite.height + 208,
                    _POPUP_HEIGHT_MIN,
                    _POPUP_HEIGHT_MAX
                );
            }
            else
            {
                // With no image, the widget drops to 2x2, and 2 + 208 = 210 is clamped up to the
                // 364 minimum.
                this._ui.sprite.width = 2;
                this._ui.sprite.height = 2;
                this._ui.popup.height = Mathf.Clamp(
                    this._ui.sprite.height + 208,
                    _POPUP_HEIGHT_MIN,
                    _POPUP_HEIGHT_MAX
                );
            }
        }
    }
}
