/*
 * A popup shown after a reward video has finished, with a header, a reward image, a footer and a
 * caution text. Show clones the prefab under a parent, and the caller then sets the four
 * properties. Each property setter writes straight into its label or sprite, but only when the
 * value differs from the stored one. Start wires the OK button so that tapping it runs OnClickOk
 * subscribers first and then closes the popup through the base class's Close.
 */
using System;
using UnityEngine;

namespace Common
{
    /// <summary>
    /// 動画再生完了ポップアップ
    /// </summary>
    public class MovieRewardCompletePopup : BasePopup
    {
        #region --------------- 定数 ---------------

        /// <summary>
        /// プレハブのファイルパス
        /// </summary>
        private const string _PREFAB_PATH = "Prefabs/Common/MovieRewardPopup/MovieRewardCompletePopup";

        #endregion


        /// <summary>
        /// _buttonOK
        /// </summary>
        [SerializeField]
        private UIButton _buttonOk;

        /// <summary>
        /// _buttonCancel
        /// </summary>
        [SerializeField]
        private UIButton _buttonCancel;

        /// <summary>
        /// dispHeaderLabel
        /// </summary>
        [SerializeField]
        private UILabel dispHeaderLabel;

        /// <summary>
        /// dispSprite
        /// </summary>
        [SerializeField]
        private UI2DSprite dispSprite;

        /// <summary>
        /// dispFooterLabel
        /// </summary>
        [SerializeField]
        private UILabel dispFooterLabel;

        /// <summary>
        /// dispCautionLabel
        /// </summary>
        [SerializeField]
        private UILabel dispCautionLabel;

        /// <summary>
        /// ヘッダーテキスト
        /// </summary>
        [SerializeField] [Multiline]
        private string _HeaderText;

        /// <summary>
        /// 報酬スプライト
        /// </summary>
        [SerializeField]
        private Sprite _Sprite;

        /// <summary>
        /// フッターテキスト
        /// </summary>
        [SerializeField] [Multiline]
        private string _FooterText;

        /// <summary>
        /// ご注意書きテキスト
        /// </summary>
        [SerializeField] [Multiline]
        private string _CautionText;

        /// <summary>
        /// OKボタン押下のイベント
        /// </summary>
        public event Action OnClickOk;

        /// <summary>
        /// ヘッダーテキスト
        /// </summary>
        public string HeaderText
        {
            get
            {
                return _HeaderText;
            }
            set
            {
                // An equal value skips the refresh, so a value that matches the serialized default
                // is not written again into the label.
                if (_HeaderText != value)
                {
                    _HeaderText = value;
                    _RefreshUI_HeaderText();
                }
            }
        }

        /// <summary>
        /// 報酬スプライト
        /// </summary>
        public Sprite Sprite
        {
            get
            {
                return _Sprite;
            }
            set
            {
                // This comparison uses Unity's object equality operator, so assigning the same
                // Sprite asset does not repeat the pixel-perfect resize.
                if (_Sprite != value)
                {
                    _Sprite = value;
                    _RefreshUI_Sprite();
                }
            }
        }

        /// <summary>
        /// フッターテキスト
        /// </summary>
        public string FooterText
        {
            get {
                return _FooterText;
            }
            set {
                if (_FooterText != value) {
                    _FooterText = value;
                    _RefreshUI_FooterText();
                }
            } 
        }

        /// <summary>
        /// ご注意書きテキスト
        /// </summary>
        public string CautionText
        {
            get
            { 
                return _CautionText;
            }
            set
            {
                if (_CautionText != value)
                {
                    _CautionText = value;
                    _RefreshUI_CautionText();
                }
            }
        }

        /// <summary>
        /// アクティブになった時に動作する
        /// </summary>
        private void Start()
        {
            // Binds the handler when the popup becomes active. A tap on OK before Start has run
            // does nothing.
            _buttonOk.SetOnClickMethod(_OnClickOk);
        }

        /// <summary>
        /// [OKボタンの] OnClick(タップ時の処理)
        /// </summary>
        private void _OnClickOk()
        {
            // OnClickOk has no default delegate, so it can be null and needs this check.
            // Subscribers run before Close, while the popup still exists.
            if (OnClickOk != null) {
                OnClickOk();
            }
            Close();
        }

        /// <summary>
        /// ダイアログを表示する
        /// </summary>
        /// <param name="parent"> 親となるTransform </param>
        public static MovieRewardCompletePopup Show(Transform parent)
        {
            // Loads the prefab, clones it and parents it without keeping world position. No text
            // or sprite is set here; callers assign the properties on the returned instance.
            var preb  = Resources.Load<MovieRewardCompletePopup>(_PREFAB_PATH);
            var popup = Instantiate<MovieRewardCompletePopup>(preb);
            popup.transform.SetParent(parent, false);
            return popup;
        }

        /// <summary>
        /// [UI更新] ヘッダー表示処理
        /// </summary>
        private void _RefreshUI_HeaderText()
        {
            // The setter passes the value through unchanged, so multiline text from the inspector
            // or from code shows exactly as given.
            dispHeaderLabel.text = _HeaderText;
        }

        /// <summary>
        /// [UI更新] 報酬スプライト表示処理
        /// </summary>
        private void _RefreshUI_Sprite()
        {
            // Swaps in the new reward image, then MakePixelPerfect resizes the widget to fit that
            // image. Each sprite therefore shows at its own size rather than the layout's size.
            dispSprite.sprite2D = _Sprite;
            dispSprite.MakePixelPerfect();
        }

        /// <summary>
        /// [UI更新] フッター表示処理
        /// </summary>
        private void _RefreshUI_FooterText()
        {
            dispFooterLabel.text = _FooterText;
        }

        /// <summary>
        /// [UI更新] ご注意書き表示処理
        /// </summary>
        private void _RefreshUI_CautionText()
        {
            dispCautionLabel.text = _CautionText;
        }
    }
}
