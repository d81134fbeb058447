/*
 * Runs a popup that trades grains, the small currency, for pieces, the larger one. Show
 * instantiates the prefab under a parent, and the caller then gives Setup the owned counts and the
 * exchange data. Start wires the buttons, the spin dial and the fade tween, then raises Opening.
 * The buttons stay locked until the fade-in finishes; the tween's finish callback is then swapped
 * so that the reverse play started by Close ends in Closed and destruction. Confirming a nonzero
 * trade shows a confirm popup and sends the request; on reply a done popup appears, and its OK
 * raises TradeCompleted and closes.
 */
using Common;
using UnityEngine;

namespace SystemTrade
{
	/// <summary>
	/// 交換所：星のつぶ→星のかけら.
	/// </summary>
	public class TradeGrainToPiecePopup : Common.RequestBehaviour
	{
		#region Define

		/// <summary>
		/// プレハブパス.
		/// </summary>
		private const string _PREFAB_PATH = "Prefabs/SystemTrade/TradeGrainToPiecePopup";

		#endregion

		#region Property

		/// <summary>
		/// ボタンが押せる状態か.
		/// </summary>
		private bool _IsAllowButton { get; set; }

		[SerializeField]
		private UIComponents _ui;

		/// <summary>
		/// 交換前の、星のつぶの数.
		/// </summary>
		private int _StarGrainCount { get; set; }

		/// <summary>
		/// 交換前の、星のかけらの数.
		/// </summary>
		private int _StarPieceCount { get; set; }

		/// <summary>
		/// 交換データ.
		/// </summary>
		private Data.TradeCoinExchangeData _ExchangeData { get; set; }

		[SerializeField]
		private int _Depth;
		/// <summary>
		/// 深さ.
		/// </summary>
		public int Depth
		{
			get { return _Depth; }
			set
			{
				// Equal values return early, so the panel is only touched on a real change.
				if (_Depth == value) { return; }
				_Depth = value;
				_RefreshUI_Depth();
			}
		}

		/// <summary>
		/// 交換回数.
		/// </summary>
		private int _FreeCount
		{
			get
			{
				// The number of whole exchanges the owned grains cover, by integer division: 250
				// grains at 100 per exchange gives 2, and the 50 left over cannot be traded. Setup
				// must have assigned _ExchangeData, with a nonzero count, before this is read.
				return (_StarGrainCount / (int)_ExchangeData.count);
			}
		}

		/// <summary>
		/// スピンボタンのカウント.
		/// </summary>
		private int _SpinButtonCount
		{
			get
			{
				// Dial value in grains, or 0 when no dial is assigned, so callers need no null
				// check of their own.
				return (_ui.spinButton != null ? _ui.spinButton.Count : 0);
			}
		}

		#endregion

		#region Event

		/// <summary>
		/// クローズボタンを押したときのイベント.
		/// </summary>
		public event System.EventHandler OnClickCloseButton =
			(sender, e) => { };
		/// <summary>
		/// ポップ アップ開始時のイベント.
		/// </summary>
		public event System.EventHandler Opening =
			(sender, e) => { };
		/// <summary>
		/// ポップ アップし終わった時のイベント.
		/// </summary>
		public event System.EventHandler Opened =
			(sender, e) => { };
		/// <summary>
		/// ポップ ダウン開始時のイベント.
		/// </summary>
		public event System.EventHandler Closing =
			(sender, e) => { };
		/// <summary>
		/// ポップ アップしてからダウンし終わったあとのイベント.
		/// </summary>
		public event System.EventHandler Closed =
			(sender, e) => { };
		/// <summary>
		/// アイテム交換が完了した時のイベント.
		/// </summary>
		public event System.EventHandler TradeCompleted =
			(sender, e) => { };

		#endregion

		#region UI

		[System.Serializable]
		private class UIComponents
		{
			/// <summary>
			/// パネル.
			/// </summary>
			public UIPanel panel;

			/// <summary>
			/// フェードのアルファ値アニメーション.
			/// </summary>
			public TweenAlpha tweenerFadeAlpha;
			/// <summary>
			/// ポップアップのアルファ値アニメーション.
			/// </summary>
			public TweenAlpha tweenerPopupAlpha;
			/// <summary>
			/// ポップアップのスケールアニメーション.
			/// </summary>
			public TweenScale tweenerPopupScale;

