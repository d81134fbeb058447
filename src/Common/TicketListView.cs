/*
 * Builds a scrollable list of the player's gacha tickets from a prefab, with a header carrying
 * close and help buttons and a loading ring inside the scroll view. Show instantiates the prefab,
 * wires the header buttons, creates the ring, and pushes the current depth and loading state to
 * the widgets. Setup then fills the scroll view with one fixed-height row per ticket, or shows the
 * warning label when the array is empty. One click gate is shared by close and help, so neither
 * acts while the other is in progress.
 */
namespace Common {
	using System;

	using UnityEngine;

	using Data;

	public class TicketListView : RequestBehaviour {

		///////////////////////////////////////////////
		#region public 定数

		/// <summary>
		/// プレハブへのパス
		/// </summary>
		private const string _PREFAB_PATH = "Prefabs/Common/Ticket/TicketListView";

		/// <summary>
		/// ローディングサークルのプレハブへのパス
		/// </summary>
		private const string _PREFAB_PATH_LOADING = "Prefabs/Common/LoadingRings";

		#endregion


		///////////////////////////////////////////////
		#region event

		public event EventHandler Closed;

		#endregion


		///////////////////////////////////////////////
		#region public プロパティ

		/// <summary>
		/// 親はポップアップビューです
		/// その深さの+1です
		/// </summary>
		public int Depth {
			get { return _Depth; }
			set {
				// Equal values return early, so the three panel depths are rewritten only on a
				// real change.
				if( _Depth == value ) {
					return;
				}

				_Depth = value;
				_RefreshUI_Depth();
			}
		}
		[SerializeField] private int _Depth;

		/// <summary>
		/// ローディングサークルの表示状態
		/// </summary>
		public bool IsShowLoading {
			get { return _IsShowLoading; }
			set {
				if( _IsShowLoading == value ) {
					return;
				}

				_IsShowLoading = value;
				_RefreshUI_IsShowLoading();
			}
		}
		[SerializeField] private bool _IsShowLoading;

		/// <summary>
		/// 警告文
		/// </summary>
		public string WarningText {
			get { return _WarningText; }
			set {
				if( _WarningText == value ) {
					return;
				}

				_WarningText = value;
				_RefreshUI_WarningText();
			}
		}
		[SerializeField, Multiline] private string _WarningText = "ガチャチケットを持っていません";

		#endregion


		///////////////////////////////////////////////
		#region private プロパティ

		private bool _IsAllowClick { get; set; }
		private string _HelpText { get; set; }

		#endregion


		///////////////////////////////////////////////
		#region private メソッド

		// Use this for initialization
		void Start() {
			// _IsAllowClick starts false by default, so the header buttons do nothing until Start
			// has run.
			this._IsAllowClick = true;

			// スタート完了
			this.IsStart = true;
		}

		void OnDestroy() {
		}

		private void _OnClickCloseButton() {
			// The gate is cleared before acting, so a second tap in the same frame is ignored.
			if( !this._IsAllowClick ) { return; }
			this._IsAllowClick = false;

			// 破棄される前に削除します
			if( this.Closed != null ) {
				// Closed is raised before Destroy so handlers can still read this view; the gate
				// is never reopened because the object is going away.
				this.Closed( this, EventArgs.Empty );
			}

			// 破棄します
			UnityEngine.Object.Destroy( this.gameObject );
		}

		private void _OnClickHelpButton() {
			if( !this._IsAllowClick ) { return; }
			this._IsAllowClick = false;

			// The help pop-up is parented to this view, so it is destroyed with it. The gate
			// reopens only when OK is pressed, so close is blocked while the note is open.
			var popup = Popup.Show( "使用期限が迫っているチケットから\n表示しています。\n\n使用期限を過ぎると\nチケットは消滅してしまいますので、\nご注意ください。", PopupType.OK, 100, -5f );
			popup.transform.SetParent( this.transform );
			popup.OnClickOk += () => { this._IsAllowClick = true; };
		}

		#endregion


		///////////////////////////////////////////////
		#region static メソッド

