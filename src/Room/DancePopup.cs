/*
 * Runs a self-destroying NGUI popup for choosing one of three dances. Show instantiates it from
 * Resources. Start wires the buttons and fades it in, and clicks are ignored until the fade-in
 * tween finishes. OK or Cancel sets IsLaunchDance as needed and plays the tweens in reverse. The
 * end of the fade-out raises Closed and destroys the popup, so a listener should read Dance and
 * IsLaunchDance inside the Closed handler.
 */
using System;
using UnityEngine;

namespace Room
{
	/// <summary>
	/// ダンス選択ポップアップクラス.
	/// <summary>
	public class DancePopup : MonoBehaviour
	{
		#region delegate

		/// <summary>
		/// ポップアップが閉じられたイベント.
		/// <summary>
		public event System.EventHandler Closed = delegate{};

		#endregion delegate

		#region define

		/// <summary>
		/// リソースにあるPrefabのパス.
		/// <summary>
		private const string _PREFAB_PATH		= "Prefabs/Room/DancePopup";

		/// <summary>
		/// NGUI atlas sprite names for each dance button, on and off states, in the button-list
		/// order 0 to 2.
		/// </summary>
		private const string _SPRITE_DANCE1_SELECTED	= "bt_dance_idol_on";
		private const string _SPRITE_DANCE1_UNSELECTED	= "bt_dance_idol_off";
		private const string _SPRITE_DANCE2_SELECTED	= "bt_dance_hawaii_on";
		private const string _SPRITE_DANCE2_UNSELECTED	= "bt_dance_hawaii_off";
		private const string _SPRITE_DANCE3_SELECTED	= "bt_dance_bon_on";
		private const string _SPRITE_DANCE3_UNSELECTED	= "bt_dance_bon_off";
		private const string _SPRITE_CHECKED			= "img_neo_check01";
		private const string _SPRITE_UNCHECKED			= "img_neo_check02";

		#endregion define

		#region serialize

		/// <summary>
		/// UIPanel.
		/// <summary>
		[SerializeField] private UIPanel			_panel;

		/// <summary>
		/// TweenAlpha. (Fade)
		/// <summary>
		[SerializeField] private TweenAlpha			_fadeTweenAlpha;

		/// <summary>
		/// TweenAlpha. (Popup)
		/// <summary>
		[SerializeField] private TweenAlpha			_popupTweenAlpha;

		/// <summary>
		/// TweenScale. (Popup)
		/// <summary>
		[SerializeField] private TweenScale			_popupTweenScale;

		/// <summary>
		/// UIButtonList
		/// <summary>
		[SerializeField] private UIButton[]			_danceButtonList;

		/// <summary>
		/// UIButton. (Cancel)
		/// <summary>
		[SerializeField] private UIButton			_cancelButton;

		/// <summary>
		/// UIButton. (Ok)
		/// <summary>
		[SerializeField] private UIButton			_okButton;

		#endregion serialize

		#region property

		/// <summary>
		/// 深度.
		/// </summary>
		public int Depth{
			get{
				return _panel.depth;
			}

			set{
				_panel.depth = value;
			}
		}

		/// <summary>
		/// ダンスを発動させたか.
		/// <summary>
		public bool IsLaunchDance{ private set; get; }

		/// <summary>
		/// ダンスの種類.
		/// <summary>
		public int Dance{ private set; get; }

		/// <summary>
		/// クリックが有効かどうか.
		/// <summary>
		private bool _AllowClick				{ set; get; }

		#endregion property

