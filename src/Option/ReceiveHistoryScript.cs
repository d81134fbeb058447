using UnityEngine;
using Data;

namespace Option
{
	/// <summary>
	/// A received-reward row: the item's name and how many.
	/// </summary>
	public class ReceiveHistoryScript : MonoBehaviour
	{
		public UILabel nameLabel;
		public UILabel countLabel;

		public void ReceiveHistorySet(ItemData item)
		{
			nameLabel.text = item.name;
			countLabel.text = "×" + item.count;
		}
	}
}
