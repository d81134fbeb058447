/*
 * Rebuilds the trade house's list of tradable items and forwards clicks from its buttons and rows
 * to the owner as events. Setup removes the old rows and creates one TradeItemContainer per
 * received entry. Each row gets the star piece count that _tradeCoinManager reports at that
 * moment. Each row's two buttons are relayed through this class's own events, with the row as
 * sender.
 */
using Common;
using Data;
using System;
using UnityEngine;

namespace SystemTrade
{
	/// <summary>
	/// 交易所トップ：交換アイテム一覧と、つぶ→かけら・アイテム→かけら・メニューのボタン.
	/// </summary>
	public class BodyTop : BaseBehaviour
	{
		[Serializable]
		private class UIComponents
		{
			public UIButton grainToPieceButton;
			public UIButton itemToStarPieceButton;
			public UIButton menuButton;
			public UIGrid tradeItemGrid;
		}

		[SerializeField]
		private UIComponents _ui;

		[SerializeField]
		private TradeCoinManager _tradeCoinManager;

		/// <summary>
		/// Each event starts with an empty handler, so raising it with no subscriber does not
		/// throw.
		/// </summary>
		public event EventHandler OnClickGrainToPieceButton = (sender, e) => { };
		public event EventHandler OnClickItemToStarPieceButton = (sender, e) => { };
		public event EventHandler OnClickMenuButton = (sender, e) => { };
		// sender は押された TradeItemContainer
		public event EventHandler TradeItemContainer_OnClickTradeItemButton = (sender, e) => { };
		public event EventHandler TradeItemContainer_OnClickTradeStarPieceButton = (sender, e) => { };

		public bool IsActive
		{
			set { gameObject.SetActive(value); }
		}

		private void Start()
		{
			IsStart = true;

			_ui.grainToPieceButton.SetOnClickMethod(_OnClickGrainToPieceButton);
			_ui.itemToStarPieceButton.SetOnClickMethod(_OnClickItemToStarPieceButton);
			_ui.menuButton.SetOnClickMethod(_OnClickMenuButton);
		}

		/// <summary>
		/// 交換アイテム一覧を作り直す.
		/// </summary>
		public void Setup(SystemTradeGetTradeItemListReceive receive)
		{
			Transform grid = _ui.tradeItemGrid.transform;
			for (int i = grid.childCount - 1; 0 <= i; i--)
			{
				GameObject child = grid.GetChild(i).gameObject;
				// Hidden before Destroy because destruction is deferred to the end of the frame,
				// so the old rows stop showing at once.
				child.SetActive(false);
				Destroy(child);
			}

			// The count is read once and given to every row, so the rows keep the count as of this
			// Setup until Setup is called again.
			int starPieceCount = _tradeCoinManager.StarPieceCount;
			// A null list is treated as empty, leaving an empty grid.
			TradeItemData[] list = receive.trade_item_list ?? new TradeItemData[0];
			for (int i = 0; i < list.Length; i++)
			{
				TradeItemContainer container = TradeItemContainer.Show(grid);
				container.name = "TradeItemContainer" + i;
				container.Setup(list[i], starPieceCount);
				// Forwards with the row as sender, so a handler can tell which item was pressed.
				container.OnClickTradeItemButton += (sender, e) => TradeItemContainer_OnClickTradeItemButton(sender, e);
				container.OnClickTradeStarPieceButton += (sender, e) => TradeItemContainer_OnClickTradeStarPieceButton(sender, e);
			}
			_ui.tradeItemGrid.Reposition();
		}

		private void _OnClickGrainToPieceButton()
		{
			// Raises the event only; the owner decides what the click does.
			OnClickGrainToPieceButton(this, EventArgs.Empty);
		}

		private void _OnClickItemToStarPieceButton()
		{
			OnClickItemToStarPieceButton(this, EventArgs.Empty);
		}

		private void _OnClickMenuButton()
		{
			OnClickMenuButton(this, EventArgs.Empty);
		}
	}
}
