/*
 * Extends BaseReceive with one field, an ItemData array, and nothing else.
 */
using UnityEngine;

namespace Data
{
    public class ItemRoomGetMasterListReceive : BaseReceive
    {
        public ItemData[] item_list;
    }
}
