/*
 * Builds the two back walls from the sprite of the placed item in subcategory "0101" and rebuilds
 * them when that item changes. Start subscribes to ChangeWallOrFloor, picks the first placed item,
 * and runs _Setup, which waits while another load is running and skips an unchanged item_id. It
 * then loads a sprite pool through SpritePoolManager. On success, the callback builds and shows a
 * new root, then destroys the old root and releases the old pool. _CreateObjects lays one sprite
 * per wall segment on the right side and a flipped, WALL_SHADOW-tinted copy on the left.
 */
using UnityEngine;
using System.Collections;
using Common;
using Data;

namespace RoomLayout {
	public class InteriorWall : MonoBehaviour, IPoolReceiver {
		#region メンバ変数
		/// <summary>
		/// Holds the wall sprites currently on screen; each successful load replaces it.
		/// </summary>
		private GameObject _root;
		#endregion

		#region プロパティ
		private ItemData _ItemData { get; set; }
		private SpritePool _SpritePool { get; set; }
		private bool _IsLoading { get; set; }
		
		private EditManager _EM {
			get {
				return Singleton<EditManager>.Instance;
			}
		}
		
		private SpritePoolManager _SPM {
			get {
				return SingletonMonoBehaviour<SpritePoolManager>.Instance;
			}
		}
		#endregion
		
		#region 定数
		/// <summary>
		/// Segment depth is 100 + x, where x is the segment's start cell from 0 to 11.
		/// </summary>
		private const int _DEPTH = 100;
		
		private string _TARGET_SUBCATEGORY = "0101";

		/// <summary>
		/// Tint applied only to the mirrored left-wall sprites.
		/// </summary>
		public static readonly Color WALL_SHADOW = StringExt.ToColor("D0D0D0");
		#endregion
		
		#region IPoolReceiver
		/// <summary>
		/// Set true while a _Setup call waits behind a running load; cleared when its own load
		/// starts or finishes.
		/// </summary>
		public bool IsSuspended { get; set; }
		#endregion

		#region メソッド
		/// <summary>
		/// 初期化処理.
		/// </summary>
		private void Start() {
			_EM.ChangeWallOrFloor += _EditManager_ChangeWallOrFloor;
			
			ItemData newItem = null;
			
			// The first placed wallpaper is used; if none is placed, _Setup logs an error and
			// loads nothing.
			foreach (var item in _EM.GetItemList_Subcategory(_TARGET_SUBCATEGORY)) {
				if (item.IsPlacing) {
					newItem = item.Item;
					break;
				}
			}
			
			StartCoroutine(_Setup(null, newItem));
		}

		/// <summary>
		/// 終了処理.
		/// </summary>
		private void OnDestroy() {
			if (_SpritePool != null) {
				_SpritePool.Release();
				_SpritePool = null;
			}

			_EM.ChangeWallOrFloor -= _EditManager_ChangeWallOrFloor;
		}
		#endregion
		
		#region メソッド
		/// <summary>
		/// 配置アイテム変更.
		/// </summary>
		/// <param name="newItem">New item.</param>
		public void _EditManager_ChangeWallOrFloor(ItemData oldItem, ItemData newItem) {
			// Only wallpaper changes are handled; floor changes return here.
			if (newItem.subcategory_id != _TARGET_SUBCATEGORY) {
				return;
			}

			StartCoroutine(_Setup(oldItem, newItem));
		}
		
