/*
 * Popup built on BasePopup's open and close flow that shows a name and a looping sprite animation.
 * Show loads the prefab, parents it and hooks the button to _OnClickButton. After the base start,
 * a repeating invoke increments AnimationIndex every 0.1 seconds, and its setter redraws the
 * sprite chosen by index modulo list length. The button does nothing until _OnFinishedFadeIn runs,
 * then accepts one press, which calls Close.
 */
namespace Common
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// アイテム詳細表示.
    /// </summary>
    public class ItemDetailView : BasePopup
    {
        #region 定数

        /// <summary>
        /// プレハブのパス.
        /// </summary>
        private const string _PREFAB_PATH = "Prefabs/Common/ItemDetailView/ItemDetailView";

        /// <summary>
        /// アニメーションのインターバル.
        /// </summary>
        private const float _ANIMATION_INTERVAL = 0.1f;
        #endregion


        #region Serializableクラス

        [Serializable]
        private class UIComponents
        {
            /// <summary>
            /// ボタンです.
            /// </summary>
            public UIButton button;

            /// <summary>
            /// 表示するオブジェクトです。
            /// </summary>
            public UI2DSprite disp;

            /// <summary>
            /// 名前です.
            /// </summary>
            public UILabel label;
        }
        #endregion

        #region フィールド

        /// <summary>
        /// UIの設定です.
        /// </summary>
        [SerializeField]
        private UIComponents _ui;

        /// <summary>
        /// 表示するスプライト群です
        /// </summary>
        [SerializeField]
        private List<Sprite> _SpriteList;

        /// <summary>
        /// 表示スプライトのインデックスです。
        /// </summary>
        [SerializeField]
        private int _AnimationIndex;

        /// <summary>
        /// 名前です.
        /// </summary>
        [SerializeField]
        [Multiline]
        private string _Name;

        #endregion


        #region プロパティ

        /// <summary>
        /// ボタンを押せるか.
        /// </summary>
        private bool _IsAllowButton { get; set; }

        /// <summary>
        /// 表示スプライト群.
        /// </summary>
        public List<Sprite> SpriteList
        {
            get
            {
                return _SpriteList;
            }
            set
            {
                // Only list references are compared, so edits made inside the same list are not
                // pushed from here; they appear at the next animation tick, which redraws anyway.
                if (_SpriteList == value)
                {
                    return;
                }

                _SpriteList = value;
                _RefreshUI_Disp();
            }
        }

        /// <summary>
        /// 表示スプライトのインデックス.
        /// </summary>
        public int AnimationIndex
        {
            get
            {
                return _AnimationIndex;
            }
            set
            {
                if (_AnimationIndex == value)
                {
                    return;
                }

                _AnimationIndex = value;
                _RefreshUI_Disp();
            }
        }

        /// <summary>
        /// 名前.
        /// </summary>
        public string Name
        {
            get
            {
                return _Name;
            }

            set
            {
                if (_Name == value)
                {
                    return;
                }

                // Both <br> and <BR> become newlines, while other casings stay as typed. The
                // stored text is the converted one, so the equality check above compares the raw
                // input against it.
                _Name = (value == null) ? null : value.Replace("<br>", "\n").Replace("<BR>", "\n");
                _RefreshUI_Name();
            }
        }
        #endregion

        #region 親のUnity

        protected override void _Unity_Start()
        {
            base._Unity_Start();
            // The method is found by its name string, so renaming _InvokeRepeating_UpdateDisp
            // stops the animation without a compile error; the first call runs at once, then one
            // every 0.1 seconds.
            InvokeRepeating("_InvokeRepeating_UpdateDisp", 0, _ANIMATION_INTERVAL);
        }

        /// <summary>
        /// ボタンを押しました.
        /// </summary>
        private void _OnClickButton()
        {
            // The flag is false from the start until fade-in ends and is set false again on the
            // first press, so this handler calls Close at most once.
            if (_IsAllowButton == false) return;

            _IsAllowButton = false;
            Close();
        }

        /// <summary>
        /// フェードインが終了しました.
        /// </summary>
        protected override void _OnFinishedFadeIn()
        {
            base._OnFinishedFadeIn();
            _IsAllowButton = true;
        }

        #endregion

        /// <summary>
        /// 表示します.
        /// </summary>
        public static ItemDetailView Show(Transform parent)
        {
            // ロード
            var prefab = Resources.Load<ItemDetailView>(_PREFAB_PATH);

            // インスタンス
            var instance = Instantiate(prefab);

            // 配置
            instance.transform.SetParent(parent, false);

            // 設定
            instance._SetupComponents();

            return instance;
        }

        /// <summary>
        /// 各コンポーネントの個別設定を行います.
        /// </summary>
        private void _SetupComponents()
        {
            // ボタンを押したとき
            var button = _ui.button;
            // Without an assigned button no click handler is added, and nothing in this class then
            // calls Close.
            if (button == null) { return; }
            button.SetOnClickMethod(_OnClickButton);
        }

        /// <summary>
        /// アニメインターバル更新.
        /// </summary>
        private void _InvokeRepeating_UpdateDisp()
        {
            // Going through the property makes each tick redraw; the index keeps growing and is
            // mapped into the list by the modulo in _RefreshUI_Disp.
            AnimationIndex++;
        }

        #region _RefreshUI_*

        /// <summary>
        /// UIを更新します： Disp.
        /// </summary>
        private void _RefreshUI_Disp()
        {
            if (_ui.disp != null && _SpriteList != null && 0 < _SpriteList.Count)
            {
                // With 3 sprites, index 7 shows 7 % 3 = 1, the second sprite; a null or empty list
                // leaves the previous sprite on screen.
                _ui.disp.sprite2D = _SpriteList[_AnimationIndex % _SpriteList.Count];
            }
        }

        /// <summary>
        /// UIを更新します： Name.
        /// </summary>
        private void _RefreshUI_Name()
        {
            if (_ui.label != null)
            {
                _ui.label.text = _Name;
            }
        }
        #endregion
    }
}
