/*
 * Implements one radio-style button that a click can only switch on, and that notifies listeners
 * when this happens. Start binds the UIButton click to _OnClickButton. A click on an unselected
 * button selects it, plays its sound and raises Click. Switching off is left to outside code
 * through IsSelect, as RadioButtonGroup does. Setters skip unchanged values and refresh only the
 * sprite, label, depth or sound they affect.
 */
using UnityEngine;

namespace Common {
	
//********************************************************************************
// RadioButton.
//********************************************************************************
	public class RadioButton : MonoBehaviour {

		//------------------------------------------------------------------------------
		// UI.
		//------------------------------------------------------------------------------
		[SerializeField]
		private UIComponents _ui;
		
	//------------------------------------------------------------------------------
	// Fields.
	//------------------------------------------------------------------------------
		[SerializeField]
		private int _Id;
		[SerializeField]
		private int _Depth;
		[SerializeField]
		private string _Text;
		[SerializeField]
		private bool _IsSelect;
		[SerializeField]
		private string _NormalSprite_Off;
		[SerializeField]
		private string _NormalSprite_On;

		//******************************
		// UIComponents.
		//******************************
		[System.Serializable]
		private class UIComponents {
			public UIButton button;
			public UISprite sprite;
			public UILabel label;
			public UIPlaySound buttonSound;
		}

		//------------------------------------------------------------------------------
		// Events.
		//------------------------------------------------------------------------------
		public event System.EventHandler Click = delegate {}; 

	//------------------------------------------------------------------------------
	// Public Methods.
	//------------------------------------------------------------------------------
		// Id.
		public int Id {
			// Plain value with no UI effect; RadioButtonGroup identifies buttons by sibling index
			// instead.
			get {
				return _Id;
			}
			set {
				_Id = value;
			}
		}

		// Depth.
		public int Depth {
			get {
				return _Depth;
			}
			set {
				if( _Depth == value ) {
					return;
				}

				_Depth = value;
				_RefreshUI_Depth();
			}
		}

		// Text.
		public string Text {
			get {
				return _Text;
			}
			set {
				if( _Text == value ) {
					return;
				}

				_Text = value;
				_RefreshUI_Text();
			}
		}

		// IsSelect.
		public bool IsSelect {
			get {
				return _IsSelect;
			}
			set {
				// Selecting swaps the sprite and turns the click sound component off; deselecting
				// reverses both.
				if( _IsSelect == value ) {
					return;
				}

				_IsSelect = value;
				_RefreshUI_NormalSprite();
				_RefreshUI_ButtonSound();
			}
		}

		// NormalSprite_Off.
		public string NormalSprite_Off {
			get {
				return _NormalSprite_Off;
			}
			set {
				if( _NormalSprite_Off == value ) {
					return;
				}

				_NormalSprite_Off = value;
				_RefreshUI_NormalSprite();
			}
		}

		// NormalSprite_On.
		public string NormalSprite_On {
			get {
				return _NormalSprite_On;
			}
			set {
				if( _NormalSprite_On == value ) {
					return;
				}

				_NormalSprite_On = value;
				_RefreshUI_NormalSprite();
			}
		}

	//------------------------------------------------------------------------------
	// Unity Events.
	//------------------------------------------------------------------------------
		// Start.
		void Start () {
			if( _ui.button != null ) {
				// Clears any Inspector-set handlers so clicks go only through _OnClickButton; the
				// handler is bound by method name, so renaming that method breaks the binding.
				_ui.button.onClick.Clear();
				_ui.button.onClick.Add(new EventDelegate(this, "_OnClickButton"));
			}
		}

	//------------------------------------------------------------------------------
	// Private Methods.
	//------------------------------------------------------------------------------
		// Button Event.
		private void _OnClickButton() {
			// Clicking an already selected button does nothing: no sound and no Click event.
			if( _IsSelect ) {
				return;
			}

			// Going through the property refreshes the sprite and sound before listeners hear of
			// the click.
			IsSelect = true;

			if( _ui.buttonSound != null ) {
				_ui.buttonSound.Play();
			}

			// Click starts as an empty delegate, so it can be raised without a null check.
			Click(this, System.EventArgs.Empty);
		}

		//******************************
		// Refresh.
		//******************************
		// Depth.
		private void _RefreshUI_Depth() {
			if( _ui.sprite != null ) {
				_ui.sprite.depth = _Depth;
			}
			if( _ui.label != null ) {
				// The label sits 100 above the sprite so the text draws over it.
				_ui.label.depth = _Depth + 100;
			}
		}

		// Text.
		private void _RefreshUI_Text() {
			if( _ui.label != null ) {
				_ui.label.text = _Text;
			}
		}

		// NormalSprite.
		private void _RefreshUI_NormalSprite() {
			// Sets both the sprite and the button's normal sprite, so the button's normal state
			// shows the same image as the current selection.
			string sprite = (_IsSelect) ? _NormalSprite_On : _NormalSprite_Off;
			if( _ui.sprite != null ) {
				_ui.sprite.spriteName = sprite;
			}
			if( _ui.button != null ) {
				_ui.button.normalSprite = sprite;
			}
		}

		// ButtonSound.
		private void _RefreshUI_ButtonSound() {
			if( _ui.buttonSound != null ) {
				// The sound component is on only while unselected, matching _OnClickButton, which
				// ignores clicks on a selected button.
				_ui.buttonSound.enabled = ( !_IsSelect );
			}
		}
	}
}
