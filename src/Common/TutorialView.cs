/*
 * Shows a header and one tutorial image downloaded from a URL, with a close button that only
 * raises OnClickClose and leaves closing to the listener. Setting TutorialUrl cancels any running
 * download and, once Start has run, starts a new one. Before Start the URL is only stored, and
 * Start begins the download. The running enumerator is kept in _Coroutine so that OnDisable can
 * stop it and OnEnable can resume it, and it clears itself when it finishes.
 */
namespace Common {
	using System;
	using System.Collections;

	using UnityEngine;

	public class TutorialView : MonoBehaviour {

		///////////////////////////////////////////////
		#region ##### 定数

		/// <summary>
		/// プレハブへのパス
		/// </summary>
		private const string _PREFAB_PATH = "Prefabs/Common/TutorialView";

		#endregion


		///////////////////////////////////////////////
		#region ##### event

		/// <summary>
		/// 閉じるボタンが押された時のイベント
		/// </summary>
		public event EventHandler OnClickClose = (sender, e) => { };

		#endregion


		///////////////////////////////////////////////
		#region ##### public プロパティ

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
		/// ヘッダーに表示するテキスト
		/// </summary>
		public string HeaderText {
			get { return _HeaderText; }
			set {
				if( _HeaderText == value ) {
					return;
				}

				_HeaderText = value;
				_RefreshUI_HeaderText();
			}
		}
		[SerializeField] private string _HeaderText;

		/// <summary>
		/// チュートリアル画像のURL
		/// </summary>
		public string TutorialUrl {
			get { return this._TutorialUrl; }
			set {
				if( this._TutorialUrl == value ) {
					return;
				}
				this._TutorialUrl = value;


				// すでに動いていた場合前のはキャンセル
				if( this._Coroutine != null ) {
					// Resetting _IsDownloading as well keeps the next coroutine from waiting
					// forever on the flag the stopped one had set.
					this.StopCoroutine( this._Coroutine );
					this._Coroutine = null;
					this._IsDownloading = false;
				}

				// 開始していればすぐにダウンロードを始めます
				if( this._IsStart && !string.IsNullOrEmpty( this._TutorialUrl ) ) {
					// An empty URL cancels any download without starting a new one.
					this._DownloadTutorial();
				}
			}
		}
		private string _TutorialUrl;

		/// <summary>
		/// 照会を始めていますか？
		/// </summary>
		private bool _IsStart { get; set; }
		/// <summary>
		/// ダウンロード中ですか？
		/// </summary>
		private bool _IsDownloading { get; set; }
		/// <summary>
		/// 進行中のインスタンス
		/// </summary>
		private IEnumerator _Coroutine {
			get {
				return this.__coroutine;
			}
			set {
				this.__coroutine = value;
			}
		}
		private IEnumerator __coroutine = null;
		/// <summary>
		/// ダウンロードで作成したスプライト
		/// </summary>
		private Sprite _DownloadedSprite;

		#endregion


		///////////////////////////////////////////////
		#region ##### Mono変数

		/// <summary>
		/// 移動するUIオブジェクトをひとまといにしたもの
		/// </summary>
		[Serializable]
		private class UIComponents {
			public UILabel headerLabel;
			public UIButton closeButton;
			public UI2DSprite tutorialSprite;
		}
		[SerializeField] private UIComponents _ui;


		#endregion


		///////////////////////////////////////////////
		#region ##### private メソッド

		/// <summary>
		/// 初回UI処理
		/// </summary>
		private void Start() {

			this._IsStart = true;

			// 閉じるボタンのメソッド設定
			this._ui.closeButton.onClick.Clear();
			// OnClickClose already holds an empty handler, so the button can raise it without a
			// null check.
			this._ui.closeButton.onClick.Add( new EventDelegate( this, "_OnClickCloseButton" ) );

			// パネルが開いた時に画像をダウンロードを始めます
			if( !string.IsNullOrEmpty( this._TutorialUrl ) ) {
				this._DownloadTutorial();
			}
		}

		/// <summary>
		/// パネルが開いた時
		/// </summary>
		void OnEnable() {
			// 認識されたらすぐに表示を始めます
			if( _Coroutine != null ) {
				// Starting the same enumerator again resumes it where OnDisable stopped it, rather
				// than restarting the download.
				this.StartCoroutine( this._Coroutine );
			}
		}

