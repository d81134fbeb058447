/*
 * Extends BaseReceive with an unsigned user id, an unsigned room id and a RoomData value.
 */
using UnityEngine;

namespace Data
{
    public class RoomGetReceive : BaseReceive
    {
        public uint user_id;
        public uint room_id;
        public RoomData room_data;
    }
}