			/// <summary>
			/// ヘッダー：閉じるボタン.
			/// </summary>
			public UIButton headerCloseButton;
			/// <summary>
			/// フッター：交換ボタン.
			/// </summary>
			public UIButton footerOkButton;

			/// <summary>
			/// アイテム：無料枠のタイトルラベル.
			/// </summary>
			public UILabel itemFreeCountTitleLabel;
			/// <summary>
			/// アイテム：無料枠.
			/// </summary>
			public UILabel itemFreeCountLabel;
			/// <summary>
			/// アイテム：合計数のタイトルラベル.
			/// </summary>
			public UILabel itemTotalCountTitleLabel;
			/// <summary>
			/// アイテム：合計数.
			/// </summary>
			public UILabel itemTotalCountLabel;

			/// <summary>
			/// 交換数増減ダイアル.
			/// </summary>
			public Common.SpinButton spinButton;

			/// <summary>
			/// 交換前の数ラベル.
			/// </summary>
			public UILabel starPieceBeforeLabel;
			/// <summary>
			/// 交換後の数ラベル.
			/// </summary>
			public UILabel starPieceAfterLabel;

			/// <summary>
			/// 交換可能な場合のグループ.
			/// </summary>
			public GameObject confirmGroup;
			/// <summary>
			/// 交換不可能な場合のグループ.
			/// </summary>
			public GameObject cannotTradeGroup;

			/// <summary>
			/// 通信中フェード.
			/// </summary>
			public GameObject requestingFade;
		}

		#endregion

		#region MonoBehaviour functions

		private void Start()
		{
			IsStart = true;

			// 閉じるボタンが押された時の処理.
			if (_ui.headerCloseButton != null) {
				_ui.headerCloseButton.SetOnClickMethod(_OnClickCloseButton);
			}
			// OKボタンが押された時の処理.
			if (_ui.footerOkButton != null) {
				_ui.footerOkButton.SetOnClickMethod(_OnClickOkButton);
			}

			// スピンボタンのイベント登録.
			if (_ui.spinButton != null) {
				_ui.spinButton.ChangeCount += _SpinButton_ChangeCount;
			}

			// ポップアップフェードのアニメーション終了時の処理.
			if (_ui.tweenerFadeAlpha != null) {
				// The callback is bound by method name and first points at the fade-in handler.
				// That handler rebinds it, so the same tween drives both opening and closing.
				_ui.tweenerFadeAlpha.SetOnFinished(new EventDelegate(this, "_OnFinishedTweenFadeAlpha_FadeIn"));
			}

			// Setup, when called right after Show, has already run by the time Start raises
			// Opening.
			Opening(this, System.EventArgs.Empty);
		}

		#endregion

		#region Script

		/// <summary>
		/// 閉じるボタンが押された時の処理.
		/// </summary>
		private void _OnClickCloseButton()
		{
			// Ignored until the fade-in finishes, and while a confirm or a close is in progress.
			if (_IsAllowButton == false) { return; }

			OnClickCloseButton(this, System.EventArgs.Empty);
			Close();
		}

		/// <summary>
		/// OKボタンが押された時の処理.
		/// </summary>
		private void _OnClickOkButton()
		{
			if (_IsAllowButton == false) { return; }

			// With no affordable exchange, OK simply closes the popup.
			if (0 < _FreeCount) {
				// Locked at once so repeated taps cannot open a second confirm popup; only Cancel
				// unlocks it again.
				_IsAllowButton = false;

				int tradeGrainCount    = 0;
				int tradePieceCount    = 0;
				if (_ui.spinButton != null) {
					// The dial counts grains in steps of the exchange rate, so dividing by the
					// rate gives pieces: 300 grains at 100 per exchange gives 3.
					tradeGrainCount = _SpinButtonCount;
					tradePieceCount = (tradeGrainCount / (int)_ExchangeData.count);
				}

				// 確認ポップアップを表示.
				string message = string.Format("星のつぶ{0:N0}個を\n星のかけら{1:N0}個へ\n交換しますか？",
					tradeGrainCount, tradePieceCount);
				Common.Popup popup = Common.Popup.Show(message, Common.PopupType.OK_Cancel, 100, -5f);
				// Passing false keeps the confirm popup's local layout under this popup, and it is
				// destroyed along with it.
				popup.transform.SetParent(transform, false);
				popup.OnClickOk += () => {

					// onDone captures tradePieceCount from the moment of confirmation, so the done
					// message shows the amount that was actually requested.
					System.Action onDone = () => {
						string messageDone = string.Format("星のかけら{0:N0}個に\n交換しました", tradePieceCount);
						Common.Popup popupDone = Common.Popup.Show(messageDone, Common.PopupType.OK, 100, -5f);
						popupDone.transform.SetParent(transform, false);
						popupDone.OnClickOk += () => {
							// TradeCompleted fires only after the player acknowledges the done
							// popup, and before Close starts the fade-out.
							TradeCompleted(this, System.EventArgs.Empty);
							Close();
						};
					};

					// WebAPI リクエスト.
					_RequestSystemTradeExchangeCoinExecute(onDone);
				};
				popup.OnClickCancel += () => {
					// Cancel is the only path that unlocks the buttons after a confirm; after OK
					// they stay locked through the request and the close.
					_IsAllowButton = true;
				};

			} else {
				Close();
			}
		}