		public static TicketListView Show( Transform parent ) {
			// プレハブを読み込みます
			var prefab = Resources.Load<TicketListView>( _PREFAB_PATH );

			// 生成してポップアップをつけます
			var view = UnityEngine.Object.Instantiate<TicketListView>( prefab );
			// Passing false keeps the prefab's local position and scale under the new parent
			// instead of preserving its world placement.
			view.transform.SetParent( parent, false );

			// header
			view._ui.Header = TicketListHeader.Show( view.transform );
			view._ui.Header.Text = "所持ガチャチケット";
			// The close button is added before the help button.
			view._ui.Header.AddRightButton( "bt_neo_close02" ).SetOnClickMethod( view._OnClickCloseButton );
			view._ui.Header.AddRightButton( "bt_neo_help" ).SetOnClickMethod( view._OnClickHelpButton );

			// ローディングサークル用のプレハブを読み込む
			if( view._ui.LoadingRings == null ) {
				var loadingPrefab = Resources.Load<UISprite>( _PREFAB_PATH_LOADING );
				var loading = UnityEngine.Object.Instantiate<UISprite>( loadingPrefab );
				loading.transform.SetParent( view._ui.scrollView.transform, false );
				view._ui.LoadingRings = loading;
			}

			// The refreshes are called directly because the setters skip unchanged values, so
			// serialized defaults would otherwise never reach the widgets.
			view._RefreshUI_Depth();
			view._RefreshUI_IsShowLoading();

			// 完了
			return view;
		}


		[Serializable]
		private class UIComponents {
			public UIPanel panel;
			public UISprite black;
			public UISprite bg;
			public UIScrollView scrollView;
			public UISprite LoadingRings { get; set; }
			public TicketListHeader Header { get; set; }
			public UILabel warningLabel;
		}
		[SerializeField] private UIComponents _ui;

		#endregion


		///////////////////////////////////////////////
		#region public メソッド

		/// <summary>
		/// リストを設定します
		/// </summary>
		public void Setup( GachaTicketData[] gachaTicketList ) {
			// The container carries a collider and UIDragScrollView, so a drag anywhere over the
			// list area scrolls the view.
			var container = new GameObject( "Container" );
			container.layer = this._ui.scrollView.gameObject.layer;
			container.transform.SetParent( this._ui.scrollView.transform, false );
			var boxCol = container.AddComponent<BoxCollider>();

			// ドラッグでスクロールするようにします
			var dsv = container.AddComponent<UIDragScrollView>();

			// 全体のサイズを入れるウィジットです
			var widget = container.AddComponent<UIWidget>();
			// The container is 640 wide and as tall as the scroll panel, and its collider is
			// resized to match, so the whole visible area catches drags.
			widget.width = 640;
			widget.height = (int)this._ui.scrollView.panel.height;

			// 当たり判定も必要なので大きさを合わせます
			widget.ResizeCollider();



			// アイテム1個のサイズ
			int borderHeight_Item = 140;

			int top = 0;
			if( 0 < gachaTicketList.Length ) {
				// Rows are centred from the top down, one row height apart. For a 700-high panel,
				// bottom = (700 - 140) / 2 = 280, so row 0 sits at y 280, row 1 at 140 and row 2
				// at 0.
				int bottom = ( widget.height - borderHeight_Item ) / 2;

				for( int i = 0; i < gachaTicketList.Length; i++ ) {
					var data = gachaTicketList[i];

					// 上からprefabを積んでいきます
					top += borderHeight_Item;

					var item = TicketListItem.Show( widget.transform );
					item.transform.SetLocalPositionY( bottom - i * borderHeight_Item );
					item.Depth = 1;
					item.Setup( data );
					// フッターの線は配布で増えた部分を表すので常に表示にします
					item.IsShowFooterLine = true;
				}


				// Resetting after all rows exist lets the scroll view recompute its bounds and
				// return to the start.
				this._ui.scrollView.ResetPosition();
			} else {
				// 表示する対象が無い場合も表示しておきます
				this._ui.warningLabel.gameObject.SetActive( true );
				// With no tickets the warning label is shown instead, and scrolling is turned off
				// so the empty area cannot be dragged.
				this._ui.scrollView.enabled = false;
			}

		}

		#endregion


		///////////////////////////////////////////////
		#region RefreshUI

		void _RefreshUI_Depth() {
			// Layers stack upward from Depth: the outer panel at Depth, the scroll panel at Depth
			// + 1 and the header at Depth + 2, for example 10, 11 and 12, so the header draws over
			// the rows.
			if( this._ui.panel != null ) {
				this._ui.panel.depth = this._Depth;
			}
			if( this._ui.scrollView != null ) {
				var panel = this._ui.scrollView.GetComponent<UIPanel>();
				if( panel != null ) {
					panel.depth = this._Depth + 1;
				}
			}
			if( this._ui.Header != null ) {
				this._ui.Header.Depth = this._Depth + 2;
			}
		}

		void _RefreshUI_IsShowLoading() {
			// The null checks let the setters run before Show has created the ring or header.
			if( this._ui.LoadingRings != null ) {
				this._ui.LoadingRings.gameObject.SetActive( this._IsShowLoading );
			}
		}

		void _RefreshUI_WarningText() {
			if( this._ui.warningLabel != null ) {
				this._ui.warningLabel.text = this._WarningText;
			}
		}

		#endregion

	}
}
