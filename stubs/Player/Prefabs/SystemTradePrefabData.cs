/*
 * Stand-in for the inspector data of the trade house's prefabs, which is not part of the source:
 * in the filter (ItemFilterView) three sort buttons (new, old, count), the rarity toggles ★1-★3
 * (ids 0-2) and the hide-untradeable toggle (id 200); in the item-to-star-piece popup, a dial
 * that starts at one copy; in the buy popup (the coin shop's too), the text shown once an
 * exchange is done starts hidden.
 */
using Common;
using UnityEngine;

namespace Player
{
	public class SystemTradePrefabData : MonoBehaviour
	{
		void Awake()
		{
			if (name.StartsWith("TradeItemToStarPiecePopup"))
			{
				transform.Find("spinButton").GetComponent<SpinButton>().CountMin = 1;
				return;
			}
			if (name.StartsWith("BuyItemPopup"))
			{
				transform.Find("tradeCompletedLabel").gameObject.SetActive(false);
				return;
			}
			for (int i = 0; i < 3; i++)
			{
				transform.Find("sortButtonGroup/sort" + i).GetComponent<RadioButton>();
				transform.Find("rarityGroup/rarity" + (i + 1)).GetComponent<ToggleButton>().Id = i;
			}
			transform.Find("hideCannotTradeItemButton").GetComponent<ToggleButton>().Id = 200;
		}
	}
}