		/// <summary>
		/// Start関数.
		/// </summary>
		private void Start()
		{
			// Fadeのイベント登録
			_fadeTweenAlpha.onFinished.Clear();
			// NGUI calls the method by name, so renaming _OnFinishedFadeIn silently breaks the
			// hookup and clicks would stay disabled.
			_fadeTweenAlpha.onFinished.Add( new EventDelegate( this, "_OnFinishedFadeIn" ) );

			// ダンスボタンのイベント登録
			for( int ii = 0; ii < _danceButtonList.Length; ii++ )
			{
				UIButton button			= _danceButtonList[ ii ];
				EventDelegate callback	= new EventDelegate( this, "_OnClickDanceButton" );
				// Binds each button's list position as the index argument, so button order in
				// _danceButtonList decides which Dance value a button reports.
				callback.parameters[ 0 ].value = ii;
				button.onClick.Clear();
				button.onClick.Add( callback );
			}

			// Okボタンのイベント登録
			_okButton.onClick.Clear();
			_okButton.onClick.Add( new EventDelegate( this, "_OnClickOkButton" ) );

			// Cancelボタンのイベント登録
			_cancelButton.onClick.Clear();
			_cancelButton.onClick.Add( new EventDelegate( this, "_OnClickCancelButton" ) );

			// TweenObjectを表示
			_fadeTweenAlpha.gameObject.SetActive( true );
			// Activating the tween objects lets the fade-in run, and the end of that fade calls
			// _OnFinishedFadeIn.
			_popupTweenAlpha.gameObject.SetActive( true );
		}

		/// <summary>
		/// ダンスボタンクリック.
		/// </summary>
		private void _OnClickDanceButton( int index )
		{
			// Clicks are ignored during both fades; the flag turns true only when the fade-in ends
			// and false again in Close.
			if( _AllowClick == false ) return;

			// Stays at its default of 0 when no dance button was pressed before OK.
			Dance = index;

			// All three buttons are reset to off before the chosen one is set to on, so only one
			// shows as selected; this needs at least three entries in _danceButtonList.
			_danceButtonList[ 0 ].normalSprite = _SPRITE_DANCE1_UNSELECTED;
			_danceButtonList[ 1 ].normalSprite = _SPRITE_DANCE2_UNSELECTED;
			_danceButtonList[ 2 ].normalSprite = _SPRITE_DANCE3_UNSELECTED;

			switch( index )
			{
				case 0:
					_danceButtonList[ 0 ].normalSprite = _SPRITE_DANCE1_SELECTED;
					break;
				case 1:
					_danceButtonList[ 1 ].normalSprite = _SPRITE_DANCE2_SELECTED;
					break;
				case 2:
					_danceButtonList[ 2 ].normalSprite = _SPRITE_DANCE3_SELECTED;
					break;
			}
		}

		/// <summary>
		/// キャンセルボタンクリック.
		/// </summary>
		private void _OnClickCancelButton()
		{
			if( _AllowClick == false ) return;

			Close();
		}

		/// <summary>
		/// OKボタンクリック.
		/// </summary>
		private void _OnClickOkButton()
		{
			if( _AllowClick == false ) return;

			// Only OK sets this flag; Cancel, or a direct Close call, leaves it false.
			IsLaunchDance = true;

			Close();
		}

		/// <summary>
		/// フェードイン完了時.
		/// <summary>
		private void _OnFinishedFadeIn()
		{
			_AllowClick = true;
		}

		/// <summary>
		/// フェードアウト完了時.
		/// <summary>
		private void _OnFinishedFadeOut()
		{
			// Raised before Destroy, while Dance and IsLaunchDance can still be read from this
			// popup.
			Closed( this, System.EventArgs.Empty );

			Destroy( gameObject );
		}

		#region public system method

		/// <summary>
		/// ダンス選択ポップアップを表示.
		/// <summary>
		public static DancePopup Show()
		{
			// プレハブを取得・生成
			DancePopup prefab	= Resources.Load<DancePopup>( _PREFAB_PATH );
			// Created without a parent, at the prefab's own transform.
			DancePopup clone	= Instantiate( prefab );

			return clone;
		}

		/// <summary>
		/// ダンス選択ポップアップを閉じる.
		/// <summary>
		public void Close()
		{
			// Blocks further clicks at once, so pressing OK or Cancel twice during the fade-out
			// cannot start a second close.
			_AllowClick = false;

			// Removing the fade-in handler first keeps it from re-enabling clicks when the
			// reversed tween finishes.
			_fadeTweenAlpha.onFinished.Clear();
			_fadeTweenAlpha.onFinished.Add( new EventDelegate( this, "_OnFinishedFadeOut" ) );

			_fadeTweenAlpha.PlayReverse();
			_popupTweenAlpha.PlayReverse();
			_popupTweenScale.PlayReverse();
		}

		#endregion public system method
	}
}
