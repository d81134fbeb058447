/*
 * Displays a price label on a button and forwards clicks only while the button is marked enabled.
 * Show builds the prefab name from the button type, parents the instance, and wires the click
 * handler and its sound. Each property setter stores the new value and, only if it changed,
 * redraws the parts of the UI that depend on it. Depth, enabled state and price text each have
 * their own refresh.
 */
using UnityEngine;

namespace Common {

//********************************************************************************
// PriceButton.
//********************************************************************************
	public class PriceButton : MonoBehaviour {

		/// <summary>
		/// Show appends the PriceButtonType name to this path, so each type needs its own prefab
		/// named PriceButton followed by that name.
		/// </summary>
		private const string _PREFAB_PATH = "Prefabs/Common/PriceButton/PriceButton";

		//------------------------------------------------------------------------------
		// UI.
		//------------------------------------------------------------------------------
		[SerializeField]
		private UIComponents _ui;

	//------------------------------------------------------------------------------
	// Fields.
	//------------------------------------------------------------------------------
		[SerializeField]
		private int _Depth;
		[SerializeField]
		private bool _IsEnableButton;
		[SerializeField]
		private int _Price;
		[SerializeField]
		private string _PricePrefix;
		[SerializeField]
		private string _PriceSuffix;
		
		//******************************
		// UIComponents.
		//******************************
		[System.Serializable]
		private class UIComponents {
			public UIButton button;
			public UISprite spriteButton;
			public UISprite spriteIcon;
			public UILabel label;
			/// <summary>
			/// Looked up from the button in _SetupComponents rather than set in the Inspector.
			/// </summary>
			public UIPlaySound ButtonSound { get; set; }
		}

		//------------------------------------------------------------------------------
		// Events.
		//------------------------------------------------------------------------------
		public event System.Action Click;

		//------------------------------------------------------------------------------
		// Public Static Methods.
		//------------------------------------------------------------------------------
		public static PriceButton Show(Transform parent, PriceButtonType type) {
			var prefab = Resources.Load<PriceButton>(string.Format("{0}{1}", _PREFAB_PATH, type));
			var instance = Object.Instantiate<PriceButton>(prefab);
			// Passing false keeps the prefab's local position, rotation and scale under the new
			// parent instead of preserving its world placement.
			instance.transform.SetParent(parent, false);
			instance._SetupComponents();
			return instance;
		}

	//------------------------------------------------------------------------------
	// Public Methods.
	//------------------------------------------------------------------------------
		// Depth.
		public int Depth {
			get {
				return _Depth;
			}
			set {
				// Setting the value it already has skips the refresh; the same holds for every
				// setter below.
				if( _Depth == value ) {
					return;
				}

				_Depth = value;
				_RefreshUI_Depth();
			}
		}

		// IsEnableButton.
		public bool IsEnableButton {
			get {
				return _IsEnableButton;
			}
			set {
				if( _IsEnableButton == value ) {
					return;
				}

				_IsEnableButton = value;
				_RefreshUI_IsEnableButton();
			}
		}

		// Price.
		public int Price {
			get {
				return _Price;
			}
			set {
				if( _Price == value ) {
					return;
				}

				_Price = value;
				_RefreshUI_Price();
			}
		}

		// PricePrefix.
		public string PricePrefix {
			get {
				return _PricePrefix;
			}
			set {
				if( _PricePrefix == value ) {
					return;
				}

				_PricePrefix = value;
				_RefreshUI_Price();
			}
		}

		// PriceSuffix.
		public string PriceSuffix {
			get {
				return _PriceSuffix;
			}
			set {
				if( _PriceSuffix == value ) {
					return;
				}

				_PriceSuffix = value;
				_RefreshUI_Price();
			}
		}

	//------------------------------------------------------------------------------
	// Private Methods.
	//------------------------------------------------------------------------------
		// Button Event.
		private void _OnClickButton() {
			// While disabled the click is dropped here; the UIButton itself stays clickable, and
			// only its sprite and sound change.
			if( ! _IsEnableButton ) {
				return;
			}
			if( Click != null ) {
				Click();
			}
		}

		//******************************
		// Setup.
		//******************************
		private void _SetupComponents() {
			var button = _ui.button;
			// Without a button, no click handler or sound is set up, so Click never fires.
			if( button == null ) {
				return;
			}
			button.SetOnClickMethod(this._OnClickButton);

			_ui.ButtonSound = _ui.button ? _ui.button.GetComponent<UIPlaySound>() : null;
		}

		//******************************
		// Refresh.
		//******************************
		// Depth.
		private void _RefreshUI_Depth() {
			if( _ui.spriteButton != null ) {
				// The icon sits one above the button sprite and the label 100 above, so the text
				// stays on top: depth 10 gives 10, 11 and 110.
				_ui.spriteButton.depth = _Depth;
			}
			if( _ui.spriteIcon != null ) {
				_ui.spriteIcon.depth = _Depth + 1;
			}
			if( _ui.label != null ) {
				_ui.label.depth = _Depth + 100;
			}
		}

		// IsEnableButton.
		private void _RefreshUI_IsEnableButton() {
			if( _ui.button != null ) {
				// Switches the normal sprite, and mutes the click sound while disabled.
				_ui.button.normalSprite = ( _IsEnableButton ) ? "bt_sort05" : "bt_sort04";
			}
			if( _ui.ButtonSound != null ) {
				_ui.ButtonSound.enabled = _IsEnableButton;
			}
		}

		// Price.
		private void _RefreshUI_Price() {
			if( _ui.label != null ) {
				// N0 adds group separators and no decimals: prefix "x", price 12345 and an empty
				// suffix give "x12,345" where the culture groups with commas.
				_ui.label.text = string.Format("{0}{1:N0}{2}", _PricePrefix, _Price, _PriceSuffix);
			}
		}
	}
}
