/*
 * Draws a 12x12 isometric overlay of GridFill cells that shows which floor cells the current edit
 * data covers. Start builds the 144 cells row by row, so cell (x,y) sits at index y*12+x, and then
 * subscribes to EditManager.ChangeCurrentEditData. The handler tracks one EditData at a time and
 * moves its UpdateDisplay subscription to the new target, so each update clears the grid and
 * repaints the footprint. Painting steps each cell from clear to green to red, so red marks a cell
 * covered more than once since the last clear.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Common;

namespace RoomLayout {
	public class InteriorGrid_Floor : MonoBehaviour {
		#region インスペクタ
		[SerializeField]
		private GameObject _root;
		[SerializeField]
		private GridFill _gridFill;
		#endregion

		#region プロパティ
		/// <summary>
		/// Visibility is controlled through the root object, which holds every cell.
		/// </summary>
		public bool IsActive {
			get {
				return _root.activeSelf;
			}
			set {
				_root.SetActive(value);
			}
		}

		private List<GridFill> _GridFillList { get; set; }
		/// <summary>
		/// The only EditData whose UpdateDisplay this object listens to; it is unsubscribed before
		/// it is replaced and in OnDestroy.
		/// </summary>
		private EditData _TargetEditData { get; set; }

		private EditManager _EM {
			get {
				return Common.Singleton<EditManager>.Instance;
			}
		}
		#endregion

		/// <summary>
		/// 初期化処理.
		/// </summary>
		private void Start() {
			_GridFillList = new List<GridFill>();
			
			for (var y = 0; y < 12; y++) {
				for (var x = 0; x < 12; x++) {
					var gridFill = Instantiate(_gridFill);
					gridFill.transform.SetParent(_root.transform, false);
					
					// Example for x=2, y=0: posX = 180 and posY = -72 - 40 = -112.
					var offsetY = -40;
					var posX = ((x - y) * 180) / 2;
					var posY = -((x + y) * 72) / 2 + offsetY;
					
					gridFill.transform.SetLocalPositionXY(posX, posY);
					gridFill.gameObject.SetActive(true);
					
					// The append order matches the y*12+x index that Add(int,int) reads.
					_GridFillList.Add(gridFill);
				}
			}

			// Subscribed only after the list is full, so a handler call never finds missing cells.
			_EM.ChangeCurrentEditData += _EditManager_ChangeCurrentEditData;
		}

		/// <summary>
		/// 終了処理.
		/// </summary>
		private void OnDestroy() {
			_EM.ChangeCurrentEditData -= _EditManager_ChangeCurrentEditData;

			if (_TargetEditData != null) {
				_TargetEditData.UpdateDisplay -= _EditData_UpdateDisplay;
				_TargetEditData = null;
			}
		}

		/// <summary>
		/// カレントデータが変更された時のイベント.
		/// </summary>
		/// <param name="editData">Edit data.</param>
		private void _EditManager_ChangeCurrentEditData(EditData editData) {
			if (editData != null) {
				if (editData is EditData_Item) {
					var editDataItem = editData as EditData_Item;

					// Items in the wall categories leave the floor overlay, its colors and the
					// tracked data as they are; InteriorGrid_Wall shows those.
					if (editDataItem.Item.category_id == "0200" || editDataItem.Item.category_id == "0300") {
						// 壁のアイテムは表示しない.
					}
					else {
						// Other items clear the old footprint, take over the subscription and
						// paint their own footprint; visibility is not changed in this branch.
						ClearFillColor();
						if (_TargetEditData != null) {
							_TargetEditData.UpdateDisplay -= _EditData_UpdateDisplay;
						}

						_TargetEditData = editData;
						editData.UpdateDisplay += _EditData_UpdateDisplay;
						Add(editData);
					}
				}
				else {
					// 表示無し以外の場合.
					ClearFillColor();
					// Data that is not an item, such as an avatar, is shown too, and the overlay
					// is made visible.
					IsActive = true;
					if (_TargetEditData != null) {
						_TargetEditData.UpdateDisplay -= _EditData_UpdateDisplay;
					}
					
					_TargetEditData = editData;
					editData.UpdateDisplay += _EditData_UpdateDisplay;
					
					Add(editData);
				}
			}
			else if (_TargetEditData != null) {
				// 表示なしの場合.
				ClearFillColor();
				
				// Null data clears the colors and drops the subscription, but leaves visibility as
				// it is.
				_TargetEditData.UpdateDisplay -= _EditData_UpdateDisplay;
				_TargetEditData = null;
			}
		}

		/// <summary>
		/// チェック対象のデータが更新された時のイベント.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">Event arguments.</param>
		private void _EditData_UpdateDisplay(object sender, EventArgs e) {
			// Every update repaints from a cleared grid, so the previous position does not linger.
			ClearFillColor();
			
			var editData = sender as EditData;
			
			if (editData != null) {
				// The sender is repainted even if it differs from _TargetEditData.
				Add(editData);
			}
			else if (_TargetEditData != null) {
				_TargetEditData.UpdateDisplay -= _EditData_UpdateDisplay;
				_TargetEditData = null;
			}
		}

		/// <summary>
		/// グリッドの色をクリアする.
		/// </summary>
		public void ClearFillColor() {
			foreach (var item in _GridFillList) {
				item.Color = Color.clear;
			}
		}
		
		/// <summary>
		/// データ情報を元に色を設定する.
		/// </summary>
		/// <param name="editData">Edit data.</param>
		public void Add(EditData editData) {
			if (editData != null) {
				var x = editData.X;
				var y = editData.Y;
				var sizeX = editData.SizeX;
				var sizeY = editData.SizeY;
				var direction = editData.Direction;
				
				// Directions 1 and 2 swap width and depth. For example, a 3x1 item at direction 1
				// covers one column and three rows.
				if (direction == 1 || direction == 2) {
					sizeX = editData.SizeY;
					sizeY = editData.SizeX;
				}
				
				// Covers rows y to y+sizeY-1 and columns x to x+sizeX-1. This matches
				// EditData_Item.ChangeGridPosition, which clamps X by size_y in directions 1 and
				// 2, so the footprint stays inside the 12x12 grid.
				for (var i = y; i < (y + sizeY); i++) {
					for (var j = x; j < (x + sizeX); j++) {
						Add(j, i);
					}
				}
			}
		}
		
		/// <summary>
		/// 座標情報を元に色を設定する.
		/// </summary>
		/// <param name="x">x座標.</param>
		/// <param name="y">y座標.</param>
		public void Add(int x, int y) {
			// Coordinates outside 0 to 11 give an index outside the list, and the indexer throws.
			var gridFill = _GridFillList[y * 12 + x];

			// Clear becomes green, green becomes red, and red stays red.
			if (gridFill.Color == Color.clear) {
				gridFill.Color = Color.green;
			}
			else if (gridFill.Color == Color.green) {
				gridFill.Color = Color.red;
			}
		}
	}
}