		/// <summary>
		/// ポップアップTween終了時の処理.
		/// </summary>
		private void _OnFinishedTweenFadeAlpha_FadeIn()
		{
			// The buttons unlock only here, once the opening fade has completed.
			_IsAllowButton = true;

			// TweenのFinishedEvent上書き.
			if (_ui.tweenerFadeAlpha != null) {
				// After this rebind, the tween's next finish, caused by Close's reverse play, runs
				// the fade-out handler.
				_ui.tweenerFadeAlpha.SetOnFinished(new EventDelegate(this, "_OnFinishedTweenFadeAlpha_FadeOut"));
			}
			Opened(this, System.EventArgs.Empty);
		}

		/// <summary>
		/// ポップダウンTween終了時の処理.
		/// </summary>
		private void _OnFinishedTweenFadeAlpha_FadeOut()
		{
			Closed(this, System.EventArgs.Empty);
			// Destroying the GameObject also removes the confirm and done popups parented to it.
			Destroy(gameObject);
		}

		/// <summary>
		/// スピンボタンの値が変わった時のイベント.
		/// </summary>
		private void _SpinButton_ChangeCount(object sender, System.EventArgs e)
		{
			// スピンボタンの値更新を検知して、星のつぶ残数が変更される.
			var spinButton = sender as Common.SpinButton;
			// Shows the grains left after the trade: 250 owned with the dial at 200 shows 50.
			_SetStarGrainAfter(_StarGrainCount - spinButton.Count);
		}

		/// <summary>
		/// 交換ポップアップを作る
		/// </summary>
		public static TradeGrainToPiecePopup Show(UnityEngine.Transform parent)
		{
			// The returned instance still needs Setup before it shows any counts.
			var prefab = Resources.Load<TradeGrainToPiecePopup>(_PREFAB_PATH);
			var obj = Instantiate(prefab) as TradeGrainToPiecePopup;
			obj.transform.SetParent(parent, false);
			return obj;
		}

		/// <summary>
		/// ポップアップ表示時の初期化を行う.
		/// </summary>
		public void Setup(int starGrainCount, int starPieceCount, Data.TradeCoinExchangeData exchangeData)
		{
			// 所持数と交換データ.
			_StarGrainCount = starGrainCount;
			_StarPieceCount = starPieceCount;
			_ExchangeData = exchangeData;

			// 交換回数.
			if (0 < _FreeCount) {
				// The order matters here. _SetFreeCount sets the dial first, so _SpinButtonCount
				// reads its initial value: with 250 grains at 100, the dial spans 100 to 200 and
				// the after label shows 150.
				_SetFreeCount(_FreeCount);
				_SetTotalCount(_StarGrainCount);
				_SetStarGrainBefore(_StarGrainCount);
				_SetStarGrainAfter(_StarGrainCount - _SpinButtonCount);
			} else {
				// When not even one exchange is affordable, the confirm group is hidden, the
				// cannot-trade group is shown, and _SetFreeCount styles the zero count.
				if (_ui.confirmGroup != null) { _ui.confirmGroup.SetActive(false); }
				if (_ui.cannotTradeGroup != null) { _ui.cannotTradeGroup.SetActive(true); }
				_SetFreeCount(_FreeCount);
				_SetTotalCount(_StarGrainCount);
			}
		}

