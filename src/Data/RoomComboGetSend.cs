/*
 * Extends BaseSend with one field, a single unsigned combo_id.
 */
using UnityEngine;

namespace Data
{
    public class RoomComboGetSend : BaseSend
    {
        public uint combo_id;
    }
}
