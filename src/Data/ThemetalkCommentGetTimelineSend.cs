/*
 * Extends BaseSend with an unsigned themetalk_id together with unsigned from and count.
 */
using UnityEngine;

namespace Data
{
    public class ThemetalkCommentGetTimelineSend : BaseSend
    {
        public uint themetalk_id;
        public uint from;
        public uint count;
    }
}
