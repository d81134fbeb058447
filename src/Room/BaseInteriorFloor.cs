/*
 * Shows one floor item of a room as sprites on panels, laid out on an isometric grid from the
 * item's data. When the sprite pool has loaded, `_LoadedSpritePool` picks one of three layouts: an
 * animated sprite, a back sprite plus a front sprite, or a single sprite. It then places the
 * object from its grid position, size and direction. Offsets and depth are kept in fields and
 * pushed to whichever panels exist, so they can be set before or after loading. `Update` runs a
 * swappable delegate that cycles animation frames for animated items only.
 */
using UnityEngine;
using Common;

namespace Room
{
	public class BaseInteriorFloor : InteriorGridObject
	{
		/// <summary>
		/// Seconds per animation frame; 0.35 s after the start gives frame 3 of a four-frame loop.
		/// </summary>
		private const float _ANIMATION_INTERVAL = 0.1f;

		// ラム 床
		private UI2DSprite _Sprite
		{
			get;
			set;
		}

		// ラム 床
		private UIPanel _PanelValue = null;
		/// <summary>
		/// The setter gives a newly assigned panel the stored `_Depth`, so a panel created after
		/// `Depth` was set still draws at the right depth.
		/// </summary>
		private UIPanel _Panel
		{
			get
			{
				return _PanelValue;
			}
			set
			{
				_PanelValue = value;
				if ( value != null )
				{
					value.depth = _Depth;
				}
			}
		}

		// ラム 床（柵・花壇などの前面）
		private UI2DSprite _SpriteFront
		{
			get;
			set;
		}
		private UIPanel _PanelFrontValue = null;
		/// <summary>
		/// The front panel gets `DepthMax`, three above `_Depth`, so fronts draw over the back
		/// panel. It is set only once the back panel exists, which `_LoadedSpritePool` ensures by
		/// creating the back panel first.
		/// </summary>
		private UIPanel _PanelFront
		{
			get
			{
				return _PanelFrontValue;
			}
			set
			{
				_PanelFrontValue = value;
				if ( value != null && _PanelValue != null )
				{
					value.depth = this.DepthMax;
				}
			}
		}

		private float _OffsetX = 0.0f;
		/// <summary>
		/// Moves both panels and refits the collider. The collider is refitted only after `_Sprite`
		/// exists, because `_AdjustCollider` reads it.
		/// </summary>
		public override float OffsetX
		{
			get
			{
				return _OffsetX;
			}
			set
			{
				_OffsetX = value;

				if ( _Panel != null )
				{
					_Panel.transform.SetLocalPositionX( value );
				}
				if ( _PanelFront != null )
				{
					_PanelFront.transform.SetLocalPositionX( value );
				}
				if ( _Sprite != null )
				{
					_AdjustCollider();
				}
			}
		}

		private float _OffsetY = 0.0f;
		public override float OffsetY
		{
			get
			{
				return _OffsetY;
			}
			set
			{
				_OffsetY = value;

				if ( _Panel != null )
				{
					_Panel.transform.SetLocalPositionY( value );
				}
				if ( _PanelFront != null )
				{
					_PanelFront.transform.SetLocalPositionY( value );
				}
				if ( _Sprite != null )
				{
					_AdjustCollider();
				}
			}
		}

		private int _Depth = 0;
		/// <summary>
		/// Pushes the depth to the back panel and `_Widget`, while the front panel always follows
		/// as `DepthMax`.
		/// </summary>
		public override int Depth
		{
			get
			{
				return _Depth;
			}
			set
			{
				_Depth = value;
				if ( _Panel != null )
				{
					_Panel.depth = value;
				}
				if ( _Widget != null )
				{
					_Widget.depth = value;
				}
				if ( _PanelFront != null )
				{
					_PanelFront.depth = this.DepthMax;
				}
			}
		}
		public override int DepthMax
		{
			// プレイヤーよりVy-2 奥かつ岸のタイルよりVy-1以上の近さ
			get
			{
				return _Depth + 3;
			}
		}

		private delegate void OnUpdateDelegate();
		/// <summary>
		/// Starts as a no-op so `Update` does nothing before loading; only animated items replace
		/// it.
		/// </summary>
		private event OnUpdateDelegate _OnUpdate = (() => { });

		private float _AnimationStartTime
		{
			get;
			set;
		}