		/// <summary>
		/// 初期化を行う.
		/// </summary>
		/// <param name="oldItem">古い壁紙.</param>
		/// <param name="newItem">新しい壁紙.</param>
		private IEnumerator _Setup(ItemData oldItem, ItemData newItem) {
			// ロード待ち.
			while (_IsLoading) {
				// Yields one frame at a time until the running load's callback clears _IsLoading.
				IsSuspended = true;
				yield return null;
			}
			
			// The same item_id is not reloaded.
			if (_ItemData != null && newItem.item_id == _ItemData.item_id) {
				// 既に最新の壁紙になっていれば何もしない.
				yield break;
			}

			if (newItem == null) {
				Debug.LogError("[ERROR] newItem is null.");
				yield break;
			}

			var url = RoomLayoutUtil.GetUrl_Interior(newItem);
			var version = (int)newItem.bundle_version;
			
			// Set before Load starts, so any _Setup call made meanwhile waits.
			_IsLoading = true;
			IsSuspended = false;

			_SPM.Load(this, url, version, FilterMode.Point, delegate(SpritePool spritePool) {
				// A null pool keeps the current walls and pool, but the flags are still cleared.
				if (spritePool != null) {
					// すでに生成した壁紙を削除する.
					var oldRoot = _root;
					var oldSpritePool = _SpritePool;
					
					_ItemData = newItem;
					_SpritePool = spritePool;
					// The new walls appear before the old root is destroyed, so no frame shows
					// bare walls.
					_CreateObjects();
					_root.SetActive(true);
					
					if (oldRoot != null) {
						oldRoot.SetActive(false);
						Destroy(oldRoot);
						oldRoot = null;
					}
					
					if (oldSpritePool != null) {
						// The old pool is released only after the root that drew its sprites is
						// destroyed.
						oldSpritePool.Release();
						oldSpritePool = null;
					}
				}
				
				IsSuspended = false;
				_IsLoading = false;
			});
		}
		
		/// <summary>
		/// オブジェクト生成.
		/// </summary>
		private void _CreateObjects() {
			_root = new GameObject("Root");
			// Kept inactive while being filled; the load callback activates it.
			_root.SetActive(false);
			_root.transform.SetParent(transform, false);

			var sprite = _SpritePool["0"];
			// Example with a 184-pixel-wide texture: 92 - 2 = 90, and 89 if size_x is 2 or 4.
			var offsetX = (sprite.texture.width / 2) - 2; // HACK: 壁にすき間が見えてしまうので少し左右に移動して見えないように調整.

			if (_ItemData.size_x == 2 || _ItemData.size_x == 4) {
				offsetX--;
			}

			// Example with a texture 300 pixels high and size_x 2: 150 - 72 - 8 = 70.
			var offsetY = (sprite.texture.height / 2) - ((int)(_ItemData.size_x * 72) / 2) - 8; // HACK: 壁の下が開いて見えてしまうので少し下に移動して見えないように調整.
			
			var offsetObjectR = new GameObject("OffsetR");
			offsetObjectR.transform.SetParent(_root.transform, false);
			offsetObjectR.transform.SetLocalPositionXY(offsetX, offsetY);

			var offsetObjectL = new GameObject("OffsetL");
			offsetObjectL.transform.SetParent(_root.transform, false);
			// The left wall uses the negated X offset and the same Y offset, mirroring the right
			// wall.
			offsetObjectL.transform.SetLocalPositionXY(-offsetX, offsetY);
			
			// One segment every size_x cells, so size_x 3 gives segments at x = 0, 3, 6 and 9.
			for (var x = 0; x < 12; x += (int)_ItemData.size_x) {
				var wallRNObject = new GameObject("0");
				wallRNObject.transform.SetParent(offsetObjectR.transform, false);
				// A right segment at x = 3 sits at (270,-108), and its left copy at (-270,-108).
				wallRNObject.transform.SetLocalPositionXY((x * 180) / 2f, (-x * 72) / 2f);

				var sprite2D = wallRNObject.AddComponent<UI2DSprite>();
				sprite2D.sprite2D = sprite;
				sprite2D.MakePixelPerfect();
				// Depth rises along the wall, so later segments draw over earlier ones where they
				// overlap.
				sprite2D.depth = _DEPTH + x;

				var wallRSObject = new GameObject("0");
				wallRSObject.transform.SetParent(offsetObjectL.transform, false);
				wallRSObject.transform.SetLocalPositionXY((-x * 180) / 2f, (-x * 72) / 2f);
				
				sprite2D = wallRSObject.AddComponent<UI2DSprite>();
				sprite2D.sprite2D = sprite;
				sprite2D.MakePixelPerfect();
				sprite2D.depth = _DEPTH + x;
				sprite2D.color = WALL_SHADOW;
				// The left wall reuses the same sprite flipped horizontally, with no separate art.
				sprite2D.flip = UIBasicSprite.Flip.Horizontally;
			}
		}
		#endregion
	}
}
