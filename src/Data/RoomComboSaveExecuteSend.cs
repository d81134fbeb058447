/*
 * Extends BaseSend with an ItemData array and an AvatarData array, neither initialised.
 */
using UnityEngine;

namespace Data
{
    public class RoomComboSaveExecuteSend : BaseSend
    {
        public ItemData[] item_list;
        public AvatarData[] avatar_list;
    }
}
