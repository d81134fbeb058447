/*
 * Keeps at most one child RadioButton selected, identified by its sibling index. Start subscribes
 * to each child's Click and sets the initial selection from _SelectId. A click sets SelectId,
 * which reselects all children and raises ChangedSelectId.
 */
using UnityEngine;

namespace Common {
	
//********************************************************************************
// RadioButtonGroup.
//********************************************************************************
	public class RadioButtonGroup : MonoBehaviour {

	//------------------------------------------------------------------------------
	// Fields.
	//------------------------------------------------------------------------------
		[SerializeField]
		private int _Id;
		[SerializeField]
		private int _SelectId;

		//------------------------------------------------------------------------------
		// Events.
		//------------------------------------------------------------------------------
		public event System.EventHandler ChangedSelectId = delegate {};

	//------------------------------------------------------------------------------
	// Public Methods.
	//------------------------------------------------------------------------------
		// Id.
		public int Id {
			get {
				return _Id;
			}
			set {
				_Id = value;
			}
		}

		// SelectId.
		public int SelectId {
			get {
				return _SelectId;
			}
			set {
				// An unchanged id raises no event.
				if( _SelectId == value ) {
					return;
				}

				_SelectId = value;
				_RefreshUI_SelectId();
				ChangedSelectId(this, System.EventArgs.Empty);
			}
		}

	//------------------------------------------------------------------------------
	// Unity Events.
	//------------------------------------------------------------------------------
		// Start.
		void Start () {
			// The index counts every child, including those without a RadioButton, so it matches
			// GetSiblingIndex in _RadioButton_Click.
			for( int i = 0; i < transform.childCount; i++ ) {
				RadioButton radioButton = transform.GetChild(i).GetComponent<RadioButton>();
				if(radioButton != null) {
					radioButton.Click += this._RadioButton_Click;
					radioButton.IsSelect = ( i == _SelectId );
				}
			}
		}

	//------------------------------------------------------------------------------
	// Private Methods.
	//------------------------------------------------------------------------------
		// RadioButton Click.
		private void _RadioButton_Click(object sender, System.EventArgs e) {
			RadioButton radioButton = sender as RadioButton;
			// Clicking the third child gives index 2; SelectId becomes 2, the other buttons are
			// turned off, and ChangedSelectId fires.
			var __id__ = radioButton.transform.GetSiblingIndex();
			SelectId = __id__;
		}

		//******************************
		// Refresh.
		//******************************
		// SelectId.
		private void _RefreshUI_SelectId() {
			for( int i = 0; i < transform.childCount; i++ ) {
				RadioButton radioButton = transform.GetChild(i).GetComponent<RadioButton>();
				if(radioButton != null) {
					radioButton.IsSelect = ( i == _SelectId );
				}
			}
		}
	}
}
