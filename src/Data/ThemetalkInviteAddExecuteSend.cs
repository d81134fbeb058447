/*
 * Extends BaseSend with two unsigned fields, themetalk_id and user_id, and nothing else.
 */
using UnityEngine;

namespace Data
{
    public class ThemetalkInviteAddExecuteSend : BaseSend
    {
        public uint themetalk_id;
        public uint user_id;
    }
}
