/*
 * Extends BaseReceive with a user id, a string subcategory id, an ItemData array, its total count,
 * and from and count.
 */
using UnityEngine;

namespace Data
{
    public class ItemRoomGetListBySubcategoryReceive : BaseReceive
    {
        public uint user_id;
        public string subcategory_id;
        public ItemData[] item_list;
        public uint total_item_count;
        public uint from;
        public uint count;
    }
}
