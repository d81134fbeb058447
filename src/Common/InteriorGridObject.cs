using System;
using Data;
using Room;
using RoomLayout;
using UnityEngine;

namespace Common
{
	/// <summary>
	/// A piece of furniture on the room's grid: loads its sprites, then draws itself (the subclass);
	/// in the layout editor it follows its edit data and goes when that is no longer placed.
	/// </summary>
	public abstract class InteriorGridObject : GridObject, IPoolReceiver
	{
		public event EventHandler Initialized = delegate {};
		public event EventHandler Click = delegate {};
		public event EventHandler Destroying = delegate {};
		public event EventHandler UpdatedPosition = delegate {};

		RoomLayout.EditData_Item _EditDataItem;

		public ItemData ItemData { get; set; }

		public RoomLayout.EditData_Item EditDataItem
		{
			get { return _EditDataItem; }
			set
			{
				if (_EditDataItem != null)
				{
					_EditDataItem.UpdateDisplay -= _EditData_UpdateDisplay;
				}
				_EditDataItem = value;
				if (value != null)
				{
					value.UpdateDisplay += _EditData_UpdateDisplay;
					_CopyPlacement();
				}
			}
		}

		public override RoomLayout.EditData EditData
		{
			get { return _EditDataItem; }
		}

		public bool IsInitialized { get; private set; }
		public bool IsSuspended { get; set; }
		public virtual float Alpha { get; set; }

		protected SpritePool _SpritePool { get; private set; }
		protected UIWidget _Widget { get; private set; }
		protected BoxCollider _Collider { get; private set; }

		public override int PositionX { get { return (int)ItemData.position_x; } }
		public override int PositionY { get { return (int)ItemData.position_y; } }
		public override int SizeX { get { return (int)ItemData.size_x; } }
		public override int SizeY { get { return (int)ItemData.size_y; } }
		public override int Direction { get { return (int)ItemData.direction; } }
		public override bool IsAllowLow { get { return ItemData.stack_type == 1; } }
		public override bool IsAllowHigh { get { return ItemData.stack_type == 2; } }
		public override int DataOffsetX { get { return (int)(ItemData.right - ItemData.left); } }
		public override int DataOffsetY { get { return (int)(ItemData.up - ItemData.down); } }

		/// <summary>
		/// Makes the wall-hung (0201, 0202, 0301) or floor-standing object for the item under parent;
		/// none for a wallpaper or floor (0100), which InteriorWall and InteriorFloor draw.
		/// </summary>
		public static InteriorGridObject Show(Transform parent, ItemData item)
		{
			if (item == null || item.category_id == "0100")
			{
				return null;
			}
			GameObject o = new GameObject("Interior_" + item.item_id);
			o.transform.SetParent(parent, false);
			InteriorGridObject interior;
			switch (item.subcategory_id)
			{
				case "0201":
				case "0202":
				case "0301":
					interior = o.AddComponent<BaseInteriorWall>();
					break;
				default:
					interior = o.AddComponent<BaseInteriorFloor>();
					break;
			}
			interior.ItemData = item;
			return interior;
		}

		protected abstract void _LoadedSpritePool();

		protected virtual void _UpdatePosition()
		{
		}

		protected void _NotifyClick()
		{
			Click(this, EventArgs.Empty);
		}

		/// <summary>A tap on the furniture (NGUI's click on its collider).</summary>
		void OnClick()
		{
			_NotifyClick();
		}

		void Awake()
		{
			_Widget = gameObject.AddComponent<UIWidget>();
			_Collider = gameObject.AddComponent<BoxCollider>();
		}

		void Start()
		{
			SingletonMonoBehaviour<SpritePoolManager>.Instance.Load(this, RoomLayoutUtil.GetUrl_Interior(ItemData), (int)ItemData.bundle_version, RoomUtil.FILTER_MODE, pool =>
			{
				if (pool == null)
				{
					return;
				}
				_SpritePool = pool;
				_LoadedSpritePool();
				IsInitialized = true;
				Initialized(this, EventArgs.Empty);
			});
		}

		void OnDestroy()
		{
			EditDataItem = null;
			if (_SpritePool != null)
			{
				_SpritePool.Release();
				_SpritePool = null;
			}
		}

		void _EditData_UpdateDisplay(object sender, EventArgs e)
		{
			if (!_EditDataItem.IsPlacing)
			{
				Destroying(this, EventArgs.Empty);
				EditDataItem = null;
				Destroy(gameObject);
				return;
			}
			_CopyPlacement();
			if (IsInitialized)
			{
				_UpdatePosition();
			}
			UpdatedPosition(this, EventArgs.Empty);
		}

		/// <summary>
		/// This object's own copy of the item, placed where its edit data says.
		/// </summary>
		void _CopyPlacement()
		{
			ItemData copy = new ItemData();
			foreach (var field in typeof(ItemData).GetFields())
			{
				field.SetValue(copy, field.GetValue(_EditDataItem.Item));
			}
			copy.position_x = (uint)_EditDataItem.X;
			copy.position_y = (uint)_EditDataItem.Y;
			copy.direction = (uint)_EditDataItem.Direction;
			ItemData = copy;
		}
	}
}
