/*
 * Holds list filter settings: a sort mode, one on/off flag per rarity 1 to 3, one flag per
 * category, and a switch that hides untradeable items. The constructors size the category flags
 * from a count or an item type, or copy another filter, and every new filter starts fully
 * permissive. GetFilteredItemList tests each item of an array through _IsShow, then orders the
 * survivors by sortId into a new list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Data;

namespace SystemTrade
{
    public class ItemFilter
    {
        public int sortId;
        public List<bool> rarityList;
        public List<bool> categoryList;
        public bool isHideCannotTradeItem;


        /// <summary>
        /// All flags start on, so a new filter shows every item.
        /// </summary>
        public ItemFilter(int categoryListCount)
        {
            sortId = 0;
            rarityList = new List<bool>() { true, true, true };
            categoryList = new List<bool>();
            for (int i = 0; i < categoryListCount; ++i)
                categoryList.Add(true);
            isHideCannotTradeItem = false;
        }


        public ItemFilter(ItemType itemType)
        {
            sortId = 0;
            rarityList = new List<bool>() { true, true, true };
            categoryList = new List<bool>();
            int categoryListCount = 0;
            switch (itemType)
            {
                // Avatar lists get 13 category flags and room lists 12; an unknown type logs a
                // warning and gets none.
                case ItemType.Avatar: categoryListCount = 13; break;
                case ItemType.Room: categoryListCount = 12; break;
                default: Debug.LogWarning("Unknown ItemType."); break;
            }
            for (int i = 0; i < categoryListCount; ++i)
                categoryList.Add(true);

            isHideCannotTradeItem = false;
        }


        public ItemFilter(ItemFilter itemFilter)
        {
            sortId = itemFilter.sortId;
            // The lists are copied, so changing this filter leaves the source filter's flags as
            // they were.
            rarityList = new List<bool>(itemFilter.rarityList);
            categoryList = new List<bool>(itemFilter.categoryList);
            isHideCannotTradeItem = itemFilter.isHideCannotTradeItem;
        }


        public bool IsFiltering()
        {
            // Returns true only when every rarity and category flag is on and untradeable items
            // are not hidden. Any narrowing setting makes it false, and empty lists count as all
            // on.
            bool result = true;
            foreach (bool b in rarityList)
            {
                result &= b;
            }
            foreach (bool b in categoryList)
            {
                result &= b;
            }
            result &= !isHideCannotTradeItem;
            return result;
        }


        public bool IsSelectRarity()
        {
            // True when at least one rarity is enabled; false when all are off or the list is
            // empty.
            bool result = false;
            foreach (bool b in rarityList)
            {
                result = result || b;
            }
            return result;
        }


        public bool IsSelectCategory()
        {
            bool result = false;
            foreach (bool b in categoryList)
            {
                result = result || b;
            }
            return result;
        }


        /// <summary>
        /// フィルター条件をリセットする
        /// </summary>
        public void Reset()
        {
            // List lengths are kept; only the values return to on.
            sortId = 0;
            for (int i = 0; i < rarityList.Count; ++i)
            {
                rarityList[i] = true;
            }
            for (int i = 0; i < categoryList.Count; ++i)
            {
                categoryList[i] = true;
            }
            isHideCannotTradeItem = false;
        }


        /// <summary>
        /// フィルター条件・ソート順を適用したリストを返す
        /// </summary>
        public List<ItemData> GetFilteredItemList(ItemType itemType, ItemData[] itemDatas)
        {
            // The query is deferred and runs during the copy loop below. OrderBy is stable, so
            // items with equal keys keep their array order.
            IEnumerable<ItemData> itemList = (from x in itemDatas where _IsShow(itemType, x) select x);
            // ソート順
            switch (sortId)
            {
                // Sort id 0 orders by max_created newest first, 1 oldest first, and 2 by total
                // count highest first; any other id keeps the array order.
                case 0:
                    itemList = itemList.OrderByDescending(x => x.max_created);
                    break;
                case 1:
                    itemList = itemList.OrderBy(x => x.max_created);
                    break;
                case 2:
                    itemList = itemList.OrderByDescending(x => x.total_count);
                    break;
            }
            var result = new List<ItemData>();
            foreach (var item in itemList)
                result.Add(item);
            return result;
        }


        /// <summary>
        /// フィルター条件を適用した結果表示するかを判定する
        /// </summary>
        private bool _IsShow(ItemType itemType, ItemData itemData)
        {
            bool result = true;
            // Rarities outside 1 to 3 skip the rarity check; rarity 2, for example, checks index
            // 1.
            if (1 <= itemData.rarity && itemData.rarity <= 3)
                result &= rarityList[(int)(itemData.rarity - 1)];

            int category = 0;
            // A category id that does not parse as an integer skips the category check.
            if (int.TryParse(itemData.category_id, out category))
            {
                switch (itemType)
                {
                    // Avatar categories are indexed by their hundreds, so 305 checks index 3. A
                    // quotient beyond the list's last index throws.
                    case ItemType.Avatar:
                        if (category == 7000) // 7000 は特別枠
                            result &= categoryList[0];
                        else
                            result &= categoryList[category / 100];
                        break;
                    case ItemType.Room:
                        // Room categories start at 100, so 1204 checks index 11; an id below 100
                        // gives index -1 and throws.
                        result &= categoryList[category / 100 - 1];
                        break;
                }
            }

            if (isHideCannotTradeItem)
            {
                // Hiding untradeable items can only remove items from the result, never add them.
                result &= itemData.IsAllowTrade();
            }

            return result;
        }
    }
}