		private float _AnimationUpdateTime
		{
			get;
			set;
		}

		private int _AnimationFrame
		{
			get;
			set;
		}

		// ============================================================
		// MonoBehaviour
		// ============================================================

		private void Update()
		{
			_OnUpdate();
		}

		// ============================================================
		// override
		// ============================================================

		protected override void _LoadedSpritePool()
		{
			// The layout is chosen in order: `frame_count` above 1 needs key "0_0"; else
			// `multi_image_flag` above 0 needs both "0_b" and "0_f"; else "0". A missing key
			// returns early with no panel, collider fit or positioning.
			if ( 1 < ItemData.frame_count )
			{
				// アニメーションアイテム

				if ( !_SpritePool.ContainsKey( "0_0" ) )
				{
					return;
				}
				
				_Panel = _CreatePanel( this.transform );
				_Sprite = _CreateUI2DSprite( _Panel.transform, _SpritePool[ "0_0" ] );

				_OnUpdate = this._OnUpdate_AnimationItem;
			}
			else if ( 0 < ItemData.multi_image_flag )
			{
				// 前後で画像が異なるアイテム

				if ( !_SpritePool.ContainsKey( "0_b" ) )
				{
					return;
				}
				if ( !_SpritePool.ContainsKey( "0_f" ) )
				{
					return;
				}
				
				_Panel = _CreatePanel( this.transform );
				_Sprite = _CreateUI2DSprite( _Panel.transform, _SpritePool[ "0_b" ] );

				_PanelFront = _CreatePanel( this.transform );
				_SpriteFront = _CreateUI2DSprite( _PanelFront.transform, _SpritePool[ "0_f" ] );
			}
			else
			{
				// 通常

				if ( !_SpritePool.ContainsKey( "0" ) )
				{
					return;
				}
				
				_Panel = _CreatePanel( this.transform );
				_Sprite = _CreateUI2DSprite( _Panel.transform, _SpritePool[ "0" ] );
			}

			// 掲示物
			if ( ItemData.category_id == "1300" )
			{
				// Items with `category_id` "1300" get a note icon under the back panel, and its
				// clicks are reported as clicks on this object.
				var noteIcon = NoteIcon.Show();
				noteIcon.transform.SetParent( _Panel.transform, false );
				noteIcon.Click += ( sender, e ) =>
				{
					this._NotifyClick();
				};
			}

			_AdjustCollider();
			_UpdatePosition();
		}

		private void _OnUpdate_AnimationItem()
		{
			// The first call only records the start time and shows no frame change.
			if ( _AnimationStartTime <= 0 )
			{
				_AnimationStartTime = Time.time;
				return;
			}

			var now = Time.time;
			_AnimationUpdateTime = now - _AnimationStartTime;
			// Elapsed time over the interval, wrapped by `frame_count`: 0.35 s with 4 frames gives
			// 3. The sprite is swapped only when the frame changes, using key prefix "0" for
			// directions 0–1 and "1" otherwise, e.g. "1_3".
			var frame = ( int )( _AnimationUpdateTime / _ANIMATION_INTERVAL ) % ( int )ItemData.frame_count;

			if ( _AnimationFrame != frame )
			{
				_AnimationFrame = frame;
				_Sprite.sprite2D = _SpritePool[ ( ( ItemData.direction < 2 ) ? "0" : "1" ) + "_" + frame ];
				_Sprite.MakePixelPerfect();
			}
		}

		// ============================================================
		// function
		// ============================================================

