/*
 * Extends BaseSend; user_id copies Common.StaticManager.userID at construction, so later changes
 * are not seen, and room_id defaults to 1.
 */
using UnityEngine;

namespace Data
{
    public class RoomGetSend : BaseSend
    {
        public uint user_id = Common.StaticManager.userID;
        public uint room_id = 1;
    }
}
