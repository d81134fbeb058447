/*
 * Extends BaseSend with two unsigned fields, from and count, and nothing else.
 */
using UnityEngine;

namespace Data
{
    public class RoomComboGetListSend : BaseSend
    {
        public uint from;
        public uint count;
    }
}
