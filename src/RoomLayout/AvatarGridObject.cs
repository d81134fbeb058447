/*
 * Places one avatar on the layout grid as a one-cell grid object whose position, direction and
 * visibility follow its EditData_Avatar. Setting EditDataAvatar subscribes to the data's
 * UpdateDisplay, dropping the previous data's subscription, and OnDestroy drops it too. Each
 * notification shows or hides the panel and collider, moves the object to its cell and reapplies
 * the motion in the current direction. Offsets and depth pass straight through to the avatar
 * panel.
 */
using System;
using Room;
using UnityEngine;

namespace RoomLayout
{
	/// <summary>
	/// One of the player's avatars on the layout grid: shown where its edit data places it.
	/// </summary>
	public class AvatarGridObject : GridObject
	{
		[SerializeField] AvatarPanel _avatarPanel;

		EditData_Avatar _EditDataAvatar;
		float _OffsetX;
		float _OffsetY;

		BoxCollider _Collider
		{
			get { return GetComponent<BoxCollider>() ?? gameObject.AddComponent<BoxCollider>(); }
		}

		public AvatarPanel AvatarPanel
		{
			get { return _avatarPanel; }
		}

		public bool IsEnabledCollider
		{
			set { _Collider.enabled = value; }
		}

		public EditData_Avatar EditDataAvatar
		{
			set
			{
				if (_EditDataAvatar != null)
				{
					_EditDataAvatar.UpdateDisplay -= _EditData_UpdateDisplay;
				}
				_EditDataAvatar = value;
				// The new value must not be null, because it is subscribed to at once.
				_EditDataAvatar.UpdateDisplay += _EditData_UpdateDisplay;
			}
		}

		public override EditData EditData
		{
			get { return _EditDataAvatar; }
		}

		public override float OffsetX
		{
			get { return _OffsetX; }
			set
			{
				_OffsetX = value;
				_avatarPanel.transform.SetLocalPositionX(value);
			}
		}

		public override float OffsetY
		{
			get { return _OffsetY; }
			set
			{
				_OffsetY = value;
				_avatarPanel.transform.SetLocalPositionY(value);
			}
		}

		public override int Depth
		{
			get { return _avatarPanel.Depth; }
			set { _avatarPanel.Depth = value; }
		}

		public override int DepthMax { get { return Depth; } }
		public override int PositionX { get { return _EditDataAvatar.X; } }
		public override int PositionY { get { return _EditDataAvatar.Y; } }
		public override int SizeX { get { return 1; } }
		public override int SizeY { get { return 1; } }
		public override int Direction { get { return _EditDataAvatar.Direction; } }
		public override bool IsAllowLow { get { return false; } }
		public override bool IsAllowHigh { get { return false; } }
		public override int DataOffsetX { get { return 0; } }
		public override int DataOffsetY { get { return 0; } }

		void OnDestroy()
		{
			if (_EditDataAvatar != null)
			{
				_EditDataAvatar.UpdateDisplay -= _EditData_UpdateDisplay;
			}
		}

		void _EditData_UpdateDisplay(object sender, EventArgs e)
		{
			_avatarPanel.gameObject.SetActive(_EditDataAvatar.IsPlacing);
			IsEnabledCollider = _EditDataAvatar.IsPlacing;
			// Isometric placement: X-Y runs across and X+Y runs down, so cell (2,1) lands at x =
			// GRID_W/2, y = -3·GRID_H/2.
			transform.SetLocalPositionXY((PositionX - PositionY) * RoomUtil.GRID_W / 2, -(PositionX + PositionY) * RoomUtil.GRID_H / 2);
			// The motion is reapplied only once the panel has loaded, so that the new direction
			// takes effect.
			if (_EditDataAvatar.IsPlacing && _avatarPanel.IsLoaded)
			{
				_avatarPanel.MotionChange(_avatarPanel.MotionId, Direction);
			}
		}
	}
}
