/*
 * Draws the grid overlay for wall-mounted items as two 12x5 sets of GridFill cells: R for the
 * right wall and L as its mirror image on the left wall. Each set is indexed as row*12+column.
 * Start builds both sets under separate roots and subscribes to EditManager.ChangeCurrentEditData.
 * Only EditData_Item in category 0200 or 0300 is tracked and shown; any other data hides the
 * overlay and drops tracking. While an item is tracked, each of its UpdateDisplay events clears
 * both sets and repaints its footprint, using the R set for direction 0 and the L set for any
 * other direction.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Common;

namespace RoomLayout {
	public class InteriorGrid_Wall : MonoBehaviour {
		#region インスペクタ
		[SerializeField]
		private GameObject _root;
		[SerializeField]
		private GridFill _gridFill;
		#endregion
		
		#region プロパティ
		public bool IsActive {
			get {
				return _root.activeSelf;
			}
			set {
				_root.SetActive(value);
			}
		}
		
		private List<GridFill> _GridFillListL { get; set; }
		private List<GridFill> _GridFillListR { get; set; }
		/// <summary>
		/// Parents for the two mirrored cell sets, so each half can be shifted as a whole.
		/// </summary>
		private GameObject _rootL;
		private GameObject _rootR;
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
			_GridFillListL = new List<GridFill>();
			_GridFillListR = new List<GridFill>();
			
			_rootL = new GameObject("RootL");
			_rootL.transform.SetParent(_root.transform, false);
			// The L cells lie at negative X and the R cells at positive X, so these shifts move
			// each half one unit toward the center line.
			_rootL.transform.SetLocalPositionX(1);
			
			_rootR = new GameObject("RootR");
			_rootR.transform.SetParent(_root.transform, false);
			_rootR.transform.SetLocalPositionX(-1);
			
			// Five rows, matching the 5-row height limit that EditData_Item.ChangeGridPosition
			// applies to wall items.
			for (var y = 0; y < 5; y++) {
				for (var x = 0; x < 12; x++) {
					var offsetX = 46;
					// Each column steps 90 right and 36 down, and each row rises 72. Example for
					// x=3, y=2: posX = 46 + 270 = 316 and posY = -108 + 144 = 36.
					var posX = offsetX + x * 180 / 2;
					var posY = -x * 72 / 2 + y * 72;
					
					var gridFillR = Instantiate(_gridFill);
					gridFillR.transform.SetLocalPositionXY(posX, posY);
					// With worldPositionStays false, SetParent keeps the local position set just
					// before, so that position becomes relative to _rootR.
					gridFillR.transform.SetParent(_rootR.transform, false);
					gridFillR.gameObject.SetActive(true);
					
					_GridFillListR.Add(gridFillR);
					
					// 反転用の壁描画.
					var gridFillL = Instantiate(_gridFill);
					// L cells use the negated X and the flip flag, mirroring the R cell across x =
					// 0.
					gridFillL.IsFlip = true;
					gridFillL.transform.SetLocalPositionXY(-posX, posY);
					gridFillL.transform.SetParent(_rootL.transform, false);
					gridFillL.gameObject.SetActive(true);
					
					_GridFillListL.Add(gridFillL);
				}
			}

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
					
					// Only wall-category items get the overlay, which is made visible and
					// repainted here.
					if (editDataItem.Item.category_id == "0200" || editDataItem.Item.category_id == "0300") {
						// 壁のアイテムのみ表示する.
						ClearFillColor();
						
						IsActive = true;
						
						if (_TargetEditData != null) {
							_TargetEditData.UpdateDisplay -= _EditData_UpdateDisplay;
						}
						_TargetEditData = editData;
						editData.UpdateDisplay += _EditData_UpdateDisplay;
						
						Add(editData);
					}
					else {
						// 壁のアイテム以外は表示しない.
						ClearFillColor();
						// Floor items hide the wall overlay and drop tracking.
						IsActive = false;
						if (_TargetEditData != null) {
							_TargetEditData.UpdateDisplay -= _EditData_UpdateDisplay;
							_TargetEditData = null;
						}
					}
				}
				else {
					// アイテム以外は表示しない.
					ClearFillColor();
					// Non-item data such as an avatar is hidden the same way.
					IsActive = false;
					if (_TargetEditData != null) {
						_TargetEditData.UpdateDisplay -= _EditData_UpdateDisplay;
						_TargetEditData = null;
					}
				}
			}
			else if (_TargetEditData != null) {
				// 表示なしの場合.
				ClearFillColor();
				// Null data hides the overlay only when something was tracked; with nothing
				// tracked the call does nothing.
				IsActive = false;
				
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
			Debug.Log("＠＠＠ きた");
			// Both halves are cleared before repainting, so switching direction leaves no cells
			// lit on the other wall.
			ClearFillColor();
			
			var editData = sender as EditData;
			
			if (editData != null) {
				// Every update makes the overlay visible again before painting.
				IsActive = true;
				Debug.Log("＠＠＠ ぬる");
				Add(editData);
			}
			else if (_TargetEditData != null) {
				IsActive = false;
				_TargetEditData.UpdateDisplay -= _EditData_UpdateDisplay;
				_TargetEditData = null;
			}
		}
		
		/// <summary>
		/// グリッドの色をクリアする.
		/// </summary>
		public void ClearFillColor() {
			foreach (var item in _GridFillListL) {
				item.Color = Color.clear;
			}

			foreach (var item in _GridFillListR) {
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

				// 左右で分かれているので、向きに合った側を有効にする.
				var list = direction == 0 ? _GridFillListR : _GridFillListL;

				for (var i = y; i < (y + sizeY); i++) {
					for (var j = x; j < (x + sizeX); j++) {
						// Example for a 2x2 item at (10,3): it lights indices 46, 47, 58 and 59. Y
						// is clamped to 0..5-size_y, which keeps the row below 5.
						var gridFill = list[i * 12 + j];
						
						// Clear becomes green, green becomes red, and red stays red, so red shows
						// overlap since the last clear.
						if (gridFill.Color == Color.clear) {
							gridFill.Color = Color.green;
						}
						else if (gridFill.Color == Color.green) {
							gridFill.Color = Color.red;
						}
					}
				}
			}
		}
	}
}
