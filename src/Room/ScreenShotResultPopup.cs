/*
 * Popup that shows a screenshot result with Save and Cancel buttons and reports which one closed
 * it. Show loads the prefab from Resources and parents it, the caller sets ResultSprite, and
 * IsSave is read after closing. Clicks are ignored until the fade-in ends, and Close turns them
 * off again, so a second click during closing does nothing.
 */
using UnityEngine;
using Common;
using System;

namespace Room
{
    public class ScreenShotResultPopup : BasePopup
    {
        [Serializable]
        class UIComponents
        {
            public UIButton cancelButton;
            public UIButton saveButton;
            public UI2DSprite resultSprite;
            public UISprite loadingRings;
        }

        const string _PREFAB_PATH = "Prefabs/Room/ScreenShotResultPopup";
        [SerializeField]
        private UIComponents _ui;
        [SerializeField]
        Sprite _ResultSprite;
        /// <summary>
        /// The getter reads back the sprite on the UI element. The setter stores the value and
        /// refreshes only when it differs, so assigning null while _ResultSprite is already null
        /// leaves the UI unchanged.
        /// </summary>
        public Sprite ResultSprite
        {
            get
            {
                return _ui.resultSprite.sprite2D;
            }
            set
            {
                if (_ResultSprite == value)
                    return;

                _ResultSprite = value;
                _RefreshUI_ResultSprite();
            }
        }
        public bool IsSave { get; private set; }

        bool _AllowClick { get; set; }

        #region unity event
        protected override void _Unity_Start()
        {
            IsStart = true;
            _ui.cancelButton?.SetOnClickMethod(_OnClickCancelButton);
            _ui.saveButton?.SetOnClickMethod(_OnClickSaveButton);
        }
        #endregion unity event

        #region base get/set
        protected override void _OnFinishedFadeIn()
        {
            _AllowClick = true;
            base._OnFinishedFadeIn();
        }
        #endregion base get/set

        #region UI Event
        void _OnClickCancelButton()
        {
            if (!_AllowClick)
                return;

            Close();
        }

        void _OnClickSaveButton()
        {
            if (!_AllowClick)
                return;
            IsSave = true;
            Close();
        }
        #endregion UI Event


        public static ScreenShotResultPopup Show(Transform parent)
        {
            var obj = Resources.Load<ScreenShotResultPopup>(_PREFAB_PATH);
            var popup = Instantiate(obj);
            // With worldPositionStays set to false, the prefab keeps its local layout under the
            // new parent.
            popup.transform.SetParent(parent, false);
            return popup;
        }

        public override void Close()
        {
            _AllowClick = false;
            base.Close();
        }
        
        void _RefreshUI_ResultSprite()
        {
            if ( _ui.resultSprite != null)
            {
                _ui.resultSprite.sprite2D = _ResultSprite;
                // A null sprite hides the image and shows the loading rings; a non-null sprite
                // does the reverse.
                _ui.resultSprite.gameObject.SetActive(_ResultSprite != null);
            }
            if (_ui.loadingRings != null)
            {
                _ui.loadingRings.gameObject.SetActive(_ResultSprite == null);
            }
        }
    }
}