		/// <summary>
		/// パネルが閉じた時
		/// </summary>
		void OnDisable() {
			// 画像アセットの読み込み処理を行っているかもしれないので止めます
			if( _Coroutine != null ) {
				this.StopCoroutine( this._Coroutine );
			}
		}

		private void _OnClickCloseButton() {
			this.OnClickClose( this, EventArgs.Empty );
		}

		#endregion


		///////////////////////////////////////////////
		#region static メソッド

		public static TutorialView Show( Transform parent ) {
			// プレハブを読み込みます
			var prefab = Resources.Load<TutorialView>( _PREFAB_PATH );

			// 生成してポップアップをつけます
			var view = UnityEngine.Object.Instantiate<TutorialView>( prefab );
			view.transform.SetParent( parent, false );

			// 完了
			return view;
		}

		#endregion


		///////////////////////////////////////////////
		#region public メソッド

		#endregion


		///////////////////////////////////////////////
		#region private メソッド

		/// <summary>
		/// 画像をダウンロードします
		/// </summary>
		private void _DownloadTutorial() {
			// While an enumerator is held, further calls do nothing, so at most one download runs
			// per view.
			if( this._Coroutine == null ) {
				// リクエストをします
				this._Coroutine = this._DownloadTutorialCoroutine();
				this.StartCoroutine( this._Coroutine );
			}
		}

		/// <summary>
		/// 画像をダウンロードします
		/// </summary>
		private IEnumerator _DownloadTutorialCoroutine() {
			Debug.LogWarning( "1" );
			// ダウンロード制限
			while( this._IsDownloading ) {
				// This waits a frame at a time while another download still has the flag set.
				yield return null;
			}
			Debug.LogWarning( "2" );
			// The flag is claimed before the request so the wait loop above holds back any other
			// download.
			this._IsDownloading = true;


			// 画像の指定
			using( var www = new WWW( this._TutorialUrl ) ) {
				Debug.LogWarning( "3" );
				//画像が取れるまで待機します
				yield return www;
				while( !www.isDone ) {
					yield return null;
				}
				// The component may have been destroyed during the wait; Unity's overloaded ==
				// makes this == null true then, and the coroutine ends.
				Debug.LogWarning( "4" );

				// 削除された場合は処理終了
				if( this == null || this.gameObject == null ) {
					Debug.LogWarning( "5" );
					yield break;
				}

				// 非表示状態の場合は表示した瞬間に表示を始めたいので
				// コルーチンを表示でき得るように再開を乗せます
				if( !this.gameObject.activeSelf ) {
					// When the object is inactive, one extra frame is yielded; the coroutine stops
					// there and the image is applied after OnEnable resumes it.
					yield return null;
				}
				Debug.LogWarning( "6" );


				// On success the whole texture becomes a sprite with a centre pivot; on error only
				// a log line is written and the current image is kept.
				if( string.IsNullOrEmpty( www.error ) ) {

					// 取れた画像を表示へ
					var texture = www.texture;
					var sprite = Sprite.Create( texture, new Rect( 0f, 0f, texture.width, texture.height ), new Vector2( 0.5f, 0.5f ) );
					this._ui.tutorialSprite.sprite2D = sprite;
					if( this._DownloadedSprite != null ) {
						Destroy( this._DownloadedSprite.texture );
						Destroy( this._DownloadedSprite );
					}
					this._DownloadedSprite = sprite;

				} else {
					Debug.LogError( "<WWW> url = " + www.url + "\n" + www.error );
				}
			}
			Debug.LogWarning( "7" );


			// ダウンロード完了
			this._IsDownloading = false;
			// Clearing the enumerator lets a later URL start a new download and stops OnEnable
			// from resuming a finished one.
			this._Coroutine = null;
		}


		#endregion


		///////////////////////////////////////////////
		#region RefreshUI

		void _RefreshUI_Depth() {
			// The depth goes to the UIPanel on this object itself, not to a child.
			var panel = this.GetComponent<UIPanel>();
			if( panel != null ) {
				panel.depth = this._Depth;
			}
		}

		void _RefreshUI_HeaderText() {
			if( this._ui.headerLabel != null ) {
				this._ui.headerLabel.text = this._HeaderText;
			}
		}

		#endregion
	}
}
