/*
 * Shows one page of the player's items for trading, either the avatar list or the room list, with
 * a filter and page buttons. Setup stores both lists and must run before the other public methods,
 * because _PageCount reads _ItemList, which only _Refresh fills. Every change of list type, filter
 * or page goes through _Refresh. _Refresh loads the saved filter for the current type, rebuilds
 * the filtered list, clamps the page, recreates the grid rows and updates the label and buttons.
 * The buttons only raise events, so the page moves only when the owner calls MovePrevPage or
 * MoveNextPage.
 */
using Common;
using Data;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SystemTrade
{
	/// <summary>
	/// 交易所：手持ちのアイテム一覧（ファッション／家具の切り替え、フィルター、ページ送り）.
	/// </summary>
	public class BodyItemToStarPiece : BaseBehaviour
	{
		/// <summary>
		/// Page size used by both _PageCount and the slice that _Refresh shows.
		/// </summary>
		private const int _ITEM_COUNT_PER_PAGE = 12;

		[Serializable]
		private class UIComponents
		{
			public UIButton filterButton;
			public UIButton changeItemTypeButton;
			public UIButton prevPageButton;
			public UIButton nextPageButton;
			public UIGrid itemGrid;
			public UILabel pageLabel;
			public GameObject emptyLabel;
		}

		[SerializeField]
		private UIComponents _ui;

		/// <summary>
		/// Each event starts with an empty handler, so raising it with no subscriber does not throw
		/// a NullReferenceException.
		/// </summary>
		public event EventHandler OnClickFilterButton = (sender, e) => { };
		public event EventHandler OnClickChangeItemTypeButton = (sender, e) => { };
		public event EventHandler OnClickPrevPageButton = (sender, e) => { };
		public event EventHandler OnClickNextPageButton = (sender, e) => { };
		// sender は押された TradeMyItemContainer
		public event EventHandler TradeMyItemContainer_Click = (sender, e) => { };

		public bool IsActive
		{
			set { gameObject.SetActive(value); }
		}

		/// <summary>
		/// Zero-based, and set only by _Refresh after clamping, so it is always between 0 and
		/// _PageCount - 1.
		/// </summary>
		public int PageIndex { get; private set; }

		private ItemType _ItemType { get; set; }
		private ItemData[] _AvatarItemList { get; set; }
		private ItemData[] _RoomItemList { get; set; }
		/// <summary>
		/// The filtered list of the shown type, replaced on every _Refresh.
		/// </summary>
		private List<ItemData> _ItemList { get; set; }

		private int _PageCount
		{
			// Ceiling division with a floor of 1: 0 items give 1 page, 12 give 1, and 13 give (13
			// + 11) / 12 = 2. An empty list therefore still shows "1/1".
			get { return Mathf.Max(1, (_ItemList.Count + _ITEM_COUNT_PER_PAGE - 1) / _ITEM_COUNT_PER_PAGE); }
		}

		private void Start()
		{
			IsStart = true;

			_ui.filterButton.SetOnClickMethod(_OnClickFilterButton);
			_ui.changeItemTypeButton.SetOnClickMethod(_OnClickChangeItemTypeButton);
			_ui.prevPageButton.SetOnClickMethod(_OnClickPrevPageButton);
			_ui.nextPageButton.SetOnClickMethod(_OnClickNextPageButton);
		}

		/// <summary>
		/// 手持ちアイテム一覧を受け取り、表示中の種類の pageIndex ページを表示する.
		/// </summary>
		public void Setup(SystemTradeGetAvatarItemListReceive avatarItemList, SystemTradeGetRoomItemListReceive roomItemList, int pageIndex)
		{
			// A null item_list becomes an empty array, so the lists kept here are never null.
			_AvatarItemList = avatarItemList.item_list ?? new ItemData[0];
			_RoomItemList = roomItemList.item_list ?? new ItemData[0];
			_Refresh(pageIndex);
		}

		/// <summary>
		/// フィルター画面を開く。決定したら保存して一覧の最初のページに戻る.
		/// </summary>
		public ItemFilterView ShowItemFilterView(Transform parent)
		{
			ItemFilterView view = ItemFilterView.Show(parent);
			view.Setup(_ItemType, _ItemType == ItemType.Avatar ? SystemTradeUtil.LoadFilterAvatar() : SystemTradeUtil.LoadFilterRoom());
			view.Decide += (sender, e) => {
				// The filter is saved under the view's ItemType, and the refresh that follows
				// reloads the filter for _ItemType.
				if (view.ItemType == ItemType.Avatar) SystemTradeUtil.SaveFilterAvatar(view.ItemFilter);
				else SystemTradeUtil.SaveFilterRoom(view.ItemFilter);
				_Refresh(0);
			};
			return view;
		}

		public void ChangeItemType()
		{
			// Any value other than Avatar switches to Avatar, and the new type always opens on its
			// first page.
			_ItemType = _ItemType == ItemType.Avatar ? ItemType.Room : ItemType.Avatar;
			_Refresh(0);
		}

		public void MovePrevPage()
		{
			// On the first page nothing is rebuilt.
			if (0 < PageIndex) _Refresh(PageIndex - 1);
		}

		public void MoveNextPage()
		{
			if (PageIndex < _PageCount - 1) _Refresh(PageIndex + 1);
		}

		private void _Refresh(int pageIndex)
		{
			ItemFilter filter = _ItemType == ItemType.Avatar ? SystemTradeUtil.LoadFilterAvatar() : SystemTradeUtil.LoadFilterRoom();
			_ItemList = filter.GetFilteredItemList(_ItemType, _ItemType == ItemType.Avatar ? _AvatarItemList : _RoomItemList);
			// Clamps an out-of-range request: with 13 items (2 pages), a pageIndex of 5 becomes 1
			// and -1 becomes 0. After a filter change the stored page may exceed the new count,
			// and this keeps it valid.
			PageIndex = Mathf.Clamp(pageIndex, 0, _PageCount - 1);

			Transform grid = _ui.itemGrid.transform;
			for (int i = grid.childCount - 1; 0 <= i; i--)
			{
				GameObject child = grid.GetChild(i).gameObject;
				// The row is hidden first because Destroy only removes it at the end of the frame,
				// so without this the old rows would still show alongside the new ones this frame.
				child.SetActive(false);
				Destroy(child);
			}

			// Page 1 starts at index 12. With 13 items the loop stops at Min(24, 13), so that page
			// shows only item 12.
			int first = PageIndex * _ITEM_COUNT_PER_PAGE;
			for (int i = first; i < Mathf.Min(first + _ITEM_COUNT_PER_PAGE, _ItemList.Count); i++)
			{
				TradeMyItemContainer container = TradeMyItemContainer.Show(grid);
				// Rows are numbered from 0 within the page, not by their index in the list.
				container.name = "TradeMyItemContainer" + (i - first);
				container.Setup(_ItemType, _ItemList[i]);
				// Relays the row's click with the row itself as sender.
				container.Click += (sender, e) => TradeMyItemContainer_Click(sender, e);
			}
			_ui.itemGrid.Reposition();

			// Shown 1-based, for example "2/2" on the last of two pages.
			_ui.pageLabel.text = string.Format("{0}/{1}", PageIndex + 1, _PageCount);
			_ui.prevPageButton.isEnabled = 0 < PageIndex;
			_ui.nextPageButton.isEnabled = PageIndex < _PageCount - 1;
			_ui.emptyLabel.SetActive(_ItemList.Count == 0);
		}

		private void _OnClickFilterButton()
		{
			// Raises the event only; the owner decides what the click does.
			OnClickFilterButton(this, EventArgs.Empty);
		}

		private void _OnClickChangeItemTypeButton()
		{
			OnClickChangeItemTypeButton(this, EventArgs.Empty);
		}

		private void _OnClickPrevPageButton()
		{
			OnClickPrevPageButton(this, EventArgs.Empty);
		}

		private void _OnClickNextPageButton()
		{
			OnClickNextPageButton(this, EventArgs.Empty);
		}
	}
}
