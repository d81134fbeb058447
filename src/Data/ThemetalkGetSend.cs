/*
 * Extends BaseSend with one field, a single unsigned themetalk_id.
 */
using UnityEngine;

namespace Data
{
    public class ThemetalkGetSend : BaseSend
    {
        public uint themetalk_id;
    }
}