		protected override void _UpdatePosition()
		{
			// Without the flip option, directions 1 and 3 mirror the sprite in place. With it,
			// `_GetSpriteKey` picks separate "_r" art instead.
			if ( ItemData.horizontal_flip_flag <= 0 )
			{
				var flip = UIBasicSprite.Flip.Nothing;
				if ( ItemData.direction == 1 || ItemData.direction == 3 )
				{
					flip = UIBasicSprite.Flip.Horizontally;
				}
				_Sprite.flip = flip;
				if ( _SpriteFront != null )
				{
					_SpriteFront.flip = flip;
				}
			}

			var spriteKey = _GetSpriteKey( false );
			_Sprite.sprite2D = _SpritePool[ spriteKey ];
			_Sprite.MakePixelPerfect();

			if ( _SpriteFront != null )
			{
				spriteKey = _GetSpriteKey( true );
				_SpriteFront.sprite2D = _SpritePool[ spriteKey ];
				_SpriteFront.MakePixelPerfect();
			}

			var spriteRectHeight = _Sprite.sprite2D.texture.height;
			if ( _SpriteFront != null )
			{
				spriteRectHeight = Mathf.Max( spriteRectHeight, _SpriteFront.sprite2D.texture.height );
			}

			// Isometric projection on 180×72 tiles with integer division. For size 2×1 at position
			// (3,1) with texture height 200: offsetX 45, offsetY 100−108=−8, posX 45+180=225, posY
			// −8−144=−152.
			var tileWidth = 180;
			var tileHeight = 72;

			var sizeX = ( int )ItemData.size_x;
			var sizeY = ( int )ItemData.size_y;

			var offsetX = ( sizeX - sizeY ) * tileWidth / 4;
			var offsetY = spriteRectHeight / 2 - ( sizeX + sizeY ) * tileHeight / 2;
			var posX = offsetX + ( int )( ItemData.position_x - ItemData.position_y ) * tileWidth / 2;
			var posY = offsetY - ( int )( ItemData.position_x + ItemData.position_y ) * tileHeight / 2;
			if ( ItemData.direction == 1
				|| ItemData.direction == 2
			)
			{
				// Directions 1 and 2 mirror the footprint offset, so in that example posX becomes
				// 225−90=135.
				posX -= offsetX * 2;
			}

			this.transform.SetLocalPositionXY( posX, posY );
		}

		/// <returns>The panel.</returns>
		/// <param name="parent">Parent.</param>
		private UIPanel _CreatePanel( Transform parent )
		{
			var gameObject = new GameObject();
			gameObject.transform.SetParent( parent, false );
			var panel = gameObject.AddComponent< UIPanel >();
			return panel;
		}

		/// <returns>The U i2 d sprite.</returns>
		/// <param name="parent">Parent.</param>
		/// <param name="sprite">Sprite.</param>
		private UI2DSprite _CreateUI2DSprite( Transform parent, Sprite sprite )
		{
			var gameObject = new GameObject();
			gameObject.transform.SetParent( parent, false );
			var ui2DSprite = gameObject.AddComponent< UI2DSprite >();
			ui2DSprite.sprite2D = sprite;
			ui2DSprite.MakePixelPerfect();
			return ui2DSprite;
		}

		/// <returns>The sprite key.</returns>
		/// <param name="isFront">If set to <c>true</c> is front.</param>
		private string _GetSpriteKey( bool isFront )
		{
			// The key is a direction prefix, then "_f" or "_b", then "_r". Direction 3 with both
			// flags gives "1_f_r". Animated items always use their first frame, e.g. "0_0".
			var spriteKey = ( ItemData.direction < 2 ) ? "0" : "1";
			if ( ItemData.frame_count <= 1 )
			{
				if ( 0 < ItemData.multi_image_flag )
				{
					spriteKey += ( isFront ) ? "_f" : "_b";
				}
				// 画像左右反転オプションがある時にWEST、SOUTHならば左右反転させる
				if ( 0 < ItemData.horizontal_flip_flag )
				{
					if ( ItemData.direction == 1 || ItemData.direction == 3 )
					{
						spriteKey += "_r";
					}
				}
			}
			else
			{
				spriteKey += "_0";
			}
			return spriteKey;
		}

		private void _AdjustCollider()
		{
			// The collider takes the size of the sprite's texture rect. Its centre is the rect
			// centre measured from the widget's half size, plus the offsets, so it stays on the
			// visible pixels. `_Widget` is matched to the sprite's size.
			var width = _Sprite.sprite2D.textureRect.width;
			var height = _Sprite.sprite2D.textureRect.height;
			var extCenter = new Vector3(
				_Sprite.sprite2D.textureRect.center.x - _Sprite.width / 2 + OffsetX,
				_Sprite.sprite2D.textureRect.center.y - _Sprite.height / 2 + OffsetY,
				0f
			);

			_Widget.width = _Sprite.width;
			_Widget.height = _Sprite.height;

			_Collider.size = new Vector3( width, height, 0f );
			_Collider.center = _Sprite.transform.localPosition + extCenter;
		}
	}
}
