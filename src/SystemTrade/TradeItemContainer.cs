/*
 * Shows one tradeable item as a cell built from two child buttons, a large item display and a
 * price button, which Show creates in code. The depth and Y-position properties lay those buttons
 * out. Setup fills both buttons from the item data, or clears and disables them for null. It also
 * loads the item picture asynchronously into a sprite pool that the container holds and releases
 * when destroyed. Button clicks are relayed as the container's own events, and
 * ShowTradeItemDetailView builds a detail view from the current name and the pooled sprites.
 */
using Data;
using UnityEngine;
using System.Collections.Generic;

namespace SystemTrade
{
	/// <summary>
	/// 表示要素の、アイテムコンテナ.
	/// </summary>
	public class TradeItemContainer : MonoBehaviour, Common.IPoolReceiver
	{
		#region Define

		/// <summary>
		/// プレハブパス.
		/// </summary>
		private const string _PREFAB_PATH = "Prefabs/SystemTrade/TradeItemContainer";

		#endregion

		#region Property

		/// <summary>
		/// 引換アイテムデータ.
		/// </summary>
		public Data.TradeItemData TradeItemData { get; private set; }

		/// <summary>
		/// 所持している星のかけら数.
		/// </summary>
		private int _StarPieceCount { get; set; }

		[SerializeField]
		private UIComponents _ui;

		/// <summary>
		/// Both getters return null until _SetupComponents has created the buttons.
		/// </summary>
		public Common.ItemDispLargeButton ItemDispLargeButton { get { return _ui.ItemDispLargeButton; } }

		public Common.PriceButton PriceButton { get { return _ui.PriceButton; } }

		// スプライトプールマネージャ.
		private Common.SpritePoolManager _SPM { get { return Common.SingletonMonoBehaviour<Common.SpritePoolManager>.Instance; } }

		/// <summary>
		/// 大きい表示アイテムアイコン用のスプライトプール.
		/// </summary>
		private Common.SpritePool _SpritePool { get; set; }

