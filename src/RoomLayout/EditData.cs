/**
 * @file EditData.cs
 * @brief 編集データクラス.
 */
using UnityEngine;
using System;

namespace RoomLayout {
	/// <summary>
	/// 編集データクラス.
	/// </summary>
	public abstract class EditData {
		#region イベント
		/// <summary>
		/// 表示更新通知.
		/// </summary>
		public event EventHandler UpdateDisplay = delegate {};
		public event EventHandler PropertyChanged = delegate {};
		#endregion

		#region Common
		/// <summary>
		/// 編集データレイヤ.
		/// </summary>
		/// <value>The edit data layer.</value>
		public abstract EditDataLayer EditDataLayer { get; }
		/// <summary>
		/// アイテム名.
		/// </summary>
		/// <value>The name.</value>
		public abstract string Name { get; }
		/// <summary>
		/// サイズ幅.
		/// </summary>
		/// <value>The size x.</value>
		public abstract int SizeX { get; }
		/// <summary>
		/// サイズ奥行.
		/// </summary>
		/// <value>The size y.</value>
		public abstract int SizeY { get; }
		/// <summary>
		/// 低いアイテム乗せ可能.
		/// </summary>
		/// <value><c>true</c> if is allow low; otherwise, <c>false</c>.</value>
		public abstract bool IsAllowLow { get; }
		/// <summary>
		/// 高いアイテム乗せ可能.
		/// </summary>
		/// <value><c>true</c> if is allow high; otherwise, <c>false</c>.</value>
		public abstract bool IsAllowHigh { get; }
		/// <summary>
		/// X方向多少ゆらぎがあるか.
		/// </summary>
		/// <value>The offset x.</value>
		public abstract int OffsetX { get; }
		/// <summary>
		/// Y方向多少ゆらぎがあるか.
		/// </summary>
		/// <value>The offset y.</value>
		public abstract int OffsetY { get; }
		#endregion
		
		#region プロパティ
		private int _X;
		/// <summary>
		/// 配置情報X.
		/// </summary>
		public int X {
			get {
				return _X;
			}
			set {
				if (_X == value) {
					return;
				}
				
				_X = value;
				_NotifyPropertyChanged();
			}
		}
		private int _Y;
		/// <summary>
		/// 配置情報Y.
		/// </summary>
		public int Y {
			get {
				return _Y;
			}
			set {
				if (_Y == value) {
					return;
				}
				
				_Y = value;
				_NotifyPropertyChanged();
			}
		}
		private int _Direction;
		/// <summary>
		/// 配置情報方向.
		/// </summary>
		public int Direction {
			get {
				return _Direction;
			}
			set {
				if (_Direction == value) {
					return;
				}
				
				_Direction = value;
				_NotifyPropertyChanged();
			}
		}
		private bool _IsPlacing;
		/// <summary>
		/// 配置中フラグ.
		/// </summary>
		public bool IsPlacing {
			get {
				return _IsPlacing;
			}
			set {
				if (_IsPlacing == value) {
					return;
				}
				
				_IsPlacing = value;
				_NotifyPropertyChanged();
			}
		}
		private bool _IsLocked;
		/// <summary>
		/// 触れないフラグ.
		/// </summary>
		public bool IsLocked {
			get {
				return _IsLocked;
			}
			set {
				if (_IsLocked == value) {
					return;
				}
				
				_IsLocked = value;
				_NotifyPropertyChanged();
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
		public abstract bool ChangeGridPosition(int x, int y);
		public abstract bool ChangeNextDirection();

		/// <summary>
		/// 表示更新通知.
		/// </summary>
		public void NotifyUpdateDisplay() {
			UpdateDisplay(this, EventArgs.Empty);
		}

		/// <summary>
		/// プロパティ変更通知.
		/// </summary>
		private void _NotifyPropertyChanged() {
			PropertyChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// 文字列化.
		/// </summary>
		/// <returns>The string.</returns>
		public override string ToString() {
			return string.Format("[EditData: X={0}, Y={1}, Direction={2}, IsPlacing={3}, IsLocked={4}]\n",
				X,
				Y,
				Direction,
				IsPlacing,
				IsLocked);
		}
		#endregion
	}
}
