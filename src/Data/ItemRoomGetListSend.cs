/*
 * Extends BaseSend with from and count, plus sort fields preset to "max_created" and "desc".
 */
using UnityEngine;

namespace Data
{
    public class ItemRoomGetListSend : BaseSend
    {
        public uint from;
        public uint count;
        public string sort_key = "max_created";
        public string sort_direction = "desc";
    }
}
