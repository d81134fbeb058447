/*
 * Extends BaseSend with a subcategory id, from and count; sort_key and sort_direction start as
 * "max_created" and "desc" unless overwritten.
 */
using UnityEngine;

namespace Data
{
    public class ItemRoomGetListBySubcategorySend : BaseSend
    {
        public string subcategory_id;
        public uint from;
        public uint count;
        public string sort_key = "max_created";
        public string sort_direction = "desc";
    }
}