		/// <summary>
		/// 大きい表示アイテムアイコン用のスプライトプールキー（アイテム取得用）.
		/// </summary>
		private string _SpritePoolKey { get; set; }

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
				if (_Depth == value) { return; }
				_Depth = value;
				_RefreshUI_Depth();
			}
		}

		[SerializeField]
		private int _ItemButtonPositionY;
		/// <summary>
		/// アイテムボタンのY座標.
		/// </summary>
		public int ItemButtonPositionY
		{
			get { return _ItemButtonPositionY; }
			set
			{
				if (_ItemButtonPositionY == value) { return; }
				_ItemButtonPositionY = value;
				// With no button yet, the refresh does nothing; _SetupComponents applies the
				// stored value once the buttons exist.
				_RefreshUI_ItemButtonPositionY();
			}
		}

		[SerializeField]
		private int _StarPieceButtonPositionY;
		/// <summary>
		/// 星のかけらボタンのY座標.
		/// </summary>
		public int StarPieceButtonPositionY
		{
			get { return _StarPieceButtonPositionY; }
			set
			{
				if (_StarPieceButtonPositionY == value) { return; }
				_StarPieceButtonPositionY = value;
				_RefreshUI_StarPieceButtonPositionY();
			}
		}

		/// <summary>
		/// スルー状態か.
		/// </summary>
		public bool IsSuspended { get; set; }

		#endregion

		#region Event

		/// <summary>
		/// 交換アイテムボタンを押したときのイベント.
		/// </summary>
		public event System.EventHandler OnClickTradeItemButton =
			(sender, e) => { };

		/// <summary>
		/// 星のかけらボタンを押したときのイベント.
		/// </summary>
		public event System.EventHandler OnClickTradeStarPieceButton =
			(sender, e) => { };

		#endregion

		#region UI

		/// <summary>
		/// These members are auto-properties, which Unity does not serialize, so the buttons are
		/// always assigned in code.
		/// </summary>
		[System.Serializable]
		private class UIComponents
		{
			/// <summary>
			/// アイテム表示ボタン（大）.
			/// </summary>
			public Common.ItemDispLargeButton ItemDispLargeButton { get; set; }

			/// <summary>
			/// 星のかけら交換数ボタン.
			/// </summary>
			public Common.PriceButton PriceButton { get; set; }
		}

		#endregion

		#region MonoBehaviour functions

		/// <summary>
		/// コンポーネント破棄時.
		/// </summary>
		private void OnDestroy()
		{
			// Releases the pool taken from the last completed load.
			if (_SpritePool != null) {
				_SpritePool.Release();
				_SpritePool = null;
				_SpritePoolKey = null;
			}
		}

		#endregion

		#region Script

		/// <summary>
		/// ボタン（アイテム）が押されたときに呼ばれます
		/// </summary>
		private void _TradeItemButton_Click()
		{
			OnClickTradeItemButton(this, System.EventArgs.Empty);
		}

		/// <summary>
		/// ボタン（かけら）が押されたときに呼ばれます
		/// </summary>
		private void _TradeStarPieceButton_Click()
		{
			OnClickTradeStarPieceButton(this, System.EventArgs.Empty);
		}

		/// <summary>
		/// コンポーネントを生成する.
		/// </summary>
		public static TradeItemContainer Show(Transform parent)
		{
			var prefab = Resources.Load<TradeItemContainer>(_PREFAB_PATH);
			var go = GameObject.Instantiate(prefab) as TradeItemContainer;
			go.transform.SetParent(parent, false);

			// Required here because the child buttons are created in code, not stored in the
			// prefab.
			go._SetupComponents();
			return go;
		}

		/// <summary>
		/// コンポーネント周りのセットアップ.
		/// </summary>
		private void _SetupComponents()
		{
			// アイテム表示ボタン（大）.
			_ui.ItemDispLargeButton = Common.ItemDispLargeButton.Show(this.transform);
			// Handlers are attached once here, so Setup can run any number of times without
			// stacking them.
			_ui.ItemDispLargeButton.Click += _TradeItemButton_Click;

			// 星のかけら交換数ボタン.
			_ui.PriceButton = Common.PriceButton.Show(this.transform, Common.PriceButtonType.SystemTrade);
			_ui.PriceButton.Click += _TradeStarPieceButton_Click;

			// セットアップ.
			_RefreshUI_Depth();
			_RefreshUI_ItemButtonPositionY();
			// The serialized Y values are applied now that the buttons exist; the property setters
			// skip unchanged values and would never reapply them.
			_RefreshUI_StarPieceButtonPositionY();
		}

		/// <summary>
		/// セットアップ処理.
		/// </summary>
		public void Setup(Data.TradeItemData tradeItemData, int starPieceCount)
		{
			// 交換アイテム情報.
			TradeItemData = tradeItemData;

			// 所持している星のかけらの数.
			_StarPieceCount = starPieceCount;

			// 大きいアイテム表示ボタン.
			if (tradeItemData != null) {
				// 大きいアイテムボタン.
				if (_ui.ItemDispLargeButton != null) {
					// Cleared first so the previous item's picture does not show while the new one
					// loads.
					_ui.ItemDispLargeButton.ItemSprite = null;
					_ui.ItemDispLargeButton.IsAnimation = tradeItemData.item_data.IsAnimation();
					_ui.ItemDispLargeButton.IsGet = tradeItemData.item_data.IsGet();
					_ui.ItemDispLargeButton.Rarity = (int)tradeItemData.item_data.rarity;
					// Both lowercase and uppercase br tags become line breaks for the label.
					_ui.ItemDispLargeButton.Name = tradeItemData.name.Replace("<br>", "\n").Replace("<BR>", "\n");
					var url = tradeItemData.GetBundleUrl_SystemTrade_DispLarge();
					int version = (int)tradeItemData.bundle_version;
					// The load is asynchronous. Its callback releases any pool from an earlier
					// Setup, keeps the new one, and takes the sprite stored under the bundle name
					// key.
					_SPM.Load(this, url, version, FilterMode.Bilinear, (spritePool) => {
						if (TradeItemData != tradeItemData) {
							if (spritePool != null) { spritePool.Release(); }
							return;
						}
						if (_SpritePool != null) {
							_ui.ItemDispLargeButton.ItemSprite = null;
							_SpritePool.Release();
						}

						_SpritePool = spritePool;
						_SpritePoolKey = tradeItemData.GetBundleName_SystemTrade_DispLarge();
						_ui.ItemDispLargeButton.ItemSprite = spritePool[_SpritePoolKey];
					});
				}

				// 星のかけら交換数ボタン.
				if (_ui.PriceButton != null) {
					// The price comes from the item data, and the button is enabled.
					_ui.PriceButton.Price = (int)tradeItemData.trade_coin_count;
					_ui.PriceButton.IsEnableButton = true;
				}

			} else {
				// A null item resets every display field and disables the price button, so an
				// empty cell offers no trade.
				if (_ui.ItemDispLargeButton != null) {
					_ui.ItemDispLargeButton.ItemSprite = null;
					_ui.ItemDispLargeButton.IsAnimation = false;
					_ui.ItemDispLargeButton.IsGet = false;
					_ui.ItemDispLargeButton.Rarity = 0;
					_ui.ItemDispLargeButton.Name = null;
				}
				if (_SpritePool != null) {
					_SpritePool.Release();
					_SpritePool = null;
					_SpritePoolKey = null;
				}
				if (_ui.PriceButton != null) {
					_ui.PriceButton.Price = 0;
					_ui.PriceButton.IsEnableButton = false;
				}
			}
		}

		/// <summary>
		/// アイテム詳細表示.
		/// </summary>
		public Common.ItemDetailView ShowTradeItemDetailView(Transform parent)
		{
			// The name is read from the display button, so it reflects the last Setup, with br
			// tags already converted.
			var itemDetailView = Common.ItemDetailView.Show(parent);
			// アイテム名称.
			if (_ui.ItemDispLargeButton != null) {
				itemDetailView.Name = _ui.ItemDispLargeButton.Name;
			}
			// アイテム画像リスト.
			if (_SpritePool != null) {
				var list = new List<Sprite>();
				int spriteCount = _SpritePool.SpriteCount;
				// With at most one sprite, the plain key is used. Otherwise sprites are named
				// key_0, key_1 and so on, and all but the last are listed: 4 sprites give key_0 to
				// key_2.
				if (spriteCount <= 1) {
					list.Add(_SpritePool[_SpritePoolKey]);
				} else {
					// 最後の画像を除く.
					for (int i = 0; i < spriteCount - 1; i++) {
						var key = string.Format("{0}_{1}", _SpritePoolKey, i);
						list.Add(_SpritePool[key]);
					}
				}
				itemDetailView.SpriteList = list;
			}
			return itemDetailView;
		}

		/// <summary>
		/// ユーザーインターフェース：深さ更新.
		/// </summary>
		private void _RefreshUI_Depth()
		{
			// 大きなアイテムボタンの深さ.
			if (_ui.ItemDispLargeButton != null) {
				// The depth is pushed down to both child buttons.
				_ui.ItemDispLargeButton.Depth = _Depth;
			}
			// 星のかけらボタンの深さ.
			if (_ui.PriceButton != null) {
				_ui.PriceButton.Depth = _Depth;
			}
		}

		/// <summary>
		/// ユーザーインターフェース：アイテムボタンのY座標更新.
		/// </summary>
		private void _RefreshUI_ItemButtonPositionY()
		{
			if (_ui.ItemDispLargeButton != null) {
				// Only the local Y changes; X and Z keep the values set by the button's own Show.
				_ui.ItemDispLargeButton.transform.SetLocalPositionY(_ItemButtonPositionY);
			}
		}

		/// <summary>
		/// ユーザーインターフェース：星のかけらボタンのY座標更新.
		/// </summary>
		private void _RefreshUI_StarPieceButtonPositionY()
		{
			if (_ui.PriceButton != null) {
				_ui.PriceButton.transform.SetLocalPositionY(_StarPieceButtonPositionY);
			}
		}

		#endregion
	}
}
