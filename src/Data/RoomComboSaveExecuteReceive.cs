/*
 * Extends BaseReceive with one field, the unsigned combo_id, and nothing else.
 */
using UnityEngine;

namespace Data
{
    public class RoomComboSaveExecuteReceive : BaseReceive
    {
        public uint combo_id;
    }
}
