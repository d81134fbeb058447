/*
 * A button that flips its own selected state on each click, shows one of two sprite names for that
 * state, and then raises Click. Start rewires the NGUI button so clicks reach the private handler.
 * The setters push text, depth and sprite to the label, sprite and button only when the value
 * actually changes. Id is a plain tag for telling several toggles apart.
 */
namespace Common {
	using System;

	using UnityEngine;

	/// <summary>
	/// Click starts with an empty handler, so it can be raised without a null check.
	/// </summary>
	public class ToggleButton : MonoBehaviour {

		///////////////////////////////////////////////
		#region public 定数

		public event EventHandler Click = (sender, e) => { };

		#endregion


		///////////////////////////////////////////////
		#region public プロパティ

		/// <summary>
		/// ボタンのID
		/// どれかを示したい時に使います
		/// </summary>
		public int Id {
			get { return this._Id; }
			set {
				this._Id = value;
			}
		}
		[SerializeField] private int _Id;

		/// <summary>
		/// 親はポップアップビューです
		/// その深さの+1です
		/// </summary>
		public int Depth {
			get { return _Depth; }
			set {
				if( _Depth == value ) {
					return;
				}

				_Depth = value;
				_RefreshUI_Depth();
			}
		}
		[SerializeField] private int _Depth;

		/// <summary>
		/// 通常ボタンのテキスト
		/// </summary>
		public string Text {
			get { return _Text; }
			set {
				if( _Text == value ) {
					return;
				}

				_Text = value;
				this._RefreshUI_Text();
			}
		}
		[SerializeField] private string _Text;

		/// <summary>
		/// 選択状態
		/// </summary>
		public bool IsSelect {
			get { return this._IsSelect; }
			set {
				if( this._IsSelect == value ) {
					return;
				}

				this._IsSelect = value;
				this._RefreshUI_NormalSprite();
			}
		}
		[SerializeField] private bool _IsSelect;

		public string NormalSprite_Off {
			get { return this._NormalSprite_Off; }
			set {
				if( this._NormalSprite_Off == value ) {
					return;
				}

				this._NormalSprite_Off = value;
				this._RefreshUI_NormalSprite();
			}
		}
		[SerializeField] string _NormalSprite_Off;

		public string NormalSprite_On {
			get { return this._NormalSprite_On; }
			set {
				if( this._NormalSprite_On == value ) {
					return;
				}

				this._NormalSprite_On = value;
				this._RefreshUI_NormalSprite();
			}
		}
		[SerializeField] string _NormalSprite_On;

		#endregion


		///////////////////////////////////////////////
		#region prviateメソッド

		// Use this for initialization
		void Start() {

			// 何度も登録されると処理が重くなるので毎回クリアにしてから登録します
			if( this._ui.button != null ) {
				// Clearing first means repeated Start calls leave exactly one delegate on the
				// button.
				this._ui.button.onClick.Clear();
				this._ui.button.onClick.Add( new EventDelegate( this, "_OnClickButton" ) );
			}
		}


		/// <summary>
		/// The new state is set through IsSelect, so the sprite is already updated when Click
		/// handlers read it.
		/// </summary>
		void _OnClickButton() {

			// 選択状態をひっくり返す
			this.IsSelect = !this._IsSelect;

			// 通知を出します
			this.Click( this, EventArgs.Empty );
		}

		#endregion


		///////////////////////////////////////////////
		#region UIComponents

		[Serializable]
		private class UIComponents {
			public UIButton button;
			public UISprite sprite;
			public UILabel label;
		}
		[SerializeField] private UIComponents _ui;

		#endregion


		///////////////////////////////////////////////
		#region RefreshUI

		private void _RefreshUI_Depth() {
			if( this._ui.sprite != null ) {
				this._ui.sprite.depth = this._Depth;
			}
			if( this._ui.label != null ) {
				// The label is drawn 100 above the sprite; for example, depth 5 puts the sprite at
				// 5 and the label at 105.
				this._ui.label.depth = this._Depth + 100;
			}
		}

		private void _RefreshUI_Text() {
			if( this._ui.label != null ) {
				this._ui.label.text = this._Text;
			}
		}

		private void _RefreshUI_NormalSprite() {
			// The sprite name depends only on IsSelect, so changing either name or the state
			// re-runs this.
			var image = this._IsSelect ?
							this._NormalSprite_On
							: this._NormalSprite_Off;

			if( this._ui.sprite != null ) {
				this._ui.sprite.spriteName = image;
			}
			if( this._ui.button != null ) {
				// The button's normalSprite is set too, so NGUI shows the chosen image again when
				// the button returns from hover or press instead of an older name.
				this._ui.button.normalSprite = image;
			}
		}

		#endregion
	}
}
