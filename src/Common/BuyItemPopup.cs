/*
 * Runs a popup that exchanges an in-game currency for one item. Show loads and instantiates the
 * prefab, and _SetupComponents creates the large item button and three price rows and wires the
 * header and footer buttons. The caller must then pass a SetupInfo to Setup, which picks
 * confirmation or short-of-money mode, fills the rows and loads the item sprites. Button input is
 * ignored until the fade-in ends. In confirmation mode the footer opens an OK/Cancel dialog whose
 * OK raises OnRequestExchange; that subscriber carries out the exchange and calls
 * CompleteExchange, which switches the popup to its completed state.
 */
using System;
using System.Collections.Generic;
using Data;
using UnityEngine;

namespace Common
{
	public class BuyItemPopup : BasePopup, IPoolReceiver
	{
		#region const

		private const string _PREFAB_PATH = "Prefabs/Common/BuyItemPopup/BuyItemPopup";

		#endregion

		#region enum

		/// <summary>
		/// Decides what the footer button does in _OnClickButton and whether closing also raises
		/// TradeCompleted.
		/// </summary>
		private enum PopupMode
		{
			Confirmation,	// 交換可能な状態で確認表示中
			Complete,		// 交換完了時
			ShortOfMoney,	// 通貨不足
		}

		#endregion

		#region field

		[SerializeField] private UIComponents _ui;

		#endregion

		#region UI.

		[Serializable]
		private class UIComponents
		{
			public	UIButton		headerCloseButton;

			public	UIButton		footerButton;
			public	UILabel			footerButtonLabel;

			public	GameObject		itemButtonRoot;

			public	UILabel			labelBodyHead;
			public	UIGrid			tradePriceGrid;

			public	UILabel			tradeCompletedLabel;	// 交換完了時に表示するテキスト

			public	ItemDispLargeButton		ItemDispLargeButton { get; set; }

			private	List<BuyItemPopup_PriceContainer> _PriceList = new List<BuyItemPopup_PriceContainer>();
			public	List<BuyItemPopup_PriceContainer> PriceList
			{
				get { return _PriceList; }
				set	{ _PriceList = value; }
			}
		}

		#endregion

		#region event

		public	event	EventHandler	OnClickCloseButton = delegate {};

		public	event	EventHandler	TradeCompleted = delegate { };

		// 交換ボタンが押された
		// [Attention] 交換処理の実行は、交換処理に関する情報を他オブジェクトが持っているので、そいつが購読する
		public	event	Action<BuyItemPopup>	OnRequestExchange;

		#endregion

		#region private property

		private	SpritePoolManager	_SPM { get { return SingletonMonoBehaviour<SpritePoolManager>.Instance; } }

		#endregion

		#region property

		// ボタン連打を防ぐ
		private	bool			_IsAllowButton { get; set; }

		/// <summary>
		/// Pool holding the item's sprites, loaded in Setup; it is released in OnDestroy or when a
		/// later load replaces it.
		/// </summary>
		private	SpritePool		_SpritePool { get; set; }
		/// <summary>
		/// Base key of the item sprite inside _SpritePool, taken from SetupInfo.BundleName;
		/// multi-sprite pools are read with keys built from it plus an index.
		/// </summary>
		private	string			_SpritePoolKey { get; set; }

		private	PopupMode		_Mode { get; set; }

		private	SetupInfo		_SetupInfo { get; set; }

		public	bool			IsSuspended { get; set; }

		#endregion

		#region class:SetupInfo

		/// <summary>
		/// Input for Setup: the currency held and its display name, the item and its price, the
		/// sprite bundle to load, and the text shown after the exchange.
		/// </summary>
		public class SetupInfo
		{
			// 所持している交換通貨
			public	int		Money { get; set; }
			public	string	MoneyName { get; set; }

			// 交換商品
			public	ItemData	ItemData { get; set; }
			public	string		ItemName { get; set; }
			public	int			ItemPrice { get; set; }

			public	int			BundleVersion { get; set; }
			public	string		BundleName { get; set; }
			public	string		BundleUrl { get; set; }

			public	string		CompletedText { get; set; }
		}

		#endregion

		#region Unity.

		/// <summary>
		/// Releases the sprite pool, if one was loaded, when the popup is destroyed.
		/// </summary>
		private void OnDestroy()
		{
			if( _SpritePool != null )
			{
				_SpritePool.Release();
				_SpritePool = null;
				_SpritePoolKey = null;
			}
		}

		#endregion

		#region UI event delegation.

		/// <summary>
		/// Header close is ignored while input is locked; in completed mode it raises
		/// TradeCompleted before OnClickCloseButton, then closes.
		/// </summary>
		private	void _OnClickCloseButton()
		{
			if( !_IsAllowButton )
			{
				return;
			}
			if( _Mode == PopupMode.Complete )
			{
				TradeCompleted( this, EventArgs.Empty );
			}
			OnClickCloseButton( this, EventArgs.Empty );
			Close();
		}

