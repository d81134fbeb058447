/*
 * Holds one page's item slots, filled by index by DispAreaManager.
 */
using UnityEngine;

namespace Shop
{
    public class DispManager : MonoBehaviour {
	    public ShopItem[] shopItem;
    }
}
