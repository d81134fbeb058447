/*
 * Holds the display for one banner in the special menu: its sprite, an optional badge label, and
 * the bundle name and state object that its owner uses to compare and handle clicks. Show
 * instantiates the prefab and binds its UIButton and UI2DSprite. Clicks from the UIButton are
 * re-raised as Click with the button itself, so one handler can read that button's State.
 */
using System;
using UnityEngine;

namespace Common
{
    public class SpecialMenuButton : MonoBehaviour
    {
        public event Action<SpecialMenuButton> Click;

        private const string _PREFAB_PATH = "Prefabs/Common/Menu/SpecialMenuButton";

        [SerializeField] private UILabel _badgeLabel = null;

        private UIButton _UIButton { get; set; }
        private UI2DSprite _UI2DSprite { get; set; }
        private Sprite _Sprite;
        public string BundleName { get; set; }
        public object State { get; set; }

        public Sprite Sprite
        {
            get
            {
                return _Sprite;
            }
            set
            {
                // Setting the same sprite again skips the refresh, so repeated Setups with an
                // unchanged banner do no UI work.
                if (_Sprite == value)
                {
                    return;
                }
                _Sprite = value;
                _RefreshUI_Sprite();
            }
        }

        private string _BadgeText;
        public string BadgeText
        {
            get
            {
                return _BadgeText;
            }
            set
            {
                // Unchanged text is ignored. Assigning an empty string hides the badge.
                if (_BadgeText == value)
                {
                    return;
                }
                _BadgeText = value;
                _RefreshUI_BadgeText();
            }
        }

        public static SpecialMenuButton Show(Transform parent)
        {
            SpecialMenuButton originPrefab = Resources.Load<SpecialMenuButton>(_PREFAB_PATH);
            SpecialMenuButton prefab = GameObject.Instantiate(originPrefab);
            prefab.transform.SetParent(parent, false);
            // Components are bound only here, so a button not created through Show has no sprite
            // or click wiring.
            prefab._SetupComponents();
            return prefab;
        }

        private void _SetupComponents()
        {
            _UI2DSprite = GetComponent<UI2DSprite>();
            _UIButton = GetComponent<UIButton>();
            // If the prefab has no UIButton, clicks are never raised.
            _UIButton?.SetOnClickMethod(_OnClickButton);
        }

        private void _OnClickButton()
        {
            Click?.Invoke(this);
        }

        private void _RefreshUI_Sprite()
        {
            if (_UIButton != null)
            {
                _UIButton.normalSprite2D = _Sprite;
            }

            if (_UI2DSprite != null)
            {
                _UI2DSprite.sprite2D = _Sprite;
                // Resizes the widget to the sprite's size and then fits the collider to match, so
                // banners of different sizes stay clickable across their whole area.
                _UI2DSprite.MakePixelPerfect();
                _UI2DSprite.ResizeCollider();
            }
        }

        private void _RefreshUI_BadgeText()
        {
            if (_badgeLabel != null)
            {
                // The label is shown only when there is text, so an empty string or null hides the
                // badge.
                _badgeLabel.gameObject.SetActive(!string.IsNullOrEmpty(_BadgeText));
                _badgeLabel.text = _BadgeText;
            }
        }
    }
}
