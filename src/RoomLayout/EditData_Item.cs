using Data;
using System;
using UnityEngine;

namespace RoomLayout {
	/// <summary>
	/// ルームレイアウト用アイテム配置単位の編集データ.
	/// </summary>
	public class EditData_Item : EditData {
		#region コンストラクタ
		public EditData_Item() {
		}
		#endregion
		
		#region プロパティ
		/// <summary>
		/// アイテム情報.
		/// </summary>
		public ItemData Item {
			get;
			set;
		}
		/// <summary>
		/// 新規アイテムフラグ.
		/// </summary>
		public bool IsNew { get; set; }
		#endregion
		
		#region Common
		/// <summary>
		/// 編集データレイヤ.
		/// </summary>
		/// <value>The edit data layer.</value>
		public override EditDataLayer EditDataLayer {
			get {
				var ret = EditDataLayer.NonGrid;
				
				switch (Item.category_id) {
				case "0100":		// 壁紙.
					ret = EditDataLayer.NonGrid; // 壁紙はNonGridに表示しないとセレクターがグリッドの上に来て移動できなくなる.
					break;
				case "0200":
				case "0300":		// 窓.
					ret = EditDataLayer.Grid_Wall;
					break;
				case "0400":		// マット.
					ret = EditDataLayer.Grid_Mat;
					break;
				default:
					ret = EditDataLayer.Grid_Floor;
					break;
				}
				
				return ret;
			}
		}
		/// <summary>
		/// アイテム名.
		/// </summary>
		/// <value>The name.</value>
		public override string Name {
			get {
				return Item.name.Replace("<br>", string.Empty);
			}
		}
		/// <summary>
		/// サイズ幅.
		/// </summary>
		/// <value>The size x.</value>
		public override int SizeX {
			get {
				return (int)Item.size_x;
			}
		}
		/// <summary>
		/// サイズ奥行.
		/// </summary>
		/// <value>The size y.</value>
		public override int SizeY {
			get {
				return (int)Item.size_y;
			}
		}
		/// <summary>
		/// 低いアイテム乗せ可能.
		/// </summary>
		/// <value><c>true</c> if is allow low; otherwise, <c>false</c>.</value>
		public override bool IsAllowLow {
			get {
				return Item.stack_type == 1;
			}
		}
		/// <summary>
		/// 高いアイテム乗せ可能.
		/// </summary>
		/// <value><c>true</c> if is allow high; otherwise, <c>false</c>.</value>
		public override bool IsAllowHigh {
			get {
				return Item.stack_type == 2;
			}
		}
		/// <summary>
		/// X方向多少ゆらぎがあるか.
		/// </summary>
		/// <value>The offset x.</value>
		public override int OffsetX {
			get {
				return (int)(Item.right - Item.left);
			}
		}
		/// <summary>
		/// Y方向多少ゆらぎがあるか.
		/// </summary>
		/// <value>The offset y.</value>
		public override int OffsetY {
			get {
				return (int)(Item.up - Item.down);
			}
		}
		#endregion
		
		#region メソッド
		/// <summary>
		/// 位置情報を変更する.
		/// </summary>
		/// <returns>配置管理情報が変更されたかどうか.</returns>
		/// <param name="x">x座標.</param>
		/// <param name="y">y座標.</param>
		public override bool ChangeGridPosition(int x, int y) {
			var ret = false;
			var grid = 12;
			var gridAddX = 0;
			var gridAddY = 0;
			
			if (Item.category_id == "0200" || Item.category_id == "0300") {
				// 壁のアイテムは高さ5マスの範囲に収める.
				var gridAddY2 = 5;
				
				gridAddX = Mathf.Clamp(x, 0, grid - (int)Item.size_x);
				gridAddY = Mathf.Clamp(y, 0, gridAddY2 - (int)Item.size_y);
			}
			else {
				if (Direction == 0 || Direction == 3) {
					gridAddX = Mathf.Clamp(x, 0, grid - (int)Item.size_x);
					gridAddY = Mathf.Clamp(y, 0, grid - (int)Item.size_y);
				}
				else {
					gridAddX = Mathf.Clamp(x, 0, grid - (int)Item.size_y);
					gridAddY = Mathf.Clamp(y, 0, grid - (int)Item.size_x);
				}
			}
			
			if (X != gridAddX || Y != gridAddY) {
				X = gridAddX;
				Y = gridAddY;
				ret = true;
			}
			
			return ret;
		}
		public override bool ChangeNextDirection() {
			var ret = false;

			if (4 <= Item.direction_count) {
				// 回転しながらY軸上下反転.
				switch (Direction) {
				case 0: Direction = 1; break;
				case 1: Direction = 3; break;
				case 2: Direction = 0; break;
				case 3: Direction = 2; break;
				}
				
				ChangeGridPosition(X, Y);
				ret = true;
			}
			else if (2 <= Item.direction_count) {
				// 回転(床用).
				Direction++;
				
				if (Item.direction_count <= Direction) {
					Direction = 0;
				}
				
				ChangeGridPosition(X, Y);
				ret = true;
			}
			
			return ret;
		}

		/// <summary>
		/// 文字列化.
		/// </summary>
		/// <returns>The string.</returns>
		public override string ToString() {
			var strItem = "[" + Item.category_id + "_" + Item.subcategory_id + "_" + Item.item_id + "_v" + Item.bundle_version + "]";
			strItem += "\nSize(" + Item.size_x + ", " + Item.size_y + ")";
			strItem += "\nDirectionCount(" + Item.direction_count + ")";
			
			return string.Format("[EditData_Item: Data={0}] {1}", strItem, base.ToString());
		}
		#endregion
	}
}
