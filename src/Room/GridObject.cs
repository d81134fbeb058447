/*
 * Base for objects placed on the room grid: it exposes position, size, direction and draw depth,
 * and orders objects for drawing.
 */
using System;
using UnityEngine;

namespace Room
{
	/// <summary>
	/// Something that stands on the room's grid (furniture, avatar); sorts in drawing order, back to front.
	/// </summary>
	public abstract class GridObject : MonoBehaviour, IComparable<GridObject>
	{
		public abstract float OffsetX { get; set; }
		public abstract float OffsetY { get; set; }
		public abstract int Depth { get; set; }
		public abstract int DepthMax { get; }
		public abstract int PositionX { get; }
		public abstract int PositionY { get; }
		public abstract int SizeX { get; }
		public abstract int SizeY { get; }
		public abstract int Direction { get; }
		public abstract bool IsAllowLow { get; }
		public abstract bool IsAllowHigh { get; }
		public abstract int DataOffsetX { get; }
		public abstract int DataOffsetY { get; }

		public virtual RoomLayout.EditData EditData
		{
			get { return null; }
		}

		public int CompareTo(GridObject other)
		{
			// Orders by the diagonal X+Y, then by X: (1,2) precedes (2,2) since 3<4, and (0,3)
			// precedes (1,2) since the sums tie and 0<1.
			int order = (PositionX + PositionY).CompareTo(other.PositionX + other.PositionY);
			return order != 0 ? order : PositionX.CompareTo(other.PositionX);
		}
	}
}
