/*
 * Extends BaseSend with one field, an array of item id strings.
 */
using UnityEngine;

namespace Data
{
    public class ItemRoomGetMasterListSend : BaseSend
    {
        public string[] item_id_list;
    }
}
