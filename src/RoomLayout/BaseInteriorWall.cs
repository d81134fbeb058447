/*
 * Shows a wall-mounted interior item as one NGUI panel holding one sprite, placed on the isometric
 * wall grid. When the sprite pool has loaded, _LoadedSpritePool builds the panel and sprite, fits
 * the collider, then positions the object. OffsetX, OffsetY, Depth and Alpha are kept in fields,
 * and each setter also pushes its value to the panel once it exists. Assigning _Panel replays the
 * stored values, so settings made before loading finishes still take effect. Direction 1 mirrors
 * the position and sprite onto the opposite wall.
 */
using UnityEngine;
using Common;
using Data;

namespace RoomLayout {
	public class BaseInteriorWall : InteriorGridObject {
		#region メンバ変数
		private UIPanel _PanelValue;
		private float _OffsetX;
		private float _OffsetY;
		private int _Depth;
		/// <summary>
		/// Starts at 1 so a panel created before any Alpha assignment is fully opaque.
		/// </summary>
		private float _Alpha = 1.0f;
		#endregion

		#region プロパティ
		private UI2DSprite _Sprite { get; set; }
		private UI2DSprite _SpriteFlip { get; set; }

		private UIPanel _Panel {
			get {
				return _PanelValue;
			}
			// Replays the stored depth, alpha and offsets onto the new panel, so values set while
			// loading are not lost.
			set {
				_PanelValue = value;

				if (value != null) {
					value.depth = _Depth;
					value.alpha = _Alpha;
					value.transform.SetLocalPositionX(_OffsetX);
					value.transform.SetLocalPositionY(_OffsetY);
				}
			}
		}
		#endregion

		#region InteriorObject用プロパティ
		public override float OffsetX {
			get {
				return _OffsetX;
			}
			set {
				_OffsetX = value;

				if (_Panel != null) {
					_Panel.transform.SetLocalPositionX(value);
				}

				// The collider is refitted only after the sprite exists, because _AdjustCollider
				// reads _Sprite.
				if (_Sprite != null) {
					_AdjustCollider();
				}
			}
		}

		public override float OffsetY {
			get {
				return _OffsetY;
			}
			set {
				_OffsetY = value;
				
				if (_Panel != null) {
					_Panel.transform.SetLocalPositionY(value);
				}
				
				if (_Sprite != null) {
					_AdjustCollider();
				}
			}
		}

		public override int Depth {
			get {
				return _Depth;
			}

			set {
				_Depth = value;

				if (_Panel != null) {
					_Panel.depth = value;
				}
			}
		}
		public override int DepthMax {
			get {
				return _Depth;
			}
		}

		public override float Alpha {
			get {
				return _Alpha;
			}

			set {
				// Out-of-range values are clamped, so 1.5 stores 1 and -0.2 stores 0.
				_Alpha = Mathf.Clamp(value, 0.0f, 1.0f);

				if (_Panel != null) {
					_Panel.alpha = _Alpha;
				}
			}
		}
		#endregion

		#region メソッド
		/// <summary>
		/// スプライトプールの読み込み完了後の処理.
		/// </summary>
		protected override void _LoadedSpritePool() {
			var sprite = _SpritePool["0"];
			
			var panelObject = new GameObject();
			panelObject.transform.SetParent(transform, false);
			
			// Goes through the property setter, so the stored depth, alpha and offsets are applied
			// here.
			_Panel = panelObject.AddComponent<UIPanel>();
			
			var spriteObject = new GameObject();
			spriteObject.transform.SetParent(panelObject.transform, false);
			
			var sprite2D = spriteObject.AddComponent<UI2DSprite>();
			sprite2D.sprite2D = sprite;
			// Sizes the widget to the sprite's pixels; _AdjustCollider copies that size into
			// _Widget.
			sprite2D.MakePixelPerfect();
			
			_Sprite = sprite2D;
			
			// Collider first, because it needs the sprite; positioning comes last.
			_AdjustCollider();
			_UpdatePosition();
		}
		
		/// <summary>
		/// 位置を更新する.
		/// </summary>
		protected override void _UpdatePosition() {
			var height = _Sprite.sprite2D.texture.height;
			var gridX = 180;
			var gridY = 72;
			// Worked example with size_x 2, texture height 300, PositionX 3, PositionY 1: offsetX
			// = 90, offsetY = 150 - 72 = 78, posX = 90 + 270 = 360, posY = 78 - 108 + 72 = 42.
			var offsetX = (int)ItemData.size_x * gridX / 4;
			var offsetY = height / 2 - (int)ItemData.size_x * gridY / 2;
			var posX = offsetX + PositionX * gridX / 2;
			var posY = offsetY - PositionX * gridY / 2 + PositionY * gridY;
			
			switch (Direction) {
				case 0:
					// When horizontal_flip_flag is positive, the pool supplies separate art ("0"
					// and "0_r"); otherwise the single sprite is mirrored with NGUI's flip.
					if (0 < ItemData.horizontal_flip_flag) {
						_Sprite.sprite2D = _SpritePool["0"];
					}
					else {
						_Sprite.flip = UIBasicSprite.Flip.Nothing;
					}

					break;
					
				case 1:
					if (0 < ItemData.horizontal_flip_flag) {
						_Sprite.sprite2D = _SpritePool["0_r"];
					}
					else {
						_Sprite.flip = UIBasicSprite.Flip.Horizontally;
					}

					// Negating X moves the item to the mirror-image wall on the other side of the
					// center line.
					posX *= -1;
					break;
			}
			
			transform.SetLocalPositionXY(posX, posY);
		}
		
		/// <summary>
		/// コライダーをスプライトに合わせる.
		/// </summary>
		private void _AdjustCollider() {
			var width = _Sprite.sprite2D.textureRect.width;
			var height = _Sprite.sprite2D.textureRect.height;
			// Moves the collider from the widget center to the texture rect's center, plus the
			// current OffsetX/OffsetY.
			var offset = new Vector3(_Sprite.sprite2D.textureRect.center.x - _Sprite.width / 2 + OffsetX, _Sprite.sprite2D.textureRect.center.y - _Sprite.height / 2 + OffsetY, 0);
			
			_Widget.width = _Sprite.width;
			_Widget.height = _Sprite.height;
			
			_Collider.size = new Vector3(width, height, 0);
			_Collider.center = _Sprite.transform.localPosition + offset;
		}
		#endregion
	}
}
