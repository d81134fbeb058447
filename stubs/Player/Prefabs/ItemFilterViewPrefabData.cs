/*
 * Stand-in for the inspector data of the trade house's filter prefab (ItemFilterView), which is
 * not part of the source: three sort buttons (new, old, count), the rarity toggles ★1-★3 (ids
 * 0-2) and the hide-untradeable toggle (id 200).
 */
using Common;
using UnityEngine;

namespace Player
{
	public class ItemFilterViewPrefabData : MonoBehaviour
	{
		void Awake()
		{
			for (int i = 0; i < 3; i++)
			{
				transform.Find("sortButtonGroup/sort" + i).GetComponent<RadioButton>();
				transform.Find("rarityGroup/rarity" + (i + 1)).GetComponent<ToggleButton>().Id = i;
			}
			transform.Find("hideCannotTradeItemButton").GetComponent<ToggleButton>().Id = 200;
		}
	}
}