		/// <summary>
		/// ポップアップを閉じる.
		/// </summary>
		public void Close()
		{
			// ボタンのロック.
			_IsAllowButton = false;
			// アルファ値アニメーション.
			_TweenerPlayReverse(_ui.tweenerFadeAlpha);
			// アルファ値アニメーション.
			_TweenerPlayReverse(_ui.tweenerPopupAlpha);
			// スケールアニメーション.
			_TweenerPlayReverse(_ui.tweenerPopupScale);

			// Close only reverses the tweens; the fade-out handler destroys the object later, so
			// Closing is always raised before Closed.
			Closing(this, System.EventArgs.Empty);
		}

		/// <summary>
		/// システムトレード：交換コイン交換実行.
		/// </summary>
		private void _RequestSystemTradeExchangeCoinExecute(System.Action onDone)
		{
			if (_ui.spinButton == null) { _DebugLogError("_ui.spinButton is null."); return; }

			var send = new Data.SystemTradeExchangeCoinExecuteSend();
			send.exchange_id = _ExchangeData.exchange_id;
			// The server receives a number of exchanges, not grains: the dial value divided by its
			// step, so 200 / 100 sends 2.
			send.exchange_count = (uint)(_ui.spinButton.Count / _ui.spinButton.CountIncremental);

			var url = Common.StaticManager.URL_SYSTEM_TRADE_EXCHANGE_COIN_EXECUTE;
			// The requesting overlay covers the popup while the request is pending, and it is
			// hidden before onDone runs.
			_ui.requestingFade?.SetActive(true);
			_CommonSend<Data.SystemTradeExchangeCoinExecuteReceive>(send, url, (receive) => {
				_ui.requestingFade?.SetActive(false);
				onDone();
			});
		}

		/// <summary>
		/// 交換回数の設定.
		/// </summary>
		private void _SetFreeCount(int count)
		{
			// For a positive count, the dial starts at one exchange's worth of grains and moves in
			// whole exchanges: 2 exchanges at 100 give Count 100, min 100, max 200 and step 100.
			if (0 < count) {
				// スピンボタンの範囲設定.
				if (_ui.itemFreeCountLabel != null) { _ui.itemFreeCountLabel.text = string.Format("{0:N0}個", count); }
				if (_ui.spinButton != null) {
					int exchangeCount = (int)(_ExchangeData.count);
					_ui.spinButton.Count = exchangeCount;
					_ui.spinButton.CountMin = exchangeCount;
					_ui.spinButton.CountMax = (count * exchangeCount);
					_ui.spinButton.CountIncremental = exchangeCount;
				}

			} else {
				// 交換回数ゼロ.
				if (_ui.itemFreeCountTitleLabel != null) { _ui.itemFreeCountTitleLabel.color = Common.StringExt.ToColor("eb5f5f"); }
				// In the zero case, the title and the value get the same fixed color, and the dial
				// is left as it is.
				if (_ui.itemFreeCountLabel != null) { _ui.itemFreeCountLabel.text = string.Format("{0:N0}個", count); _ui.itemFreeCountLabel.color = Common.StringExt.ToColor("eb5f5f"); }
			}
		}

		/// <summary>
		/// 合計数の設定.
		/// </summary>
		private void _SetTotalCount(int count)
		{
			if (_ui.itemTotalCountLabel != null) { _ui.itemTotalCountLabel.text = string.Format("{0:N0}個", count); }
		}

		/// <summary>
		/// 交換前の数の設定.
		/// </summary>
		private void _SetStarGrainBefore(int count)
		{
			if (_ui.starPieceBeforeLabel != null) { _ui.starPieceBeforeLabel.text = string.Format("{0:N0}個", count); }
		}

		/// <summary>
		/// 交換後の数の設定.
		/// </summary>
		private void _SetStarGrainAfter(int count)
		{
			// Callers pass the grain count left after the trade.
			if (_ui.starPieceAfterLabel != null) { _ui.starPieceAfterLabel.text = string.Format("{0:N0}個", count); }
		}

		/// <summary>
		/// ユーザーインターフェース：深さの更新.
		/// </summary>
		private void _RefreshUI_Depth()
		{
			if (_ui.panel != null) { _ui.panel.depth = _Depth; }
		}

		/// <summary>
		/// TweenerのPlay forward.
		/// </summary>
		private void _TweenerPlayForward(UITweener tweener)
		{
			if (tweener != null) { tweener.PlayForward(); }
		}
		/// <summary>
		/// TweenerのPlay reverse.
		/// </summary>
		private void _TweenerPlayReverse(UITweener tweener)
		{
			// Null tweens are skipped, so Close works with any subset of animations assigned.
			if (tweener != null) { tweener.PlayReverse(); }
		}

		#endregion
	}
}
