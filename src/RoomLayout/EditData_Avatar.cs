using System;
using UnityEngine;

namespace RoomLayout {
	/// <summary>
	/// ルームレイアウト用アバター配置単位の編集データ.
	/// </summary>
	public class EditData_Avatar : EditData {
		#region コンストラクタ
		public EditData_Avatar() {
		}
		#endregion

		#region プロパティ
		/// <summary>
		/// アバター情報.
		/// </summary>
		public AvatarGridObject Avatar {
			get;
			set;
		}
		#endregion

		#region Common
		/// <summary>
		/// 編集データレイヤ.
		/// </summary>
		/// <value>The edit data layer.</value>
		public override EditDataLayer EditDataLayer {
			get {
				return EditDataLayer.Grid_Floor;
			}
		}
		/// <summary>
		/// アイテム名.
		/// </summary>
		/// <value>The name.</value>
		public override string Name {
			get {
				return Avatar.AvatarPanel.AvatarName.Replace("<br>", string.Empty);
			}
		}
		/// <summary>
		/// サイズ幅.
		/// </summary>
		/// <value>The size x.</value>
		public override int SizeX {
			get {
				return 1;
			}
		}
		/// <summary>
		/// サイズ奥行.
		/// </summary>
		/// <value>The size y.</value>
		public override int SizeY {
			get {
				return 1;
			}
		}
		/// <summary>
		/// 低いアイテム乗せ可能.
		/// </summary>
		/// <value><c>true</c> if is allow low; otherwise, <c>false</c>.</value>
		public override bool IsAllowLow {
			get {
				return false;
			}
		}
		/// <summary>
		/// 高いアイテム乗せ可能.
		/// </summary>
		/// <value><c>true</c> if is allow high; otherwise, <c>false</c>.</value>
		public override bool IsAllowHigh {
			get {
				return false;
			}
		}
		/// <summary>
		/// X方向多少ゆらぎがあるか.
		/// </summary>
		/// <value>The offset x.</value>
		public override int OffsetX {
			get {
				return 0;
			}
		}
		/// <summary>
		/// Y方向多少ゆらぎがあるか.
		/// </summary>
		/// <value>The offset y.</value>
		public override int OffsetY {
			get {
				return 0;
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
			var gridAddX = Mathf.Clamp(x, 0, grid - 1);
			var gridAddY = Mathf.Clamp(y, 0, grid - 1);
			
			if (X != gridAddX || Y != gridAddY) {
				X = gridAddX;
				Y = gridAddY;
				ret = true;
			}
			
			return ret;
		}
		public override bool ChangeNextDirection() {
			switch (Direction) {
				case 0: Direction = 1; break;
				case 1: Direction = 3; break;
				case 2: Direction = 0; break;
				case 3: Direction = 2; break;
			}
			
			return true;
		}

		/// <summary>
		/// 文字列化.
		/// </summary>
		/// <returns>The string.</returns>
		public override string ToString() {
			return string.Format("[EditData_Item: AvatarId={0}] {1}", Avatar.AvatarPanel.AvatarId, base.ToString());
		}
		#endregion
	}
}
