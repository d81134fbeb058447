/*
 * Extends BaseReceive with a user id, an ItemData array, its total item count, and from and count.
 */
using UnityEngine;

namespace Data
{
    public class ItemRoomGetListReceive : BaseReceive
    {
        public uint user_id;
        public ItemData[] item_list;
        public uint total_item_count;
        public uint from;
        public uint count;
    }
}
