using UnityEngine;

namespace ScrollListItem
{
	/// <summary>
	/// A row of the scroll list controllers: its object and its height in the table.
	/// </summary>
	public interface IScrollListItem
	{
		GameObject ListItemGameObject { get; }
		int ListItemHeight { get; }
	}
}