		private	void _OnClickButton()
		{
			if( !_IsAllowButton )
			{
				return;
			}
			switch( _Mode )
			{
				case PopupMode.Confirmation:
				{
					// Input stays locked from here: Cancel unlocks it, while OK leaves it locked
					// until CompleteExchange sets _IsAllowButton back to true.
					_IsAllowButton = false;
					var text = string.Format( "{0}\nと交換します。\nよろしいですか？", _ui.ItemDispLargeButton.Name );
					var popup = Popup.Show( text, PopupType.OK_Cancel );
					popup.transform.SetParent( transform, false );
					popup.OnClickOk += () =>
					{
						// With no subscriber, OK does nothing and the buttons stay locked.
						if( OnRequestExchange == null )
						{
							return;
						}
						OnRequestExchange.Invoke( this );
					};
					popup.OnClickCancel += () =>
					{
						_IsAllowButton = true;
					};
					break;
				}
				// Same order as the header close: TradeCompleted, then OnClickCloseButton, then
				// Close.
				case PopupMode.Complete:
				{
					TradeCompleted( this, EventArgs.Empty );
					OnClickCloseButton( this, EventArgs.Empty );
					Close();
					break;
				}
				case PopupMode.ShortOfMoney:
				{
					OnClickCloseButton( this, EventArgs.Empty );
					Close();
					break;
				}
			}
		}

		/// <summary>
		/// Opens a detail view of the item's sprites; it needs the sprite pool to have loaded and a
		/// UIRoot above this popup, and keeps input locked until the view raises Closed.
		/// </summary>
		private	void _ItemDispLargeButton_Click()
		{
			if( !_IsAllowButton )
			{
				return;
			}
			if( _SpritePool == null )
			{
				return;
			}
			UIRoot	rootUi = transform.GetComponentInParent<UIRoot>();
			if( rootUi == null )
			{
				return;
			}
			_IsAllowButton = false;
			var spriteList = new List<Sprite>();
			var count = _SpritePool.SpriteCount;
			// A pool of at most one sprite is read by the plain key; otherwise keys are key_index,
			// e.g. SpriteCount 4 reads key_0, key_1 and key_2.
			if( count <= 1 )
			{
				spriteList.Add( _SpritePool[_SpritePoolKey] );
			}
			else
			{
				for( int i = 0; i < count - 1; i++ )
				{
					var key = string.Format( "{0}_{1}", _SpritePoolKey, i );
					spriteList.Add( _SpritePool[key] );
				}
			}
			var view = ItemDetailView.Show( rootUi.transform );
			view.Name = _ui.ItemDispLargeButton.Name;
			view.SpriteList = spriteList;
			view.Closed += ( object sender2, EventArgs e2 ) =>
			{
				_IsAllowButton = true;
			};
		}

		#endregion

		#region Public methods.

		/// <summary>
		/// 新しいインスタンスを生成する。
		/// </summary>
		public static	BuyItemPopup	Show( Transform parent, BuyItemPopupType type )
		{
			// Loads the prefab from Resources and parents the copy without keeping world position,
			// so its local layout is kept under parent.
			var prefab			= Resources.Load<BuyItemPopup>( _PREFAB_PATH );
			var result			= Instantiate( prefab ) as BuyItemPopup;
			result.transform.SetParent( parent, false );
			result._SetupComponents( type );
			return result;
		}

		#endregion

		#region Private methods.

		/// <summary>
		/// Runs once from Show; the three price rows it creates are what Setup requires, so without
		/// tradePriceGrid Setup stops at its count check.
		/// </summary>
		private void _SetupComponents( BuyItemPopupType type )
		{
			if( _ui.itemButtonRoot != null )
			{
				var button	= ItemDispLargeButton.Show( _ui.itemButtonRoot.transform );
				_ui.ItemDispLargeButton = button;
			}

			var grid	= _ui.tradePriceGrid;
			if( grid != null )
			{
				for( int i = 0; i < 3; i++ )
				{
					var container			= BuyItemPopup_PriceContainer.Show( grid.transform, type );
					_ui.PriceList.Add( container );
				}
				grid.Reposition();
			}

			if( _ui.ItemDispLargeButton != null )
			{
				_ui.ItemDispLargeButton.Click	+= _ItemDispLargeButton_Click;
			}

			if( _ui.headerCloseButton != null )
			{
				_ui.headerCloseButton		.SetOnClickMethod( _OnClickCloseButton );
			}

			if( _ui.footerButton != null )
			{
				_ui.footerButton			.SetOnClickMethod( _OnClickButton );
			}
		}

