/*
 * Extends BaseSend with room_id defaulting to 1, plus uninitialised item and avatar arrays.
 */
using UnityEngine;

namespace Data
{
    public class RoomItemSaveExecuteSend : BaseSend
    {
        public uint room_id = 1;
        public ItemData[] item_list;
        public AvatarData[] avatar_list;
    }
}