		/// <summary>
		/// Must follow Show. Equal price and money count as enough: Money 500 and ItemPrice 300
		/// give rows 300, 500 and 200 remaining; Money 100 gives rows 300, 100 and a red shortfall
		/// of 200.
		/// </summary>
		public	void	Setup( SetupInfo setupInfo )
		{
			_SetupInfo		= setupInfo;

			var priceList	= _ui.PriceList;
			// Returns before the mode, labels or sprite are set when fewer than three rows exist.
			if( priceList.Count < 3 )
			{
				_DebugLogError( "PriceList.Count (n < 3) : n = " + priceList.Count );
				return;
			}

			// 交換完了テキスト
			if( _ui.tradeCompletedLabel != null )
			{
				_ui.tradeCompletedLabel.text = setupInfo.CompletedText;
			}

			// 交換値段
			bool hasMoney = setupInfo.ItemPrice <= setupInfo.Money;
			if( hasMoney )
			{
				_Mode				= PopupMode.Confirmation;

				if( _ui.labelBodyHead != null )
				{
					_ui.labelBodyHead.text	= "このアイテムと交換しますか？";
				}

				if( _ui.footerButtonLabel != null )
				{
					_ui.footerButtonLabel.text	= "交換";
				}

				var container		= priceList[0];
				container.Description	= string.Format( "交換に必要な{0}", setupInfo.MoneyName );
				container.Price			= setupInfo.ItemPrice;

				container				= priceList[1];
				container.Description	= string.Format( "所持している{0}", setupInfo.MoneyName );
				container.Price			= setupInfo.Money;

				container				= priceList[2];
				container.Description	= string.Format( "交換後の{0}", setupInfo.MoneyName );
				container.Price			= setupInfo.Money - setupInfo.ItemPrice;
				container.PriceColor	= "eb5f5f".ToColor();
			}
			else
			{
				_Mode				= PopupMode.ShortOfMoney;

				if( _ui.labelBodyHead != null )
				{
					_ui.labelBodyHead.text	= string.Format( "{0}が足りません", setupInfo.MoneyName );
					_ui.labelBodyHead.color = "eb5f5f".ToColor();
				}

				if( _ui.footerButtonLabel != null )
				{
					_ui.footerButtonLabel.text	= "OK";
				}

				var container		= priceList[0];
				container.Description	= string.Format( "交換に必要な{0}", setupInfo.MoneyName );
				container.Price			= setupInfo.ItemPrice;

				container				= priceList[1];
				container.Description	= string.Format( "所持している{0}", setupInfo.MoneyName );
				container.Price			= setupInfo.Money;

				container				= priceList[2];
				container.Description	= string.Format( "不足分の{0}", setupInfo.MoneyName );
				container.DescriptionColor	= "eb5f5f".ToColor();
				container.Price			= setupInfo.ItemPrice - setupInfo.Money;
				container.PriceColor	= "eb5f5f".ToColor();
			}

			// アイテムボタン
			_ui.ItemDispLargeButton.Depth			= 2;
			_ui.ItemDispLargeButton.ItemSprite		= null;
			// Animated only when the item has more than one frame.
			_ui.ItemDispLargeButton.IsAnimation		= 1U < setupInfo.ItemData.frame_count;
			// Marked as owned when total_count is above zero.
			_ui.ItemDispLargeButton.IsGet			= 0U < setupInfo.ItemData.total_count;
			_ui.ItemDispLargeButton.Rarity			= (int)setupInfo.ItemData.rarity;
			// Both upper- and lower-case <br> markers become line breaks in the displayed name.
			_ui.ItemDispLargeButton.Name			= setupInfo.ItemName.Replace( "<br>", "\n" ).Replace( "<BR>", "\n" );

			// スプライト
			var bundleUrl		= setupInfo.BundleUrl;
			var bundleVersion	= setupInfo.BundleVersion;
			// The result arrives through the callback: a pool already held is released and the
			// button's sprite cleared before the new pool and key are stored, and a null pool
			// leaves the button without a sprite.
			_SPM.Load( this, bundleUrl, bundleVersion, FilterMode.Bilinear, spritePool =>
			{
				if( _SpritePool != null )
				{
					_ui.ItemDispLargeButton.ItemSprite	= null;
					_SpritePool.Release();
				}
				_SpritePool		= spritePool;
				_SpritePoolKey	= setupInfo.BundleName;
				_ui.ItemDispLargeButton.ItemSprite		= spritePool == null ? null : spritePool[_SpritePoolKey];
			});
		}

		/// <summary>
		/// Called by the OnRequestExchange subscriber once the exchange has succeeded; it unlocks
		/// input, hides the price rows, shows the completion text and turns the footer into an OK
		/// that closes with TradeCompleted.
		/// </summary>
		public	void	CompleteExchange()
		{
			_IsAllowButton		= true;

			_Mode				= PopupMode.Complete;

			if( _ui.labelBodyHead != null )
			{
				_ui.labelBodyHead.text	= "アイテムを交換しました";
			}

			if( _ui.tradePriceGrid != null )
			{
				_ui.tradePriceGrid.gameObject.SetActive( false );
			}

			if( _ui.tradeCompletedLabel != null )
			{
				_ui.tradeCompletedLabel.gameObject.SetActive( true );
			}

			if( _ui.footerButtonLabel != null )
			{
				_ui.footerButtonLabel.text	= "OK";
			}
		}

		/// <summary>
		/// Input is first allowed here, so taps during the fade-in are ignored.
		/// </summary>
		protected override void _OnFinishedFadeIn()
		{
			base._OnFinishedFadeIn();
			_IsAllowButton = true;
		}

		#endregion
	}
}
